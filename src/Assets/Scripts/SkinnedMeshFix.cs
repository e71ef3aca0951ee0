/*
 * Enlarges a skinned mesh renderer's local bounds on Start, multiplying x and y by multiplier and
 * keeping z; for example, 1×2×3 becomes 5×10×3 with the default 5.
 */
using UnityEngine;

public class SkinnedMeshFix : MonoBehaviour {

    public SkinnedMeshRenderer meshRenderer;

    public int multiplier = 5;
	// Use this for initialization
	void Start ()
    {
        SetMultiplier();
	}

    [ContextMenu("SetMeshFilter")]
    public void SetMeshFilter()
    {
        meshRenderer = GetComponent<SkinnedMeshRenderer>();
    }

    [ContextMenu("SetMultiplier")]
    public void SetMultiplier()
    {
        Bounds meshBounds = meshRenderer.localBounds;

        meshBounds.size = new Vector3(meshBounds.size.x * multiplier, meshBounds.size.y * multiplier, meshBounds.size.z);
        meshRenderer.localBounds = meshBounds;
    }
}
