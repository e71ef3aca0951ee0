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

	// A developer build: GameSettings.debug on (the main menu's Debug button).
	public static bool DebugBuild;

	// Fresh engine, save folder, screen and host map; then loads Loader (built at the end of the next frame).
	public static void Start(string saveFolder, bool debugBuild = false)
	{
		Engine.Reset();
		DebugBuild = debugBuild;
		Directory.CreateDirectory(saveFolder);
		Application.SetPersistentDataPath(Path.GetFullPath(saveFolder));
		Screen.width = ScreenWidth;
		Screen.height = ScreenHeight;
		WWW.HostMap["game-server.example"] = "127.0.0.1:" + ServerPort;
		WWW.HostMap["servertime.example"] = "127.0.0.1:" + ServerPort;
		WWW.HostMap["game-time.example"] = "127.0.0.1:" + ServerPort;
		RegisterScenes();
		SceneManager.LoadScene("Loader");
	}

	// The server stand-in's port (stubs/GameServer: the host's start and the tests start it); while none runs, requests fail as offline.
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
			case "swipe":
			case "touch":   // a touch that does not move: swipe tap
				if (!Swipe(parts[0].ToLowerInvariant() == "touch" ? "tap" : arg)) { output.WriteLine("swipe up|down|left|right|tap"); return true; }
				break;
			case "click":
			case "tap":
				var target = arg == null ? null : FindPath(string.Join(" ", parts.Skip(1)));
				if (target == null) { output.WriteLine("not found: " + arg); return true; }
				bool pressed = PointerFeed.Press(target);   // a finger stays down one frame (the d-pad moves while held)
				Frames(1);
				if (!(PointerFeed.Release(target) | pressed)) output.WriteLine("not clickable now: " + arg);
				break;
			case "drag":
				var from = arg == null ? null : FindPath(arg);
				var to = parts.Length > 2 ? FindPath(parts[2]) : null;
				if (from == null || to == null) { output.WriteLine("drag needs two paths of active objects"); return true; }
				if (!PointerFeed.Drag(from, to)) output.WriteLine("drag refused");
				break;
			case "type":
				var field = arg == null ? null : FindPath(arg);
				var input = field == null ? null : field.GetComponent<InputField>();
				if (input == null) { output.WriteLine("type needs the path of an active input field"); return true; }
				input.text = string.Join(" ", parts.Skip(2));
				input.onEndEdit.Invoke(input.text);
				break;
			case "hold":
			case "release":
				var held = arg == null ? null : FindPath(arg);
				if (held == null) { output.WriteLine("not found: " + arg); return true; }
				if (!(parts[0].ToLowerInvariant() == "hold" ? PointerFeed.Press(held) : PointerFeed.Up(held))) output.WriteLine("nothing to " + parts[0] + " there: " + arg);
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
			case "background":
				Engine.Pause(true);
				break;
			case "foreground":
				Engine.Pause(false);
				break;
			case "gamepad":
				InputFeed.ConnectJoystick(arg != "off");
				break;
			case "pick":
				var dropdown = arg == null ? null : FindPath(arg)?.GetComponent<Dropdown>();
				int option;
				if (dropdown == null || parts.Length < 3 || !int.TryParse(parts[2], out option))
				{ output.WriteLine("pick needs a dropdown's path and an option number"); return true; }
				dropdown.value = option;
				break;
			default:
				output.WriteLine("unknown command: " + parts[0] + " (key, button, axis, swipe, click, drag, type, touch, hold, release, pick, wait, screen, background, foreground, gamepad, quit)");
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
		// The screen, the menu bar, and the tutorial, pop-ups and on-screen notification shown over it (the tutorial
		// lifts the buttons it points at out of the screen); a faded-out part lists nothing.
		foreach (Component part in new Component[] { ui.currentUiScreen, ui.menuBar, ui.tutorial, Singleton<PopUpManager>.Instance, ui.screenNotificationText })
			if (part != null && part.gameObject.activeInHierarchy)
				Describe(part, sb);
		if (ui.currentScreen == UiManager.Screens.Game)
		{
			RunView.Describe(sb);
			BombTimerView.Describe(sb);
		}
		if (ui.currentScreen == UiManager.Screens.MiniGames) MiniGameView.Describe(sb);
		return sb.ToString();
	}

	static void Describe(Component part, StringBuilder sb)
	{
		if (part is UiTutorial)   // the hints the tutorial shows
			foreach (Transform hint in part.transform)
				if (hint.gameObject.activeSelf)
					sb.AppendLine("  hint " + hint.name);
		foreach (var text in part.GetComponentsInChildren<Text>())
			if (!string.IsNullOrEmpty(text.text) && Shown(text))
				sb.AppendLine("  text \"" + text.text.Replace("\n", " ") + "\"");
		foreach (var button in part.GetComponentsInChildren<Button>())
			if (Shown(button))
				sb.AppendLine("  button " + PathOf(button.transform) + (button.interactable ? "" : " (not interactable)")
					+ (PointerFeed.Reachable(button.gameObject) ? "" : " (not clickable)"));
		foreach (var input in part.GetComponentsInChildren<InputField>())
			sb.AppendLine("  input " + PathOf(input.transform) + " \"" + input.text + "\"");
		foreach (var toggle in part.GetComponentsInChildren<Toggle>())
			sb.AppendLine("  toggle " + PathOf(toggle.transform) + (toggle.isOn ? " on" : " off"));
		foreach (var dropdown in part.GetComponentsInChildren<Dropdown>())
			sb.AppendLine("  dropdown " + PathOf(dropdown.transform) + " " + dropdown.value + " of " + dropdown.options.Count);
	}

	// Not faded out: no CanvasGroup on it or above it at alpha 0.
	static bool Shown(Component c)
	{
		for (Transform t = c.transform; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0f)
				return false;
		return true;
	}

	// The path `click` takes: names from the root down; "Name#2" is the second active child of that name
	// (cloned cards share one name).
	public static string PathOf(Transform t)
	{
		string path = null;
		for (; t != null; t = t.parent)
		{
			var siblings = t.parent == null ? Roots() : Children(t.parent);
			int n = siblings.Where(s => s.name == t.name && s.gameObject.activeInHierarchy).TakeWhile(s => s != t).Count() + 1;
			path = t.name + (n > 1 ? "#" + n : "") + (path == null ? "" : "/" + path);
		}
		return path;
	}

	// The active object at a path that PathOf gives.
	public static GameObject FindPath(string path)
	{
		Transform t = null;
		foreach (string part in path.Trim('/').Split('/'))
		{
			string name = part;
			int hash = part.LastIndexOf('#'), n;
			if (hash <= 0 || !int.TryParse(part.Substring(hash + 1), out n)) n = 1;
			else name = part.Substring(0, hash);
			t = (t == null ? Roots() : Children(t)).Where(c => c.name == name && c.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault();
			if (t == null) return null;
		}
		return t == null ? null : t.gameObject;
	}

	static System.Collections.Generic.IEnumerable<Transform> Roots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
	}

	static System.Collections.Generic.IEnumerable<Transform> Children(Transform t)
	{
		for (int i = 0; i < t.childCount; i++)
			yield return t.GetChild(i);
	}
}
