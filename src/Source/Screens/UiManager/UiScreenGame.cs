/*
 * Runs the in-game HUD: floating pickup texts, an on-screen marker for a gate and one for a
 * friend, the flash and EMP consumable buttons with their cooldowns, and the movement controls,
 * including a small state machine that cycles the dpad through its animations. The screen system
 * calls ScreenActivation, which caches the camera, canvas and game master before anything else
 * runs. After that, Update drives everything each frame. It projects world points onto the canvas
 * for the floating texts and markers, refills the cooldown images from GameMaster, counts down the
 * dpad timer and reads gamepad buttons. Game code feeds the screen through the public
 * Add/Activate/Deactivate methods, and the dpad buttons feed the state machine through
 * TouchToDpad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenGame : UiScreen
{
    /// <summary>
    /// The four floating-text pools (coin, time, armor, money) share one layout: a list of canvas
    /// objects, a parallel list of alpha tweens, a world-space target per slot and an active flag
    /// per slot. The private arrays are fixed at three entries, and they are indexed with the same
    /// index as the inspector lists.
    /// </summary>
    public List<RectTransform> uiCoinTransforms = new List<RectTransform>();
    public List<TweenAlpha> uiCoinTweens = new List<TweenAlpha>();
    /// <summary>
    /// World points captured when a coin text is shown; the text stays pinned to this point while
    /// its tween runs.
    /// </summary>
    private Vector3[] coinTransforms = new Vector3[3];
    private bool[] coinIsActive = new bool[3];
    public List<RectTransform> uiTimeTransforms = new List<RectTransform>();
    public List<TweenAlpha> uiTimeTweens = new List<TweenAlpha>();
    /// <summary>
    /// Unlike the other pools, time texts keep a Transform and read its position every frame, so
    /// they follow the object as it moves.
    /// </summary>
    private Transform[] timeTransforms = new Transform[3];
    private bool[] timeIsActive = new bool[3];
    public List<RectTransform> uiArmorTransforms = new List<RectTransform>();
    public List<TweenAlpha> uiArmorTweens = new List<TweenAlpha>();
    public List<Text> uiArmorTexts = new List<Text>();
    private Vector3[] armorPositions = new Vector3[3];
    private bool[] armorIsActive = new bool[3];
    public List<RectTransform> uiMoneyTransforms = new List<RectTransform>();
    public List<TweenAlpha> uiMoneyTweens = new List<TweenAlpha>();
    private Vector3[] moneyPositions = new Vector3[3];
    private bool[] moneyIsActive = new bool[3];
    public TweenAlpha mainContainerTween;
    public UiGameNotification uiGameNotification;
    public GameObject bombsContainer;
    public Button flashButton;
    public Button empButton;
    public TweenScale flashWarning;
    public TweenScale empWarning;
    public Text flashCount;
    public Text empCount;
    public Image flashCooldown;
    public Image empCooldown;
    public RectTransform consumableLimiter;
    public TweenAlpha flashScreen;
    public UiCanvasGroupFader fader;
    public GameObject tutorialHandPrefab;
    public Transform gateTimerTransform;
    public Transform gateTimerArrow;
    public RectTransform gateTimerRT;
    public Text gateTimerText;
    public Transform friendArrowTransform;
    public Transform friendArrowArrow;
    public RectTransform friendArrowRT;
    public Image friendArrowProfilePicture;
    private RectTransform menuCanvasRT;
    private Transform playerTransform;
    /// <summary>
    /// Set by the Activate methods and cleared by the Deactivate methods; while true, Update
    /// repositions the marker every frame.
    /// </summary>
    private bool isGateTimerActive;
    private bool isFriendArrowActive;
    private Vector3 gatePosition;
    private Vector3 friendPosition;
    private Camera mainCamera;
    private GameMaster gameMaster;
    private GameObject tutorialHandFlashGO;
    private GameObject tutorialHandEmpGO;

    // Movement controls
    public GameObject dpadRight;

    public GameObject dpadLeft;
    public GameObject joystick;

    public Animator dpadAnimatorLeft;
    public Animator dpadAnimatorRight;
    /// <summary>
    /// Points at the left or right dpad's animator and is chosen in RefreshControl, which must run
    /// before any dpad trigger is set.
    /// </summary>
    private Animator dpadAnimator;
    private DpadState dpadState = DpadState.Normal;
    /// <summary>
    /// Seconds left before Update may change the dpad state. It counts down only while a dpad
    /// layout is selected, and each dpad press restarts it.
    /// </summary>
    private float dpadTimer;

    /// <summary>
    /// Set once, when the dpad tutorial animation first plays, and never cleared here, so the
    /// tutorial prompt appears at most once per screen instance.
    /// </summary>
    private bool dpadTutorialShowed;
    private bool blurQualityLow;

    /// <summary>
    /// Normal shows the dpad, Tutorial plays the hint animation, and Blank is reached through the
    /// "transfer" or "blank" triggers.
    /// </summary>
    private enum DpadState
    {
        Normal,
        Tutorial,
        Blank
    };

    protected override void ScreenActivation()
    {
        // gameMaster is assigned before RefreshControl on purpose, because RefreshControl reads
        // gameMaster.level.
        menuCanvasRT = Singleton<UiManager>.Instance.canvasRectTransform;
        playerTransform = Singleton<GameMaster>.Instance.player.transform;
        mainCamera = Camera.main;
        gameMaster = Singleton<GameMaster>.Instance;
        RefreshControl();
        mainContainerTween.ResetToStart();

        UpdateConsumablesUI();
        Singleton<BombManager>.Instance.Update();
    }

    /// <summary>
    /// Shows each consumable's warning, count and cleared cooldown only when its stock is above
    /// zero. It then sizes consumableLimiter to fit the visible buttons. Example: 2 EMPs and 0
    /// flashes gives amount 1, so the height is 276.
    /// </summary>
    public void UpdateConsumablesUI()
    {
        int amount = 0;
        if (Singleton<GameSettings>.Instance.data.empCount > 0)
        {
            empWarning.ResetToStart();
            empWarning.gameObject.SetActive(true);
            // The stock is cast to int only for display.
            empCount.text = ((int) Singleton<GameSettings>.Instance.data.empCount).ToString();
            empCooldown.fillAmount = 0;
            amount += 1;
        }
        else
        {
            empWarning.gameObject.SetActive(false);
        }
        if (Singleton<GameSettings>.Instance.data.flashCount > 0)
        {
            flashWarning.ResetToStart();
            flashWarning.gameObject.SetActive(true);
            flashCount.text = ((int) Singleton<GameSettings>.Instance.data.flashCount).ToString();
            flashCooldown.fillAmount = 0;
            amount += 1;
        }
        else
        {
            flashWarning.gameObject.SetActive(false);
        }

        // Only the height changes; the width is carried over. Amount can only be 0, 1 or 2 here,
        // so the switch needs no default.
        switch (amount)
        {
            case 0:
                consumableLimiter.sizeDelta = new Vector2(consumableLimiter.sizeDelta.x, 140);
                break;
            case 1:
                consumableLimiter.sizeDelta = new Vector2(consumableLimiter.sizeDelta.x, 276);
                break;
            case 2:
                consumableLimiter.sizeDelta = new Vector2(consumableLimiter.sizeDelta.x, 410);
                break;
        }
    }

    protected override void ScreenDeactivation()
    {
    }

    public override void SelectFocusOnScreen()
    {
        Controller.ClearFocus();
    }

    public override void DebugOnInputKeySpace()
    {
    }

    private void Update()
    {
        // For each pool slot: while its tween plays, re-project the stored world point so the text
        // stays over the spot as the camera moves. Once the tween has stopped, hide the object and
        // free the slot.
        for (int i = 0; i < uiCoinTransforms.Count; i++)
        {
            if (uiCoinTweens[i].isRunning && uiCoinTransforms[i] != null)
            {
                uiCoinTransforms[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT,
                    coinTransforms[i]);
            }

            if (!uiCoinTweens[i].isRunning && coinIsActive[i])
            {
                uiCoinTransforms[i].gameObject.SetActive(false);
                coinIsActive[i] = false;
            }
        }

        for (int i = 0; i < uiTimeTransforms.Count; i++)
        {
            if (uiTimeTweens[i].isRunning && uiTimeTransforms[i] != null)
            {
                uiTimeTransforms[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT,
                    timeTransforms[i].position);
            }

            if (!uiTimeTweens[i].isRunning && timeIsActive[i])
            {
                uiTimeTransforms[i].gameObject.SetActive(false);
                timeIsActive[i] = false;
            }
        }

        for (int i = 0; i < uiArmorTransforms.Count; i++)
        {
            if (uiArmorTweens[i].isRunning && uiArmorTransforms[i] != null)
            {
                uiArmorTransforms[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT,
                    armorPositions[i]);
            }

            if (!uiArmorTweens[i].isRunning && armorIsActive[i])
            {
                uiArmorTransforms[i].gameObject.SetActive(false);
                armorIsActive[i] = false;
            }
        }

        for (int i = 0; i < uiMoneyTransforms.Count; i++)
        {
            if (uiMoneyTweens[i].isRunning && uiMoneyTransforms[i] != null)
            {
                uiMoneyTransforms[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT,
                    moneyPositions[i]);
            }

            if (!uiMoneyTweens[i].isRunning && moneyIsActive[i])
            {
                uiMoneyTransforms[i].gameObject.SetActive(false);
                moneyIsActive[i] = false;
            }
        }

        UpdateGateTimer();
        UpdateFriendArrow();
        // The cooldown image shows the remaining cooldown divided by 25, so 25 displays full and 0
        // empty. The button becomes usable again when the cooldown reaches zero. If the stock is
        // zero, this block is skipped, and a button disabled by its last use stays disabled.
        if (Singleton<GameSettings>.Instance.data.empCount > 0 && !empButton.interactable)
        {
            empCooldown.fillAmount = gameMaster.empCooldown/25;
            if (gameMaster.empCooldown <= 0)
            {
                empButton.interactable = true;
            }
        }
        if (Singleton<GameSettings>.Instance.data.flashCount > 0 && !flashButton.interactable)
        {
            flashCooldown.fillAmount = gameMaster.flashCooldown/25;
            if (gameMaster.flashCooldown <= 0)
            {
                flashButton.interactable = true;
            }
        }

        // When the dpad timer expires, it fires at most one transition. It either plays the
        // one-time tutorial hint from Normal while the tutorial is unfinished, or returns from
        // Blank to Normal once the tutorial has reached BombEmp. In every other case the timer
        // simply stays at or below zero until the next press restarts it.
        if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left ||
            Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
        {
            if (dpadTimer > 0)
            {
                dpadTimer -= Time.deltaTime;
                if (dpadTimer <= 0)
                {
                    if (Singleton<TutorialManager>.Instance.state != TutorialManager.State.Done
                        && dpadState == DpadState.Normal && !dpadTutorialShowed)
                    {
                        dpadState = DpadState.Tutorial;
                        dpadAnimator.SetTrigger("tutorial");
                        dpadTutorialShowed = true;
                    }
                    else if (Singleton<TutorialManager>.Instance.state >= TutorialManager.State.BombEmp
                             && dpadState == DpadState.Blank)
                    {
                        dpadState = DpadState.Normal;
                        dpadAnimator.SetTrigger("normal");
                    }
                }
            }
        }

        // Gamepad shortcuts work only while the game is not paused and the controller is enabled.
        if (!GameStateManager.isPaused && Singleton<Controller>.Instance.IsEnabled)
        {
            // On iOS and tvOS, ButtonX is added to the flash shortcut. On every platform the left
            // shoulder uses flash when its button is in the hierarchy and falls back to EMP
            // otherwise.
            if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.IOS ||
                Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS)
            {
                // The trigger is read as an axis every frame, so a held trigger passes this test
                // on each frame, not only when first pressed.
                if (Input.GetButtonDown("LB") || Input.GetAxis("LT") >= 0.5f
                    || Input.GetButtonDown("ButtonX"))
                {
                    if (flashButton.gameObject.activeInHierarchy)
                    {
                        if (Controller.IsSelectable(flashButton))
                        {
                            ExecuteButtonFlash();
                        }
                    }
                    else if (empButton.gameObject.activeInHierarchy)
                    {
                        if (Controller.IsSelectable(empButton))
                        {
                            ExecuteButtonEmp();
                        }
                    }
                }
            }
            else
            {
                if (Input.GetButtonDown("LB") || Input.GetAxis("LT") >= 0.5f)
                {
                    if (flashButton.gameObject.activeInHierarchy)
                    {
                        if (Controller.IsSelectable(flashButton))
                        {
                            ExecuteButtonFlash();
                        }
                    }
                    else if (empButton.gameObject.activeInHierarchy)
                    {
                        if (Controller.IsSelectable(empButton))
                        {
                            ExecuteButtonEmp();
                        }
                    }
                }
            }

            // The right shoulder, trigger or ButtonA always targets EMP, whichever of the two
            // buttons is shown.
            if (Input.GetButtonDown("RB") || Input.GetAxis("RT") >= 0.5f
                || Input.GetButtonDown("ButtonA"))
            {
                if (Controller.IsSelectable(empButton))
                {
                    ExecuteButtonEmp();
                }
            }
        }
    }

    private void UpdateGateTimer()
    {
        if (isGateTimerActive)
        {
            // The marker sits 100 canvas units above the gate's projected point. ScreenEdgeLimiter
            // then keeps it inside the canvas with an offset of -80, and the vector it returns
            // turns the arrow.
            gateTimerRT.anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT, gatePosition) + new Vector2(0, 100);
            Vector2 onCanvasGatePosition = Functions.ScreenEdgeLimiter(menuCanvasRT.sizeDelta.x,
                menuCanvasRT.sizeDelta.y, gateTimerRT, -80);
            gateTimerArrow.localRotation = GetArrowRotation(onCanvasGatePosition);
        }
    }

    private void UpdateFriendArrow()
    {
        if (isFriendArrowActive)
        {
            // Same placement as the gate timer: 100 units above the friend, clamped to the canvas
            // edge, with the arrow turned by the returned vector.
            friendArrowRT.anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT, friendPosition) + new Vector2(0, 100);
            Vector2 onCanvasFriendPosition = Functions.ScreenEdgeLimiter(menuCanvasRT.sizeDelta.x,
                menuCanvasRT.sizeDelta.y, friendArrowRT, -80);
            friendArrowArrow.localRotation = GetArrowRotation(onCanvasFriendPosition);
        }
    }

    // dpad controll method
    private void TouchToDpad()
    {
        if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left ||
            Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
        {
            if (dpadState == DpadState.Tutorial)
            {
                // Ending the hint: with the tutorial finished it goes to Blank and waits 10
                // seconds; otherwise it returns to Normal and waits 5 seconds.
                if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done)
                {
                    dpadState = DpadState.Blank;
                    dpadAnimator.SetTrigger("transfer");
                    dpadTimer = 10;
                }
                else
                {
                    dpadState = DpadState.Normal;
                    dpadAnimator.SetTrigger("endTutorial");
                    dpadTimer = 5;
                }
            }
            else if (dpadState == DpadState.Normal)
            {
                // Up to the Boost step, level 0 stays in Normal and only restarts a 5-second
                // timer. Any other level moves to Blank.
                if (Singleton<TutorialManager>.Instance.state <= TutorialManager.State.Boost)
                {
                    if (gameMaster.level != 0)
                    {
                        dpadState = DpadState.Blank;
                        dpadAnimator.SetTrigger("transfer");
                    }
                    dpadTimer = 5;
                }
                else
                {
                    if (gameMaster.level == 0)
                    {
                        dpadState = DpadState.Blank;
                        dpadAnimator.SetTrigger("transfer");
                    }
                    else
                    {
                        dpadState = DpadState.Blank;
                        dpadAnimator.SetTrigger("blank");
                    }
                    dpadTimer = 10;
                }
            }
            else
            {
                // Already in Blank, a press only pushes back the next change: 5 seconds during an
                // unfinished tutorial on level 0, and 10 seconds otherwise.
                if (Singleton<TutorialManager>.Instance.state != TutorialManager.State.Done
                    && gameMaster.level == 0)
                {
                    dpadTimer = 5;
                }
                else
                {
                    dpadTimer = 10;
                }
            }
        }
    }

  
    /// <summary>
    /// Maps the eight exact direction vectors to Z rotations, where (0,-1) gives 0 degrees.
    /// Example: (1,-1) gives 45 degrees and (-1,1) gives 225. Any other value, including (0,0),
    /// falls through to 0 degrees, so only exact vector matches turn the arrow.
    /// </summary>
    private Quaternion GetArrowRotation(Vector2 direction)
    {
        if (direction == new Vector2(1, 0))
        {
            return Quaternion.Euler(new Vector3(0, 0, 90));
        }
        if (direction == new Vector2(-1, 0))
        {
            return Quaternion.Euler(new Vector3(0, 0, -90));
        }
        if (direction == new Vector2(0, 1))
        {
            return Quaternion.Euler(new Vector3(0, 0, 180));
        }
        if (direction == new Vector2(0, -1))
        {
            return Quaternion.Euler(new Vector3(0, 0, 0));
        }
        if (direction == new Vector2(-1, -1))
        {
            return Quaternion.Euler(new Vector3(0, 0, 315));
        }
        if (direction == new Vector2(1, -1))
        {
            return Quaternion.Euler(new Vector3(0, 0, 45));
        }
        if (direction == new Vector2(1, 1))
        {
            return Quaternion.Euler(new Vector3(0, 0, 135));
        }
        if (direction == new Vector2(-1, 1))
        {
            return Quaternion.Euler(new Vector3(0, 0, 225));
        }
        return Quaternion.Euler(new Vector3(0, 0, 0));
    }

    public void SetGateTimer(float time)
    {
        // Shows one decimal, for example 12.34 as "12.3", using the current culture's decimal
        // separator.
        gateTimerText.text = time.ToString("F1");
    }

    /// <summary>
    /// Resets the marker to timer mode, with the coin hidden and the text shown. It then stores the
    /// gate position and places the marker at once, so the first visible frame is already in the
    /// right place.
    /// </summary>
    public void ActivateGateTimer(Vector3 gatePosition)
    {
        isGateTimerActive = true;
        gateTimerText.enabled = true;
        gateTimerTransform.GetComponent<UiBombTimer>().coin.SetActive(false);
        gateTimerTransform.GetComponent<UiBombTimer>().Init(UiBombTimer.Type.Gate, true);
        this.gatePosition = gatePosition;
        gateTimerTransform.gameObject.SetActive(true);
        UpdateGateTimer();
    }

    public void ActivateGateTimerWarning()
    {
        gateTimerTransform.GetComponent<TweenPlayer>().Play();
    }

    /// <summary>
    /// Swaps the countdown text for the coin but leaves the marker active and tracking;
    /// DeactivateGateTimer is what stops it.
    /// </summary>
    public void EndGateTimer()
    {
        gateTimerTransform.GetComponent<UiBombTimer>().coin.SetActive(true);
        gateTimerText.enabled = false;
    }

    public void DeactivateGateTimer()
    {
        isGateTimerActive = false;
        gateTimerTransform.gameObject.SetActive(false);
    }

    public void ActivateFriendArrow(Vector3 position, Sprite profilePicture)
    {
        isFriendArrowActive = true;
        friendArrowProfilePicture.sprite = profilePicture;
        friendPosition = position;
        friendArrowTransform.gameObject.SetActive(true);
        UpdateFriendArrow();
    }

    public void DeactivateFriendArrow()
    {
        isFriendArrowActive = false;
        friendArrowTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each Add method claims the first slot whose tween is idle, and the coin pool also requires
    /// the active flag to be clear. If all slots are busy, the value is dropped and nothing is
    /// shown.
    /// </summary>
    public void AddCoinUi(int value, Vector3 coinPosition)
    {
        for (int i = 0; i < uiCoinTweens.Count; i++)
        {
            if (!uiCoinTweens[i].isRunning && !coinIsActive[i])
            {
                coinTransforms[i] = coinPosition;
                uiCoinTransforms[i].GetComponent<Text>().text = "+" + value;
                uiCoinTweens[i].PlayForward();
                coinIsActive[i] = true;
                uiCoinTransforms[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void AddMoneyUi(int value, Vector3 moneyPosition)
    {
        for (int i = 0; i < uiMoneyTweens.Count; i++)
        {
            if (!uiMoneyTweens[i].isRunning)
            {
                moneyPositions[i] = moneyPosition;
                // The value label is looked up by its child name "Value" each time a money text is
                // shown.
                uiMoneyTransforms[i].FindChild("Value").GetComponent<Text>().text = "+" + value;
                uiMoneyTweens[i].PlayForward();
                moneyIsActive[i] = true;
                uiMoneyTransforms[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void AddTimeUi(int value, Transform timeTransform)
    {
        for (int i = 0; i < uiTimeTweens.Count; i++)
        {
            if (!uiTimeTweens[i].isRunning)
            {
                timeTransforms[i] = timeTransform;
                // The value is written with a fixed ".0", so 5 appears as "+5.0".
                uiTimeTransforms[i].GetComponent<Text>().text = "+" + value + ".0";
                uiTimeTweens[i].PlayForward();
                timeIsActive[i] = true;
                uiTimeTransforms[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void AddRemovedArmorUi(int value)
    {
        for (int i = 0; i < uiArmorTweens.Count; i++)
        {
            if (!uiArmorTweens[i].isRunning)
            {
                // Armor loss is shown at the player's position as captured at this moment; the
                // text does not follow the player afterwards.
                armorPositions[i] = playerTransform.position;
                uiArmorTexts[i].text = "-" + value;
                uiArmorTweens[i].PlayForward();
                armorIsActive[i] = true;
                uiArmorTransforms[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    private IEnumerator IE_ActivateFlash()
    {
        // WaitForSeconds runs on scaled time, so while Time.timeScale is 0 the flash overlay stays
        // visible until play resumes.
        flashScreen.gameObject.SetActive(true);
        flashScreen.PlayForward();
        yield return new WaitForSeconds(1);
        flashScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shared by the on-screen button and the gamepad shortcut. The count text is read after
    /// UseFlash, so it shows the stock left after use. The button is then disabled with a full
    /// cooldown image until Update sees the GameMaster cooldown reach zero.
    /// </summary>
    public void ExecuteButtonFlash()
    {
        Bounce.instance.ignoreTouch = true;
        Singleton<GameMaster>.Instance.UseFlash();
        flashCount.text = ((int) Singleton<GameSettings>.Instance.data.flashCount).ToString();
        flashCooldown.fillAmount = 1;
        flashButton.interactable = false;
        flashWarning.ResetToStart();
        StartCoroutine(IE_ActivateFlash());
    }

    /// <summary>
    /// Same sequence as flash, except that no screen overlay is played.
    /// </summary>
    public void ExecuteButtonEmp()
    {
        Bounce.instance.ignoreTouch = true;
        Singleton<GameMaster>.Instance.UseEmp();
        empCount.text = ((int) Singleton<GameSettings>.Instance.data.empCount).ToString();
        empCooldown.fillAmount = 1;
        empButton.interactable = false;
        empWarning.ResetToStart();
    }

    public void ExecuteButtonPause()
    {
        // Pausing is refused after the game has ended. Setting timeScale to 0 freezes scaled time,
        // and isPaused also turns off the gamepad shortcuts in Update.
        if (!Singleton<GameMaster>.Instance.isGameEnded)
        {
            Time.timeScale = 0;
            GameStateManager.isPaused = true;
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Pause, 0.3f);
            Singleton<AudioManager>.Instance.PlayUiClick();
        }
    }

    public override void GoBack()
    {
        // The back action on this screen always means pause.
        ExecuteButtonPause();
    }

    public void ExecuteUp()
    {
        // Each direction button sets the movement direction and then restarts the dpad state
        // machine. ExecuteNone only clears the direction and does not touch the dpad state.
        Bounce.instance.direction = Bounce.Direction.UP;
        TouchToDpad();
    }

    public void ExecuteDown()
    {
        Bounce.instance.direction = Bounce.Direction.DOWN;
        TouchToDpad();
    }

    public void ExecuteLeft()
    {
        Bounce.instance.direction = Bounce.Direction.LEFT;
        TouchToDpad();
    }

    public void ExecuteRight()
    {
        Bounce.instance.direction = Bounce.Direction.RIGHT;
        TouchToDpad();
    }

    public void ExecuteNone()
    {
        Bounce.instance.direction = Bounce.Direction.NONE;
    }

    /// <summary>
    /// Shows the one control layout matching the saved option: left dpad, right dpad, no overlay
    /// for swipe, or the joystick for any other value. For dpad layouts it also sets the starting
    /// dpad state and timer.
    /// </summary>
    public void RefreshControl()
    {
        // The layout and dpadAnimator are set only when both dpad objects are assigned, yet the
        // block below uses dpadAnimator whenever a dpad option is saved.
        if (dpadLeft != null && dpadRight != null)
        {
            if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left)
            {
                dpadLeft.SetActive(true);
                dpadRight.SetActive(false);
                dpadAnimator = dpadAnimatorLeft;
                joystick.SetActive(false);
            }
            else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
            {
                dpadLeft.SetActive(false);
                dpadRight.SetActive(true);
                dpadAnimator = dpadAnimatorRight;
                joystick.SetActive(false);
            }
            else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.swipe)
            {
                dpadLeft.SetActive(false);
                dpadRight.SetActive(false);
                joystick.SetActive(false);
            }
            else
            {
                dpadLeft.SetActive(false);
                dpadRight.SetActive(false);
                joystick.SetActive(true);
            }
        }

        if (Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_left ||
            Singleton<GameSettings>.Instance.data.options.controls == Controls.dpad_right)
        {
            // While the tutorial is unfinished on levels 0 and 1, the dpad starts Normal with 5
            // seconds on level 0 and 10 on level 1. Otherwise it starts Blank, except on level 0,
            // with 10 seconds either way.
            if (Singleton<TutorialManager>.Instance.state != TutorialManager.State.Done && gameMaster.level < 2)
            {
                dpadState = DpadState.Normal;
                dpadAnimator.SetTrigger("normal");
                if (gameMaster.level == 0)
                {
                    dpadTimer = 5;

                }
                else
                {
                    dpadTimer = 10;
                }
            }
            else
            {
                if (gameMaster.level > 0)
                {
                    dpadState = DpadState.Blank;
                    dpadAnimator.SetTrigger("blank");
                }
                else
                {
                    dpadState = DpadState.Normal;
                    dpadAnimator.SetTrigger("normal");
                }
                dpadTimer = 10;
            }
        }
    }

    /// <summary>
    /// When the app is sent to the background mid-game, it opens the pause screen unless play is
    /// already paused or over.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && !Singleton<GameMaster>.Instance.isGameEnded && !GameStateManager.isPaused)
            ExecuteButtonPause();
    }

    public void DebugPP_Antialiasing()
    {
        gameMaster.postProcessManager.ToggleAntialiasing();
    }

    public void DebugPP_ColorGranding()
    {
        gameMaster.postProcessManager.ToggleColorGrading();
    }

    public void DebugPP_DOF()
    {
        gameMaster.postProcessManager.ToggleDepthOfField();
    }

    public void DebugImageEffBlur()
    {
        Singleton<EffectsManager>.Instance.EnabledBlur = !Singleton<EffectsManager>.Instance.EnabledBlur;
    }

    public void DebugImageEffBlurQuality()
    {
        // Blur quality is tracked only in this local flag, which is flipped and then passed on,
        // starting from high quality.
        blurQualityLow = !blurQualityLow;
        Singleton<EffectsManager>.Instance.SetBlurQuality(blurQualityLow);
    }

    public void DebugChangeLevelTheme()
    {
        Bounce.instance.DebugChangeLevelTheme();
    }

    /// <summary>
    /// Creates the hint hand only once, as a child of the flash button, centred with unit scale so
    /// it sits on the button whatever the prefab's own transform.
    /// </summary>
    public void ActivateTutorialFlash()
    {
        if (tutorialHandFlashGO == null)
        {
            tutorialHandFlashGO = Instantiate(tutorialHandPrefab, flashButton.transform);
            tutorialHandFlashGO.transform.localPosition = Vector3.zero;
            tutorialHandFlashGO.transform.localScale = Vector3.one;
        }
    }

    public void DeactivateTutorialFlash()
    {
        if (tutorialHandFlashGO != null)
        {
            // After the destroyed object is gone, Unity's null comparison reports the field as
            // null, so a later ActivateTutorialFlash creates a new hand.
            Destroy(tutorialHandFlashGO);
        }
    }

    public void ActivateTutorialEmp()
    {
        // Same single-instance rule as the flash hint, with the hand parented to the EMP button.
        if (tutorialHandEmpGO == null)
        {
            tutorialHandEmpGO = Instantiate(tutorialHandPrefab, empButton.transform);
            tutorialHandEmpGO.transform.localPosition = Vector3.zero;
            tutorialHandEmpGO.transform.localScale = Vector3.one;
        }
    }

    public void DeactivateTutorialEmd()
    {
        if (tutorialHandEmpGO != null)
        {
            Destroy(tutorialHandEmpGO);
        }
    }
}
