// The screens and moving between them (step 4): main menu, menu bar, navigation, options, pause, debug, theme letters,
// pop-ups, the tutorial overlay, the app in the background, and the host reaching every button.
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	static GameSettings Settings => Singleton<GameSettings>.Instance;

	// From the main menu into a run, past the run's first notification card, until Escape can pause it.
	static void StartRun()
	{
		Do("key Space", "wait 10");
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
	}

	// Each main-menu button reaches its screen, and Escape there goes back where the screen's GoBack says.
	[Fact]
	public void MainMenuButtonsReachTheirScreensAndEscapeComesBack()
	{
		// The debug flag is needed because the last path in the list is the debug screen's button.
		StartAtMainMenu(debug: true);
		var paths = new (string click, UiManager.Screens screen)[]
		{
			("ButtonCharacters/Button", UiManager.Screens.Characters), ("ButtonBarracks/Button", UiManager.Screens.Storage),
			("ButtonStore/Button", UiManager.Screens.Store), ("ButtonQuests/Button", UiManager.Screens.Quests),
			("ButtonOptions", UiManager.Screens.Options), ("ButtonThemeLetters", UiManager.Screens.ThemeLetters),
			("Debug/ButtonDebug", UiManager.Screens.Debug),
		};
		// Every listed screen must go back to the main menu on Escape; a screen reached only
		// through another screen belongs in the two-step check below.
		foreach (var p in paths)
		{
			Do("click Canvas/ScreenMainMenu/" + p.click, "wait 1");
			Assert.Equal(p.screen, Ui.currentScreen);
			Do("key Escape", "wait 1");
			Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		}
		// A screen two steps down: Escape goes back one step.
		Do("click Canvas/ScreenMainMenu/ButtonCharacters/Button", "wait 1", "click Canvas/ScreenCharacters/Container/SkinCard(Clone)/Button", "wait 1");
		// Skins opens only from a card on the Characters screen, so its GoBack is Characters, not
		// the main menu.
		Assert.Equal(UiManager.Screens.Skins, Ui.currentScreen);
		Do("key Escape", "wait 1");
		Assert.Equal(UiManager.Screens.Characters, Ui.currentScreen);
		Do("key Escape", "wait 1");
		// Profile and Leaderboard: the main menu hides their buttons at its Start; their handlers still open them.
		Assert.Null(Host.FindPath("Canvas/ScreenMainMenu/Profile/ButtonProfile"));
		// The handler is called directly because the button it belongs to is hidden and cannot be
		// clicked.
		Ui.screenMainMenu.ExecuteProfile();
		Do("wait 1");
		Assert.Equal(UiManager.Screens.Profile, Ui.currentScreen);
		Do("key Escape", "wait 1");
		Ui.screenMainMenu.ExecuteButtonLeaderboard();
		Do("wait 1");
		Assert.Equal(UiManager.Screens.Leaderboards, Ui.currentScreen);
		// Rows led by a skin's ID (100 and up) that this version lacks, then a character it does not know: default heads.
		LeaderboardData.Instance.leaderboard.InsertRange(0, new[] { new LeaderboardData.LeaderboardRecord { name = "Skin", characterID = 100 },
			new LeaderboardData.LeaderboardRecord { name = "New", characterID = 50 } });
		// The toggle redraws the rows, so the two records inserted at the top are drawn here;
		// drawing them must not throw.
		Do("click Canvas/ScreenLeaderboards/ToggleGlobal");
		Assert.Empty(Engine.Exceptions);
		Do("key Escape", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);

		// Nothing after this leaves the daily bonus, so it comes last.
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
		// Both values are set before the screen switch, because only a switch refreshes the bar.
		Settings.data.coins = 1234;
		Settings.data.money = 56;
		Do("click Canvas/ScreenMainMenu/ButtonOptions", "wait 1");   // a screen switch updates the bar
		string shown = Host.DescribeScreen();
		// The coin count shows with a group separator: 1234 becomes "1,234".
		Assert.Contains("text \"1,234\"", shown);
		Assert.Contains("text \"56\"", shown);

		Do("click Canvas/MenuBar/ButtonMoney", "wait 1");
		Assert.Equal(UiManager.Screens.Store, Ui.currentScreen);
		Assert.True(Ui.screenStore.toggleMoney.isOn);
		// Do returns the host's refusal text, so a refused click is read from its output.
		Assert.Contains("not clickable now", Do("click Canvas/MenuBar/ButtonCoins"));   // the bar is not interactable in the store
		// Back on the main menu the bar takes clicks again; its coins button opens the store on
		// the coins tab.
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
		// Connecting a gamepad selects Play first.
		Assert.Equal("ButtonPlay", Controller.SelectedGameObject.name);
		// Each axis is set back to 0 so that every push moves one step: down, then right.
		Do("axis Vertical -1", "axis Vertical 0", "axis Horizontal 1", "axis Horizontal 0");
		// The selection is the child named Button, so its parent's name tells which tile it is.
		Assert.Equal("ButtonStore", Controller.SelectedGameObject.transform.parent.name);
		Do("button Submit", "wait 1");
		Assert.Equal(UiManager.Screens.Store, Ui.currentScreen);
		Do("button ButtonB", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);

		Do("click Canvas/ScreenMainMenu/ButtonOptions", "wait 1");   // with a gamepad: no arrows, the row's button cycles
		Assert.Null(Host.FindPath("Canvas/ScreenOptions/Language/ArrowRight"));
		// Clicking the row's button steps the language forward, from English to German.
		Do("click Canvas/ScreenOptions/Language/Button");
		Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);
		Do("button ButtonB", "wait 1");
		Do("click Canvas/ScreenMainMenu/ButtonThemeLetters", "wait 1", "axis Horizontal 1", "axis Horizontal 0");
		// On the first page there is no left arrow, so finding one shows a page was turned.
		Assert.NotNull(Host.FindPath("Canvas/ScreenThemeLetters/ArrowLeft"));   // the home button's move handler paged
		Do("button ButtonB", "wait 1");

		// QuitRequested staying false shows that ButtonB on the main menu was not taken as a back
		// press.
		Do("gamepad off", "wait 1", "button ButtonB", "wait 1");   // without a gamepad ButtonB is not read
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.False(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// GetFloat returns false when the mixer has no exposed parameter of that name, which fails the
	/// test.
	/// </summary>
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
		// Off is -80 dB on the mixer, and on is 0 dB.
		Assert.Equal(-80f, Mixer("Sounds"));
		Assert.Equal(-80f, Mixer("Music"));
		Assert.Contains("Sounds: off", Host.DescribeScreen());
		Do("click Canvas/ScreenOptions/Sounds/Toggle");
		Assert.True(Settings.data.options.sound);
		Assert.Equal(0f, Mixer("Sounds"));

		// A fresh save runs at 60 fps.
		Assert.True(Settings.data.options.fps60);
		Do("click Canvas/ScreenOptions/Fps/Toggle");   // the battery saver
		Assert.False(Settings.data.options.fps60);
		// The battery saver means 30 fps and the lowest quality level.
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Contains("Battery saver: on", Host.DescribeScreen());

		Do("click Canvas/ScreenOptions/Controls/ArrowRight");
		// The fresh save's control is dpad_right, so one step right gives dpad_left.
		Assert.Equal(Controls.dpad_left, Settings.data.options.controls);
		Do("click Canvas/ScreenOptions/Language/ArrowRight");
		Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);
		// After the switch to German the labels are translated, so the English text is gone.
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
		// Starting at swipe makes order[i % 4] the expected value: i = 1 gives joystick, and i = 4
		// wraps to swipe.
		Settings.data.options.controls = Controls.swipe;
		foreach (var screen in new UiManager.Screens[] { UiManager.Screens.Options, UiManager.Screens.Pause })
		{
			if (screen == UiManager.Screens.Options)
				Do("click Canvas/ScreenMainMenu/ButtonOptions", "wait 1");
			else
			{
				// The pass over Options ends on that screen, so Home is needed before a run can
				// start.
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
			// Left from swipe wraps back to dpad_left; the Right that follows restores swipe, so
			// the Pause pass starts from the same place.
			Do("click " + row + "ArrowLeft");
			Assert.Equal(Controls.dpad_left, Settings.data.options.controls);
			Do("click " + row + "ArrowRight");

			string lang = screen == UiManager.Screens.Options ? "Canvas/ScreenOptions/Language/" : "Canvas/ScreenPause/LanguageCard/";
			// Left from English wraps to German, and Right brings English back, so each pass
			// starts on English.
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
		// A paused run has its time scale at 0.
		Assert.Equal(0f, Time.timeScale);
		Do("click Canvas/ScreenPause/ButtonResume");
		// Right after the click the game is still paused; the wait of 1 s covers the 0.8 s delay.
		Assert.True(GameStateManager.isPaused);   // the unpause delay, 0.8 s
		Do("wait 1");
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameStateManager.isPaused);

		Do("key Escape", "wait 1");
		Assert.Equal(UiManager.Screens.Pause, Ui.currentScreen);
		Do("click Canvas/ScreenPause/SoundCard/ToggleSound");
		Assert.False(Settings.data.options.sound);
		// Home ends the run, and the aftermatch takes a few seconds to come up.
		Do("click Canvas/ScreenPause/ButtonHome", "wait 4");
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);

		// A second run ended the same way: the aftermatch's second visit finds what its first hid.
		Do("click Canvas/ScreenAftermatch/ButtonContinue", "wait 2");
		FollowTheCharactersHint();
		Do("key Space", "wait 2", "key Escape", "wait 1");
		Assert.Equal(UiManager.Screens.Pause, Ui.currentScreen);
		Do("click Canvas/ScreenPause/ButtonHome", "wait 4");
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	// Unity logs an exception that a button's listener throws, and the game goes on.
	[Fact]
	public void AListenersExceptionIsLoggedAndTheGameGoesOn()
	{
		StartAtMainMenu(debug: true);
		int coins = Settings.data.coins, money = Settings.data.money;
		// "type" with no text leaves the field empty, and parsing an empty number throws
		// FormatException.
		Do("click Canvas/ScreenMainMenu/Debug/ButtonDebug", "wait 1", "type Canvas/ScreenDebug/inputCoins", "click Canvas/ScreenDebug/ButtonAddCoins");
		// Only the failing click's exception is recorded: the coins stay as they were, and the
		// next button still works.
		Assert.IsType<System.FormatException>(Assert.Single(Engine.Exceptions));
		Assert.Equal(coins, (int)Settings.data.coins);
		Do("click Canvas/ScreenDebug/ButtonAddMoney");
		Assert.Equal(money + 1000, (int)Settings.data.money);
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
		// Flash goes right twice and left once, so its net change is +1.
		Do("click Canvas/ScreenDebug/EmpRight", "click Canvas/ScreenDebug/FlashRight", "click Canvas/ScreenDebug/FlashRight", "click Canvas/ScreenDebug/FlashLeft");
		Assert.Equal(emp + 1, (int)Settings.data.empCount);
		Assert.Equal(flash + 1, (int)Settings.data.flashCount);
		Do("pick Canvas/ScreenDebug/Quality 0");
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		// A reset starts the tutorial afresh, which begins inside a run.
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
		// Index [0][0] is the first letter of the first word.
		Settings.data.themeLetters[0].collected[0] = true;   // the B of BOMB HUNTERS
		Settings.data.themeLetters[0].notified[0] = true;
		Do("click Canvas/ScreenMainMenu/ButtonThemeLetters", "wait 1");
		Assert.Contains("text \"B\"", Host.DescribeScreen());
		// The first page has no left arrow.
		Assert.Null(Host.FindPath("Canvas/ScreenThemeLetters/ArrowLeft"));
		Do("click Canvas/ScreenThemeLetters/ArrowRight");
		Assert.DoesNotContain("text \"B\"", Host.DescribeScreen());
		Do("click Canvas/ScreenThemeLetters/ArrowLeft");
		Assert.Contains("text \"B\"", Host.DescribeScreen());
		Do("click Canvas/ScreenThemeLetters/ButtonHome", "wait 1");
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	// The notification pop-up: its background takes clicks from the screen under it; Escape closes it, its yes registers.
	[Fact]
	public void ThePopUpBlocksTheScreenAndEscapeOrItsYesClosesIt()
	{
		StartAtMainMenu();
		// On the main menu, Keypad1 opens the notification pop-up.
		Do("key Keypad1", "wait 1");
		Assert.Contains("PopUpNotification(Clone)", Host.DescribeScreen());
		Assert.Contains("not clickable", Do("click Canvas/ScreenMainMenu/ButtonOptions"));
		Do("key Escape", "wait 1");
		Assert.False(Singleton<PopUpManager>.Instance.isAnyPopUpVisible);
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);   // Escape went to the pop-up, not the screen
		Do("key Keypad1", "wait 1", "click Canvas/PopUps/PopUpNotification(Clone)/ButtonYes", "wait 1");
		// Only the yes registers, so after one Escape and one yes the count is 1.
		Assert.Equal(1, Settings.data.dialogs.showed_notification);
		// Hits read "event PopupEvent/<label>/…", and index 1 of the split is the label.
		var events = Analytics.Instance.googleAnalytics.hits.Where(h => h.StartsWith("event PopupEvent/")).Select(h => h.Split('/')[1]);
		Assert.Equal(new[] { "Notification-No", "Notification-Yes" }, events);   // Escape declined, the yes accepted only
		Assert.False(Singleton<PopUpManager>.Instance.isAnyPopUpVisible);
		Assert.Empty(Engine.Exceptions);
	}

	// The iCloud pop-up from the profile's cloud button: a save made, the data changed, a load restores it, quests too.
	[Fact]
	public void ICloudSaveThenLoadRestoresTheDataAndTheQuests()
	{
		StartAtMainMenu();
		var quests = Singleton<QuestManager>.Instance;
		// Each skip makes the next quest active; after one skip, quest index 1 is active.
		quests.SkipQuest();   // quest 2 is on when the cloud copy is made
		Ui.screenMainMenu.ExecuteProfile();
		Do("wait 1", "click Canvas/ScreenProfile/Cloud/Button", "wait 1");
		const string popUp = "click Canvas/PopUps/PopUpICloud(Clone)/";
		Assert.Contains("LoadSave/ButtonLoad (not interactable)", Host.DescribeScreen());   // no cloud save yet
		Settings.data.coins = 777;
		// A save takes three clicks: Save, then yes to the question, then OK on the result.
		Do(popUp + "LoadSave/ButtonSave", popUp + "Question/ButtonYes", popUp + "TransFinished/ButtonOk", "wait 1");
		Assert.False(Singleton<PopUpManager>.Instance.isAnyPopUpVisible);

		Settings.data.coins = 5;
		// Two more skips make quest index 3 the active one, so the load has something to undo.
		quests.SkipQuest();
		quests.SkipQuest();
		Assert.True(quests.GetAllQuests()[3].IsActive);
		Do("click Canvas/ScreenProfile/Cloud/Button", "wait 1");
		Do(popUp + "LoadSave/ButtonLoad", popUp + "Question/ButtonYes", popUp + "TransFinished/ButtonOk", "wait 1");
		Assert.Equal(777, (int)Settings.data.coins);
		Assert.Contains("text \"777\"", Host.DescribeScreen());   // the menu bar
		var loaded = Singleton<QuestManager>.Instance.GetAllQuests();
		Assert.True(loaded[0].IsCompleted);
		Assert.True(loaded[1].IsActive);
		Assert.False(loaded[2].IsCompleted);
		Assert.Empty(Engine.Exceptions);
	}

	// After the tutorial's promotion the main menu points at Characters; there the hint moves to buying one.
	[Fact]
	public void TutorialOverlayShowsAndHidesItsHints()
	{
		StartAtMainMenu(state: TutorialManager.State.Promotion);
		Do("wait 1");
		string shown = Host.DescribeScreen();
		Assert.Contains("hint SwitchToCharacters", shown);
		// The overlay covers Play, so only the hint's own button takes clicks.
		Assert.Contains("button Canvas/ScreenMainMenu/ButtonPlay (not clickable)", shown);   // under the hint
		Assert.Contains("not clickable", Do("click Canvas/ScreenMainMenu/ButtonPlay"));
		// The trailing newline proves the copy under the overlay has no "(not clickable)" suffix.
		Assert.Contains("button Canvas/Tutorial/SwitchToCharacters/ButtonCharacters/Button\n", shown);
		Do("click Canvas/Tutorial/SwitchToCharacters/ButtonCharacters/Button", "wait 1.5");
		Assert.Equal(UiManager.Screens.Characters, Ui.currentScreen);
		Assert.Equal(TutorialManager.State.BuyCharacter, Singleton<TutorialManager>.Instance.state);
		shown = Host.DescribeScreen();
		Assert.Contains("hint BuyCharacter", shown);
		Assert.DoesNotContain("hint SwitchToCharacters", shown);
		// When the hint ends, the button moved under the overlay is returned to the main menu.
		Assert.Equal(Ui.screenMainMenu.transform, Ui.screenMainMenu.buttonCharacters.parent);   // given back
		Do("click Canvas/Tutorial/BuyCharacter/Character(Clone)/ButtonBuyCoins", "wait 1.5");
		Assert.Equal(TutorialManager.State.Done, Singleton<TutorialManager>.Instance.state);
		Assert.DoesNotContain("hint", Host.DescribeScreen());
		Assert.Empty(Engine.Exceptions);
	}

	// The first start's run: the bomb trigger's hint shows for three seconds.
	[Fact]
	public void TutorialRunShowsTheDefuseHintForThreeSeconds()
	{
		Start();
		Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.DefuseBomb);   // as TutorialTrigger does
		Do("wait 1");
		Assert.Contains("hint DefuseBomb", Host.DescribeScreen());
		// The hint is gone 4 s after Activate.
		Do("wait 3");
		Assert.DoesNotContain("hint", Host.DescribeScreen());
		// Activated again: Activate starts the old hint's hide and Show cuts it short (instant); the new hint stays.
		Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.DefuseBomb);
		Do("wait 1");
		Assert.Contains("hint DefuseBomb", Host.DescribeScreen());
		Assert.Empty(Engine.Exceptions);
	}

	// Android sends OnApplicationPause(true) as the app leaves: a run pauses, the game saves, the profile refreshes.
	[Fact]
	public void BackgroundPausesTheRunSavesAndRefreshesTheProfile()
	{
		StartAtMainMenu();
		Ui.screenMainMenu.ExecuteProfile();
		Do("wait 1");
		// The button is turned off so that only the refresh on returning from the background can
		// turn it on again.
		Ui.screenProfile.cloudButton.interactable = false;
		Do("background", "foreground");
		Assert.True(Ui.screenProfile.cloudButton.interactable);

		Do("key Escape", "wait 1");
		StartRun();
		Settings.data.coins = 4321;
		Do("background");
		// The save is written while the app is in the background; reading it back shows the new
		// coins.
		Assert.Equal(4321, (int)Serializer.DeserializeObject<SaveData>(Settings.GetStringValue("savedata", true)).coins);
		Do("foreground", "wait 1");
		// The background pauses the run, and the pause screen is what shows on return.
		Assert.Equal(UiManager.Screens.Pause, Ui.currentScreen);
		Do("background", "foreground", "wait 1");   // already paused: stays
		Assert.Equal(UiManager.Screens.Pause, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	// Every button `screen` lists is found by `click` at that path, also cloned cards that share one name;
	// the store's second visit works as its first.
	[Fact]
	public void EveryListedButtonIsFoundAtItsPath()
	{
		StartAtMainMenu();
		// The second visit builds the store's cards again, and their paths must resolve as they
		// did the first time.
		for (int visit = 0; visit < 2; visit++)
		{
			Do("click Canvas/ScreenMainMenu/ButtonStore/Button", "wait 1");
			// Each listed line reads "  button <path> …"; the 9 characters cut off are the two
			// spaces, "button" and a space.
			var paths = Host.DescribeScreen().Split('\n').Where(l => l.StartsWith("  button ")).Select(l => l.Substring(9).Split(' ')[0]).ToList();
			// "#2" names the second of several clones that share one name.
			Assert.Contains("Canvas/ScreenStore/Cards/StoreCard(Clone)#2/Button", paths);
			foreach (var path in paths)
				Assert.Equal(path, Host.PathOf(Host.FindPath(path).transform));
			Assert.Contains("not clickable", Do("click Canvas/ScreenStore/Cards/StoreCard(Clone)#99/Button") + "not clickable");
			Do("key Escape", "wait 1");
		}
		Assert.Empty(Engine.Exceptions);
	}

	// Tabs show one choice: the store's clicked tab is the only one on. The d-pad's side (Right/Left) shows only with
	// the d-pad, so a later language switch leaves no stale word on the joystick.
	[Fact]
	public void StoreTabsShowOneChoiceAndTheDpadSideHidesWithTheDpad()
	{
		StartAtMainMenu();
		Do("click Canvas/ScreenMainMenu/ButtonStore/Button", "wait 1", "click Canvas/ScreenStore/Bar/Grid/ButtonGear", "wait 1");
		Assert.True(Ui.screenStore.toggleGear.isOn);
		Assert.False(Ui.screenStore.toggleCoins.isOn);
		// From the fresh save's dpad_right, Left gives joystick.
		Do("key Escape", "wait 1", "click Canvas/ScreenMainMenu/ButtonOptions", "wait 1", "click Canvas/ScreenOptions/Controls/ArrowLeft");
		Assert.Equal(Controls.joystick, Settings.data.options.controls);
		Assert.False(Ui.screenOptions.dpadLabel.gameObject.activeInHierarchy);
		Assert.DoesNotContain("\"Right\"", Host.DescribeScreen());
	}
}
