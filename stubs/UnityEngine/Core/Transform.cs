// Stands in for UnityEngine.Transform: parent and children, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		public virtual Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentRef != null ? parentRef.TransformPoint(localPos) : localPos; }
			set { localPosition = parentRef != null ? parentRef.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parentRef != null ? parentRef.rotation * localRot : localRot; }
			set { localRot = parentRef != null ? Quaternion.Inverse(parentRef.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentRef != null ? Vector3.Scale(parentRef.lossyScale, localScl) : localScl; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
			return parentRef != null ? parentRef.TransformPoint(v) : v;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentRef != null ? parentRef.InverseTransformPoint(p) : p;
			v = Quaternion.Inverse(localRot) * (v - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == (object)parentRef) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActiveChanged(go, was);
		}

		List<Transform> Siblings { get { return parentRef != null ? parentRef.children : null; } }
		public void SetSiblingIndex(int index)
		{
			List<Transform> s = Siblings;
			// A root transform keeps its place in this stub, whereas Unity also reorders root
			// objects among the scene's roots.
			if (s == null) return;
			s.Remove(this);
			s.Insert(Mathf.Clamp(index, 0, s.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// a child by name or by path ("a/b"), active or not
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.Child(part, false)) == null) return null;
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		// the first child of that name, if activeOnly the first active one
		internal Transform Child(string name, bool activeOnly)
		{
			foreach (Transform c in children) if (c.name == name && (!activeOnly || c.go.activeInHierarchy)) return c;
			return null;
		}

		internal virtual void CopyValues(Transform from)
		{
			localPos = from.localPos; localRot = from.localRot; localScl = from.localScl;
		}

		// AddComponent<RectTransform> on a GameObject: the new transform takes this one's place
		internal void ReplaceWith(Transform t)
		{
			t.go = go;
			t.CopyValues(this);
			t.parentRef = parentRef;
			if (parentRef != null) parentRef.children[parentRef.children.IndexOf(this)] = t;
			t.children.AddRange(children);
			foreach (Transform c in children) c.parentRef = t;
			children.Clear();
			go.components[go.components.IndexOf(this)] = t;
			go.transformRef = t;
			destroyed = true;
		}
	}
}
