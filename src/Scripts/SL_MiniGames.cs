/// <summary>
/// Serializable save record with one int for each MiniGameType member, in the same order.
/// </summary>
[System.Serializable]
public struct SL_MiniGames
{
    public int tutorialPlayedFuses;
    public int tutorialPlayedCodeLock;
    public int tutorialPlayedDestroyChip;
    public int tutorialPlayedVoltageStabilization;
    public int tutorialPlayedCutWire;
}
