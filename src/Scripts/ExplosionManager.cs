using System.Collections.Generic;
using UnityEngine;

// Places the grenades' explosion squares on the ground grid, one to a cell, and tells what ground lies at a cell.
public class ExplosionManager : Singleton<ExplosionManager>
{
    public float timeToImpact = 2f;
    public bool showDecals = true;
    public bool showLight = true;

    private readonly List<Vector3> explosions = new List<Vector3>();

    public void ClearExplosionList()
    {
        explosions.Clear();
    }

    // The cells' centres lie on the half unit (x at n + 0.5, z at n): a coordinate snapped to its cell's centre
    // (offset 0.5 for x, 0 for z).
    public float GetGridValue(float value, float offset = 0f)
    {
        // Example: x 3.2 with offset 0.5 gives Round(3.7) = 4, minus 0.5 = 3.5. Mathf.Round sends
        // .5 to the even number, so z 2.5 snaps to 2.
        return Mathf.Round(value + offset) - offset;
    }

    public bool CanCreateExplosion(Vector3 position)
    {
        // Only x and z are compared, so points at different heights in one cell count as the same
        // cell.
        return explosions.FindIndex(e => SameCell(e, position)) < 0;
    }

    public void GenerateBombToPosition(Vector3 position)
    {
        GameObject square = Singleton<ObjectPoolManager>.Instance.explosionSquarePool.Get();
        square.transform.position = position;
        square.SetActive(true);
        square.GetComponent<ExplosionSquare>().Activate(timeToImpact, showDecals, showLight);

        // The raw position is stored. Lookups snap both sides, so UnRegisterExplostion may pass
        // any point in the cell.
        explosions.Add(position);
    }

    public void UnRegisterExplostion(Vector3 position)
    {
        int index = explosions.FindIndex(e => SameCell(e, position));
        // GenerateBombToPosition does not check for a duplicate, so callers ask CanCreateExplosion
        // first; only the first match is removed.
        if (index >= 0)
            explosions.RemoveAt(index);
    }

    // The name of the strongest ground at a cell ("Obstacle", "MovingBridge", "Bridge", "Checkpoint", "Water"),
    // "Default" where there is none; the player and all else that is not ground are left out.
    public string DetectObjectExceptPlayer(Vector3 position)
    {
        GroundType result = GroundType.Default;

        // Scans every collider in the scene on each call.
        foreach (Collider col in FindObjectsOfType<Collider>())
        {
            if (col.enabled && DirectionAvailability.Covers(col, position))
                result = DirectionAvailability.Stronger(result, DirectionAvailability.GroundTypeOf(col));
        }

        return result.ToString();
    }

    private bool SameCell(Vector3 a, Vector3 b)
    {
        return GetGridValue(a.x, 0.5f) == GetGridValue(b.x, 0.5f) && GetGridValue(a.z) == GetGridValue(b.z);
    }
}
