/*
 * Shows one quest with a skip button whose currency and price come from the quest. When the skip
 * purchase finishes, it either moves on to the next quest card or sends the player to the store.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiQuestCard : UiSub
{
    public Text questName;
    public Text description;
    public Text skipQuest;
    public GameObject btnBackground;

    public void Init(Quest quest, bool lastQuest)
    {
        questName.text = quest.QuestAttributes.titleLocalized;
        description.text = quest.QuestAttributes.descriptionLocalized;
        this.currency = quest.QuestAttributes.skipCurrency;
        this.price = quest.QuestAttributes.skipPrice;
        Activate(0, false);
        DisableButton();

        // Completed quests and the last quest get no skip option: the buttons, the label and the
        // background are hidden.
        if (quest.IsCompleted || lastQuest)
        {
            HideAllButtons();
            skipQuest.enabled = false;
            btnBackground.SetActive(false);
        }
        else
        {
            skipQuest.enabled = true;
            btnBackground.SetActive(true);
        }

        // Refreshes the controller's selection state after the buttons may have been hidden.
        Controller.UpdateSelectionState(button);
    }

    protected override void OnBuyButtonExecution(bool bought)
    {
        if (bought)
        {
            // The event name is built from the displayed, localized title text.
            Analytics.Instance.logQuestEvent("SKIP_" + questName.text, currency, price);
            Singleton<UiManager>.Instance.screenQuests.NextCard(true);
            if (currency != Currency.video) Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Buy, 0f, 0f);
            UpdateCurrency();
            Singleton<UiManager>.Instance.screenQuests.SelectFocusOnScreen();
            Controller.UpdateSelectionState(button);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Wrong, 0f, 0f);
            // Any currency other than coins selects the money tab. For video the tab is still set,
            // but no switch to the store follows.
            if (currency == Currency.coins)
            {
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            }
            else
            {
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
            }

            if (currency != Currency.video)
            {
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
            }
        }
    }
}
