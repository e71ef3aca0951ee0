// Stands in for UnityEngine.Screen: the screen size, set by the host or a test.
namespace UnityEngine
{
	public static partial class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}
}
