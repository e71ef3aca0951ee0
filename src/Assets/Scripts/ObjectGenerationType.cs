/// <summary>
/// Kinds of generated object: Car is 0 and Barrel is 1.
/// </summary>
public enum ObjectGenerationType
{
    Car,
    Barrel
}
