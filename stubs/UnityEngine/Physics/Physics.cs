// Stands in for Unity's physics: trigger messages from overlapping collider bounds, and Physics.Raycast against them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial struct RaycastHit
	{
		public Collider collider;
	}

	public static partial class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool hooked;

		internal static void Init()
		{
			if (hooked) return;
			hooked = true;
			Engine.BeforeUpdate += UpdateTriggers;
			Engine.Resetting += () => touching.Clear();
		}

		static List<Collider> LiveColliders()
		{
			return Engine.LiveObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.IsLive).ToList();
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		// Pairs where one side is a trigger and one side has a Rigidbody (on its object or a parent).
		static void UpdateTriggers()
		{
			var cols = LiveColliders();
			var bounds = cols.Select(c => c.bounds).ToList();
			var bodies = cols.Select(c => c.GetComponentInParent<Rigidbody>() != null).ToList();
			var now = new HashSet<(Collider, Collider)>();
			var order = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
					if ((cols[i].isTrigger || cols[j].isTrigger) && (bodies[i] || bodies[j]) && Overlap(bounds[i], bounds[j]))
					{
						// a pair keeps the order it was first seen in
						var pair = touching.Contains((cols[j], cols[i])) ? (cols[j], cols[i]) : (cols[i], cols[j]);
						now.Add(pair);
						order.Add(pair);
					}
			var gone = touching.Where(p => !now.Contains(p)).ToList();
			var previous = touching;
			touching = now;
			foreach (var p in gone) Notify(p, "OnTriggerExit");
			foreach (var p in order) Notify(p, previous.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
		}

		static void Notify((Collider, Collider) pair, string message)
		{
			Send(pair.Item1, pair.Item2, message);
			Send(pair.Item2, pair.Item1, message);
		}

		static void Send(Collider to, Collider other, string message)
		{
			if (to == null || !to.gameObject.activeInHierarchy) return;
			Messages.Send(to.gameObject, message, other);
			Rigidbody body = to.GetComponentInParent<Rigidbody>();
			if (body != null && body.gameObject != to.gameObject) Messages.Send(body.gameObject, message, other);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (var c in LiveColliders())
			{
				Bounds b = c.bounds;
				float near = 0f, far = float.PositiveInfinity;
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far)
					|| !Slab(origin.z, d.z, b.min.z, b.max.z, ref near, ref far) || near >= best) continue;
				best = near;
				hitInfo = new RaycastHit { collider = c };
			}
			return hitInfo.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Mathf.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Mathf.Max(near, Mathf.Min(t1, t2));
			far = Mathf.Min(far, Mathf.Max(t1, t2));
			return near <= far;
		}
	}
}
