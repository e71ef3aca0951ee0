/// <summary>
/// Serializable save record of three flags and an unlock time kept as a long.
/// </summary>
[System.Serializable]
public struct SL_Quest
{
    public bool isCompleted;
    public bool isDone;
    public bool isActive;
    public long unlockTime;
}
