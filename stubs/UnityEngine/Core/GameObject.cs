// Stands in for UnityEngine.GameObject: components, active state, tags, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		bool activeSelfField = true;
		internal string sceneName;
		internal bool dontDestroyOnLoad;
		internal bool isPrefab;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transformRef = new Transform();
			transformRef.go = this;
			this.components.Add(transformRef);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		// for Instantiate: a GameObject with the given transform, not yet registered
		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			transformRef = transform;
			transform.go = this;
			components.Add(transform);
		}

		public Transform transform { get { return transformRef; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
		/// in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfField || isPrefab) return false;
				Transform p = transformRef.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			Engine.ActiveChanged(this, was);
		}
		internal void SetActiveSilently(bool value) { activeSelfField = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transformRef;
			if (type == typeof(RectTransform))
			{
				if (!(transformRef is RectTransform)) transformRef.ReplaceWith(new RectTransform());
				return transformRef;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), list, false, false);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), list, true, includeInactive);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformRef; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				object c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)c;
			}
			return default(T);
		}

		static void Collect<T>(GameObject go, Type type, List<T> list, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
			if (!children) return;
			foreach (Transform child in go.transformRef.children) Collect(child.gameObject, type, list, true, includeInactive);
		}

		// active objects only, by name or by path: "/Canvas/Panel" from a root, "Screen/Panel" from any depth
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool fromRoot = name.StartsWith("/");
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Engine.LiveObjects())
				{
					if (fromRoot && root.transformRef.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = root.transformRef;
					for (int i = 1; i < parts.Length && t != null; i++) t = t.Child(parts[i], true);
					if (t != null) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// An undefined tag just finds nothing here, while Unity throws for it.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
