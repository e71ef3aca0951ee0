/// <summary>
/// Theme kinds; Desert, with value 0, is the only one.
/// </summary>
public enum ThemeType
{
    Desert
}
