// Small helpers the scene builders share: create objects and give a component's unset UI references blank objects.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
	// A new object under parent (null: scene root). UI objects (parent has a RectTransform) get a RectTransform.
	public static GameObject Object(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			if (parent is RectTransform)
				go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	// A new object with component T, returned.
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	// A tween as the editor adds one: its Reset() fills the current object and the start values from the object's
	// state now, so add the tween after what it animates (Image, Text, CanvasGroup, Light, MeshRenderer).
	public static T Tween<T>(GameObject go) where T : Tween
	{
		var tween = go.AddComponent<T>();
		tween.Reset();
		return tween;
	}

	// A prefab: an asset outside the scene (Engine.Prefab), never awake itself; Instantiate and the pools copy it.
	// ui: with a RectTransform.
	public static GameObject Prefab(string name, bool ui = false)
	{
		var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		return Engine.Prefab(go);
	}

	// A UI object (RectTransform) under parent.
	public static GameObject UI(string name, Transform parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	// Gives c's serialized fields what a scene built from blank art holds where the builder set nothing:
	// each null reference to an object, a Transform or an art/UI component (Text, Image, Button, Toggle, CanvasGroup,
	// Animator, Animation, ParticleSystem, AudioSource, MeshRenderer, TextMesh, Light, ...) a blank child named after
	// the field; each null array or List an empty one; each null [Serializable] class a new instance (as Unity's
	// serializer never leaves those null). References to game components are left to the builder.
	public static T Blank<T>(T c) where T : Component
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) is object current && !(current is UnityEngine.Object o && o == null)) continue;
				Type ft = f.FieldType;
				object value = null;
				if (ft.IsArray)
					value = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
					value = Activator.CreateInstance(ft);
				else if (IsBlankType(ft))
				{
					var child = Object(f.Name, c.transform);   // a UI object under a UI object
					if (ft == typeof(GameObject)) value = child;
					else if (ft == typeof(Transform) || ft == typeof(RectTransform)) value = ft == typeof(RectTransform) ? child.GetComponent<RectTransform>() ?? child.AddComponent<RectTransform>() : child.transform;
					else value = child.AddComponent(ft);
				}
				else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft != typeof(string) && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					value = Activator.CreateInstance(ft);
				if (value != null)
					f.SetValue(c, value);
			}
		}
		return c;
	}

	static bool IsBlankType(Type ft)
	{
		if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform))
			return true;
		if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Camera) || ft == typeof(Rigidbody) || typeof(Collider).IsAssignableFrom(ft))
			return false;
		return ft.Namespace == "UnityEngine.UI" || ft.Namespace == "UnityEngine" && ft.Assembly == typeof(GameObject).Assembly;
	}
}
