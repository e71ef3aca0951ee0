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

		// World axis-aligned bounds around the local box's corners as the transform places them (a turned sniper's
		// line of fire lies across the line).
		public Bounds bounds
		{
			get
			{
				Vector3 h = LocalSize * 0.5f, min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					min = i == 0 ? p : new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = i == 0 ? p : new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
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
