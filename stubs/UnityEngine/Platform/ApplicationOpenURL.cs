// Stands in for UnityEngine.Application.OpenURL: the device would open the address; here it is only logged.
namespace UnityEngine
{
	public static partial class Application
	{
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}
}
