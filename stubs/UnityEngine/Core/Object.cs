// Stands in for UnityEngine.Object: names, null-on-destroy equality, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType(s).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		/// <summary>
		/// The name can still be read and set after the object is destroyed, whereas Unity throws a
		/// MissingReferenceException for a destroyed object's name.
		/// </summary>
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Instantiate: a deep copy of the hierarchy (see Clone.cs)
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Copy(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone.Copy(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone.Copy(original, parent, worldPositionStays); }

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject || obj is Component) Engine.QueueDestroy(obj);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Engine.FindActive(typeof(T))) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindActive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}
}
