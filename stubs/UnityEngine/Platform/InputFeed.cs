// The stand-in's own input API (not Unity's): the host and tests feed Input through it.
// Edge states (key/button down, touch Began/Ended) last exactly one Step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class InputFeed
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly SortedDictionary<int, Touch> touches = new SortedDictionary<int, Touch>();
		internal static bool joystick;

		static InputFeed()
		{
			Engine.AfterFrame += EndFrame;
			Engine.Resetting += Clear;
		}

		// Down and held for this Step, released at its end.
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		public static void PressButton(string name) { buttonsDown.Add(name); }

		public static void SetAxis(string name, float value) { axes[name] = value; }

		// A gamepad connected (true) or taken away.
		public static void ConnectJoystick(bool connected) { joystick = connected; }

		// A touch keeps its last position; Began and Moved turn Stationary, Ended goes, after one Step.
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			touches[fingerId] = new Touch { fingerId = fingerId, position = position, phase = phase };
		}

		public static void Clear()
		{
			keysDown.Clear(); buttonsDown.Clear();
			axes.Clear(); touches.Clear(); joystick = false;
		}

		static void EndFrame()
		{
			keysDown.Clear();
			buttonsDown.Clear();
			foreach (var t in touches.Values.ToList())
			{
				if (t.phase == TouchPhase.Ended) touches.Remove(t.fingerId);
				else touches[t.fingerId] = new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary };
			}
		}
	}
}
