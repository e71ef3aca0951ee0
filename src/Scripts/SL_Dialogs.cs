/// <summary>
/// Serializable record of two int flags; Functions sets showed_notification to 1.
/// </summary>
[System.Serializable]
public struct SL_Dialogs
{
    public int showed_notification;
    public int showed_rate;
}
