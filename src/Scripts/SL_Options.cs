/// <summary>
/// Serializable save record of six on/off settings and the chosen Controls scheme.
/// </summary>
[System.Serializable]
public struct SL_Options
{
    public bool music;
    public bool sound;
    public bool dpad;
    public bool dpadImplicit;
    public bool fps60;
    public bool replayKit;
    public Controls controls;
}
