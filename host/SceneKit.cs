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

	// A prefab: an active object under an inactive "Prefabs" holder, so it neither wakes nor updates, while
	// Instantiate copies it as an active object (Awake runs on the copy, as for a prefab asset). ui: with a RectTransform.
	public static GameObject Prefab(string name, bool ui = false)
	{
		if (prefabs == null)
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		var go = new GameObject(name);
		if (ui)
			go.AddComponent<RectTransform>();
		go.transform.SetParent(prefabs.transform, false);
		return go;
	}

	public static T Prefab<T>(string name, bool ui = false) where T : Component
	{
		return Prefab(name, ui).AddComponent<T>();
	}

	static GameObject prefabs;

	// A UI object (RectTransform) under parent.
	public static GameObject UI(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		return go;
	}

	// Gives every serialized UI reference of c that is still null (GameObject, Transform, RectTransform, CanvasGroup,
	// and UnityEngine.UI components such as Text, Image, Button, Toggle) a blank child object named after the field.
	public static T Blank<T>(T c) where T : Component
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.IsNotSerialized || f.IsInitOnly) continue;
				Type ft = f.FieldType;
				if (!IsUiType(ft)) continue;
				var current = f.GetValue(c) as UnityEngine.Object;
				if (current != null) continue;
				var child = UI(f.Name, c.transform);
				object value;
				if (ft == typeof(GameObject)) value = child;
				else if (ft == typeof(Transform) || ft == typeof(RectTransform)) value = child.transform;
				else value = child.AddComponent(ft);
				f.SetValue(c, value);
			}
		}
		return c;
	}

	static bool IsUiType(Type ft)
	{
		if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform) || ft == typeof(CanvasGroup))
			return true;
		return typeof(Component).IsAssignableFrom(ft) && ft.Namespace == "UnityEngine.UI" && !ft.IsAbstract;
	}
}
