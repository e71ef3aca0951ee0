/*
 * Runs the main menu screen. Each activation refreshes the theme-letters progress, highscore,
 * unlocked-character badge, equipped character and skin images, quest summary and cards. It may
 * also raise the characters tutorial hint or the rate-us popup. Update then keeps the quest unlock
 * countdown and the barracks free-loot badge current, and plays an attention tween every few
 * seconds. The waitingForQuest, isBarracksFree and notification fields carry state from
 * ScreenActivation into Update, so activation must run first to reset them. Button handlers switch
 * screens through UiManager with a 0.3 transition and play a click sound.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiScreenMainMenu : UiScreen
{
	public Text themeLettersPercents;
	public GameObject themeLettersButton;
	public Text highscoreText;
	public UiPlaceholderGrid placeholderGrid;
	public RectTransform buttonCharacters;
	public RectTransform buttonHighScore;
	public RectTransform buttonBarracks;
	public RectTransform buttonStore;
	public RectTransform buttonQuests;
	public Text rankText;
	public Text bombLeftText;
	public Image rankProgressBar;
	public GameObject characterNotif;
	public Text characterNotifText;
	public GameObject barracksNotif;
	public Text barracksNotifText;
	public Text barracksTimer;
	public GameObject barracksFree;
	public Image characterImage;
	public Image skinImage;
	public GameObject googleSocial;
	public Text googleSocialText;
	public GameObject questProgressBar;
	public Image questProgress;
	public Text questProgressPercent;
	public Text questName;
	public Text questTimer;
	public GameObject debugObject;
	public UiCard[] cards;
	public Tween[] tweenForReset;
	/// <summary>
	/// Set during activation when an unlocked, not yet notified character is affordable. The hint
	/// check in ScreenActivation reads the value left from earlier, because the loop that sets it
	/// runs after that check. ExecuteButtonCharacters reads it to hide the tutorial and mark
	/// characters notified.
	/// </summary>
	public bool shouldShowCharacterTutorial { get; set; }

	/// <summary>
	/// True only when this activation showed the switch-to-characters hint. It makes
	/// SelectFocusOnScreen lock focus on the characters button and makes ExecuteButtonCharacters
	/// deactivate the tutorial.
	/// </summary>
	private bool isSwitchToCharacterHint;
	/// <summary>
	/// Next locked quest whose unlock time Update counts down to; null when a quest is active, when
	/// none is locked, or after the countdown ends.
	/// </summary>
	private Quest waitingForQuest;
	/// <summary>
	/// Last free-loot state shown, so Update toggles the barracks badge and free marker only when
	/// the state changes.
	/// </summary>
	private bool isBarracksFree;
	/// <summary>
	/// Seconds until the next attention tween; a negative value stops the cycle in Update.
	/// </summary>
	private float notificationTime;
	/// <summary>
	/// Index into tweenForReset of the tween tried last, advanced round-robin.
	/// </summary>
	private int notificationIndex;
	/// <summary>
	/// True when some active quest is already completed; only then may the tween at index 1 play.
	/// </summary>
	private bool canShowQuestNotification;

	/// <summary>
	/// Registers the menu buttons in the grid in this order and positions them once, before the
	/// profile object and the highscore button are hidden.
	/// </summary>
	private void Start()
	{
		placeholderGrid.Clear();
		placeholderGrid.Add(buttonHighScore);
		placeholderGrid.Add(buttonCharacters);
		placeholderGrid.Add(buttonBarracks);
		placeholderGrid.Add(buttonStore);
		placeholderGrid.Add(buttonQuests);
		placeholderGrid.RepositionAll();
		GameObject.Find("ScreenMainMenu/Profile").SetActive(false);
		buttonHighScore.gameObject.SetActive(false);
	}

	protected override void ScreenActivation()
	{
		if (Singleton<ThemeLetters>.Instance.IsAllThemeCompleted())
		{
			themeLettersButton.SetActive(false);
		}
		else
		{
			themeLettersButton.SetActive(true);
			// The percent is rounded up, so a completion ratio of 0.423 shows 43%.
			themeLettersPercents.text = Mathf.CeilToInt(Singleton<ThemeLetters>.Instance.GetCompletedPercent() * 100f) + "%";
		}
		// The first attention tween plays 2 seconds after activation.
		notificationTime = 2f;
		SetGoogleSocialVisual();
		isBarracksFree = false;
		barracksNotif.SetActive(false);
		barracksFree.SetActive(false);
		debugObject.SetActive(Singleton<GameSettings>.Instance.debug);
		highscoreText.text = Singleton<GameSettings>.Instance.data.highscore.ToString();
		isSwitchToCharacterHint = false;
		// The hint shows only after the main tutorial is done and when arriving from the Promotion
		// or Aftermatch screen.
		if (shouldShowCharacterTutorial && Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done && (Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.Promotion || Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.Aftermatch))
		{
			Singleton<UiManager>.Instance.tutorial.Show(TutorialManager.State.SwitchToCharacters);
			isSwitchToCharacterHint = true;
		}
		// Counts Unlocked characters for the badge and, in the same loop, flags the tutorial when
		// an unnotified one is affordable in its own price currency.
		int unlockedCount = 0;
		for (int i = 0; i < Singleton<CharacterPreferences>.Instance.characterSettings.Count; i++)
		{
			if (Singleton<CharacterPreferences>.Instance.State(i) == CharacterPreferences.StateType.Unlocked)
			{
				unlockedCount++;
				CharacterPreferences.CharacterSettings characterSettings = Singleton<CharacterPreferences>.Instance.characterSettings[i];
				if (!Singleton<GameSettings>.Instance.data.characters[i].isNotified)
				{
					// The stored balance is cast to int before it is compared with the price.
					if (characterSettings.price.currency == Currency.coins && (int)Singleton<GameSettings>.Instance.data.coins >= characterSettings.price.value)
					{
						shouldShowCharacterTutorial = true;
					}
					if (characterSettings.price.currency == Currency.money && (int)Singleton<GameSettings>.Instance.data.money >= characterSettings.price.value)
					{
						shouldShowCharacterTutorial = true;
					}
				}
			}
		}
		if (unlockedCount > 0)
		{
			characterNotif.SetActive(true);
			// A single unlocked character shows "!" rather than "1"; three unlocked characters
			// show "3".
			if (unlockedCount == 1)
			{
				characterNotifText.text = "!";
			}
			else
			{
				characterNotifText.text = unlockedCount.ToString();
			}
		}
		else
		{
			characterNotif.SetActive(false);
		}
		barracksNotifText.text = "!";
		// characterEquipped is cast to int and used as an index into the characters screen's
		// sprite array, so that array needs a sprite for every equippable value.
		characterImage.sprite = Singleton<UiManager>.Instance.screenCharacters.characterSprites[(int)Singleton<GameSettings>.Instance.data.characterEquipped];
		characterImage.SetNativeSize();
		// Any of the three early characters-tutorial states resumes the tutorial at
		// SwitchToCharacters.
		switch (Singleton<TutorialManager>.Instance.state)
		{
		case TutorialManager.State.SwitchToCharacters:
		case TutorialManager.State.Promotion:
		case TutorialManager.State.BuyCharacter:
			Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.SwitchToCharacters);
			break;
		}
		// Quest states are refreshed before they are read below.
		Singleton<QuestManager>.Instance.CheckAll();
		var allQuests = Singleton<QuestManager>.Instance.GetAllQuests();
		var idle = true;
		waitingForQuest = null;
		questProgressBar.SetActive(true);
		canShowQuestNotification = false;
		questTimer.text = string.Empty;
		// The first active quest supplies the title; if no quest is active, the screen is idle.
		for (int i = 0; i < allQuests.Count; i++)
		{
			if (allQuests[i].IsActive)
			{
				idle = false;
				questName.text = allQuests[i].QuestAttributes.titleLocalized;
				break;
			}
		}
		if (idle)
		{
			// When idle, the first locked quest becomes the countdown target and the bar hides
			// until it unlocks. If no quest is locked either, the no-quests text shows.
			for (int i = 0; i < allQuests.Count; i++)
			{
				if (!allQuests[i].IsUnlocked)
				{
					waitingForQuest = allQuests[i];
					questProgressBar.SetActive(false);
					questName.text = string.Empty;
					break;
				}
			}
			if (waitingForQuest == null)
			{
				questTimer.text = I2.Loc.ScriptLocalization.Get("NO QUESTS");
				questProgressBar.SetActive(false);
				questName.text = string.Empty;
			}
		}
		// Progress is a 0–100 value: 40 shows "40%" and a fill of 0.4.
		questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
		for (int i = 0; i < allQuests.Count; i++)
		{
			if (allQuests[i].IsActive && allQuests[i].IsCompleted)
			{
				canShowQuestNotification = true;
				break;
			}
		}
		questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100f;
		// Cards appear staggered by 0.1 each, so the fourth card starts at 0.3.
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].BaseInit();
			cards[i].Show(0.1f * i);
		}
		// A showed_rate value of 2 opens the popup. It is advanced to 3 first, so this check does
		// not fire again.
		if (Singleton<GameSettings>.Instance.data.dialogs.showed_rate == 2)
		{
			Singleton<GameSettings>.Instance.data.dialogs.showed_rate = 3;
			Singleton<PopUpManager>.Instance.ShowRateUs();
		}
		// The skin image stays hidden unless a skin is equipped; the first equipped skin in the
		// list wins.
		skinImage.enabled = false;
		for (int i = 0; i < Singleton<GameSettings>.Instance.data.skins.Count; i++)
		{
			if (Singleton<GameSettings>.Instance.data.skins[i].isEquipped == 1)
			{
				skinImage.enabled = true;
				skinImage.sprite = Singleton<SkinPreferences>.Instance.GetSettings(Singleton<GameSettings>.Instance.data.skins[i].type).render;
				break;
			}
		}
	}

	protected override void ScreenDeactivation()
	{
	}

	/// <summary>
	/// In the three characters-tutorial states, or after this activation's hint, focus goes to the
	/// characters button with navigation off, so the controller cannot move away; the selection is
	/// reapplied with a 1 delay. Otherwise the base focus applies.
	/// </summary>
	public override void SelectFocusOnScreen()
	{
		switch (Singleton<TutorialManager>.Instance.state)
		{
		case TutorialManager.State.Promotion:
		case TutorialManager.State.SwitchToCharacters:
		case TutorialManager.State.BuyCharacter:
		{
			Button charactersButton = buttonCharacters.transform.GetChild(0).GetComponent<Button>();
			Controller.ChangeNavigationMode(charactersButton, Navigation.Mode.None);
			Controller.SelectedGameObject = charactersButton.gameObject;
			Controller.ReSelectGameObject(1f);
			break;
		}
		default:
			if (isSwitchToCharacterHint)
			{
				Button charactersButton = buttonCharacters.transform.GetChild(0).GetComponent<Button>();
				Controller.ChangeNavigationMode(charactersButton, Navigation.Mode.None);
				Controller.SelectedGameObject = charactersButton.gameObject;
				Controller.ReSelectGameObject(1f);
			}
			else
			{
				base.SelectFocusOnScreen();
			}
			break;
		}
	}

	private void Update()
	{
		if (waitingForQuest != null)
		{
			// Time left until unlock, from the quest's Unix unlock time minus the current UTC
			// time.
			var timeSpan = Functions.FromUnixTime(waitingForQuest.unlockTime) - DateTime.UtcNow;
			if (timeSpan.TotalSeconds > 0.0)
			{
				questTimer.text = Functions.GetTimeFormat(timeSpan);
				questProgress.fillAmount = 0f;
			}
			else
			{
				// Once the unlock time passes, the countdown stops and the bar shows the current
				// progress and the first active quest's title, if any.
				waitingForQuest = null;
				questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
				questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100f;
				var allQuests = Singleton<QuestManager>.Instance.GetAllQuests();

				questTimer.text = string.Empty;
				questProgressBar.SetActive(true);
				for (int i = 0; i < allQuests.Count; i++)
				{
					if (allQuests[i].IsActive)
					{
						questName.text = allQuests[i].QuestAttributes.titleLocalized;
						break;
					}
				}
			}
		}
		if (Singleton<LootManager>.Instance.IsFreeLoot())
		{
			if (!isBarracksFree)
			{
				isBarracksFree = true;
				barracksTimer.text = string.Empty;
				barracksFree.SetActive(true);
				barracksNotif.SetActive(true);
			}
		}
		else
		{
			// While loot is not free, the remaining-time text is refreshed every frame.
			barracksTimer.text = Singleton<LootManager>.Instance.GetRemainingTime();
			if (isBarracksFree)
			{
				isBarracksFree = false;
				barracksFree.SetActive(false);
				barracksNotif.SetActive(false);
			}
		}
		// When the countdown passes zero, each tween is tried once, starting after the last index.
		// The first one whose object is active plays. With 3 tweens and index 0, the order is 1,
		// 2, 0. Index 1 is skipped unless canShowQuestNotification is set. The next attempt comes
		// 3 seconds later.
		if (notificationTime >= 0f)
		{
			notificationTime -= Time.deltaTime;
			if (notificationTime <= 0f)
			{
				for (int i = 0; i < tweenForReset.Length; i++)
				{
					notificationIndex++;
					if (notificationIndex >= tweenForReset.Length)
					{
						notificationIndex = 0;
					}
					if (tweenForReset[notificationIndex] == null || !tweenForReset[notificationIndex].gameObject.activeInHierarchy)
					{
						continue;
					}
					if (notificationIndex == 1)
					{
						if (!canShowQuestNotification)
						{
							continue;
						}
						tweenForReset[notificationIndex].PlayForward();
					}
					else
					{
						tweenForReset[notificationIndex].PlayForward();
					}
					break;
				}
				notificationTime = 3f;
			}
		}
		// Pressing V opens the daily bonus screen, as the social button does.
		if (Input.GetKeyDown(KeyCode.V))
		{
			Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.DailyBonus, 0.3f);
		}
	}

	protected override void InternetConnectionChanged()
	{
		Debug.Log("InternetConnectionChanged:" + isInternet);
	}

	public void SetGoogleSocialVisual()
	{
		// Always hides the social object.
		googleSocial.SetActive(false);
	}

	public void ExecuteButtonPlay()
	{
		// The logo fader and the switch to the game screen are triggered alongside the game start
		// call, which receives 0.5 as its argument.
		Singleton<UiManager>.Instance.ActivateLogoFader();
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
		Singleton<GameMaster>.Instance.StartGame(0.5f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonDebug()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Debug, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public override void DebugOnInputKeySpace()
	{
		ExecuteButtonPlay();
	}

	public void ExecuteButtonCharacters()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Characters, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
		// Ending the tutorial restores the automatic navigation that SelectFocusOnScreen switched
		// off.
		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.SwitchToCharacters || isSwitchToCharacterHint)
		{
			Singleton<TutorialManager>.Instance.Deactivate(0f);
			Controller.ChangeNavigationMode(buttonCharacters.transform.GetChild(0).GetComponent<Button>(), Navigation.Mode.Automatic);
		}
		// Marks every unlocked character notified, so the affordability check on the next
		// activation no longer counts them.
		if (shouldShowCharacterTutorial)
		{
			Singleton<UiManager>.Instance.tutorial.Hide(true);
			for (int i = 0; i < Singleton<CharacterPreferences>.Instance.characterSettings.Count; i++)
			{
				if (Singleton<CharacterPreferences>.Instance.State(i) == CharacterPreferences.StateType.Unlocked)
				{
					Singleton<GameSettings>.Instance.data.characters[i].isNotified = true;
				}
			}
		}
	}

	public void ExecuteButtonBarracks()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Storage, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonStore()
	{
		// The coins tab is requested before the switch, so the store opens on it.
		Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonQuests()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quests, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteOptions()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Options, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteProfile()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Profile, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonLeaderboard()
	{
		// The leaderboard request runs as a coroutine on this component, started before the screen
		// switch.
		StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestLeaderboard());
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Leaderboards, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonGoogleSocial()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.DailyBonus, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonThemeLetters()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.ThemeLetters, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public override void GoBack()
	{
		// Back opens the quit screen only on Android platform types after the tutorial is done;
		// otherwise it does nothing.
		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done && 
		    (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidMobile || Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole))
		{
			Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quit, 0.3f);
			Singleton<AudioManager>.Instance.PlayUiClick();
		}
	}
}
