public class MeshFix : UnityEngine.MonoBehaviour
{
	public UnityEngine.MeshFilter mesh;

	public int multiplier=5;

	private void Start()
	{
		UnityEngine.Mesh sharedMesh=mesh.mesh;
		UnityEngine.Bounds bounds=sharedMesh.bounds;
		bounds.size=new UnityEngine.Vector3(sharedMesh.bounds.size.x*(float)multiplier,sharedMesh.bounds.size.y*(float)multiplier,sharedMesh.bounds.size.z);
		sharedMesh.bounds=bounds;
	}
	[UnityEngine.ContextMenu("SetMeshFilter")]
	public void SetMeshFilter()
	{
		mesh=base.GetComponent<UnityEngine.MeshFilter>();
	}
}
