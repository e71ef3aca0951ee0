/*
 * Runs the menu and game UI as a singleton: it starts up the menu scene, keeps one screen active
 * at a time, and bridges Android native calls for ads, payments and logging. Awake hides every
 * screen and, unless the tutorial is at its start state, queues a switch to the main menu. Start
 * loads the Game scene additively, and Update polls until that scene is loaded before finishing
 * camera and overscan setup once. Every screen change goes through SwitchToScreen, whose coroutine
 * blocks input, deactivates the old screen, waits until it reports inactive, activates the new one
 * and then re-enables input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using I2.Loc;

/// <summary>
/// 用于管理主菜单 
/// </summary>
public class UiManager : Singleton<UiManager>
{
    /// <summary>
    /// The ratio buckets that DetectScreenAspectRatio assigns. A width-to-height value is always
    /// taken as 1 or more, so portrait and landscape map to the same bucket.
    /// </summary>
    public enum ScreenAspectRatio
    {
        _3_2,
        _4_3,
        _16_9,
        _widerThen_16_9,
        Other
    }

    /// <summary>
    /// Each value except None and Quit pairs with one screen field below, which the two switch
    /// statements in IE_SwitchToScreen deactivate and activate.
    /// </summary>
    public enum Screens
    {
        None,
        MainMenu,
        Game,
        HQ,
        Aftermatch,
        Pause,
        MiniGames,
        Characters,
        Promotion,
        Debug,
        Storage,
        Store,
        Quests,
        Options,
        PowerUps,
        Quit,
        Leaderboards,
        Profile,
        ThemeLetters,
        Skins,
        Revive,
        DailyBonus
    }

    // Scene references.
    public Camera screenCamera;
    public Camera perspectiveCamera;
    public Canvas mainCanvas;
    /// <summary>
    /// Awake turns this camera's object on or off to match OverscanManager.isEnabled.
    /// </summary>
    public Camera overscanCamera;
    public GameObject backgroundTest;
    /// <summary>
    /// Covers the screen behind every screen except Game, where IE_SwitchToScreen hides it.
    /// </summary>
    public UiCanvasGroupFader fader;
    public UiCanvasGroupFader faderLogo;
    public GameObject screenNotificationObject;
    public Text screenNotificationText;
    public UiMenuBar menuBar;
    public UiGameBar gameBar;
    public UiScreenMainMenu screenMainMenu;
    public UiScreenHQ screenHQ;
    public UiScreenGame screenGame;
    public UiScreenAftermatch screenAftermatch;
    public UiScreenPause screenPause;
    public UiScreenMiniGames screenMiniGames;
    public UiScreenCharacters screenCharacters;
    public UiScreenPromotion screenPromotion;
    public UiScreenDebug screenDebug;
    public UiScreenStorage screenStorage;
    public UiScreenStore screenStore;
    public UiScreenQuests screenQuests;
    public UiScreenOptions screenOptions;
    public UiScreenPowerUps screenPowerUps;
    public UiScreenQuit screenQuit;
    public UiScreenLeaderboards screenLeaderboards;
    public UiScreenProfile screenProfile;
    public UiScreenThemeLetters screenThemeLetters;
    public UiScreenSkins screenSkins;
    public UiScreenRevive screenRevive;
    public UiScreenDailyBonus screenDailyBonus;
    public UiTutorial tutorial;

    /// <summary>
    /// These three static targets receive the outcome of native ad callbacks in OnShowAdSuccess and
    /// OnShowAdFail, which pick one by ad id "1", "2" or "3". They are assigned outside this class.
    /// </summary>
    public static UiSub uiSub;
    public static UiButtonPurchaser uiButtonPurchaser;
    public static AdsButton adsButton;

    /// <summary>
    /// Set only by IE_SwitchToScreen, after the old screen has finished deactivating. It is None
    /// until the first switch completes.
    /// </summary>
    public Screens currentScreen { get; private set; }

    /// <summary>
    /// Null while currentScreen is None. While a switch is in progress it still refers to the
    /// outgoing screen until the new one is activated.
    /// </summary>
    public UiScreen currentUiScreen { get; private set; }

    /// <summary>
    /// Backing field for allowInputs. The only way it reaches the raycaster is through
    /// UpdateInputs.
    /// </summary>
    bool mAllowInputs;

    UnityEngine.UI.GraphicRaycaster graphicRaycaster;

    public ScreenAspectRatio screenAspectRatio { get; private set; }
    public ScreenAspectRatio gameAspectRatio { get; private set; }
    public float screenAspectRatioFloat { get; private set; }
    public float gameAspectRatioFloat { get; private set; }

    RectTransform rt;

    /// <summary>
    /// Holds the screen that was current when the last switch began. IE_SwitchToScreen uses it to
    /// decide whether to turn antialiasing off and blur on.
    /// </summary>
    public Screens previousScreen { get; private set; }

    /// <summary>
    /// Updated only when CheckInternet sees the connection status change. It is passed to every
    /// screen's Activate call.
    /// </summary>
    public bool isInternet { get; private set; }
    /// <summary>
    /// Set to true when the UI leaves HQ or Promotion for Store. It is reset to false only in Awake
    /// or by outside code.
    /// </summary>
    public bool oldData { set; get; }

    /// <summary>
    /// Makes sure OnAllScenesLoaded runs once: Update clears it on the first frame the Game scene
    /// reports loaded.
    /// </summary>
    bool loadGameScene;
    Scene gameScene;
    /// <summary>
    /// Cached and reused by the polling loop in IE_SwitchToScreen so that no new yield object is
    /// allocated each frame.
    /// </summary>
    WaitForEndOfFrame waitEndOfFrame;

    #region Monobehaviour access functions
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        // Without a GameSettings-tagged object the menu scene was opened directly. In that case
        // the Loader scene is loaded and the rest of initialisation is skipped.
        if (GameObject.FindWithTag("GameSettings") == null)
        {
            SceneManager.LoadScene("Loader");
            return;
        }

        // Registers this canvas with the Controller so that its outline handling covers this UI.
        Controller.Instance.canvasRootObjects.Add(gameObject);
        Controller.Instance.UpdateOutlines();

        #region OVERSCAN
        if (OverscanManager.Instance.isEnabled)
        {
            overscanCamera.gameObject.SetActive(true);
        }
        else
        {
            overscanCamera.gameObject.SetActive(false);
        }
        #endregion

        // Runs before any screen is shown so that screens can read the aspect ratio buckets when
        // they activate.
        DetectScreenAspectRatio();

        graphicRaycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();

        screenMainMenu.gameObject.SetActive(false);
        screenHQ.gameObject.SetActive(false);
        screenGame.gameObject.SetActive(false);
        screenAftermatch.gameObject.SetActive(false);
        screenPause.gameObject.SetActive(false);
        screenMiniGames.gameObject.SetActive(false);
        screenCharacters.gameObject.SetActive(false);
        screenPromotion.gameObject.SetActive(false);
        screenDebug.gameObject.SetActive(false);
        screenStorage.gameObject.SetActive(false);
        screenStore.gameObject.SetActive(false);
        screenQuests.gameObject.SetActive(false);
        screenOptions.gameObject.SetActive(false);
        screenPowerUps.gameObject.SetActive(false);
        screenQuit.gameObject.SetActive(false);
        screenLeaderboards.gameObject.SetActive(false);
        screenProfile.gameObject.SetActive(false);
		// Hides the notification banner as well, so that IE_NotifyOnScreen is the only thing that
		// shows it.
		screenNotificationObject.SetActive (false);
		screenThemeLetters.gameObject.SetActive(false);
        screenSkins.gameObject.SetActive(false);
        screenRevive.gameObject.SetActive(false);
        screenDailyBonus.gameObject.SetActive(false);

        // The menu bar starts hidden. IE_SwitchToScreen shows it for every screen except Game,
        // Pause, MiniGames and Quit.
        menuBar.Hide(true);

        currentScreen = Screens.None;
        previousScreen = Screens.None;
        isInternet = false;
        backgroundTest.SetActive(false);
        // isInternet was just set to false, so if the device is online this call flips it and
        // fires InternetConnectionChanged. With no current screen yet, that notification does
        // nothing.
        CheckInternet();
        oldData = false;

        waitEndOfFrame = new WaitForEndOfFrame();
        loadGameScene = true;
        // When the tutorial is at its start state, the main menu is skipped here and
        // OnAllScenesLoaded sends the player straight into the game instead.
        if (TutorialManager.Instance.state != TutorialManager.State.Start)
            SwitchToScreen(Screens.MainMenu, 0.3f);
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Additive loading keeps this UI scene alive. The scene handle is fetched at once, but it
        // only reports isLoaded on a later frame, which Update polls for.
        SceneManager.LoadScene("Game", LoadSceneMode.Additive);
        gameScene = SceneManager.GetSceneByName("Game");
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
        // Polled every frame because the connection status is read on demand and not pushed to
        // this class.
        CheckInternet();

        // A debug hook: Space is forwarded to the active screen only while input is allowed.
        if (Input.GetKeyDown(KeyCode.Space) && allowInputs && currentUiScreen != null)
            currentUiScreen.DebugOnInputKeySpace();


        // One-shot completion check for the additive Game scene load started in Start.
        // OnAllScenesLoaded needs GameMaster's game camera from that scene.
        if (loadGameScene && gameScene.isLoaded)
        {
            loadGameScene = false;
            OnAllScenesLoaded();
        }

        // Escape, or the controller's ButtonB when the Controller is enabled, acts as back. Both
        // are ignored while a screen switch is in progress.
        if ((Input.GetKeyDown(KeyCode.Escape) && allowInputs) ||
            (allowInputs && Controller.Instance.IsEnabled && Input.GetButtonDown("ButtonB")))
        {
            // An open pop-up takes the back action first, so the screen underneath only goes back
            // once no pop-up is visible.
            if (PopUpManager.Instance.isAnyPopUpVisible)
            {
                PopUpManager.Instance.GoBack();
            }
            else if (currentUiScreen != null)
            {
                currentUiScreen.GoBack();
            }
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.BetterSuit, 0f, true, true);
        }
    }

    /// <summary>
    /// Waits one second of scaled time and then, if localization is disabled in GameSettings,
    /// forces the first language from the I2 Localization list.
    /// </summary>
    IEnumerator IE_CheckLocalization()
    {
        yield return new WaitForSeconds(1f);
        if (GameSettings.Instance.disableLocalization)
        {
            LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages(true)[0];
        }
    }

    #endregion
    /// <summary>
    /// Runs once after the additive Game scene has loaded. It starts on the orthographic camera,
    /// then registers all three cameras and the main canvas with OverscanManager and refreshes
    /// them. The game camera comes from GameMaster in the loaded scene.
    /// </summary>
    void OnAllScenesLoaded()
    {
        SwitchCameraToOrthographic();

        #region OVERSCAN
        OverscanManager.Instance.Load();
        OverscanManager.Instance.RegisterOverscanCamera(this.screenCamera.GetComponent<OverscanCamera>());
        OverscanManager.Instance.RegisterOverscanCamera(this.perspectiveCamera.GetComponent<OverscanCamera>());
        OverscanManager.Instance.RegisterOverscanCamera(GameMaster.Instance.gameCamera.GetComponent<OverscanCamera>());
        OverscanManager.Instance.RegisterOverscanCanvas(this.mainCanvas.GetComponent<OverscanCanvas>());
        OverscanManager.Instance.RefreshRegisteredObjects();
        #endregion


        // The tutorial-start counterpart of the main menu switch in Awake: show the logo fader,
        // switch to the Game screen, and start the game after 1 second.
        if (TutorialManager.Instance.state == TutorialManager.State.Start)
        {
            UiManager.Instance.ActivateLogoFader();
            UiManager.Instance.SwitchToScreen(Screens.Game, 0.3f);
            GameMaster.Instance.StartGame(1f);
        }
        StartCoroutine(IE_CheckLocalization());
    }

    /// <summary>
    /// Fires InternetConnectionChanged only when the status differs from the cached value, so
    /// screens hear about changes and not about every poll.
    /// </summary>
    void CheckInternet()
    {
        if (isInternet != InternetConnectionStatus.IsInternetConnection())
        {
            isInternet = InternetConnectionStatus.IsInternetConnection();
            InternetConnectionChanged(isInternet);
        }
    }

    /// <summary>
    /// Setting this also updates the UI raycaster through UpdateInputs. IE_SwitchToScreen clears it
    /// during a transition and sets it again afterwards.
    /// </summary>
    public bool allowInputs
    {
        get
        {
            return mAllowInputs;
        }
        set
        {
            mAllowInputs = value;
            UpdateInputs();
        }
    }

    /// <summary>
    /// Copies the stored input flag onto the raycaster. It is public so that the raycaster can be
    /// re-synced if something else changed it.
    /// </summary>
    public void UpdateInputs()
    {
        allowRaycasting = mAllowInputs;
    }

    /// <summary>
    /// The getter reports the raycaster's real state, which can differ from allowInputs. If
    /// BuildPreferences.graphicRaycaster is false, any assignment leaves the raycaster disabled, so
    /// UI clicks never register.
    /// </summary>
    public bool allowRaycasting
    {
        get
        {
            return graphicRaycaster.enabled;
        }
        set
        {
            if (BuildPreferences.Instance.graphicRaycaster)
            {
                graphicRaycaster.enabled = value;
            }
            else
            {
                graphicRaycaster.enabled = false;
            }
            
        }
    }

    /// <summary>
    /// Quit is handled at once by calling exitGame on the Android activity, with no transition and
    /// no analytics event. Every other screen is logged to Analytics and then switched by coroutine
    /// after the given delay.
    /// </summary>
    public void SwitchToScreen(Screens screen, float delay = 0.3f)
    {
        if (screen == Screens.Quit)
        {
            AndroidJavaObject playerActivityContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            playerActivityContext.Call("exitGame");
            return;
        }

		Analytics.Instance.logScreenEvent(screen.ToString());

		StartCoroutine(IE_SwitchToScreen(screen, delay));
    }

    /// <summary>
    /// Order matters. Input is blocked first. After the delay the fader, menu bar and camera are
    /// set for the target screen, the old screen is deactivated, and the coroutine polls until it
    /// reports inactive. Only then does currentScreen change and the new screen activate. After
    /// another 0.3 seconds input is allowed again.
    /// </summary>
    IEnumerator IE_SwitchToScreen(Screens screen, float delay)
    {
        allowInputs = false;

        // The delay and the closing 0.3 second wait are timed by CoroutineUtil.WaitForRealSeconds.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));

        //Show fader on screens
        if (screen == Screens.Game)
        {
            fader.Hide(false);
            menuBar.Hide(false);
        }
        else if (screen == Screens.Pause)
        {
            fader.Show(false);
            menuBar.Hide(false);
        }
        else if (screen == Screens.MiniGames)
        {
            fader.Show(false);
            menuBar.Hide(false);
        }
        else
        {
            fader.Show(false);
            menuBar.Show();
        }

        if (screen == Screens.MainMenu)
        {
            menuBar.MoveDisabler = false;
        }
            
        else
        {
            menuBar.MoveDisabler = true;
        }
            

        // Store, and DailyBonus further down, turn the menu bar non-interactive after activation.
        // Every other target turns it back on here first.
        if (screen != Screens.Store)
            menuBar.Interactable = true;

        // Only HQ, Promotion, Storage and PowerUps render the canvas through the perspective
        // camera. Every other screen uses the orthographic one.
        if (screen == Screens.HQ || screen == Screens.Promotion || screen == Screens.Storage || screen == Screens.PowerUps)
            SwitchCameraToPerspective();
        else
            SwitchCameraToOrthographic();

        // Entering the game turns blur off and antialiasing on before the old screen is torn down.
        // The later check below does the reverse when leaving the game.
        if (screen == Screens.Game)
        {
            EffectsManager.Instance.EnabledBlur = false;
            GameSettings.Instance.SetAntialiasing(true);
        }

        switch (currentScreen)
        {
        case Screens.MainMenu:
            screenMainMenu.Deactivate();
            break;
        case Screens.Game:
            screenGame.Deactivate();
            break;
        case Screens.HQ:
            screenHQ.Deactivate();
            // Leaving HQ or Promotion for Store sets oldData, which stays true until something
            // outside this class clears it.
            if (screen == Screens.Store)
            {
                oldData = true;
            }
            break;
        case Screens.Aftermatch:
            screenAftermatch.Deactivate();
            break;
        case Screens.Pause:
            screenPause.Deactivate();
            break;
        case Screens.MiniGames:
            screenMiniGames.Deactivate();
            break;
        case Screens.Characters:
            screenCharacters.Deactivate();
            break;
        case Screens.Promotion:
            screenPromotion.Deactivate();
            if (screen == Screens.Store)
            {
                oldData = true;
            }
            break;
        case Screens.Debug:
            screenDebug.Deactivate();
            break;
        case Screens.Storage:
            screenStorage.Deactivate();
            break;
        case Screens.Store:
            screenStore.Deactivate();
            break;
        case Screens.Quests:
            screenQuests.Deactivate();
            break;
        case Screens.Options:
            screenOptions.Deactivate();
            break;
        case Screens.PowerUps:
            screenPowerUps.Deactivate();
            break;
        case Screens.Quit:
            screenQuit.Deactivate();
            break;
        case Screens.Leaderboards:
            screenLeaderboards.Deactivate();
            break;
        case Screens.Profile:
            screenProfile.Deactivate();
            break;
        case Screens.ThemeLetters:
            screenThemeLetters.Deactivate();
            break;
        case Screens.Skins:
            screenSkins.Deactivate();
            break;
        case Screens.Revive:
            screenRevive.Deactivate();
            break;
        case Screens.DailyBonus:
            screenDailyBonus.Deactivate();
            break;
        }

        // Recorded before the wait below, so previousScreen already names the outgoing screen
        // while currentScreen still does too.
        previousScreen = currentScreen;

        // Deactivate may take several frames. The new screen is not activated until the old one
        // has fully finished.
        while (currentUiScreen != null && currentUiScreen.IsActivated)
            yield return waitEndOfFrame;

        Debug.Log("SwitchingToScreen:" + screen);
        currentScreen = screen;

        // && binds tighter than ||, so this runs when leaving Game, or on the first switch from
        // None to any screen other than Game. For example, None to MainMenu turns antialiasing off
        // and blur on, while None to Game does not.
        if(previousScreen == Screens.Game || previousScreen == Screens.None && screen != Screens.Game)
        {
            GameSettings.Instance.SetAntialiasing(false);
            EffectsManager.Instance.EnabledBlur = true;
        }

        // Refreshes the coin and money displays on every switch so that the new screen shows
        // current balances.
        menuBar.UpdateCoins(false, false);
        menuBar.UpdateMoney(false, false);

        switch (screen)
        {
        case Screens.None:
            currentUiScreen = null;
            break;
        case Screens.MainMenu:
            AudioManager.Instance.FadeGameVolume();
            screenMainMenu.Activate(isInternet);
            currentUiScreen = screenMainMenu;
            break;
        case Screens.Game:
            screenGame.Activate(isInternet);
            currentUiScreen = screenGame;
            break;
        case Screens.HQ:
            screenHQ.Activate(isInternet);
            currentUiScreen = screenHQ;
            break;
        case Screens.Aftermatch:
            // Aftermatch and Storage both request an interstitial ad with id 0 before activating.
            loadAd(0);
            screenAftermatch.Activate(isInternet);
            currentUiScreen = screenAftermatch;
            break;
        case Screens.Pause:
            screenPause.Activate(isInternet);
            currentUiScreen = screenPause;  
            break;
        case Screens.MiniGames:
            screenMiniGames.Activate(isInternet);
            currentUiScreen = screenMiniGames;
            break;
        case Screens.Characters:
            screenCharacters.Activate(isInternet);
            currentUiScreen = screenCharacters;
            break;
        case Screens.Promotion:
            // Promotion and Quests ask AdsController to prepare a video ad before their screen
            // activates.
            AdsController.Instance.RequestVideo();
            screenPromotion.Activate(isInternet);
            currentUiScreen = screenPromotion;
            break;
        case Screens.Debug:
            screenDebug.Activate(isInternet);
            currentUiScreen = screenDebug;
            break;
        case Screens.Storage:
            loadAd(0);
            screenStorage.Activate(isInternet);
            currentUiScreen = screenStorage;
            break;
        case Screens.Store:
            screenStore.Activate(isInternet);
            currentUiScreen = screenStore;
            menuBar.Interactable = false;
            break;
        case Screens.Quests:
            AdsController.Instance.RequestVideo();
            screenQuests.Activate(isInternet);
            currentUiScreen = screenQuests;
            break;
        case Screens.Options:
            screenOptions.Activate(isInternet);
            currentUiScreen = screenOptions;
            break;
        case Screens.PowerUps:
            screenPowerUps.Activate(isInternet);
            currentUiScreen = screenPowerUps;
            break;
        case Screens.Quit:
            screenQuit.Activate(isInternet);
            currentUiScreen = screenQuit;
            menuBar.Hide(false);
            break;
        case Screens.Leaderboards:
            screenLeaderboards.Activate(isInternet);
            currentUiScreen = screenLeaderboards;
            break;
        case Screens.Profile:
            screenProfile.Activate(isInternet);
            currentUiScreen = screenProfile;
            break;
        case Screens.ThemeLetters:
            screenThemeLetters.Activate(isInternet);
            currentUiScreen = screenThemeLetters;
            break;
        case Screens.Skins:
            screenSkins.Activate(isInternet);
            currentUiScreen = screenSkins;
            break;
        case Screens.Revive:
            screenRevive.Activate(isInternet);
            currentUiScreen = screenRevive;
            break;
        case Screens.DailyBonus:
            screenDailyBonus.Activate(isInternet);
            currentUiScreen = screenDailyBonus;
            menuBar.Interactable = false;
            break;
        }

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));

        allowInputs = true;
    }

    /// <summary>
    /// The canvas ratio (screenAspectRatio) comes from the canvas RectTransform on device and from
    /// Screen in the Editor. The game ratio (gameAspectRatio) always comes from Screen. Each ratio
    /// is inverted below 1 and then bucketed. For example, 1080x2340 gives 0.4615, which inverts to
    /// 2.167 and becomes _widerThen_16_9, while 1920x1200 gives 1.6, which falls between the bands
    /// and becomes Other.
    /// </summary>
    public void DetectScreenAspectRatio()
    {
        rt = GetComponent<RectTransform>();

        float canvasHeightWidth = 0;

        // In the Editor the Screen size is used instead of the canvas rect.
        if (Application.isEditor)
        {
            canvasHeightWidth = Screen.width / (float)Screen.height;
        }
        else
        {
            canvasHeightWidth = rt.rect.width / rt.rect.height;
        }

        float screenHeightWidth = Screen.width / (float)Screen.height;

        if (canvasHeightWidth < 1)
        {
            canvasHeightWidth = 1 / canvasHeightWidth;
        }

        if (screenHeightWidth < 1)
        {
            screenHeightWidth = 1 / screenHeightWidth;
        }

        screenAspectRatioFloat = canvasHeightWidth;
        gameAspectRatioFloat = screenHeightWidth;

        

        // The bands are 1.45–1.55 for 3:2 (1.5), 1.3–1.4 for 4:3 (1.333), 1.7–1.8 for 16:9
        // (1.778), and above 1.8 for wider. Any value in a gap, such as 1.25 or 1.6, becomes
        // Other.
        if (canvasHeightWidth >= 1.45f && canvasHeightWidth <= 1.55f)
            screenAspectRatio = ScreenAspectRatio._3_2;
        else if (canvasHeightWidth >= 1.3f && canvasHeightWidth <= 1.4f)
            screenAspectRatio = ScreenAspectRatio._4_3;
        else if (canvasHeightWidth >= 1.7f && canvasHeightWidth <= 1.8f)
            screenAspectRatio = ScreenAspectRatio._16_9;
        else if (canvasHeightWidth > 1.8f)
            screenAspectRatio = ScreenAspectRatio._widerThen_16_9;
        else
            screenAspectRatio = ScreenAspectRatio.Other;

        if (screenHeightWidth >= 1.45f && screenHeightWidth <= 1.55f)
            gameAspectRatio = ScreenAspectRatio._3_2;
        else if (screenHeightWidth >= 1.3f && screenHeightWidth <= 1.4f)
            gameAspectRatio = ScreenAspectRatio._4_3;
        else if (screenHeightWidth >= 1.7f && screenHeightWidth <= 1.8f)
            gameAspectRatio = ScreenAspectRatio._16_9;
        else if (screenHeightWidth > 1.8f)
            gameAspectRatio = ScreenAspectRatio._widerThen_16_9;
        else
            gameAspectRatio = ScreenAspectRatio.Other;

        Debug.Log("Canvas width:" + rt.rect.width + " height:" + rt.rect.height + " aspect:" + screenAspectRatio);
        Debug.Log("Game width:" + Screen.width + " height:" + Screen.height + " aspect:" + gameAspectRatio);
    }

    /// <summary>
    /// Returns null-based failure if read before DetectScreenAspectRatio has run, because rt is
    /// assigned only there.
    /// </summary>
    public Rect canvasRect
    {
        get
        {
            return rt.rect;
        }
    }

    public RectTransform canvasRectTransform
    {
        get
        {
            return rt;
        }
    }

    /// <summary>
    /// Forwards the status only to a screen that is still activated. During a switch, the outgoing
    /// screen may already be inactive and misses it.
    /// </summary>
    public void InternetConnectionChanged(bool isInternet)
    {
        if (currentUiScreen != null && currentUiScreen.IsActivated)
        {
            currentUiScreen.InternetConnectionChanged(isInternet);
        }
    }

    /// <summary>
    /// Shows the logo fader and starts FxPreloader loading. It is called on the tutorial-start path
    /// in OnAllScenesLoaded.
    /// </summary>
    public void ActivateLogoFader()
    {
        faderLogo.gameObject.SetActive(true);
        faderLogo.Show(false);
        FxPreloader.Instance.Load();
    }

    /// <summary>
    /// The coroutine is started by name so that StopCoroutine can cancel it by the same name. A
    /// second call therefore restarts the timer and replaces the text. The coroutine runs up to its
    /// first yield before the text is set, but within the same frame.
    /// </summary>
    public void NotifyOnScreen(string text, float duration)
    {
        StopCoroutine("IE_NotifyOnScreen");
        StartCoroutine("IE_NotifyOnScreen", duration);
        screenNotificationText.text = text;
    }

    /// <summary>
    /// Plays the show tween, waits duration seconds, plays the tween in reverse, and gives it 0.7
    /// seconds before hiding the object.
    /// </summary>
    IEnumerator IE_NotifyOnScreen(float duration)
    {
        screenNotificationObject.SetActive(true);
        screenNotificationObject.GetComponent<TweenPlayer>().Play();
        yield return new WaitForSeconds(duration);
        screenNotificationObject.GetComponent<TweenPlayer>().Play(false);
        yield return new WaitForSeconds(0.7f);
        screenNotificationObject.SetActive(false);
    }

    /// <summary>
    /// The canvas is drawn through whichever camera is assigned as its worldCamera. Only one of the
    /// two cameras is ever left enabled.
    /// </summary>
    public void SwitchCameraToPerspective()
    {
        print("switch to perpective camera");
        mainCanvas.worldCamera = perspectiveCamera;
        perspectiveCamera.enabled = true;
        screenCamera.enabled = false;
    }

    public void SwitchCameraToOrthographic()
    {
        print("switch to ortho camera");
        mainCanvas.worldCamera = screenCamera;
        perspectiveCamera.enabled = false;
        screenCamera.enabled = true;
    }

    /// <summary>
    /// Sends the message to the Android activity's log method through UnityPlayer.currentActivity.
    /// It only works in an Android player.
    /// </summary>
    public static void log(string msg)
    {
        AndroidJavaObject playerActivityContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        playerActivityContext.Call("log", msg);
    }

    /// <summary>
    /// Takes its ad id as a string. "1", "2" and "3" each report Bought to adsButton, uiSub and
    /// uiButtonPurchaser respectively. Any other id is logged and ignored.
    /// </summary>
    public void OnShowAdSuccess(string adId)
    {
        log("OnShowAdSuccess------------"+adId);
        if (adId.Equals("1"))
        {
            adsButton.OnBuyFinished(BuyingStatus.Bought);
            return;
        }
        if (adId.Equals("2"))
        {
            uiSub.OnBuyFinished(BuyingStatus.Bought);
            return;
        }
        if (adId.Equals("3"))
        {
            uiButtonPurchaser.OnBuyFinished(BuyingStatus.Bought);
            return;
        }
    }

    /// <summary>
    /// Mirrors OnShowAdSuccess with the same id routing, but reports VideoCanceled for every
    /// failure.
    /// </summary>
    public void OnShowAdFail(string adId)
    {
        log("OnShowAdFail------------" + adId);
        if (adId.Equals("1"))
        {
            adsButton.OnBuyFinished(BuyingStatus.VideoCanceled);
            return;
        }

        if (adId.Equals("2"))
        {
            uiSub.OnBuyFinished(BuyingStatus.VideoCanceled);
            return;
        }

        if (adId.Equals("3"))
        {
            uiButtonPurchaser.OnBuyFinished(BuyingStatus.VideoCanceled);
            return;
        }
    }

    /// <summary>
    /// Id 0 asks the Android activity for an interstitial ad. Any other id is passed through as a
    /// reward video request.
    /// </summary>
    public static void loadAd(int adId)
    {
        if (adId == 0)
        {
            AndroidJavaObject playerActivityContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            playerActivityContext.Call("loadInterstitialAd", adId);

            return;
        }
        AndroidJavaObject playerActivityContexts = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        playerActivityContexts.Call("loadRewardVideoAd", adId);
    }

    /// <summary>
    /// Maps payment ids "0" to "9" to product names: "0"–"3" become iap7–iap10 and "4"–"9" become
    /// iap1–iap6. Any other id leaves productName empty, and that empty name is still passed to
    /// Purchaser.OnPurchaseSuccess.
    /// </summary>
    public void OnPaySuccess(string payId)
    {
        log("OnPaySuccess=" + payId);
        string productName = "";
        if (payId.Equals("0"))
        {
            productName = "iap7";
        }
        else if (payId.Equals("1"))
        {
            productName = "iap8";
        }
        else if (payId.Equals("2"))
        {
            productName = "iap9";
        }
        else if (payId.Equals("3"))
        {
            productName = "iap10";
        }
        else if (payId.Equals("4"))
        {
            productName = "iap1";
        }
        else if (payId.Equals("5"))
        {
            productName = "iap2";
        }
        else if (payId.Equals("6"))
        {
            productName = "iap3";
        }
        else if (payId.Equals("7"))
        {
            productName = "iap4";
        }
        else if (payId.Equals("8"))
        {
            productName = "iap5";
        }
        else if (payId.Equals("9"))
        {
            productName = "iap6";
        }
        CompleteProject.Purchaser.Instance.OnPurchaseSuccess(productName);
    }

    /// <summary>
    /// Failed and cancelled payments are only logged. Nothing is reported to Purchaser.
    /// </summary>
    public void OnPayFail(string payId)
    {
        log("OnPayFail=" + payId);
    }

    public void OnPayCancel(string payId)
    {
        log("OnPayCancel=" + payId);
    }

    /// <summary>
    /// Starts a native payment by calling the Android activity's pay method. The result comes back
    /// through OnPaySuccess, OnPayFail or OnPayCancel.
    /// </summary>
    public static void pay(int payId)
    {
        AndroidJavaObject playerActivityContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        playerActivityContext.Call("pay", payId);
    }
}
