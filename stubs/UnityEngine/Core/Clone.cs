// Stands in for Unity's Instantiate: a deep copy of a hierarchy, references inside it remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Clone
	{
		static readonly object Skip = new object();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Copy(Object original, Transform parent, bool worldStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = o;
				CopyFields(original, o, original.GetType(), map);
				o.name = original.name + "(Clone)";
				return o;
			}

			List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
			GameObject root = CopyObject(srcRoot, map, pairs);
			root.name = srcRoot.name + "(Clone)";
			foreach (var p in pairs)
			{
				if (p.src is Transform) continue;
				if (p.src is Behaviour b) ((Behaviour)p.dst).enabledField = b.enabledField;
				CopyFields(p.src, p.dst, p.src.GetType(), map);
			}

			Transform t = root.transform;
			t.parentRef = null;
			string scene = Engine.ActiveScene;
			if (parent != null)
			{
				t.parentRef = parent;
				parent.children.Add(t);
				scene = parent.root.gameObject.sceneName;
				if (worldStays) { t.position = srcRoot.transform.position; t.rotation = srcRoot.transform.rotation; }
			}
			Register(root, scene);
			Engine.ActiveChanged(root, false);
			return (Object)map[original];
		}

		static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			Transform st = src.transform;
			Transform dt = st is RectTransform ? new RectTransform() : new Transform();
			GameObject dst = new GameObject(src.name, dt);
			dst.tag = src.tag;
			dst.SetActiveSilently(src.activeSelf);
			dt.CopyValues(st);
			map[src] = dst;
			map[st] = dt;
			pairs.Add((st, dt));
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.go = dst;
				dst.components.Add(d);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (Transform child in st.children)
			{
				GameObject cc = CopyObject(child.gameObject, map, pairs);
				cc.transform.parentRef = dt;
				dt.children.Add(cc.transform);
			}
			return dst;
		}

		static void Register(GameObject go, string scene)
		{
			go.sceneName = scene;
			Engine.AddRegistered(go);
			foreach (Component c in go.components) if (c is MonoBehaviour mb) Engine.AddBehaviour(mb);
			foreach (Transform child in go.transform.children) Register(child.gameObject, scene);
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsCoreBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(object) || t == typeof(ValueType);
		}

		// game types copy public and [SerializeField] fields; the stand-in's own types copy all but [NonSerialized]
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = CopyValue(f.GetValue(src), map, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the copy here. Unity's serializer instead gives a new
			// instance of a custom serializable class, or an empty array or List.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (depth > 10 || v is Delegate) return Skip;
			if (t.IsValueType)
			{
				if (IsEngineType(t)) return v;
				object box = RuntimeHelpers.GetObjectValue(v);
				CopyFields(v, box, t, map, depth + 1);
				return box;
			}
			if (v is Array a)
			{
				Type et = t.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1); na.SetValue(e == Skip ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CopyValue(e, map, depth + 1); nl.Add(c == Skip ? null : c); }
				return nl;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly)
			{
				object n;
				try { n = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return Skip;
		}
	}
}
