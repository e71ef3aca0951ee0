// Stands in for Unity's colliders and Rigidbody: world bounds only, used by the trigger pass and Physics.Raycast.
namespace UnityEngine
{
	public abstract partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		static Collider() { Physics.Init(); }

		protected abstract Vector3 LocalSize { get; }

		// World axis-aligned bounds from the transform's position and scale (rotation is ignored).
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, l = LocalSize;
				return new Bounds(transform.TransformPoint(center),
					new Vector3(Mathf.Abs(s.x * l.x), Mathf.Abs(s.y * l.y), Mathf.Abs(s.z * l.z)));
			}
		}

		internal bool IsLive { get { return this != null && enabled && gameObject.activeInHierarchy; } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		protected override Vector3 LocalSize { get { return size; } }
	}

	public partial class Rigidbody : Component
	{
	}
}
