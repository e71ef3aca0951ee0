/// <summary>
/// Five kinds of sub-line; None, the first, is the default value.
/// </summary>
public enum SubLineType
{
    None,
    Grass,
    Water,
    Road,
    Checkpoint
}
