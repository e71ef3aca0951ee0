// Stands in for UnityEngine.Application: the platform is Android.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, tvOS }

	public static partial class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
	}
}
