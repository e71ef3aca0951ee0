/*
 * HQ card that sells a fixed amount of money, with price, currency and amount taken from the
 * HQPreferences free-money tier at freeMoneyIndex. Activate loads the tier's price before the base
 * class builds the buy button. UiSub calls OnBuyButtonExecution after each purchase attempt: on
 * success it credits the money, reports quest progress, advances to the next tier and logs
 * analytics, and on failure it points the store at the matching tab.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiFreeMoney : UiSub {
    public Text text;

    private HQPreferences hqPreferences;

    public override void Activate(float enableButtonForTime = 0f, bool hide = true) {
        hqPreferences = Singleton<HQPreferences>.Instance;

        // Must be set before base.Activate, which writes this price onto the buy button for this
        // currency.
        currency = hqPreferences.freeMoneySettings[hqPreferences.freeMoneyIndex].currencySettings.currency;
        price = hqPreferences.freeMoneySettings[hqPreferences.freeMoneyIndex].currencySettings.value;

        base.Activate(enableButtonForTime, hide);

        text.text = "+" + Functions.GetNumberFormat(hqPreferences.freeMoneySettings[hqPreferences.freeMoneyIndex].amount);
    }

    protected override void OnBuyButtonExecution(bool bought) {
        if (bought) {
            SaveData data = Singleton<GameSettings>.Instance.data;
            data.money += hqPreferences.freeMoneySettings[hqPreferences.freeMoneyIndex].amount;
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, hqPreferences.freeMoneySettings[hqPreferences.freeMoneyIndex].amount);

            UpdateCurrency();

            // The index stops at the last tier instead of wrapping, so once it is reached that
            // tier repeats for every later purchase.
            if (hqPreferences.freeMoneyIndex + 1 < hqPreferences.freeMoneySettings.Count)
                hqPreferences.freeMoneyIndex++;

            screenHQ.previousUsedFreeMoney = true;

            Singleton<AudioManager>.Instance.PlayUiClick();

            if(!isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("hq_money", currency, price);
            else
                Analytics.Instance.logPurchaseEvent("hq_money", offlineCurrency, offlinePrice);

        } else {
            // Any currency other than coins, video included, preselects the money tab, but only
            // failures outside video actually open the store.
            if (currency == Currency.coins)
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            else
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;

            if (currency != Currency.video)
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        }
    }
}
