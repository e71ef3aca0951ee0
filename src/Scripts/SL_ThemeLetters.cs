/// <summary>
/// Serializable save record: two bool arrays, null until assigned, and a completion flag.
/// </summary>
[System.Serializable]
public struct SL_ThemeLetters
{
    public bool[] collected;
    public bool[] notified;
    public bool completed;
}
