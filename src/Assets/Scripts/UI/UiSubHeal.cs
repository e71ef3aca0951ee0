/*
 * Card that heals the player, priced per point of maximum health: the tier value from healSettings
 * at healIndex is multiplied by currentMaxHealth. Activate shows current and maximum health
 * through a localized format string. A successful purchase shows the healed message, calls
 * AddArmor with the maximum health and advances the tier without wrapping.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiSubHeal : UiSub {
    public Text text;

    private HQPreferences hqPreferences;

    public override void Activate(float enableButtonForTime = 0f, bool hide = true) {
        hqPreferences = Singleton<HQPreferences>.Instance;

        currency = hqPreferences.healSettings[hqPreferences.healIndex].currency;
        // Example: a tier value of 2 with a maximum health of 5 costs 10 in the tier's currency.
        // The offline price from SetOfflinePrice is not multiplied.
        price = hqPreferences.healSettings[hqPreferences.healIndex].value * Singleton<CharacterPreferences>.Instance.currentMaxHealth;

        base.Activate(enableButtonForTime, hide);

        // The localized string gets current health as {0} and maximum health as {1}.
        text.text = string.Format(ScriptLocalization.Get("HEAL_YOURSELF_VAR"), Singleton<GameMaster>.Instance.health, Singleton<CharacterPreferences>.Instance.currentMaxHealth);
    }

    protected override void OnBuyButtonExecution(bool bought) {
        if (bought) {
            text.text = ScriptLocalization.Get("HEALED");
            Singleton<GameMaster>.Instance.AddArmor(Singleton<CharacterPreferences>.Instance.currentMaxHealth);

            UpdateCurrency();

            // Stops at the last tier, so later purchases keep that tier's price.
            if (hqPreferences.healIndex + 1 < hqPreferences.healSettings.Count)
                hqPreferences.healIndex++;

            screenHQ.previousUsedHeal = true;

            Singleton<AudioManager>.Instance.PlayUiClick();

            if (!isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("hq_heal", currency, price);
            else
                Analytics.Instance.logPurchaseEvent("hq_heal", offlineCurrency, offlinePrice);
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
