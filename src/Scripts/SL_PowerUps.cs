/// <summary>
/// Serializable save record pairing a PowerUp with an int index.
/// </summary>
[System.Serializable]
public struct SL_PowerUps
{
    public PowerUp powerup;
    public int index;
}
