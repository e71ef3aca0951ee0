// Stands in for Unity's Application: an Android device; the host sets the persistent data folder.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android, tvOS }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static partial class Application
	{
		static string dataPath;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static string bundleIdentifier { get { return "com.bombhunters.game"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return dataPath; } }
		// Host API: the device's network state.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Host API: the folder that stands for the device's app storage (PlayerPrefs are read again from it).
		public static void SetPersistentDataPath(string path)
		{
			dataPath = path;
			PlayerPrefs.Unload();
		}

		public static void Quit() { Engine.Quit(); }

		// The device would open the address; here it is only logged.
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}
}
