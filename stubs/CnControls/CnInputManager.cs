// Stands in for CN Controls' CnInputManager: its virtual axes read the stand-in engine's input axes.
namespace CnControls
{
	public static class CnInputManager
	{
		public static float GetAxis(string axisName)
		{
			return UnityEngine.Input.GetAxis(axisName);
		}
	}
}
