/// <summary>
/// Serializable save record: a purchaser type and four int display counters.
/// </summary>
[System.Serializable]
public struct SL_AfterscreenStore
{
    public CompleteProject.Purchaser.Type type;
    public int showCountCoins;
    public int showCountMoney;
    public int showCountConvertGear;
    public int showCountInAppGear;
}
