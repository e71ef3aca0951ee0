/*
 * Tween that moves a mesh material's main texture offset linearly between from and to, e.g. from
 * (0,0) to (1,0) at curve value 0.25 gives (0.25,0).
 */
using UnityEngine;

[AddComponentMenu("Tweens/TextureOffset")]
public class TweenTextureOffset : Tween
{
	[Space]
	[Header("TWEEN TEXTURE OFFSET")]
	public MeshRenderer meshRenderer;
    public Vector2 from = Vector2.one;
	public Vector2 to = Vector2.one;

	// Methods
	public Vector2 value {
		get { return meshRenderer.material.mainTextureOffset; }
		set { meshRenderer.material.mainTextureOffset = value;}
	}

	protected override void OnUpdate(float curveValue) {
		value = from * (1 - curveValue) + to * curveValue;
	}

	protected override void OnReset()
	{
		// Only an unassigned renderer is looked up; from and to then collapse to its current
		// offset.
		if(meshRenderer == null) {
			meshRenderer = currentObject.GetComponent<MeshRenderer>();
			if (meshRenderer != null)
            {
				from = to = value;
			}
		}
	}
}
