// What the test classes share: a fresh save folder (deleted after the test) and, when asked, the test's own server stand-in;
// the game started on it as the host does, a later start on the main menu, the host's commands, clicks, the d-pad walk.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new folder name for each test instance, so no two tests share a save.
	/// </summary>
	protected string save = Path.Combine(Path.GetTempPath(), "bomb-hunters-test-" + Guid.NewGuid().ToString("N"));
	protected readonly GameServer server;   // the test's own server stand-in (withServer), which the game's requests reach

	protected GameTest(bool withServer = false)
	{
		if (!withServer)
			return;
		server = new GameServer();
		// Set in the constructor, before any Start, so the game's requests reach this test's
		// server.
		Host.ServerPort = server.port;
	}

	public void Dispose()
	{
		// true deletes the folder with the files the game wrote in it.
		server?.Dispose();
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	protected static UiManager Ui => Singleton<UiManager>.Instance;
	protected static SaveData Data => Singleton<GameSettings>.Instance.data;
	protected static GameMaster Master => Singleton<GameMaster>.Instance;
	protected static BombManager Bombs => Singleton<BombManager>.Instance;
	protected static Vector3 Cell => Bounce.instance.transform.position;   // the player's cell in a run

	// Starts the game on the save folder as the host does and lets it run until the first screen is up.
	protected void Start(bool debug = false)
	{
		Host.Start(save, debug);
		Host.Seconds(3f);
	}

	// A later start: a first start, the tutorial at state (Done: as after its promotion) and before applied, then quit
	// (the game saves) and started again (debug: a developer build); the main menu is up.
	protected void StartAtMainMenu(Action before = null, TutorialManager.State state = TutorialManager.State.Done, bool debug = false)
	{
		Start();
		// Set between the two starts, so the quit saves this state and the second start loads it.
		Singleton<TutorialManager>.Instance.state = state;
		before?.Invoke();
		Engine.Quit();
		Start(debug);
		// Fails if the later start does not land on the main menu.
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
	}

	// As StartAtMainMenu, until the main menu takes input.
	protected void StartPastTheTutorial()
	{
		Start();
		Singleton<TutorialManager>.Instance.state = TutorialManager.State.Done;
		Restart();
	}

	// Quits (the game saves) and starts again on the same save, until the main menu takes input.
	protected void Restart()
	{
		Engine.Quit();
		Host.Start(save);
		WaitForScreen(UiManager.Screens.MainMenu);
	}

	// Runs the host's commands; returns what they print.
	protected static string Do(params string[] commands)
	{
		var output = new StringWriter();
		foreach (var c in commands)
			Host.Command(c, output);
		return output.ToString();
	}

	protected static void Dpad(string arrow) { Do("click Canvas/ScreenGame/MainContainer/DpadRight/" + arrow); }

	// Hops cell by cell (x first, then z) to the cell at x, z with the d-pad; stops when a hop is refused.
	protected static void WalkTo(float x, int z)
	{
		// At most 40 hops, so a walk the d-pad never finishes still ends.
		for (int i = 0; i < 40; i++)
		{
			Vector3 c = Cell;
			// x counts as reached within 0.1; z is compared by rounding to the row.
			if (Mathf.Abs(c.x - x) > 0.1f) Dpad(c.x < x ? "Right" : "Left");
			else if (Mathf.RoundToInt(c.z) != z) Dpad(Mathf.RoundToInt(c.z) < z ? "Up" : "Down");
			else return;
			// An unchanged cell after a hop means it was refused; there is no retry.
			if (Cell == c) return;
		}
	}

	// After a run the main menu points at Characters while a character is newly affordable, its hint over all else: a
	// player follows it, then comes back.
	protected static void FollowTheCharactersHint()
	{
		if (Host.FindPath("Canvas/Tutorial/SwitchToCharacters") == null)
			return;
		Click("Canvas/Tutorial/SwitchToCharacters/ButtonCharacters/Button");
		WaitForScreen(UiManager.Screens.Characters);
		Do("key Escape");
		WaitForScreen(UiManager.Screens.MainMenu);
	}

	// Runs frames until screen is up and takes input (at most 10 s).
	protected static void WaitForScreen(UiManager.Screens screen)
	{
		// Ui may be null while the scene loads, so it is checked before its fields.
		for (int i = 0; i < 300 && !(Ui != null && Ui.currentScreen == screen && Ui.allowInputs); i++)
			Host.Frames(1);
		// Fails if the wait ran out first.
		Assert.Equal(screen, Ui.currentScreen);
	}

	// Clicks the object at path (as the host's `click`), which must take it, and lets the game react.
	protected static void Click(string path)
	{
		// The host prints nothing for a click it took; any output fails the test.
		Assert.Equal("", Do("click " + path));
	}

	// Clicks a button that has no path of its own (one of several clones).
	protected static void Click(Component button)
	{
		Assert.True(PointerFeed.Click(button.gameObject), "not clickable: " + Host.PathOf(button.transform));
		// As many frames as after a host command, so both Click forms let the game react alike.
		Host.Frames(Host.FramesAfterCommand);
	}
}
