/*
 * Fills the reward panel for the current quest and handles claiming it. Init switches between
 * three content panels and enables the claim button only for an active, completed quest. It shows
 * each reward type only when its amount is positive. While the quest is inactive, Update counts
 * down to its unlock time.
 */
using UnityEngine;
using C = I2.Loc.ScriptLocalization;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UiQuestRewardCard : MonoBehaviour
{
    public GameObject contentProgress;
    public GameObject contentNewQuestTime;
    public GameObject contentNoQuests;

    public Text progressText;

    public GameObject rewardBomb;
    public GameObject rewardCoins;
    public GameObject rewardMoney;
    public GameObject claimObject;
    public Button button;

    public Text time;

    Quest quest;

    public void Init(Quest quest)
    {
        this.quest = quest;

        // A null quest only swaps the panels. The button and the reward objects keep whatever the
        // previous Init set.
        if (quest == null)
        {
            contentNoQuests.SetActive(true);
            contentProgress.SetActive(false);
            contentNewQuestTime.SetActive(false);
        }
        else if (quest.IsActive)
        {
            contentProgress.SetActive(true);
            contentNewQuestTime.SetActive(false);
            contentNoQuests.SetActive(false);
        }
        else
        {
            contentProgress.SetActive(false);
            contentNewQuestTime.SetActive(true);
            contentNoQuests.SetActive(false);
        }

        if (quest != null)
        {
            if (quest.IsActive && quest.IsCompleted)
            {
                button.interactable = true;
                claimObject.SetActive(true);
            }
            else
            {
                button.interactable = false;
                claimObject.SetActive(false);
            }

            // Each reward object needs a child named Value with a Text component. Bombs show as a
            // bare number, while coins and money get a plus sign and the currency format.
            if (quest.QuestAttributes.rewardBombs > 0)
            {
                rewardBomb.SetActive(true);
                rewardBomb.transform.FindChild("Value").GetComponent<Text>().text = quest.QuestAttributes.rewardBombs.ToString();
            }
            else rewardBomb.SetActive(false);

            if (quest.QuestAttributes.rewardCoins > 0)
            {
                rewardCoins.SetActive(true);
                rewardCoins.transform.FindChild("Value").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(quest.QuestAttributes.rewardCoins);
            }
            else rewardCoins.SetActive(false);

            if (quest.QuestAttributes.rewardMoney > 0)
            {
                rewardMoney.SetActive(true);
                rewardMoney.transform.FindChild("Value").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(quest.QuestAttributes.rewardMoney);
            }
            else rewardMoney.SetActive(false);

            progressText.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
        }
    }

    void Update()
    {
        //если квесты не активны то таймер обновляем
        if (quest != null && !quest.IsActive)
        {
            // Example: an unlock time 90 seconds ahead gives a 90-second span for GetTimeFormat.
            // Once the span is zero or negative, the text keeps its last value.
            TimeSpan time = Functions.FromUnixTime(quest.unlockTime) - System.DateTime.UtcNow;

            if (time.TotalSeconds > 0) this.time.text = Functions.GetTimeFormat(time);
        }
    }

    public void ExecuteButtonClaim()
    {
        Singleton<UiManager>.Instance.screenQuests.NextCard(false);

        List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
        // The rank is read before Check, so comparing the two values shows whether this claim
        // caused a promotion.
        int lastRank = Singleton<RankPreferences>.Instance.currentRank;
        Singleton<RankPreferences>.Instance.Check(false);
        
        if (lastRank < Singleton<RankPreferences>.Instance.currentRank)
        {
            // The flag is set on the promotion screen before the switch is requested. With no rank
            // gain, focus goes back to the quests screen instead.
            Singleton<UiManager>.Instance.screenPromotion.questScreen = true;
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Promotion,
            0.3f);
        }
        else
        {
            Singleton<UiManager>.Instance.screenQuests.SelectFocusOnScreen();
        }
    }
}
