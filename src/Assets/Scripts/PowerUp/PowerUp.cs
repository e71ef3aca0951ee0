/// <summary>
/// Power-up kinds, used as a field in SL_PowerUps and SL_RankReward.
/// </summary>
public enum PowerUp
{
    SniperSlowdown,
    CarsSlowdown,
    BarrelSlowdown,
    BombMalfunction,
    FasterDefus,
    MoreMoneyCoins,
    MoreTimeCoins,
    Magnet,
    GrenadierSlowdown,
    FuseTimeBonus,
    SniperShorterRange
}
