/*
 * Card that sells one flash item, priced from the flashSettings tier at flashIndex. A successful
 * purchase increments the saved flash count, cycles the tier, draws a new flashDeathsToReset value
 * and logs the purchase, and a failed one redirects to the store. Unlike the EMP card, it reports
 * no quest progress.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiSubFlash : UiSub {

    private HQPreferences hqPreferences;

    public override void Activate(float enableButtonForTime = 0f, bool hide = true) {
        hqPreferences = Singleton<HQPreferences>.Instance;

        currency = hqPreferences.flashSettings[hqPreferences.flashIndex].currency;
        price = hqPreferences.flashSettings[hqPreferences.flashIndex].value;

        base.Activate(enableButtonForTime, hide);
    }

    protected override void OnBuyButtonExecution(bool bought) {

        if (bought) {
            Singleton<GameSettings>.Instance.data.flashCount++;

            UpdateCurrency();

            // Wraps back to tier 0 after the last tier, so prices cycle through every tier.
            if (hqPreferences.flashIndex + 1 < hqPreferences.flashSettings.Count)
                hqPreferences.flashIndex += 1;
            else
                hqPreferences.flashIndex = 0;

            // Integer Random.Range excludes 8, so this gives a value from 3 to 7.
            Singleton<GameSettings>.Instance.data.flashDeathsToReset = Random.Range(3, 8);
            screenHQ.previousUsedFlash = true;
            Singleton<AudioManager>.Instance.PlayUiClick();

            if (!isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("hq_flash", currency, price);
            else
                Analytics.Instance.logPurchaseEvent("hq_flash", offlineCurrency, offlinePrice);
        } else {
            if (currency == Currency.coins)
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            else
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;

            if (currency != Currency.video)
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        }
    }
}
