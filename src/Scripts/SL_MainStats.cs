/// <summary>
/// Serializable save record of fourteen int counters, held as plain ints that, unlike SecuredInt,
/// are not masked in memory.
/// </summary>
[System.Serializable]
public struct SL_MainStats
{
    public int moves;
    public int movesGame;
    public int defusGame;
    public int metSnipers;
    public int metGrenadiers;
    public int highscore;
    public int carHit;
    public int waterHit;
    public int sniperHit;
    public int explosionHit;
    public int minigameSuccess;
    public int buyEMP;
    public int useFlash;
    public int saveOrBuyMoney;
}
