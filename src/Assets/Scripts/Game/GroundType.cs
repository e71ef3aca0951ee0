/// <summary>
/// Ground under a probe, parsed from collider tags; Default means not ground.
/// </summary>
public enum GroundType
{
    Default,
    Obstacle,
    Water,
    MovingBridge,
    Bridge,
    Checkpoint
}
