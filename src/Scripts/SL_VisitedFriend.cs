/// <summary>
/// Serializable save record pairing a string id with a long last-visit time.
/// </summary>
[System.Serializable]
public struct SL_VisitedFriend
{
    public string fbid;
    public long lastVisited;
}
