/*
 * Card that, once bought, adds the coins collected in the current run a second time. Its price
 * comes from the doubleCoinsSettings tier at doubleCoinsIndex. Its offline price for a video card
 * is 1 money instead of the base default. A successful purchase credits both the saved balance and
 * the GameMaster total before advancing the tier.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiSubDoubleCoins : UiSub {
    public Text textCoins;

    private HQPreferences hqPreferences;

    public override void Activate(float enableButtonForTime = 0f, bool hide = true) {
        hqPreferences = Singleton<HQPreferences>.Instance;

        currency = hqPreferences.doubleCoinsSettings[hqPreferences.doubleCoinsIndex].currency;
        price = hqPreferences.doubleCoinsSettings[hqPreferences.doubleCoinsIndex].value;

        base.Activate(enableButtonForTime, hide);

        // Shows the bonus as the run's coin count; a run with 250 coins shows "+" followed by 250
        // formatted as currency.
        textCoins.text = "+" + Functions.GetCurrencyFormat(Singleton<GameMaster>.Instance.coins);
    }

    protected override void SetOfflinePrice() {
        if (currency == Currency.video) {
            offlineCurrency = Currency.money;
            offlinePrice = 1;
        }
    }

    protected override void OnBuyButtonExecution(bool bought) {
        if (bought) {
            SaveData data = Singleton<GameSettings>.Instance.data;
            // Adds the run's coins again to the saved balance and to totalCoins; GameMaster.coins
            // itself is not changed.
            data.coins += Singleton<GameMaster>.Instance.coins;
            Singleton<GameMaster>.Instance.totalCoins += Singleton<GameMaster>.Instance.coins;

            UpdateCurrency();

            // Stops at the last tier rather than wrapping, so later purchases repeat that tier's
            // price.
            if (hqPreferences.doubleCoinsIndex + 1 < hqPreferences.doubleCoinsSettings.Count)
                hqPreferences.doubleCoinsIndex++;

            screenHQ.previousUsedDoubleCoins = true;

            Singleton<AudioManager>.Instance.PlayUiClick();

            if (!isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("hq_doublecoins", currency, price);
            else
                Analytics.Instance.logPurchaseEvent("hq_doublecoins", offlineCurrency, offlinePrice);

        } else {
            // The store tab is chosen from the online currency, even when the purchase used the
            // offline one.
            if (currency == Currency.coins)
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            else
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;

            if (currency != Currency.video)
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        }
    }
}
