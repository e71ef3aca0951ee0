// Stands in for Unity's Screen: a size and orientation the host sets.
namespace UnityEngine
{
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft }

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static partial class Screen
	{
		static ScreenOrientation? fixedOrientation;

		// Settable by the host.
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		// Follows the size unless the host sets it.
		public static ScreenOrientation orientation
		{
			get { return fixedOrientation ?? (height > width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft); }
			set { fixedOrientation = value; }
		}
	}
}
