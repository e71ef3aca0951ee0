// The stand-in's own frame loop (plays Unity's part): object registry, lifecycle messages, Step, BuildScene, Reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static int building;

		public static bool QuitRequested;
		// exceptions thrown by game code during messages and coroutines (logged, as Unity does, and kept here)
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static event Action Resetting;
		internal static event Action BeforeUpdate;
		internal static event Action AfterFrame;

		// the scene that new objects join (set by BuildScene and scene loading)
		internal static string ActiveScene;

		// live scene objects, prefabs left out, in creation order
		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !IsPrefabPart(go)) yield return go;
		}

		static bool IsPrefabPart(GameObject go) { return go.transform.root.gameObject.isPrefab; }

		public static void Reset(int seed = 0)
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			Coroutines.Reset();
			Exceptions.Clear();
			building = 0;
			ActiveScene = null;
			QuitRequested = false;
			Time.Reset();
			Random.Seed(seed);
			Debug.logger.logEnabled = true;
			Resetting?.Invoke();
		}

		// marks a GameObject as a prefab: an asset outside the scene, never active, kept across loads; Instantiate copies it
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			go.sceneName = null;
			return go;
		}

		// runs build with Awake/OnEnable deferred; afterwards they run for the new objects in creation order
		public static void BuildScene(string sceneName, Action build)
		{
			ActiveScene = sceneName;
			int first = objects.Count;
			building++;
			try { build(); }
			finally { building--; }
			for (int i = first; i < objects.Count; i++)
				if (!objects[i].isPrefab && objects[i].sceneName == null) objects[i].sceneName = sceneName;
			if (building == 0) WakeAll();
		}

		static void WakeAll()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || mb.awoken || !mb.gameObject.activeInHierarchy) continue;
				Wake(mb);
				Enable(mb);
			}
		}

		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			BeforeUpdate?.Invoke();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Messages.Send(mb, "Start", null);
			}
			CallAll("Update");
			Coroutines.Run(false);
			CallAll("LateUpdate");
			Coroutines.Run(true);
			foreach (Object obj in pendingDestroy.ToArray())
			{
				pendingDestroy.Remove(obj);
				DestroyNow(obj);
			}
			AfterFrame?.Invoke();
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, method, null);
		}

		public static void Quit()
		{
			SendToScene("OnApplicationQuit", null);
			QuitRequested = true;
		}

		// The app goes to the background (true) or comes back (false), as Android sends it.
		public static void Pause(bool paused)
		{
			SendToScene("OnApplicationPause", paused);
		}

		// An application message to every active behaviour of the scenes (not to prefabs).
		static void SendToScene(string method, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isActiveAndEnabled && !IsPrefabPart(mb.gameObject)) Messages.Send(mb, method, arg);
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		internal static void Register(GameObject go)
		{
			go.sceneName = ActiveScene;
			objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (building == 0 && c.gameObject.activeInHierarchy)
			{
				Wake(mb);
				Enable(mb);
			}
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || building > 0) return;
			mb.awoken = true;
			Messages.Send(mb, "Awake", null);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.enableCalled || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
			mb.enableCalled = true;
			Messages.Send(mb, "OnEnable", null);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableCalled) return;
			mb.enableCalled = false;
			Messages.Send(mb, "OnDisable", null);
		}

		// after a SetActive or SetParent: messages for the part of the hierarchy whose activeInHierarchy changed
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Activate(go); else Deactivate(go, true);
		}

		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || !go.activeInHierarchy) continue;
				Wake(mb);
				Enable(mb);
			}
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go, bool root)
		{
			if (!root && !go.activeSelf) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				Disable(mb);
				Coroutines.StopAll(mb);
			}
			foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject, false);
		}

		internal static void QueueDestroy(Object obj) { pendingDestroy.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go, true);
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				go.transform.parentRef = null;
				MarkDestroyed(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					Forget(mb);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) Forget(mb);
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		// a destroyed script: its coroutines end, OnDestroy runs if it woke, and the frame loop drops it
		static void Forget(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			if (mb.awoken) Messages.Send(mb, "OnDestroy", null);
			behaviours.Remove(mb);
		}

		// components of the type on active scene objects, in creation order
		internal static IEnumerable<Object> FindActive(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void AddRegistered(GameObject go) { objects.Add(go); }
		internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }
	}
}
