// Stands in for Unity's physics: trigger messages from overlapping collider boxes, and Physics.Raycast against them.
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

		internal static Bounds BoundsOf(Vector3[] corners)
		{
			Vector3 min = corners[0], max = corners[0];
			foreach (Vector3 p in corners)
			{
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		// Two boxes (their corners) overlap unless an axis separates them: the edge directions of each, and the cross
		// product of each pair of them.
		static bool Overlap(Vector3[] a, Vector3[] b)
		{
			var axes = new List<Vector3> { a[1] - a[0], a[2] - a[0], a[4] - a[0], b[1] - b[0], b[2] - b[0], b[4] - b[0] };
			for (int i = 0; i < 3; i++)
				for (int j = 3; j < 6; j++)
					axes.Add(Vector3.Cross(axes[i], axes[j]));
			return !axes.Any(axis => axis.sqrMagnitude > 1e-9f && Separates(axis, a, b));
		}

		static bool Separates(Vector3 axis, Vector3[] a, Vector3[] b)
		{
			float amin = a.Min(p => Vector3.Dot(axis, p)), amax = a.Max(p => Vector3.Dot(axis, p));
			float bmin = b.Min(p => Vector3.Dot(axis, p)), bmax = b.Max(p => Vector3.Dot(axis, p));
			return amax <= bmin || bmax <= amin;
		}

		// Pairs where one side is a trigger and one side has a Rigidbody (on its object or a parent).
		static void UpdateTriggers()
		{
			var cols = LiveColliders();
			var corners = cols.Select(c => c.Corners()).ToList();
			var bounds = corners.Select(BoundsOf).ToList();
			var bodies = cols.Select(c => c.GetComponentInParent<Rigidbody>() != null).ToList();
			var now = new HashSet<(Collider, Collider)>();
			var order = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
					if ((cols[i].isTrigger || cols[j].isTrigger) && (bodies[i] || bodies[j]) && Overlap(bounds[i], bounds[j]) && Overlap(corners[i], corners[j]))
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

		// Each box is met in its own space: the ray's origin and direction taken there, so a turned box is met as turned.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (var c in LiveColliders())
			{
				Vector3 o = c.transform.InverseTransformPoint(origin), ld = c.transform.InverseTransformPoint(origin + d) - o;
				Vector3 min = c.center - c.LocalSize * 0.5f, max = c.center + c.LocalSize * 0.5f;
				float near = 0f, far = float.PositiveInfinity;   // in world units along d
				if (!Slab(o.x, ld.x, min.x, max.x, ref near, ref far) || !Slab(o.y, ld.y, min.y, max.y, ref near, ref far)
					|| !Slab(o.z, ld.z, min.z, max.z, ref near, ref far) || near >= best) continue;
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
