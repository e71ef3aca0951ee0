/// <summary>
/// Enlarges a mesh's bounds on Start, multiplying x and y size by multiplier and leaving z
/// unchanged.
/// </summary>
public class MeshFix : UnityEngine.MonoBehaviour
{
	public UnityEngine.MeshFilter mesh;

	public int multiplier=5;

	private void Start()
	{
		// Reading MeshFilter.mesh gives this object its own mesh copy, so the shared asset keeps
		// its bounds.
		UnityEngine.Mesh instancedMesh=mesh.mesh;
		UnityEngine.Bounds bounds=instancedMesh.bounds;
		bounds.size=new UnityEngine.Vector3(instancedMesh.bounds.size.x*(float)multiplier,instancedMesh.bounds.size.y*(float)multiplier,instancedMesh.bounds.size.z);
		instancedMesh.bounds=bounds;
	}
	[UnityEngine.ContextMenu("SetMeshFilter")]
	public void SetMeshFilter()
	{
		mesh=base.GetComponent<UnityEngine.MeshFilter>();
	}
}
