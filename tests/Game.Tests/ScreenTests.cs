// The screens and moving between them (step 4): main menu, menu bar, navigation, options, pause, debug, theme letters,
// power-ups, pop-ups, the tutorial overlay, the app in the background, and the host reaching every button.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : IDisposable
{
	readonly string save = Path.Combine(Path.GetTempPath(), "bomb-hunters-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	static UiManager Ui => Singleton<UiManager>.Instance;
	static GameSettings Settings => Singleton<GameSettings>.Instance;

	// A later start (the tutorial at `state`, Done by default), on the main menu; debug: a developer build.
	void StartAtMainMenu(bool debug = false, TutorialManager.State state = TutorialManager.State.Done)
	{
		Host.Start(save);
		Host.Seconds(3f);
		Singleton<TutorialManager>.Instance.state = state;
		Engine.Quit();
		Host.Start(save, debug);
		Host.Seconds(3f);
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
	}

	// From the main menu into a run, past the run's first notification card, until Escape can pause it.
	static void StartRun()
	{
		Do("key Space", "wait 10");
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
	}

	static string Do(params string[] commands)
	{
		var output = new StringWriter();
		foreach (var c in commands)
			Host.Command(c, output);
		return output.ToString();
	}

	// Each main-menu button reaches its screen, and Escape there goes back where the screen's GoBack says.
	[Fact]
	public void MainMenuButtonsReachTheirScreensAndEscapeComesBack()
	{
		StartAtMainMenu(debug: true);
		var paths = new (string click, UiManager.Screens screen)[]
		{
			("ButtonCharacters/Button", UiManager.Screens.Characters), ("ButtonBarracks/Button", UiManager.Screens.Storage),
			("ButtonStore/Button", UiManager.Screens.Store), ("ButtonQuests/Button", UiManager.Screens.Quests),
			("ButtonOptions", UiManager.Screens.Options), ("ButtonThemeLetters", UiManager.Screens.ThemeLetters),
			("Debug/ButtonDebug", UiManager.Screens.Debug),
		};
		foreach (var p in paths)
		{
			Do("click Canvas/ScreenMainMenu/" + p.click, "wait 1");
			Assert.Equal(p.screen, Ui.currentScreen);
			Do("key Escape", "wait 1");
			Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		}
		// Profile and Leaderboard: the main menu hides their buttons at its Start; their handlers still open them.
		Assert.Null(Host.FindPath("Canvas/ScreenMainMenu/Profile/ButtonProfile"));
		Ui.screenMainMenu.ExecuteProfile();
		Do("wait 1");
		Assert.Equal(UiManager.Screens.Profile, Ui.currentScreen);
		Do("key Escape", "wait 1");
		Ui.screenMainMenu.ExecuteButtonLeaderboard();
		Do("wait 1");
		Assert.Equal(UiManager.Screens.Leaderboards, Ui.currentScreen);
		Do("key Escape", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);

		Do("key V", "wait 1");
		Assert.Equal(UiManager.Screens.DailyBonus, Ui.currentScreen);
		Do("key Escape", "wait 1");   // the daily bonus's GoBack does nothing
		Assert.Equal(UiManager.Screens.DailyBonus, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MenuBarShowsTheSaveAndOpensTheStoreOnItsTab()
	{
		StartAtMainMenu();
		Settings.data.coins = 1234;
		Settings.data.money = 56;
		Do("click Canvas/ScreenMainMenu/ButtonOptions", "wait 1");   // a screen switch updates the bar
		string shown = Host.DescribeScreen();
		Assert.Contains("text \"1,234\"", shown);
		Assert.Contains("text \"56\"", shown);

		Do("click Canvas/MenuBar/ButtonMoney", "wait 1");
		Assert.Equal(UiManager.Screens.Store, Ui.currentScreen);
		Assert.True(Ui.screenStore.toggleMoney.isOn);
		Assert.Contains("not clickable now", Do("click Canvas/MenuBar/ButtonCoins"));   // the bar is not interactable in the store
		Do("key Escape", "wait 1", "click Canvas/MenuBar/ButtonCoins", "wait 1");
		Assert.Equal(UiManager.Screens.Store, Ui.currentScreen);
		Assert.True(Ui.screenStore.toggleCoins.isOn);
		Assert.Empty(Engine.Exceptions);
	}

	// With a gamepad connected, the axes move the selection by position, Submit presses it, ButtonB goes back.
	[Fact]
	public void GamepadMovesTheSelectionSubmitPressesAndButtonBGoesBack()
	{
		StartAtMainMenu();
		Do("gamepad on", "wait 1");
		Assert.Equal("ButtonPlay", Controller.SelectedGameObject.name);
		Do("axis Vertical -1", "axis Vertical 0", "axis Horizontal 1", "axis Horizontal 0");
		Assert.Equal("ButtonStore", Controller.SelectedGameObject.transform.parent.name);
		Do("button Submit", "wait 1");
		Assert.Equal(UiManager.Screens.Store, Ui.currentScreen);
		Do("button ButtonB", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);

		Do("gamepad off", "wait 1", "button ButtonB", "wait 1");   // without a gamepad ButtonB is not read
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.False(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}

	static float Mixer(string name)
	{
		float value;
		Assert.True(Singleton<AudioManager>.Instance.masterMixer.GetFloat(name, out value));
		return value;
	}

	[Fact]
	public void OptionsSwitchSoundMusicFpsControlsAndLanguage()
	{
		StartAtMainMenu();
		Do("click Canvas/ScreenMainMenu/ButtonOptions", "wait 1");
		Do("click Canvas/ScreenOptions/Sounds/Toggle", "click Canvas/ScreenOptions/Music/Toggle");
		Assert.False(Settings.data.options.sound);
		Assert.False(Settings.data.options.music);
		Assert.Equal(-80f, Mixer("Sounds"));
		Assert.Equal(-80f, Mixer("Music"));
		Assert.Contains("Sounds: off", Host.DescribeScreen());
		Do("click Canvas/ScreenOptions/Sounds/Toggle");
		Assert.True(Settings.data.options.sound);
		Assert.Equal(0f, Mixer("Sounds"));

		bool fps = Settings.data.options.fps60;
		Do("click Canvas/ScreenOptions/Fps/Toggle");
		Assert.Equal(!fps, Settings.data.options.fps60);

		Do("click Canvas/ScreenOptions/Controls/ArrowRight");
		Assert.Equal(Controls.dpad_left, Settings.data.options.controls);
		Do("click Canvas/ScreenOptions/Language/ArrowRight");
		Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);
		Assert.DoesNotContain("Sounds: on", Host.DescribeScreen());
		Do("click Canvas/ScreenOptions/ButtonHome", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	// The arrows cycle swipe -> joystick -> dpad right -> dpad left -> swipe (right), and back (left), on both screens.
	[Fact]
	public void ControlsAndLanguageArrowsWrapAround()
	{
		StartAtMainMenu();
		var order = new[] { Controls.swipe, Controls.joystick, Controls.dpad_right, Controls.dpad_left };
		Settings.data.options.controls = Controls.swipe;
		foreach (var screen in new UiManager.Screens[] { UiManager.Screens.Options, UiManager.Screens.Pause })
		{
			if (screen == UiManager.Screens.Options)
				Do("click Canvas/ScreenMainMenu/ButtonOptions", "wait 1");
			else
			{
				Do("click Canvas/ScreenOptions/ButtonHome", "wait 1");
				StartRun();
				Do("key Escape", "wait 1");
			}
			Assert.Equal(screen, Ui.currentScreen);
			string row = screen == UiManager.Screens.Options ? "Canvas/ScreenOptions/Controls/" : "Canvas/ScreenPause/ControlsCard/";
			for (int i = 1; i <= 4; i++)
			{
				Do("click " + row + "ArrowRight");
				Assert.Equal(order[i % 4], Settings.data.options.controls);
			}
			Do("click " + row + "ArrowLeft");
			Assert.Equal(Controls.dpad_left, Settings.data.options.controls);
			Do("click " + row + "ArrowRight");

			string lang = screen == UiManager.Screens.Options ? "Canvas/ScreenOptions/Language/" : "Canvas/ScreenPause/LanguageCard/";
			Do("click " + lang + "ArrowLeft");
			Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);   // from the first to the last
			Do("click " + lang + "ArrowRight");
			Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PauseFromTheButtonAndEscapeResumesAndHomeEndsTheRun()
	{
		StartAtMainMenu();
		StartRun();
		Do("click Canvas/ScreenGame/MainContainer/ButtonPause", "wait 1");
		Assert.Equal(UiManager.Screens.Pause, Ui.currentScreen);
		Assert.Equal(0f, Time.timeScale);
		Do("click Canvas/ScreenPause/ButtonResume", "wait 1.5");
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameStateManager.isPaused);

		Do("key Escape", "wait 1");
		Assert.Equal(UiManager.Screens.Pause, Ui.currentScreen);
		Do("click Canvas/ScreenPause/SoundCard/ToggleSound");
		Assert.False(Settings.data.options.sound);
		Do("click Canvas/ScreenPause/ButtonHome", "wait 4");
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DebugScreenChangesTheSaveAndResetDataStartsAfresh()
	{
		StartAtMainMenu(debug: true);
		int coins = Settings.data.coins, money = Settings.data.money, bombs = Settings.data.defusedBombs;
		Do("click Canvas/ScreenMainMenu/Debug/ButtonDebug", "wait 1");
		Do("click Canvas/ScreenDebug/ButtonAddCoins", "click Canvas/ScreenDebug/ButtonAddMoney", "click Canvas/ScreenDebug/ButtonAddBombs");
		Assert.Equal(coins + 1000, (int)Settings.data.coins);
		Assert.Equal(money + 1000, (int)Settings.data.money);
		Assert.Equal(bombs + 1000, (int)Settings.data.defusedBombs);
		int emp = Settings.data.empCount, flash = Settings.data.flashCount;
		Do("click Canvas/ScreenDebug/EmpRight", "click Canvas/ScreenDebug/FlashRight", "click Canvas/ScreenDebug/FlashRight", "click Canvas/ScreenDebug/FlashLeft");
		Assert.Equal(emp + 1, (int)Settings.data.empCount);
		Assert.Equal(flash + 1, (int)Settings.data.flashCount);
		Do("pick Canvas/ScreenDebug/Quality 0");
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		Do("click Canvas/ScreenDebug/ButtonResetData", "wait 3");
		Assert.Equal(0, (int)Settings.data.defusedBombs);
		Assert.Equal(TutorialManager.State.Start, Singleton<TutorialManager>.Instance.state);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ThemeLettersShowTheSavedLettersAndPage()
	{
		StartAtMainMenu();
		Settings.data.themeLetters[0].collected[0] = true;   // the B of BOMB HUNTERS
		Settings.data.themeLetters[0].notified[0] = true;
		Do("click Canvas/ScreenMainMenu/ButtonThemeLetters", "wait 1");
		Assert.Contains("text \"B\"", Host.DescribeScreen());
		Assert.Null(Host.FindPath("Canvas/ScreenThemeLetters/ArrowLeft"));
		Do("click Canvas/ScreenThemeLetters/ArrowRight");
		Assert.DoesNotContain("text \"B\"", Host.DescribeScreen());
		Do("click Canvas/ScreenThemeLetters/ArrowLeft");
		Assert.Contains("text \"B\"", Host.DescribeScreen());
		Do("click Canvas/ScreenThemeLetters/ButtonHome", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PowerUpsScreenPagesAndGoesBackToStorage()
	{
		StartAtMainMenu();
		Do("click Canvas/ScreenMainMenu/ButtonBarracks/Button", "wait 1", "click Canvas/ScreenStorage/ButtonPowerUps", "wait 1");
		Assert.Equal(UiManager.Screens.PowerUps, Ui.currentScreen);
		Assert.Null(Host.FindPath("Canvas/ScreenPowerUps/ArrowLeft"));
		Do("click Canvas/ScreenPowerUps/ArrowRight", "wait 1", "click Canvas/ScreenPowerUps/ArrowRight", "wait 1");
		Assert.Null(Host.FindPath("Canvas/ScreenPowerUps/ArrowRight"));   // the last page
		Do("click Canvas/ScreenPowerUps/ArrowLeft", "wait 1");
		Assert.NotNull(Host.FindPath("Canvas/ScreenPowerUps/ArrowRight"));
		Do("click Canvas/ScreenPowerUps/ButtonHome", "wait 1");
		Assert.Equal(UiManager.Screens.Storage, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}
}
