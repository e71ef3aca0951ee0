/*
 * Runs the quests screen, which shows the current quest card, a stack of decorative cards and a
 * progress card placed on a placeholder grid. ScreenActivation builds the layout from
 * QuestManager: the first active quest goes on the visible card. If no quest is active, the first
 * locked quest is shown and watched until it unlocks. NextCard claims or skips the current quest,
 * animates the outgoing card, loads the next active quest and starts the IE_SkipCard coroutine,
 * which animates the stack after a delay. cardCount is shared by all three methods and counts how
 * many stack cards are hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenQuests : UiScreen
{
    public Text questCountText;
    public UiPlaceholderGrid grid;
    public UiQuestCard[] questCards;
    public Transform[] cards;
    /// <summary>
    /// Per-card snapshot taken in Awake: the z component of each card's rotation quaternion.
    /// </summary>
    private float[] cardAngles;
    /// <summary>
    /// Per-card snapshot taken in Awake: the Image colour of each card.
    /// </summary>
    private Color[] cardColors;
    public UiCard uiProgressCard;
    public UiCard uiQuestCards;
    public UiQuestRewardCard uiQuestRewardCard;
    /// <summary>
    /// Number of stack cards that are hidden, counted from index 0. ScreenActivation sets it to 5
    /// minus the unlocked-quest count, and IE_SkipCard adds one after each animation.
    /// </summary>
    private int cardCount = 0;
    /// <summary>
    /// Locked quest whose unlock time Update polls. When it is null, nothing is being waited on.
    /// </summary>
    private Quest waitingForQuest = null;

    void Awake()
    {
        // Both arrays are sized to match cards, so the index i means the same card in all three.
        cardAngles = new float[cards.Length];
        cardColors = new Color[cards.Length];

        for (int i = 0; i < cards.Length; ++i)
        {
            cardAngles[i] = cards[i].rotation.z;
            cardColors[i] = cards[i].GetComponent<Image>().color;
        }

        cardCount = 0;
    }

    protected override void ScreenActivation()
    {
        // Re-enables both quest cards before any branch runs, because an earlier activation may
        // have hidden them. questCards[0] is then left enabled only when no quest was found.
        questCards[0].gameObject.SetActive(true);
        questCards[1].gameObject.SetActive(true);
        questCards[0].EnableButton();

        uiProgressCard.BaseInit();
        uiQuestCards.BaseInit();

        uiProgressCard.Show(0.1f, true);
        uiQuestCards.Show(0f, true);

        for (int i = 0; i < cards.Length; ++i)
        {
            cards[i].GetComponent<TweenPlayer>().ResetToStart();
        }

        questCards[0].GetComponent<TweenPlayer>().ResetToStart();
        questCards[1].GetComponent<TweenPlayer>().ResetToStart();

        var _quests = QuestManager.Instance.GetAllQuests();
        // Clamped to 0..5 to match the five stack cards, the switch below and the "of 5" in the
        // title.
        var _count = Mathf.Clamp(QuestManager.Instance.GetCountUnlockedQuest(), 0, 5);
        var _allCompleted = true;
        waitingForQuest = null;

        // Takes the first active quest in list order. The second Init argument tells the card
        // whether this is the final quest in the list.
        for (int i = 0; i < _quests.Count; ++i)
        {
            if (_quests[i].IsActive)
            {
                var _quest = _quests[i];
                uiQuestRewardCard.Init(_quest);
                questCards[1].Init(_quest, i == _quests.Count - 1);
                if (!_quest.IsCompleted)
                    questCards[1].EnableButton();
                questCards[0].DisableButton();
                _allCompleted = false;
                break;
            }
        }

        // No quest is active, so fall back to the first quest that is not yet unlocked and mark it
        // as waited on.
        if (_allCompleted)
        {
            for (int i = 0; i < _quests.Count; ++i)
            {
                if (!_quests[i].IsUnlocked)
                {
                    var _quest = _quests[i];
                    uiQuestRewardCard.Init(_quest);
                    questCards[1].Init(_quest, i == _quests.Count - 1);
                    if (!_quest.IsCompleted)
                        questCards[1].EnableButton();
                    questCards[0].DisableButton();
                    waitingForQuest = _quest;
                    break;
                }
            }

            // Every quest is unlocked and none is active. The quest cards are left out and the
            // progress card slides to the first one-item placeholder.
            if (waitingForQuest == null)
            {
                grid.Clear(false);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());

                var _tween = uiProgressCard.GetComponent<TweenPosition>();
                _tween.from = uiProgressCard.transform.localPosition;
                _tween.to = grid.placeholdersInHeight1p[0].anchoredPosition;
                _tween.PlayForward();

                cardCount = 3;

                uiQuestRewardCard.Init(null);
            }
            else
            {
                grid.Clear(true);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());
                grid.RepositionAll();
            }
        }
        else
        {
            grid.Clear(true);
            grid.Add(uiQuestCards.GetComponent<RectTransform>());
            grid.Add(uiProgressCard.GetComponent<RectTransform>());
            grid.RepositionAll();
        }

        // Maps the unlocked count to hidden stack cards as 5 minus count. For example, a count of
        // 2 gives cardCount 3. A count of 0 or 1 also hides one or both quest cards.
        switch (_count)
        {
            case 0:
                questCards[0].gameObject.SetActive(false);
                questCards[1].gameObject.SetActive(false);
                cardCount = 5;
                break;
            case 1:
                cardCount = 4;
                questCards[0].gameObject.SetActive(false);
                break;
            case 2:
                cardCount = 3;
                break;
            case 3:
                cardCount = 2;
                break;
            case 4:
                cardCount = 1;
                break;
            case 5:
                cardCount = 0;
                break;
        }

        for (int i = 0; i < cards.Length; ++i)
        {
            // Hides cards whose index is below cardCount and shows the rest. With cardCount 3,
            // cards 0–2 are hidden and cards 3 onward are visible. With cardCount 0 every card is
            // shown.
            cards[i].gameObject.SetActive(cardCount - 1 >= 0 && cardCount - 1 >= i ? false : true);
        }

        // The localized title is formatted with the clamped count and the fixed total of 5.
        questCountText.text = string.Format(I2.Loc.ScriptLocalization.Get("SCREEN_TIT_QUESTS_VAR"), _count, 5);
    }

    protected override void ScreenDeactivation()
    {
        grid.Clear(false);
    }

    void Update()
    {
        if (waitingForQuest != null)
        {
            // Seconds until the waited quest's unix unlock time, measured against UTC now.
            var _time = waitingForQuest.unlockTime.FromUnixTime() - System.DateTime.UtcNow;
            if (_time.TotalSeconds < 0.0)
            {
                // Clearing the field first stops the switch from firing again on later frames.
                // Switching to the Quests screen itself re-runs ScreenActivation, which picks up
                // the newly unlocked quest.
                waitingForQuest = null;
                UiManager.Instance.SwitchToScreen(UiManager.Screens.Quests, 0.3f);
            }
        }
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace()
    {

    }

    public void ExecuteButtonContinue()
    {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        AudioManager.Instance.PlayUiClick();
    }

    /// <summary>
    /// The one-second delay lets the outgoing quest card's animation run before the stack animates
    /// and cardCount grows by one.
    /// </summary>
    IEnumerator IE_SkipCard()
    {
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < cards.Length; ++i)
        {
            cards[i].GetComponent<TweenPlayer>().Play();
        }

        questCards[0].GetComponent<TweenPlayer>().Play();
        cardCount++;
    }

    public void NextCard(bool skip)
    {
        var _count = Mathf.Clamp(QuestManager.Instance.GetCountUnlockedQuest(), 0, 5);

        // Resets the front card and shows the back card (questCards[1]), which carries the quest
        // being finished and plays its outgoing animation.
        questCards[0].GetComponent<TweenPlayer>().ResetToStart();
        questCards[1].gameObject.SetActive(true);

        for (int i = 0; i < cards.Length; ++i)
        {
            // Applies the same hiding rule as ScreenActivation, but only hides cards and never
            // shows them.
            if (cardCount - 1 >= 0 && cardCount - 1 >= i)
                cards[i].gameObject.SetActive(false);
        }

        questCards[1].DisableButton();
        questCards[1].GetComponent<TweenPlayer>().Play();

        for (int i = 0; i < cards.Length; ++i)
        {
            cards[i].GetComponent<TweenPlayer>().ResetToStart();
        }

        var _quests = QuestManager.Instance.GetAllQuests();

        // This lookup runs before Claim or SkipQuest, so it finds the quest that is just being
        // finished.
        for (int i = 0; i < _quests.Count; ++i)
        {
            if (_quests[i].IsActive)
            {
                var _quest = _quests[i];
                uiQuestRewardCard.Init(_quest);
                questCards[1].Init(_quest, i == _quests.Count - 1);
                break;
            }
        }

        // Skip only advances the quest. Claim also pays out, then refreshes coins, money and rank
        // in the menu bar.
        if (skip)
        {
            QuestManager.Instance.SkipQuest();
            AudioManager.Instance.PlayUiClick();
        }
        else
        {
            QuestManager.Instance.Claim();
            AudioManager.Instance.PlayUiOneShotSound(AudioManager.SoundType.Claim, 0f, 0f);
            UiManager.Instance.menuBar.UpdateCoins(true, true);
            UiManager.Instance.menuBar.UpdateMoney(true, true);
            UiManager.Instance.menuBar.UpdateRank();
        }

        // Recounted after the claim or skip so the title and the hidden front card reflect the new
        // state.
        _count = Mathf.Clamp(QuestManager.Instance.GetCountUnlockedQuest(), 0, 5);
        if (_count == 0)
        {
            questCards[0].gameObject.SetActive(false);
        }

        _quests = QuestManager.Instance.GetAllQuests();
        bool _noneActive = true;

        // After the quest state changes, the next active quest is loaded onto the front card
        // (questCards[0]) and its button is enabled.
        for (int i = 0; i < _quests.Count; ++i)
        {
            if (_quests[i].IsActive)
            {
                var _quest = _quests[i];
                uiQuestRewardCard.Init(_quest);
                questCards[0].Init(_quest, i == _quests.Count - 1);
                questCards[0].EnableButton();
                _noneActive = false;
                break;
            }
        }

        if (_noneActive)
        {
            for (int i = 0; i < _quests.Count; ++i)
            {
                if (!_quests[i].IsUnlocked)
                {
                    uiQuestRewardCard.Init(_quests[i]);
                    waitingForQuest = _quests[i];
                    break;
                }
            }

            if (waitingForQuest == null)
            {
                grid.Clear(false);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());

                var _tween = uiProgressCard.GetComponent<TweenPosition>();
                _tween.from = uiProgressCard.transform.localPosition;
                _tween.to = grid.placeholdersInHeight1p[0].anchoredPosition;
                _tween.PlayForward();
                // Hides only the first three stack cards, so this path expects cards to hold at
                // least three entries.
                cards[0].gameObject.SetActive(false);
                cards[1].gameObject.SetActive(false);
                cards[2].gameObject.SetActive(false);

                uiQuestRewardCard.Init(null);
            }
            else
            {
                grid.Clear(false);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());
                var _tween = uiProgressCard.GetComponent<TweenPosition>();
                _tween.from = uiProgressCard.transform.localPosition;
                _tween.to = grid.placeholdersInHeight1p[0].anchoredPosition;
                _tween.PlayForward();
            }
        }

        questCountText.text = string.Format(I2.Loc.ScriptLocalization.Get("SCREEN_TIT_QUESTS_VAR"), _count, 5);
        // Starts the stack animation, which also increments cardCount.
        StartCoroutine(IE_SkipCard());
    }

    public override void GoBack()
    {
        ExecuteButtonContinue();
    }
}
