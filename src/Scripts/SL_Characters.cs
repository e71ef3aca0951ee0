/// <summary>
/// Serializable save record: a masked SecuredInt count, an int counter and three flags.
/// </summary>
[System.Serializable]
public struct SL_Characters
{
    public SecuredInt bought;
    public int checkpointCounter;
    public bool bigSaleShowed;
    public bool isNotified;
    public bool tried;
}
