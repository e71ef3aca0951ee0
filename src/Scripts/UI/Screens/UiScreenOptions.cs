/*
 * Runs the options screen. It loads the sound, music, frame-rate and replay toggles from the
 * shared GameSettings options data and writes them back when the player changes them. It also
 * cycles the control scheme and the localization language. ScreenActivation fills a
 * UiPlaceholderGrid with a different set of cards depending on whether Singleton<Controller> is
 * enabled, then reveals them with staggered animations. Toggle and control handlers write the
 * settings first and then call the matching Set...Visual method, which reads the settings back.
 * Language changes re-run every label method because all labels come from ScriptLocalization in
 * the current language.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenOptions : UiScreen
{
    /// <summary>
    /// These cards are placed into the grid; ScreenActivation decides which are active and in what
    /// order they appear.
    /// </summary>
    public RectTransform soundsRT;
    public RectTransform musicRT;
    public RectTransform controlsRT;
    public RectTransform fpsRT;
    public RectTransform replayRT;
    public RectTransform languageRT;

    /// <summary>
    /// These labels are rewritten by the Set...Visual methods with localized on/off texts.
    /// </summary>
    public Text soundsButtonText;
    public Text musicButtonText;
    public Text fpsButtonText;
    public Text replayButtonText;
    public Text languageButtonText;

    /// <summary>
    /// At most one of dpadGO, swipeGO and joyGO is active at a time, chosen by SetControlsVisual
    /// from the stored control scheme.
    /// </summary>
    public GameObject dpadGO;
    public GameObject swipeGO;
    public GameObject joyGO;
    public Text controlsLabel;
    public Text dpadLabel;

    public UiPlaceholderGrid grid;
    public Toggle toggleMusic;
    public Toggle toggleSound;
    public Toggle toggleFps;
    public Toggle toggleReplay;
    public Button controlsButton;
    public Button languageButton;
    public GameObject controlsArrow1;
    public GameObject controlsArrow2;
    public GameObject languageArrow1;
    public GameObject languageArrow2;
    public Image languageImage;
    /// <summary>
    /// This array is indexed in parallel with LocalizationManager.GetAllLanguages(true): sprite i
    /// is shown when language i is current. It therefore needs at least as many entries as that
    /// list, in the same order.
    /// </summary>
    public Sprite[] languageSprites;
    /// <summary>
    /// Created on the first activation and kept afterwards, it fills one grid cell in the touch
    /// layout between the fps card and the language card.
    /// </summary>
    GameObject emptyGameObject;

    /// <summary>
    /// The toggles are synced from saved options before the visuals are set, because the
    /// Set...Visual methods read the settings data and not the toggles.
    /// </summary>
    protected override void ScreenActivation()
    {
       
        toggleSound.isOn = Singleton<GameSettings>.Instance.data.options.sound;
        SetSoundVisual();

        toggleMusic.isOn = Singleton<GameSettings>.Instance.data.options.music;
        SetMusicVisual();

        toggleFps.isOn = Singleton<GameSettings>.Instance.data.options.fps60;
        SetFpsVisual();

        toggleReplay.isOn = Singleton<GameSettings>.Instance.data.options.replayKit;
        SetReplayKit();

        SetLanguageVisual();
        SetControlsVisual();

        // The grid is emptied so the cards added below are not appended to the list from the
        // previous activation.
        grid.Clear(true);
        // The new object gets a RectTransform, a UiCard with its TweenAlpha, and a CanvasGroup so
        // it can pass through the reveal loop below (BaseInit, Show) like the real cards. It is
        // built only once because the field keeps it across activations.
        if (emptyGameObject == null)
        {
            emptyGameObject = new GameObject();
            emptyGameObject.transform.SetParent(transform, false);
            emptyGameObject.AddComponent<RectTransform>();
            UiCard card = emptyGameObject.AddComponent<UiCard>();
            card.tAlpha = emptyGameObject.AddComponent<TweenAlpha>();
            emptyGameObject.AddComponent<CanvasGroup>();
        }
        // Controller layout: only sounds, music and language go into the grid. The other cards are
        // switched off here and, since they are not in the grid, the reveal loop does not turn
        // them back on. Both buttons take input and the arrow images are hidden.
        if (Singleton<Controller>.Instance.IsEnabled)
        {
            grid.Add(soundsRT);
            grid.Add(musicRT);
            grid.Add(languageRT);
            soundsRT.gameObject.SetActive(true);
            musicRT.gameObject.SetActive(true);
            controlsRT.gameObject.SetActive(false);
            fpsRT.gameObject.SetActive(false);
            languageRT.gameObject.SetActive(true);
            replayRT.gameObject.SetActive(false);
            // With localization disabled the language card is still shown, but its button cannot
            // be pressed.
            if (Singleton<GameSettings>.Instance.disableLocalization)
            {
                languageButton.interactable = false;
            }
            else
            {
                languageButton.interactable = true;
            }
            controlsArrow1.SetActive(false);
            controlsArrow2.SetActive(false);
            controlsButton.interactable = true;
            languageArrow1.SetActive(false);
            languageArrow2.SetActive(false);
        }
        else
        {
            // Touch layout: six grid cells in the order controls, sounds, music, fps, empty cell,
            // language. The buttons are made non-interactable and the arrow objects are shown
            // instead; the language arrows appear only when localization is enabled.
            soundsRT.gameObject.SetActive(true);
            musicRT.gameObject.SetActive(true);
            controlsRT.gameObject.SetActive(true);
            fpsRT.gameObject.SetActive(true);
            languageRT.gameObject.SetActive(true);
            toggleReplay.interactable = true;
            replayRT.gameObject.SetActive(false);
            grid.Add(controlsRT);
            grid.Add(soundsRT);
            grid.Add(musicRT);
            grid.Add(fpsRT);
            grid.Add(emptyGameObject.GetComponent<RectTransform>());
            grid.Add(languageRT);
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
        // Every grid item must carry a UiCard. Show gets a delay of i * 0.1 seconds, so in the
        // touch layout the six cards start at 0, 0.1 and so on up to 0.5 seconds. RepositionAll
        // then lays them out.
        for (int i = 0; i < grid.GetRTItems().Count; i++)
        {

            grid.GetRTItems()[i].GetComponent<UiCard>().BaseInit();
            grid.GetRTItems()[i].gameObject.SetActive(true);
            grid.GetRTItems()[i].GetComponent<UiCard>().Show(i * 0.1f, true);
        }
        grid.RepositionAll();
    }

    /// <summary>
    /// The grid is cleared on exit, just as it is cleared at the start of activation.
    /// </summary>
    protected override void ScreenDeactivation()
    {
        grid.Clear(true);

    }



    /// <summary>
    /// This only logs the new isInternet value; nothing on the screen changes.
    /// </summary>
    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    /// <summary>
    /// The debug space key acts like the home button.
    /// </summary>
    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    /// <summary>
    /// Switches to the main menu with a 0.3 transition value and plays a click; GoBack uses the
    /// same path.
    /// </summary>
    public void ExecuteButtonHome()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// The toggle state is copied into the settings before the label is refreshed and
    /// AudioManager.SetSounds is called. The order matters because both of those read the settings,
    /// not the toggle.
    /// </summary>
    public void ExecuteButtonSound()
    {
        Singleton<GameSettings>.Instance.data.options.sound = toggleSound.isOn;
        SetSoundVisual();
        Singleton<AudioManager>.Instance.SetSounds();
    }

    /// <summary>
    /// Same order as the sound handler: store, relabel, then let AudioManager.SetMusic apply the
    /// stored value.
    /// </summary>
    public void ExecuteButtonMusic()
    {
        Singleton<GameSettings>.Instance.data.options.music = toggleMusic.isOn;
        SetMusicVisual();
        Singleton<AudioManager>.Instance.SetMusic();
    }

    /// <summary>
    /// Stores the 60 fps flag and passes it to SetQualitySettings. SetAntialiasing(false) is called
    /// on every change, whether the flag turned on or off.
    /// </summary>
    public void ExecuteButtonFps()
    {
        Singleton<GameSettings>.Instance.data.options.fps60 = toggleFps.isOn;
        SetFpsVisual();
        Singleton<GameSettings>.Instance.SetQualitySettings(Singleton<GameSettings>.Instance.data.options.fps60);
        Singleton<GameSettings>.Instance.SetAntialiasing(false);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Only stores the flag and relabels; no other system is called here.
    /// </summary>
    public void ExecuteButtonReplayKit()
    {
        Singleton<GameSettings>.Instance.data.options.replayKit = toggleReplay.isOn;
        SetReplayKit();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Steps through the cycle dpad_left, dpad_right, joystick, swipe and back to dpad_left; for
    /// example, joystick becomes swipe. A value outside these four is left unchanged, but the
    /// visual is still refreshed.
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
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Walks the cycle of ExecuteButtonControlsLeft in reverse: dpad_left goes to swipe, swipe to
    /// joystick, joystick to dpad_right and dpad_right to dpad_left. One left press followed by one
    /// right press therefore restores the scheme.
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
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// The current language is found by substring: the first list entry contained in
    /// CurrentLanguage wins. Moving left from index 0 wraps to the last entry; with three
    /// languages, index 0 goes to 2 and index 2 goes to 1. If nothing matches or the list is empty,
    /// the language stays the same.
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
        // Every label is refreshed because its text comes from ScriptLocalization.Get and would
        // otherwise stay in the previous language.
        SetLanguageVisual();
        SetControlsVisual();
        SetSoundVisual();
        SetMusicVisual();
        SetReplayKit();
        SetFpsVisual();
        Singleton<AudioManager>.Instance.PlayUiClick();

    }

    /// <summary>
    /// Moves forward with wrap-around: with three languages, index 2 returns to 0. If no entry
    /// matches, the language is unchanged.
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
        SetReplayKit();
        SetFpsVisual();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }


    /// <summary>
    /// Shows the sprite at the index of the first list entry contained in CurrentLanguage; without
    /// a match, the previous sprite stays. The button text is CurrentLanguage exactly as
    /// LocalizationManager returns it.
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

    void SetSoundVisual()
    {
        if (Singleton<GameSettings>.Instance.data.options.sound)
        {
            soundsButtonText.text = ScriptLocalization.Get("SOUNDS_ON");
        }
        else
        {
            soundsButtonText.text = ScriptLocalization.Get("SOUNDS_OFF");
        }
    }

    void SetMusicVisual()
    {
        if (Singleton<GameSettings>.Instance.data.options.music)
        {
            musicButtonText.text = ScriptLocalization.Get("MUSIC_ON");
        }
        else
        {
            musicButtonText.text = ScriptLocalization.Get("MUSIC_OFF");
        }
    }

    /// <summary>
    /// The key is chosen opposite to the flag: with fps60 on the label uses BATTERY_OFF, and with
    /// it off BATTERY_ON.
    /// </summary>
    void SetFpsVisual()
    {
        if (Singleton<GameSettings>.Instance.data.options.fps60)
        {
            fpsButtonText.text = ScriptLocalization.Get("BATTERY_OFF");
        }
        else
        {
            fpsButtonText.text = ScriptLocalization.Get("BATTERY_ON");
        }
    }

    void SetReplayKit()
    {
        if (Singleton<GameSettings>.Instance.data.options.replayKit)
        {
            replayButtonText.text = ScriptLocalization.Get("REPLAY_ON");
        }
        else
        {
            replayButtonText.text = ScriptLocalization.Get("REPLAY_OFF");
        }
    }

    /// <summary>
    /// Any scheme other than dpad_right, dpad_left or swipe falls through to the joystick view.
    /// Both dpad schemes share CONTROL_SCHEME_1 and differ only in dpadLabel, which is left
    /// untouched for swipe and joystick.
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
    /// Back navigation behaves like the home button.
    /// </summary>
    public override void GoBack()
    {
        ExecuteButtonHome();
    }
}
