// The start: plays Unity's part (scene builders, fixed-step frames, input commands) for the program and the tests.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	public const float Step = 1f / 30f;          // one frame
	public const int FramesAfterCommand = 10;    // frames run after each command so the game reacts
	public const int ScreenWidth = 1920, ScreenHeight = 1080;

	// Registers one builder for each scene name the game loads.
	public static void RegisterScenes()
	{
		SceneManager.RegisterBuilder("Loader", LoaderScene.Build);
		SceneManager.RegisterBuilder("Overscan", OverscanScene.Build);
		SceneManager.RegisterBuilder("Menu", MenuScene.Build);
		SceneManager.RegisterBuilder("Game", GameScene.Build);
	}

	// Fresh engine, save folder, screen and host map; then loads Loader (built at the end of the next frame).
	public static void Start(string saveFolder)
	{
		Engine.Reset();
		Directory.CreateDirectory(saveFolder);
		Application.SetPersistentDataPath(Path.GetFullPath(saveFolder));
		Screen.width = ScreenWidth;
		Screen.height = ScreenHeight;
		WWW.HostMap["game-server.example"] = "127.0.0.1:" + ServerPort;
		WWW.HostMap["servertime.example"] = "127.0.0.1:" + ServerPort;
		RegisterScenes();
		SceneManager.LoadScene("Loader");
	}

	// The server stand-in's port (step 7); until it runs, requests fail as offline.
	public static int ServerPort = 8787;

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
			Engine.Step(Step);
	}

	public static void Seconds(float seconds)
	{
		Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Step)));
	}

	// Runs one typed command; returns false when the host should end. Output goes to output.
	public static bool Command(string line, TextWriter output)
	{
		string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
			return true;
		string arg = parts.Length > 1 ? parts[1] : null;
		switch (parts[0].ToLowerInvariant())
		{
			case "key":
				KeyCode key;
				if (arg == null || !Enum.TryParse(arg, true, out key)) { output.WriteLine("unknown key: " + arg); return true; }
				InputFeed.PressKey(key);
				break;
			case "button":
				if (arg == null) { output.WriteLine("button needs a name"); return true; }
				InputFeed.PressButton(arg);
				break;
			case "axis":
				float value;
				if (parts.Length < 3 || !TryParse(parts[2], out value))
				{ output.WriteLine("axis needs a name and a value"); return true; }
				InputFeed.SetAxis(arg, value);
				break;
			case "gamepad":
				InputFeed.joysticks.Clear();
				if (arg == "on") InputFeed.joysticks.Add("Gamepad");
				break;
			case "swipe":
				if (!Swipe(arg)) { output.WriteLine("swipe up|down|left|right|tap"); return true; }
				break;
			case "click":
			case "tap":
				var target = arg == null ? null : GameObject.Find(string.Join(" ", parts.Skip(1)));
				if (target == null) { output.WriteLine("not found: " + arg); return true; }
				bool pressed = PointerFeed.Press(target);   // a finger stays down one frame (the d-pad moves while held)
				Frames(1);
				if (!(PointerFeed.Release(target) | pressed)) output.WriteLine("not clickable now: " + arg);
				break;
			case "drag":
				var from = arg == null ? null : GameObject.Find(arg);
				var to = parts.Length > 2 ? GameObject.Find(parts[2]) : null;
				if (from == null || to == null) { output.WriteLine("drag needs two paths of active objects"); return true; }
				if (!PointerFeed.Drag(from, to)) output.WriteLine("drag refused");
				break;
			case "wait":
				float seconds;
				if (arg == null || !TryParse(arg, out seconds))
				{ output.WriteLine("wait needs seconds"); return true; }
				Seconds(seconds);
				return !Engine.QuitRequested;
			case "screen":
				output.Write(DescribeScreen());
				return true;
			case "quit":
				Engine.Quit();
				return false;
			default:
				output.WriteLine("unknown command: " + parts[0] + " (key, button, axis, gamepad, swipe, click, drag, wait, screen, quit)");
				return true;
		}
		Frames(FramesAfterCommand);
		return !Engine.QuitRequested;
	}

	static bool TryParse(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// A one-finger swipe from the screen's centre over three frames: began, moved, ended.
	public static bool Swipe(string direction)
	{
		Vector2 d;
		switch (direction)
		{
			case "up": d = Vector2.up; break;
			case "down": d = Vector2.down; break;
			case "left": d = Vector2.left; break;
			case "right": d = Vector2.right; break;
			case "tap": d = Vector2.zero; break;   // a touch that does not move
			default: return false;
		}
		Vector2 start = new Vector2(ScreenWidth / 2f, ScreenHeight / 2f);
		Vector2 end = start + d * (ScreenHeight * 0.2f);
		InputFeed.Touch(0, start, TouchPhase.Began);
		Frames(1);
		InputFeed.Touch(0, end, TouchPhase.Moved);
		Frames(1);
		InputFeed.Touch(0, end, TouchPhase.Ended);
		Frames(1);
		return true;
	}

	// The current UiManager screen with the texts and buttons active on it (buttons by the path `click` takes).
	public static string DescribeScreen()
	{
		var sb = new StringBuilder();
		var ui = UnityEngine.Object.FindObjectOfType<UiManager>();
		if (ui == null)
			return "screen: none (no UiManager)\n";
		sb.AppendLine("screen: " + ui.currentScreen);
		// The screen, and the tutorial and pop-ups shown over it (the tutorial lifts the buttons it points at out of the screen).
		foreach (Component part in new Component[] { ui.currentUiScreen, ui.tutorial, Singleton<PopUpManager>.Instance })
			if (part != null && part.gameObject.activeInHierarchy)
				Describe(part, sb);
		if (ui.currentScreen == UiManager.Screens.Game) RunView.Describe(sb);
		return sb.ToString();
	}

	static void Describe(Component part, StringBuilder sb)
	{
		foreach (var text in part.GetComponentsInChildren<Text>())
			if (!string.IsNullOrEmpty(text.text))
				sb.AppendLine("  text \"" + text.text.Replace("\n", " ") + "\"");
		foreach (var button in part.GetComponentsInChildren<Button>())
			sb.AppendLine("  button " + PathOf(button.transform) + (button.interactable ? "" : " (not interactable)"));
	}

	public static string PathOf(Transform t)
	{
		string path = t.name;
		for (var p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
