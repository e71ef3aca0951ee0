// Stands in for Unity's Input: keys, named buttons, axes and touches, all fed through InputFeed.
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Space, Escape, H, I, M, N, V, Keypad1, Keypad2 }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public partial struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static partial class Input
	{
		public static bool GetKeyDown(KeyCode key) { return InputFeed.keysDown.Contains(key); }
		public static bool GetButton(string buttonName) { return InputFeed.buttonsDown.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return InputFeed.buttonsDown.Contains(buttonName); }

		public static float GetAxis(string axisName)
		{
			float value;
			return InputFeed.axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static int touchCount { get { return InputFeed.touches.Count; } }
		public static Touch GetTouch(int index) { return InputFeed.touches.Values.ElementAt(index); }

		// One name while InputFeed has a gamepad connected.
		public static string[] GetJoystickNames() { return InputFeed.joystick ? new[] { "Gamepad" } : new string[0]; }
	}
}
