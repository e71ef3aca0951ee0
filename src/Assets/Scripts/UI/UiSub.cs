/*
 * Abstract base for HQ purchase cards. It shows the one buy button that matches the card's
 * currency and price, sends a press either to a rewarded video or to GameSettings.BuyForPrice, and
 * handles the BuyingStatus that comes back through OnBuyFinished. Subclasses set currency and
 * price before calling Activate, and they implement OnBuyButtonExecution to grant the item or
 * redirect to the store. When the currency is video and no ad is available, Update switches to the
 * offline currency and price until a video is available again; isOfflineCurrency decides which
 * pair every later purchase path uses.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public abstract class UiSub : UiCard, GameSettings.IPurchaser {
    public delegate void BuyFinishedHandler(bool bought);

    public UiScreenHQ screenHQ;
    public Button button;
    public GameObject checkMark;
    /// <summary>
    /// SetOnlineBuyButton and SetOfflineBuyButton hide all four and then show at most one; each may
    /// carry a TweenAlpha that is reset when shown and played forward after a purchase.
    /// </summary>
    public GameObject buyButtonCoins, buyButtonMoney, buyButtonFree, buyButtonVideo;
    public int price;
    public Currency currency;

    /// <summary>
    /// True while offlineCurrency and offlinePrice are used in place of the video currency and its
    /// price.
    /// </summary>
    [HideInInspector]
    public bool isOfflineCurrency;
    public int offlinePrice;
    public Currency offlineCurrency;

    /// <summary>
    /// Seconds left before the button is enabled. Update counts it down in unscaled time, so it
    /// keeps running when timeScale is zero.
    /// </summary>
    protected float enableButtonForTime;
    private float waitForVideoTime;
    private bool isVideoAvailable;

    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check; listeners learn
    /// whether the purchase succeeded.
    /// </summary>
    public BuyFinishedHandler BuyFinished = (delegate (bool bought) { });

    /// <summary>
    /// Expects currency and price to be set already by the subclass. With enableButtonForTime 0 the
    /// button is enabled at once; with 1.5 it is left as it is here, and Update enables it once 1.5
    /// unscaled seconds have passed.
    /// </summary>
    public virtual void Activate(float enableButtonForTime = 0f, bool hide = true)
    {
        if (hide)
            BaseInit();

        this.enableButtonForTime = enableButtonForTime;
        this.waitForVideoTime = 0f;

        gameObject.SetActive(true);

        if (checkMark != null)
            checkMark.SetActive(false);

        // Always starts in online mode, which clears any offline state left from an earlier
        // activation; Update switches back if no video is available.
        SetOnlineBuyButton();

        if (enableButtonForTime == 0f)
            EnableButton();

        Singleton<Controller>.Instance.SetButtonTrigger(button);
    }

    protected override void Update() {
        base.Update();

        // Zero or negative values skip the countdown, and the counter leaves this branch once it
        // reaches zero, so EnableButton fires once per countdown.
        if (enableButtonForTime > 0f) {
			enableButtonForTime -= Time.unscaledDeltaTime;

            if (enableButtonForTime <= 0f)
                EnableButton();
        }

        // Skipped in the macOS editor and while the button is not interactable, for example after
        // ExecuteBuyButton disabled it for a pending video.
        if (currency == Currency.video && (Application.platform != RuntimePlatform.OSXEditor && button.interactable)) {
            // With no video available while online, the card switches to the offline price and
            // button. When a video is available again while offline, the online video button comes
            // back, which also clears isOfflineCurrency.
            if (!Singleton<AdsController>.Instance.IsVideoAvailable() && !isOfflineCurrency) {
                SetOfflinePrice();
                SetOfflineBuyButton();
            
                EnableButton();
            } else if (Singleton<AdsController>.Instance.IsVideoAvailable() && isOfflineCurrency) {
                SetOnlineBuyButton();
            }
        }
    }

    public void EnableButton() {
        button.interactable = true;
        button.enabled = true;
    }

    public void DisableButton() {
        button.interactable = false;
    }

    protected abstract void OnBuyButtonExecution(bool bought);

    /// <summary>
    /// The default offline price for video cards is 100 coins, and subclasses may override it.
    /// Currencies other than video set nothing here.
    /// </summary>
    protected virtual void SetOfflinePrice() {
        if (currency == Currency.video) {
            offlineCurrency = Currency.coins;
            offlinePrice = 100;
        }
    }

    protected virtual void SetOnlineBuyButton() {
        isOfflineCurrency = false;

        buyButtonCoins.SetActive(false);
        buyButtonMoney.SetActive(false);
        buyButtonFree.SetActive(false);
        buyButtonVideo.SetActive(false);

        switch (currency) {
            case Currency.coins:
                buyButtonCoins.SetActive(true);

                // The price label may sit directly under the button or inside a Layout child, so
                // both places are searched.
                Transform buttonCoinsPriceTransform = buyButtonCoins.transform.FindChild("Price");

                if (buttonCoinsPriceTransform == null)
                    buttonCoinsPriceTransform = buyButtonCoins.transform.FindChild("Layout/Price");

                buttonCoinsPriceTransform.GetComponent<Text>().text = Functions.GetCurrencyFormat(price);
                if (buyButtonCoins.GetComponent<TweenAlpha>() != null)
                    buyButtonCoins.GetComponent<TweenAlpha>().ResetToStart();

                break;

            case Currency.money:
                buyButtonMoney.SetActive(true);

                Transform buttonMoneyPriceTransform = buyButtonMoney.transform.FindChild("Price");

                if (buttonMoneyPriceTransform == null)
                    buttonMoneyPriceTransform = buyButtonMoney.transform.FindChild("Layout/Price");

                buttonMoneyPriceTransform.GetComponent<Text>().text = Functions.GetCurrencyFormat(price);
                if (buyButtonMoney.GetComponent<TweenAlpha>() != null)
                    buyButtonMoney.GetComponent<TweenAlpha>().ResetToStart();

                break;

            case Currency.free:
                buyButtonFree.SetActive(true);

                if (buyButtonFree.GetComponent<TweenAlpha>() != null)
                    buyButtonFree.GetComponent<TweenAlpha>().ResetToStart();

                break;

            case Currency.video:
                buyButtonVideo.SetActive(true);
                if (buyButtonVideo.GetComponent<TweenAlpha>() != null)
                    buyButtonVideo.GetComponent<TweenAlpha>().ResetToStart();

                break;
        }
    }

    /// <summary>
    /// Shows the button for offlineCurrency. There is no video case, so an offline currency of
    /// video leaves every button hidden.
    /// </summary>
    private void SetOfflineBuyButton() {
        isOfflineCurrency = true;
        waitForVideoTime = 0f;

        buyButtonCoins.SetActive(false);
        buyButtonMoney.SetActive(false);
        buyButtonFree.SetActive(false);
        buyButtonVideo.SetActive(false);

        switch (offlineCurrency) {
            case Currency.money:
                buyButtonMoney.SetActive(true);

                Transform buttonMoneyPriceTransform = buyButtonMoney.transform.FindChild("Price");

                if (buttonMoneyPriceTransform == null)
                    buttonMoneyPriceTransform = buyButtonMoney.transform.FindChild("Layout/Price");

                buttonMoneyPriceTransform.GetComponent<Text>().text = Functions.GetCurrencyFormat(offlinePrice);
                if (buyButtonMoney.GetComponent<TweenAlpha>() != null)
                    buyButtonMoney.GetComponent<TweenAlpha>().ResetToStart();

                break;

            case Currency.coins:
                buyButtonCoins.SetActive(true);

                Transform buttonCoinsPriceTransform = buyButtonCoins.transform.FindChild("Price");

                if (buttonCoinsPriceTransform == null)
                    buttonCoinsPriceTransform = buyButtonCoins.transform.FindChild("Layout/Price");

                buttonCoinsPriceTransform.GetComponent<Text>().text = Functions.GetCurrencyFormat(offlinePrice);
                if (buyButtonCoins.GetComponent<TweenAlpha>() != null)
                    buyButtonCoins.GetComponent<TweenAlpha>().ResetToStart();
                break;

            case Currency.free:
                buyButtonFree.SetActive(true);

                if (buyButtonFree.GetComponent<TweenAlpha>() != null)
                    buyButtonFree.GetComponent<TweenAlpha>().ResetToStart();
                break;
        }
    }

    public virtual void ExecuteBuyButton() {
        // While isOfflineCurrency is set, the offline currency is the one in effect; the same
        // choice decides the price here and the branch taken in OnBuyFinished.
        if ((!isOfflineCurrency ? currency : offlineCurrency) == Currency.video) {
            // Disabled first so it cannot be pressed again while the ad is pending; of all the
            // outcomes, only VideoCanceled enables it again in OnBuyFinished.
            DisableButton();

            waitForVideoTime = 0f;

            UiManager.uiSub = this;
            UiManager.loadAd(2);
        } else {
            waitForVideoTime = 0f;

            // Passes this card as the GameSettings.IPurchaser that receives the result.
            Singleton<GameSettings>.Instance.BuyForPrice((!isOfflineCurrency ? currency : offlineCurrency), (!isOfflineCurrency ? price : offlinePrice), this);
        }
    }

    /// <summary>
    /// Bought disables the button, plays the matching button fade, plays the buy sound for money
    /// and coins only, and shows the check mark. It then lets the subclass grant the item before
    /// BuyFinished listeners run. NotEnough and VideoCanceled both call
    /// OnBuyButtonExecution(false); only VideoCanceled enables the button again, and only NotEnough
    /// plays the wrong sound.
    /// </summary>
    public virtual void OnBuyFinished(BuyingStatus status) {
        switch (status) {
            case BuyingStatus.Bought:
                DisableButton();

                switch ((!isOfflineCurrency ? currency : offlineCurrency)) {
                    case Currency.free:
                        if (buyButtonFree.GetComponent<TweenAlpha>() != null)
                            buyButtonFree.GetComponent<TweenAlpha>().PlayForward();

                        break;

                    case Currency.money:
                        if (buyButtonMoney.GetComponent<TweenAlpha>() != null)
                            buyButtonMoney.GetComponent<TweenAlpha>().PlayForward();

                        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Buy, 0, 0);

                        break;

                    case Currency.coins:
                        if (buyButtonCoins.GetComponent<TweenAlpha>() != null)
                            buyButtonCoins.GetComponent<TweenAlpha>().PlayForward();

                        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Buy, 0, 0);

                        break;

                    case Currency.video:
                        if (buyButtonVideo.GetComponent<TweenAlpha>() != null)
                            buyButtonVideo.GetComponent<TweenAlpha>().PlayForward();

                        break;
                }

                if (checkMark != null)
                    checkMark.SetActive(true);

                OnBuyButtonExecution(true);

                BuyFinished(true);
                break;

            case BuyingStatus.NotEnough:
                OnBuyButtonExecution(false);

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Wrong, 0, 0);

                BuyFinished(false);
                break;

            case BuyingStatus.VideoCanceled:
                EnableButton();

                OnBuyButtonExecution(false);

                BuyFinished(false);
                break;

            // Any other status value throws ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Refreshes both the coin and the money display on the menu bar, whichever balance the
    /// purchase changed.
    /// </summary>
    protected void UpdateCurrency() {
        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
    }

    /// <summary>
    /// Disables the button and hides all four buy buttons; only Activate or Update shows one again.
    /// </summary>
    public void HideAllButtons() {
        DisableButton();

        buyButtonCoins.SetActive(false);
        buyButtonMoney.SetActive(false);
        buyButtonFree.SetActive(false);
        buyButtonVideo.SetActive(false);
    }
}
