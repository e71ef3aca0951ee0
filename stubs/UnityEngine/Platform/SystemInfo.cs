// Stands in for Unity's SystemInfo: the values of one fixed device.
namespace UnityEngine
{
	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
	}
}
