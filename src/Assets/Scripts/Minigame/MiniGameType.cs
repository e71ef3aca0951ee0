/// <summary>
/// Five minigame kinds, matching SL_MiniGames' tutorial fields in order.
/// </summary>
public enum MiniGameType
{
    Fuses,
    CodeLock,
    DestroyChip,
    VoltageStabilization,
    CutWire
}
