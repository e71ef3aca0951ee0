/// <summary>
/// Ways a run can end; none is zero, the default value.
/// </summary>
public enum DeathType
{
    none,
    car,
    water,
    explosion,
    drone,
    sniper,
    minigame
}
