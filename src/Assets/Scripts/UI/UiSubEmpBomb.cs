/*
 * Card that sells one EMP bomb, priced from the empBombSettings tier at empIndex. A successful
 * purchase increments the saved EMP count, reports BuyEMP quest progress, cycles the tier index,
 * draws a new empDeathsToReset value and logs the purchase. A failed purchase sends the player
 * toward the store.
 */
using I2.Loc;
using UnityEngine;

public class UiSubEmpBomb : UiSub {

    private HQPreferences hqPreferences;

    public override void Activate(float enableButtonForTime = 0f, bool hide = true) {
        hqPreferences = Singleton<HQPreferences>.Instance;
        currency = hqPreferences.empBombSettings[hqPreferences.empIndex].currency;
        price = hqPreferences.empBombSettings[hqPreferences.empIndex].value;

        base.Activate(enableButtonForTime, hide);
    }

    protected override void OnBuyButtonExecution(bool bought) {
        if (bought) {
            Singleton<GameSettings>.Instance.data.empCount++;
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.BuyEMP, 1);
            UpdateCurrency();

            // Unlike the money, coin and heal cards, this index wraps to 0 after the last tier;
            // with 3 tiers it runs 0, 1, 2, 0.
            if (hqPreferences.empIndex + 1 < hqPreferences.empBombSettings.Count)
                hqPreferences.empIndex += 1;
            else
                hqPreferences.empIndex = 0;

            // Random.Range with int arguments excludes the upper bound, so this picks a value from
            // 3 to 7.
            Singleton<GameSettings>.Instance.data.empDeathsToReset = Random.Range(3, 8);
            screenHQ.previousUsedEmpBomb = true;
            Singleton<AudioManager>.Instance.PlayUiClick();

            if(!isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("hq_emp", currency, price);
            else
                Analytics.Instance.logPurchaseEvent("hq_emp", offlineCurrency, offlinePrice);

        } else {
            if (currency == Currency.coins)
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            else
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;

            // Video failures, such as a cancelled ad, stay on this screen; other failures open the
            // store on the tab chosen above.
            if (currency != Currency.video)
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        }
    }


}
