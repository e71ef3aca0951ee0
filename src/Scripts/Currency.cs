/// <summary>
/// Ways an item can be paid for; none is the zero default.
/// </summary>
public enum Currency
{
    none,
    coins,
    money,
    video,
    free
}
