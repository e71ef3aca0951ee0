/*
 * Runs the in-game pause screen. It shows sound, music, control-scheme, language and
 * quest-progress cards in a UiPlaceholderGrid and keeps game sounds muted while it is open.
 * Activation reads the shared GameSettings options into the toggles and builds the grid for
 * controller or touch input. It then fills the quest card through SetQuestsVisual, which may leave
 * a locked quest in waitingForQuest for Update to count down to. Control changes are pushed to the
 * game screen at once through RefreshControl. Resuming hands GameMaster a delay before switching
 * back, while the home button ends the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System;

public class UiScreenPause : UiScreen
{
    public Button homeButton;
    public Text soundText;
    public Text musicText;
    public Toggle toggleMusic;
    public Toggle toggleSound;
    public UiPlaceholderGrid grid;
    public GameObject dpadGO;
    public GameObject swipeGO;
    public GameObject joyGO;
    public Text controlsLabel;
    public Text dpadLabel;
    public Text languageButtonText;
    public Image languageImage;
    public Sprite[] languageSprites;
    public GameObject questProgressBar;
    public Image questProgress;
    public Text questProgressPercent;
    public Text questCountText;
    public Text questName;
    public Text questTimer;
    public GameObject questCompleted;
    /// <summary>
    /// SetQuestsVisual sets this to the first locked quest when no quest is active. While it is
    /// non-null, Update shows a countdown to its unlockTime; once that time passes, Update
    /// refreshes the quest card and clears the field.
    /// </summary>
    Quest waitingForQuest;

    /// <summary>
    /// These cards are what the grid holds; questCard is always first, so it is revealed with no
    /// delay.
    /// </summary>
    public UiCard soundCard;
    public UiCard musicCard;
    public UiCard questCard;
    public UiCard controlsCard;
    public UiCard languageCard;
    public Button controlsButton;
    public Button languageButton;
    public GameObject controlsArrow1;
    public GameObject controlsArrow2;
    public GameObject languageArrow1;
    public GameObject languageArrow2;

    /// <summary>
    /// The home button works only after the tutorial state reaches Done.
    /// </summary>
    protected override void ScreenActivation()
    {
        if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done)
        {
            homeButton.interactable = true;
        }
        else
        {
            homeButton.interactable = false;
        }
        // The toggles are set before the labels because the Set...Visual methods read the stored
        // options.
        toggleSound.isOn = Singleton<GameSettings>.Instance.data.options.sound;
        SetSoundVisual();

        toggleMusic.isOn = Singleton<GameSettings>.Instance.data.options.music;
        SetMusicVisual();
        SetLanguageVisual();
        // This is the only Clear for this grid, since ScreenDeactivation leaves it alone, so the
        // list is rebuilt from empty on each activation.
        grid.Clear(true);
        if (Singleton<Controller>.Instance.IsEnabled)
        {
            // On tvOS and AndroidConsole builds the controls card is left out of the grid and
            // switched off, giving four cards. Other controller builds get all five.
            if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS || Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole)
            {

                grid.Add(questCard.GetComponent<RectTransform>());
                grid.Add(soundCard.GetComponent<RectTransform>());
                grid.Add(musicCard.GetComponent<RectTransform>());
                grid.Add(languageCard.GetComponent<RectTransform>());
                controlsCard.gameObject.SetActive(false);
            }
            else
            {
                grid.Add(questCard.GetComponent<RectTransform>());
                grid.Add(soundCard.GetComponent<RectTransform>());
                grid.Add(musicCard.GetComponent<RectTransform>());
                grid.Add(controlsCard.GetComponent<RectTransform>());
                grid.Add(languageCard.GetComponent<RectTransform>());   
            }
            // With localization disabled, the language button cannot be pressed.
            if (Singleton<GameSettings>.Instance.disableLocalization)
            {
                languageButton.interactable = false;
            }
            else
            {
                languageButton.interactable = true;
            }
            // In controller mode both buttons take input and the arrow images stay hidden.
            controlsArrow1.SetActive(false);
            controlsArrow2.SetActive(false);
            controlsButton.interactable = true;
            languageArrow1.SetActive(false);
            languageArrow2.SetActive(false);
        }
        else
        {
            // Touch layout: the same five cards as a non-console controller build, but the buttons
            // are non-interactable and the arrows are shown; the language arrows appear only when
            // localization is enabled.
            grid.Add(questCard.GetComponent<RectTransform>());
            grid.Add(soundCard.GetComponent<RectTransform>());
            grid.Add(musicCard.GetComponent<RectTransform>());
            grid.Add(controlsCard.GetComponent<RectTransform>());
            grid.Add(languageCard.GetComponent<RectTransform>());
            languageButton.interactable = false;
            if (Singleton<GameSettings>.Instance.disableLocalization)
            {
                languageArrow1.SetActive(false);
                languageArrow2.SetActive(false);
            }
            else
            {
                languageArrow1.SetActive(true);
                languageArrow2.SetActive(true);
            }

            controlsButton.interactable = false;
            controlsArrow1.SetActive(true);
            controlsArrow2.SetActive(true);
        }
        // Every grid item needs a UiCard. Reveal delays grow by 0.1 seconds per position, so the
        // fifth card starts at 0.4 seconds.
        for (int i = 0; i < grid.GetRTItems().Count; i++)
        {

            grid.GetRTItems()[i].GetComponent<UiCard>().BaseInit();
            grid.GetRTItems()[i].gameObject.SetActive(true);
            grid.GetRTItems()[i].GetComponent<UiCard>().Show(i * 0.1f, true);
        }
        grid.RepositionAll();


        // These run after the reveal loop; SetQuestsVisual also resets waitingForQuest before
        // deciding whether a countdown is needed.
        SetControlsVisual();
        SetQuestsVisual();
        // Sounds stay muted for the whole pause; ScreenDeactivation calls SetSounds, which applies
        // the stored setting again.
        Singleton<AudioManager>.Instance.MuteSounds();
    }

    protected override void ScreenDeactivation()
    {
        Singleton<AudioManager>.Instance.SetSounds();

    }

    /// <summary>
    /// Does nothing unless a quest is pending. unlockTime is converted from Unix time and compared
    /// with UtcNow; with 90 seconds left, the timer shows GetTimeFormat of those 90 seconds and the
    /// bar stays empty.
    /// </summary>
    void Update()
    {
        if (waitingForQuest != null)
        {
            DateTime timeShowQuest = Functions.FromUnixTime(waitingForQuest.unlockTime);
            TimeSpan timeLeft = timeShowQuest - DateTime.UtcNow;
            if (timeLeft.TotalSeconds > 0)
            {
                questTimer.text = Functions.GetTimeFormat(timeLeft);
                questProgress.fillAmount = 0;
            }
            else
            {
                // The field is cleared first so this branch runs only once. It repeats the
                // progress part of SetQuestsVisual without calling CheckAll, and names the first
                // active quest if there is one.
                waitingForQuest = null;
                // The unlocked count is clamped to 0..5 and shown against a fixed 5, so 7 unlocked
                // quests read "5/5".
                int count = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
                questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
                questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100f;
                questCountText.text = count + "/" + 5;
                List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
                questTimer.text = string.Empty;
                questProgressBar.SetActive(true);
                questCompleted.SetActive(false);
                for (int i = 0; i < quests.Count; i++)
                {
                    if (quests[i].IsActive)
                    {
                        questName.text = quests[i].QuestAttributes.titleLocalized;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The debug space key resumes the game.
    /// </summary>
    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonResumeGame();
    }

    /// <summary>
    /// unPauseGameForTime is set to 0.8 before the switch back to the game screen.
    /// </summary>
    public void ExecuteButtonResumeGame()
    {
        Singleton<GameMaster>.Instance.unPauseGameForTime = 0.8f;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Clears the pause flag and restores Time.timeScale to 1 before leaving. It then switches to
    /// the game screen rather than the menu, and sets isQuitting before calling EndGame(true) so
    /// the flag is already set when EndGame runs.
    /// </summary>
    public void ExecuteButtonHome()
    {
        GameStateManager.isPaused = false;
        Time.timeScale = 1;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
        Singleton<GameMaster>.Instance.isQuitting = true;
        Singleton<GameMaster>.Instance.EndGame(true);
    }

    /// <summary>
    /// Same cycle as the options screen: dpad_left, dpad_right, joystick, swipe and back to
    /// dpad_left. RefreshControl is called on the game screen after the stored scheme changes, so
    /// it reads the new value.
    /// </summary>
    public void ExecuteButtonControlsLeft()
    {
        if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.joystick;
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.dpad_right;
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.joystick)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.swipe;
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.swipe)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.dpad_left;
        }
        SetControlsVisual();
        Singleton<UiManager>.Instance.screenGame.RefreshControl();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Reverse order: dpad_left goes to swipe, swipe to joystick, joystick to dpad_right and
    /// dpad_right to dpad_left. Values outside these four stay unchanged, but the game screen is
    /// still refreshed.
    /// </summary>
    public void ExecuteButtonControlsRight()
    {
        if (Singleton<GameSettings>.Instance.data.options.controls == Controls.joystick)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.dpad_right;
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.swipe;
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.dpad_left;
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.swipe)
        {
            Singleton<GameSettings>.Instance.data.options.controls = Controls.joystick;
        }
        SetControlsVisual();
        Singleton<UiManager>.Instance.screenGame.RefreshControl();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// The current language is the first list entry contained in CurrentLanguage; index 0 wraps to
    /// the last entry, and no match keeps the language. Afterwards every label and the whole quest
    /// card are rebuilt so their texts follow the new language.
    /// </summary>
    public void ExecuteButtonLanguageLeft()
    {
        List<string> languages = LocalizationManager.GetAllLanguages(true);
        for (int i = 0; i < languages.Count; i++)
        {
            if (LocalizationManager.CurrentLanguage.Contains(languages[i]))
            {
                int newLang = 0;
                if (i - 1 < 0)
                {
                    newLang = languages.Count - 1;
                }
                else
                {
                    newLang = i - 1;
                }
                LocalizationManager.CurrentLanguage = languages[newLang];
                break;
            }
        }
        SetLanguageVisual();
        SetControlsVisual();
        SetSoundVisual();
        SetMusicVisual();
        SetQuestsVisual();
        Singleton<AudioManager>.Instance.PlayUiClick();

    }

    /// <summary>
    /// Forward with wrap-around: with four languages, index 3 goes to 0. No match leaves the
    /// language unchanged.
    /// </summary>
    public void ExecuteButtonLanguageRight()
    {
        List<string> languages = LocalizationManager.GetAllLanguages(true);
        for (int i = 0; i < languages.Count; i++)
        {
            if (LocalizationManager.CurrentLanguage.Contains(languages[i]))
            {
                int newLang = 0;
                if (i + 1 >= languages.Count)
                {
                    newLang = 0;
                }
                else
                {
                    newLang = i + 1;
                }
                LocalizationManager.CurrentLanguage = languages[newLang];
                break;
            }
        }
        SetLanguageVisual();
        SetControlsVisual();
        SetSoundVisual();
        SetMusicVisual();
        SetQuestsVisual();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Stores the toggle state and relabels, but the new value is not applied to audio yet.
    /// </summary>
    public void ExecuteButtonSound()
    {
        Singleton<GameSettings>.Instance.data.options.sound = toggleSound.isOn;
        SetSoundVisual();
        Singleton<AudioManager>.Instance.MuteSounds();   // muted while paused; ScreenDeactivation applies the setting
    }

    /// <summary>
    /// Unlike sounds, the music setting is applied right away through SetMusic.
    /// </summary>
    public void ExecuteButtonMusic()
    {
        Singleton<GameSettings>.Instance.data.options.music = toggleMusic.isOn;
        SetMusicVisual();
        Singleton<AudioManager>.Instance.SetMusic();
    }

    void SetSoundVisual()
    {
        if (Singleton<GameSettings>.Instance.data.options.sound)
        {
            soundText.text = ScriptLocalization.Get("SOUNDS_ON");
        }
        else
        {
            soundText.text = ScriptLocalization.Get("SOUNDS_OFF");
        }
    }

    void SetMusicVisual()
    {
        if (Singleton<GameSettings>.Instance.data.options.music)
        {
            musicText.text = ScriptLocalization.Get("MUSIC_ON");
        }
        else
        {
            musicText.text = ScriptLocalization.Get("MUSIC_OFF");
        }
    }

    /// <summary>
    /// Same mapping as the options screen: unknown values fall through to the joystick view, and
    /// dpadLabel is set only for the two dpad schemes.
    /// </summary>
    void SetControlsVisual()
    {
        if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
        {
            dpadGO.SetActive(true);
            swipeGO.SetActive(false);
            joyGO.SetActive(false);
            controlsLabel.text = ScriptLocalization.Get("CONTROL_SCHEME_1");
            dpadLabel.text = ScriptLocalization.Get("RIGHT");
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left)
        {
            dpadGO.SetActive(true);
            swipeGO.SetActive(false);
            joyGO.SetActive(false);
            controlsLabel.text = ScriptLocalization.Get("CONTROL_SCHEME_1");
            dpadLabel.text = ScriptLocalization.Get("LEFT");
        }
        else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.swipe)
        {
            dpadGO.SetActive(false);
            swipeGO.SetActive(true);
            joyGO.SetActive(false);
            controlsLabel.text = ScriptLocalization.Get("CONTROL_SCHEME_2");
        }
        else
        {
            dpadGO.SetActive(false);
            swipeGO.SetActive(false);
            joyGO.SetActive(true);
            controlsLabel.text = ScriptLocalization.Get("CONTROL_SCHEME_3");
        }
    }

    /// <summary>
    /// languageSprites must follow the order of GetAllLanguages(true); without a match, the
    /// previous sprite stays.
    /// </summary>
    void SetLanguageVisual()
    {
        List<string> languages = LocalizationManager.GetAllLanguages(true);
        for (int i = 0; i < languages.Count; i++)
        {
            if (LocalizationManager.CurrentLanguage.Contains(languages[i]))
            {
                languageImage.sprite = languageSprites[i];
                break;
            }
        }

        languageButtonText.text = LocalizationManager.CurrentLanguage;
    }

    /// <summary>
    /// CheckAll runs first so the counts and active flags read below are current. The card state is
    /// reset on every call: no pending quest, bar shown, completed marker hidden and timer empty.
    /// </summary>
    void SetQuestsVisual()
    {
        Singleton<QuestManager>.Instance.CheckAll();
        int count = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
        List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
        bool allQuestsComplete = true;
        waitingForQuest = null;

        questProgressBar.SetActive(true);
        questCompleted.SetActive(false);
        questTimer.text = string.Empty;
        for (int i = 0; i < quests.Count; i++)
        {
            // The first active quest names the card, and its presence means the locked-quest
            // search below is skipped.
            if (quests[i].IsActive)
            {
                allQuestsComplete = false;
                questName.text = quests[i].QuestAttributes.titleLocalized;
                break;
            }
        }

        // With no active quest, the first quest not yet unlocked becomes pending and Update takes
        // over its countdown. If every quest is unlocked, the timer shows "No quests" and the bar
        // is hidden.
        if (allQuestsComplete)
        {
            for (int i = 0; i < quests.Count; i++)
            {
                if (!quests[i].IsUnlocked)
                {
                    waitingForQuest = quests[i];
                    questProgressBar.SetActive(false);
                    questName.text = string.Empty;
                    break;
                }
            }
            if (waitingForQuest == null)
            {
                questTimer.text = "No quests";
                questProgressBar.SetActive(false);
                questName.text = string.Empty;
            }
        }
        // Progress is read as a percentage: 40 shows "40%" and fills the bar to 0.4. These fields
        // are set even when the bar is hidden.
        questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
        questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100f;
        questCountText.text = count + "/" + 5;
    }

    /// <summary>
    /// Back navigation resumes the game.
    /// </summary>
    public override void GoBack()
    {
        ExecuteButtonResumeGame();
    }
}
