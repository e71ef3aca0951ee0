using System;
using System.Collections.Generic;
using UnityEngine;

// One of the nine probes around the player (a trigger collider with its own kinematic Rigidbody, so that its
// contacts reach it alone). It keeps the ground objects it touches: a ground collider's tag names its GroundType
// ("Obstacle", "Water", "MovingBridge", "Bridge", "Checkpoint"); other colliders are not ground.
public class DirectionAvailability : MonoBehaviour
{
    // Strongest first: an obstacle blocks, a bridge carries over water, water drowns.
    private static readonly GroundType[] priority =
        { GroundType.Obstacle, GroundType.MovingBridge, GroundType.Bridge, GroundType.Checkpoint, GroundType.Water };

    public List<GameObject> bridgeGO = new List<GameObject>();    // moving bridges found by the last GetGroundType, nearest first
    public Collider lastTriggeredWaterCollider;
    public int waterCollision;                                    // water colliders touched now

    private readonly List<Collider> contacts = new List<Collider>();

    // The ground under the probe. exact: only what covers the probe's centre, else all that touches it;
    // ignoreMovingBridges: what lies under the moving bridges.
    public GroundType GetGroundType(bool exact, bool ignoreMovingBridges = false)
    {
        contacts.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
        CountWater();

        Vector3 position = transform.position;
        GroundType result = GroundType.Default;
        bridgeGO.Clear();

        foreach (Collider col in contacts)
        {
            GroundType type = GroundTypeOf(col);

            if (exact && !Covers(col, position))
                continue;
            if (type == GroundType.MovingBridge && ignoreMovingBridges)
                continue;
            if (type == GroundType.MovingBridge)
                bridgeGO.Add(col.gameObject);
            result = Stronger(result, type);
        }

        bridgeGO.Sort((a, b) => Distance(a, position).CompareTo(Distance(b, position)));
        return result;
    }

    public void Restart()
    {
        contacts.Clear();
        bridgeGO.Clear();
        lastTriggeredWaterCollider = null;
        waterCollision = 0;
    }

    // The GroundType that a collider's tag names, Default when it is not ground.
    public static GroundType GroundTypeOf(Collider col)
    {
        GroundType type;
        if (Enum.TryParse(col.tag, out type))
            return type;
        return GroundType.Default;
    }

    public static GroundType Stronger(GroundType a, GroundType b)
    {
        if (a == GroundType.Default)
            return b;
        if (b == GroundType.Default)
            return a;
        return Array.IndexOf(priority, a) <= Array.IndexOf(priority, b) ? a : b;
    }

    // Whether a collider covers a point seen from above.
    public static bool Covers(Collider col, Vector3 point)
    {
        Bounds bounds = col.bounds;
        return point.x >= bounds.min.x && point.x <= bounds.max.x && point.z >= bounds.min.z && point.z <= bounds.max.z;
    }

    private static float Distance(GameObject go, Vector3 position)
    {
        return Mathf.Abs(go.transform.position.x - position.x) + Mathf.Abs(go.transform.position.z - position.z);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (GroundTypeOf(col) == GroundType.Default || contacts.Contains(col))
            return;

        contacts.Add(col);

        if (GroundTypeOf(col) == GroundType.Water)
            lastTriggeredWaterCollider = col;

        CountWater();
    }

    private void OnTriggerStay(Collider col)
    {
        OnTriggerEnter(col);
    }

    private void OnTriggerExit(Collider col)
    {
        contacts.Remove(col);
        CountWater();
    }

    private void CountWater()
    {
        waterCollision = contacts.FindAll(c => GroundTypeOf(c) == GroundType.Water).Count;
    }
}
