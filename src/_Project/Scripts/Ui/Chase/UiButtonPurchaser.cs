/*
 * Activate must run before the button is used, because it chooses the currency and starts the
 * delay that Update counts down before enabling the button. ExecuteButton disables the button,
 * then either hands this object to UiManager for a video or asks GameSettings to charge the price
 * with this object as the IPurchaser. The answer comes back through OnBuyFinished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// A buy button with a price: it pays in its currency, or in its offline currency while no video ad is available,
// and reports the purchase through its events. A video is asked of the Java activity (UiManager.loadAd).
public class UiButtonPurchaser : MonoBehaviour, GameSettings.IPurchaser
{
    public event Action<Currency, int> OnBuyEvent;
    public event Action<bool> OnBuyFinishedEvent;

    public Button button;
    public Currency currency;
    public int price;
    public Currency offlineCurrency;
    public int offlinePrice;

    private bool isOfflineCurrency;
    private float enableButtonForTime;

    public Currency CurrentCurrency
    {
        get { return isOfflineCurrency ? offlineCurrency : currency; }
    }

    private int CurrentPrice
    {
        get { return isOfflineCurrency ? offlinePrice : price; }
    }

    public void Activate(float enableButtonForTime)
    {
        // The currency is chosen only here. A video price with no video ready falls back to
        // offlineCurrency and offlinePrice; for example, video at 1 with offline coins at 50
        // charges 50 coins. With the AdsController shown, IsVideoAvailable is always false, so a
        // video button always pays offline.
        isOfflineCurrency = currency == Currency.video && !Singleton<AdsController>.Instance.IsVideoAvailable();
        this.enableButtonForTime = enableButtonForTime;
        // A delay of zero or less enables the button at once; a positive delay keeps it off until
        // Update counts it down.
        button.interactable = enableButtonForTime <= 0f;
        Singleton<Controller>.Instance.SetButtonTrigger(button);
    }

    private void Update()
    {
        if (enableButtonForTime > 0f)
        {
            // Unscaled time, so a delay of 1.5 still ends after 1.5 real seconds while
            // Time.timeScale is 0.
            enableButtonForTime -= Time.unscaledDeltaTime;

            if (enableButtonForTime <= 0f)
                button.interactable = true;
        }
    }

    public void ExecuteButton()
    {
        button.interactable = false;

        // Fires before any payment, so listeners see each attempt, whether or not it succeeds.
        if (OnBuyEvent != null)
            OnBuyEvent(CurrentCurrency, CurrentPrice);

        if (CurrentCurrency == Currency.video)
        {
            UiManager.uiButtonPurchaser = this;
            UiManager.loadAd(3);
        }
        else
            Singleton<GameSettings>.Instance.BuyForPrice(CurrentCurrency, CurrentPrice, this);
    }

    public void OnBuyFinished(BuyingStatus status)
    {
        bool bought = status == BuyingStatus.Bought;

        // Only coin and money purchases save and refresh the menu bar's counters; a bought video
        // is reported only through OnBuyFinishedEvent.
        if (bought && (CurrentCurrency == Currency.coins || CurrentCurrency == Currency.money))
        {
            Singleton<GameSettings>.Instance.SaveAll();
            Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
            Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
            Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Buy, 0, 0);
        }

        // After a failure the button is enabled again for a retry; after a success it stays
        // disabled.
        if (!bought)
            button.interactable = true;

        if (OnBuyFinishedEvent != null)
            OnBuyFinishedEvent(bought);
    }
}
