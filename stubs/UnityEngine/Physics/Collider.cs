// Stands in for Unity's colliders and Rigidbody: boxes as the transform places, turns and scales them, used by the
// trigger pass and Physics.Raycast.
namespace UnityEngine
{
	public abstract partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		static Collider() { Physics.Init(); }

		protected internal abstract Vector3 LocalSize { get; }

		// The box's eight corners in world space (corner i takes +size on x for bit 1, y for bit 2, z for bit 4).
		internal Vector3[] Corners()
		{
			Vector3 h = LocalSize * 0.5f;
			var corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
			return corners;
		}

		// World axis-aligned bounds around the corners.
		public Bounds bounds { get { return Physics.BoundsOf(Corners()); } }

		internal bool IsLive { get { return this != null && enabled && gameObject.activeInHierarchy; } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		protected internal override Vector3 LocalSize { get { return size; } }
	}

	public partial class Rigidbody : Component
	{
	}
}
