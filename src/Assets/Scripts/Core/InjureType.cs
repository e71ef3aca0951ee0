/// <summary>
/// Same members in the same order as DeathType, so their values match.
/// </summary>
public enum InjureType
{
    none,
    car,
    water,
    explosion,
    drone,
    sniper,
    minigame
}
