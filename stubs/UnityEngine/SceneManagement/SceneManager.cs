// Stands in for Unity's SceneManager: scenes are built by host-registered builders; a load runs at the end of the Step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public partial struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get { return name != null && SceneManager.loaded.Contains(name); } }
	}

	public static partial class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
		internal static readonly HashSet<string> loaded = new HashSet<string>();

		static SceneManager()
		{
			Engine.AfterFrame += LoadPending;
			Engine.Resetting += () => { pending.Clear(); loaded.Clear(); };
		}

		// Host API: the builder that creates the scene's objects.
		public static void RegisterBuilder(string sceneName, Action build) { builders[sceneName] = build; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			// Unity logs an error for a scene it cannot load instead of throwing, as this stub
			// does.
			if (!builders.ContainsKey(sceneName)) throw new InvalidOperationException("No builder registered for scene " + sceneName);
			pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}

		/// <summary>
		/// Unity's GetSceneByName searches only loaded scenes, but this stub gives any name back;
		/// isLoaded still checks the loaded set.
		/// </summary>
		public static Scene GetSceneByName(string sceneName) { return new Scene { name = sceneName }; }

		static void LoadPending()
		{
			var loads = pending.ToList();
			pending.Clear();
			foreach (var load in loads)
			{
				if (load.Value == LoadSceneMode.Single)
				{
					foreach (var go in Engine.LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
						Engine.DestroyNow(go);
					loaded.Clear();
				}
				Engine.BuildScene(load.Key, builders[load.Key]);
				loaded.Add(load.Key);
			}
		}
	}
}
