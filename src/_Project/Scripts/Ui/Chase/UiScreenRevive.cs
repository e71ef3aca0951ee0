/*
 * Runs the revive offer shown during a chase, which counts down GameMaster.lastSaveTimer over a
 * 7-second scale. A purchase through buttonPurchaser resumes from the last save, while
 * ExecuteButtonHome declines it. The price is 2 money, or a video with 2 money as the offline
 * fallback. Events from the purchaser and the store button pause the save timer whenever the
 * player leaves to watch a video or visit the store. Handlers are subscribed on activation and
 * removed on deactivation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScreenRevive : UiScreen
{
    public UiButtonPurchaser buttonPurchaser;
    public Image progressBarRed;
    public Image progressBarBlue;
    public TweenAlpha progressTween;
    public GameObject healthGO;
    public GameObject timeGO;

    [HideInInspector]
    public bool shouldActivateTimeContent;

    [HideInInspector]
    public bool buyForMoney;

    private float duration;

    protected override void ScreenActivation()
    {
        // The divisor for lastSaveTimer, so a timer of 7 fills the bars completely.
        duration = 7f;
        progressTween.ResetToStart();

        if (shouldActivateTimeContent)
        {
            healthGO.SetActive(false);
            timeGO.SetActive(true);
        }
        else
        {
            healthGO.SetActive(true);
            timeGO.SetActive(false);
        }

        // The buyForMoney flag is set by the caller before the screen opens and chooses between
        // the money price and the video-with-offline-money price.
        if (buyForMoney)
        {
            buttonPurchaser.currency = Currency.money;
            buttonPurchaser.price = 2;
        }
        else
        {
            buttonPurchaser.currency = Currency.video;
            buttonPurchaser.offlineCurrency = Currency.money;
            buttonPurchaser.offlinePrice = 2;
        }

        buttonPurchaser.OnBuyFinishedEvent += OnBuyFinished;
        buttonPurchaser.OnBuyEvent += OnBuy;
        buttonPurchaser.Activate(0f);

        // The countdown runs while this screen is shown. Later handlers pause it when the player
        // leaves to pay.
        GameMaster.Instance.pauseSaveTimer = false;
        UiManager.Instance.menuBar.OnClickStore += OnClickStore;
    }

    protected override void ScreenDeactivation()
    {
        buttonPurchaser.OnBuyFinishedEvent -= OnBuyFinished;
        buttonPurchaser.OnBuyEvent -= OnBuy;
        UiManager.Instance.menuBar.OnClickStore -= OnClickStore;
    }

    private void Update()
    {
        // The warning tween starts once less than half the time remains, for example at 3 s (3/7 ≈
        // 0.43). The isRunning check keeps it from restarting on every frame.
        if (GameMaster.Instance.lastSaveTimer > 0f && GameMaster.Instance.lastSaveTimer / duration < 0.5f && !progressTween.isRunning)
        {
            progressTween.PlayForward();
        }

        progressBarBlue.fillAmount = progressBarRed.fillAmount = GameMaster.Instance.lastSaveTimer / duration;
    }

    public override void SelectFocusOnScreen()
    {
        Controller.SelectedGameObject = buttonPurchaser.button.gameObject;
    }

    protected override void OnScreenHide()
    {
    }

    public void ExecuteButtonHome()
    {
        GameMaster.Instance.NotUseLastSave();
        AudioManager.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public override void GoBack()
    {
    }

    public void OnBuyFinished(bool bought)
    {
        if (bought)
        {
            GameMaster.Instance.UseLastSave();
            UiManager.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
        }
        else
        {
            // On a failed purchase, the store tab is picked from the active currency: coins opens
            // the coins tab and anything else opens the money tab.
            if (buttonPurchaser.CurrentCurrency == Currency.coins)
            {
                UiManager.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            }
            else
            {
                UiManager.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
            }

            // A failed video purchase stays on this screen. Other currencies open the store and
            // pause the timer so the offer waits.
            if (buttonPurchaser.CurrentCurrency != Currency.video)
            {
                UiManager.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
                GameMaster.Instance.pauseSaveTimer = true;
            }
        }
    }

    public void OnBuy(Currency currency, int price)
    {
        // Pauses the countdown while a video plays.
        if (currency == Currency.video)
        {
            GameMaster.Instance.pauseSaveTimer = true;
        }
    }

    private void OnClickStore()
    {
        GameMaster.Instance.pauseSaveTimer = true;
    }
}
