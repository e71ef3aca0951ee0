/*
 * Builds the results screen shown between games: a score card followed by offer cards, at most
 * four in total, laid out in a placeholder grid and revealed one after another. On a fresh
 * activation each offer is picked by its own rule, using the previous-round flags, the player's
 * health and coins, random rolls and per-character sale checkpoints. When UiManager reports old
 * data, the saved card list is restored as it was instead, and the continue button appears at
 * once. Each activation stores the final card list and hooks every offer card's purchase callback
 * so that focus can move after a purchase. Update runs two countdowns: one fades in the continue
 * button, the other allows focus selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UiScreenHQ : UiScreen
{
    public UiPlaceholderGrid grid;
    public UiSub subDoubleCoins, subEmpBomb, subHeal, subFreeMoney, subFlash;
    public UiCharacterItem subCharacter;
    public GameObject scoreCard;
    public Text scoreCardScore, scoreCardHighscore;
    public UiCanvasGroupFader continueButtonFader;
    public GameObject replayKitGO;

    /// <summary>
    /// Set from outside this class to mark an offer as used in the last round. Each activation
    /// reads its flag and then resets it to false, so the flag only affects the next build.
    /// </summary>
    [HideInInspector]
    public bool previousUsedHeal, previousUsedDoubleCoins, previousUsedFreeMoney, previousUsedEmpBomb, previousUsedFlash, previousUsedCharacterSale;

    /// <summary>
    /// Records whether each offer was placed last time. The EMP bomb and flash rules use it to
    /// alternate, so a card shown in one round is skipped in the next.
    /// </summary>
    bool previousShowedHeal, previousShowedDoubleCoins, previousShowedFreeMoney, previousShowedEmpBomb, previousShowedFlash, previousShowedCharacterSale;

    GameMaster master;
    /// <summary>
    /// Snapshot of the grid's cards, taken at the end of every activation and replayed when the
    /// screen returns with old data.
    /// </summary>
    RectTransform[] data;
    /// <summary>
    /// Countdowns in seconds that Update decrements. A value of zero or less means the timer is
    /// idle.
    /// </summary>
    float continueFaderTime, enableFocusTime;

    protected override void ScreenActivation()
    {
        replayKitGO.SetActive(false);

        // Focus selection stays blocked until this second has passed; see SelectFocusOnScreen.
        enableFocusTime = 1f;


        if (!UiManager.Instance.oldData)
        {
            // The continue button starts hidden and fades in two seconds later through Update.
            continueFaderTime = 2;
            continueButtonFader.Hide(true);

            master = GameMaster.Instance;

            subDoubleCoins.gameObject.SetActive(false);
            subEmpBomb.gameObject.SetActive(false);
            subHeal.gameObject.SetActive(false);
            subFreeMoney.gameObject.SetActive(false);
            subCharacter.gameObject.SetActive(false);
            subFlash.gameObject.SetActive(false);

            scoreCard.gameObject.SetActive(true);
            // The grid is cleared first, so the score card is always item 0 and grid.count starts
            // at 1 for the offer rules below.
            grid.Clear(true);
            scoreCard.gameObject.SetActive(true);
            grid.Add(scoreCard.GetComponent<RectTransform>());
            scoreCardScore.text = GameMaster.Instance.totalDefusedBombs.ToString();

            // Shows the larger of the stored highscore and this run's score. A score of 12 against
            // a highscore of 20 shows 20, while 25 against 20 shows 25.
            if (GameMaster.Instance.totalDefusedBombs < GameSettings.Instance.data.highscore)
            {
                scoreCardHighscore.text = string.Format(ScriptLocalization.Get("HIGHSCORE_VAR"), GameSettings.Instance.data.highscore);
            }
            else
            {
                scoreCardHighscore.text = string.Format(ScriptLocalization.Get("HIGHSCORE_VAR"), GameMaster.Instance.totalDefusedBombs);
            }

            // The heal offer needs free room, a player below maximum health and no heal used last
            // round.
            if (!previousUsedHeal && grid.count < 4 && master.health < CharacterPreferences.Instance.currentMaxHealth)
            {
                previousShowedHeal = true;
                grid.Add(subHeal.GetComponent<RectTransform>());
                subHeal.Activate(0, true);
            }
            else
            {
                previousShowedHeal = false;
            }
            previousUsedHeal = false;

            // The double-coins offer needs at least 2 coins.
            if (!previousUsedDoubleCoins && grid.count < 4 && master.coins >= 2)
            {
                previousShowedDoubleCoins = true;
                grid.Add(subDoubleCoins.GetComponent<RectTransform>());
                subDoubleCoins.Activate(0, true);
            }
            else
            {
                previousShowedDoubleCoins = false;
            }
            previousUsedDoubleCoins = false;

            if (grid.count < 4)
            {
                // Only the first ten characters are checked, even if more are configured.
                var items = Mathf.Clamp(CharacterPreferences.Instance.characterSettings.Count, 0, 10);

                for (int i = 0; i < items; i++)
                {
                    var characterState = CharacterPreferences.Instance.State(i);

                    if (characterState == CharacterPreferences.StateType.Unlocked || characterState == CharacterPreferences.StateType.EarlyAccess)
                    {
                        if (CharacterPreferences.Instance.characterSettings[i].bigSaleCheckpoint != 0)
                        {
                            // The counter goes up for each unlocked or early-access character with
                            // a checkpoint that the loop reaches before a break. Characters after
                            // the one whose sale is shown are not counted this round.
                            GameSettings.Instance.data.characters[i].checkpointCounter++;

                            // The big sale fires once per character, in the round where the
                            // counter equals the configured checkpoint exactly. After that,
                            // bigSaleShowed keeps it from firing again.
                            if (!GameSettings.Instance.data.characters[i].bigSaleShowed &&
                                CharacterPreferences.Instance.characterSettings[i].bigSaleCheckpoint == GameSettings.Instance.data.characters[i].checkpointCounter)
                            {
                                GameSettings.Instance.data.characters[i].bigSaleShowed = true;
                                subCharacter.gameObject.SetActive(true);
                                grid.Add(subCharacter.GetComponent<RectTransform>());
                                subCharacter.ActivateWithSale(i, CharacterPreferences.Instance.characterSettings[i].bigSalePercent);
                                break;
                            }
                            else if (Random.value <= 0.1)
                            {
                                subCharacter.gameObject.SetActive(true);
                                grid.Add(subCharacter.GetComponent<RectTransform>());
                                subCharacter.ActivateWithSale(i, CharacterPreferences.Instance.characterSettings[i].smallSalePercent);
                                break;
                            }
                        }
                    }
                }
            }

            // Since the shown flag feeds the next round, a round that shows the card makes the
            // next round skip it. It can then return in the round after that.
            if (grid.count < 4 && !previousShowedEmpBomb && !previousUsedEmpBomb)
            {
                previousShowedEmpBomb = true;
                grid.Add(subEmpBomb.GetComponent<RectTransform>());
                subEmpBomb.Activate(0, true);
            }
            else
            {
                previousShowedEmpBomb = false;
            }
            previousUsedEmpBomb = false;

            if (grid.count < 4 && !previousShowedFlash && !previousUsedFlash)
            {
                previousShowedFlash = true;
                grid.Add(subFlash.GetComponent<RectTransform>());
                subFlash.Activate(0, true);
            }
            else
            {
                previousShowedFlash = false;
            }
            previousUsedFlash = false;

            // Free money is a 50% roll, but it is forced when the score card is still the only
            // item. In that case it is shown even if it was used last round, so the screen always
            // has at least one offer.
            if ((!previousUsedFreeMoney && grid.count < 4 && Random.value < 0.5f) || grid.count == 1)
            {
                previousShowedFreeMoney = true;
                grid.Add(subFreeMoney.GetComponent<RectTransform>());
                subFreeMoney.Activate(0, true);
            }
            else
            {
                previousShowedFreeMoney = false;
            }
            previousUsedFreeMoney = false;

            grid.RepositionAll();
            // Cards start 0.2 seconds apart, so the fourth card (index 3) begins at 0.6 seconds.
            for (int i = 0; i < grid.count; i++)
            {
                grid.GetRTItems()[i].GetComponent<UiCard>().Show(i * 0.2f, true);
            }
        }
        else
        {
            // The flag is consumed here, so the next activation rebuilds the offers unless it is
            // set again.
            UiManager.Instance.oldData = false;

            // A zero countdown keeps Update from fading in again, because the button is shown
            // immediately.
            continueFaderTime = 0;
            continueButtonFader.Show(true);

            grid.Clear(true);
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    grid.Add(data[i]);
                }
            }

            grid.RepositionAll();
            for (int i = 0; i < grid.count; i++)
            {
                // Restored cards are reset with BaseInit before their show animation replays.
                grid.GetRTItems()[i].GetComponent<UiCard>().BaseInit();
                grid.GetRTItems()[i].GetComponent<UiCard>().Show(i * 0.2f, true);
            }
        }

        data = new RectTransform[grid.GetRTItems().Count];
        grid.GetRTItems().CopyTo(data);

        for (int i = 0; i < grid.count; i++)
        {
            var uiSub = grid.GetRTItems()[i].GetComponent<UiSub>();

            if (uiSub != null && uiSub.button != null)
            {
                // Only cards that have a UiSub with a button get the callback. The score card and
                // any card without a button are skipped.
                uiSub.BuyFinished = BuyFinished;
            }
        }
    }

    protected override void ScreenDeactivation()
    {

    }

    void Update()
    {
        // When the countdown crosses zero, it fires its action once and then stays idle.
        if (continueFaderTime > 0)
        {
            continueFaderTime -= Time.deltaTime;

            if (continueFaderTime <= 0)
            {
                 continueButtonFader.Show(false);
            }
        }

        if(enableFocusTime > 0)
        {
            enableFocusTime -= Time.deltaTime;

            if(enableFocusTime <= 0)
            {
                SelectFocusOnScreen();
            }
        }
    }

    /// <summary>
    /// After a successful purchase, focus moves again to the first offer button that is still
    /// interactable.
    /// </summary>
    public void BuyFinished(bool bought)
    {
        if (bought)
        {
            SelectFocusOnScreen();
        }
    }

    public override void SelectFocusOnScreen()
    {
        // This does nothing while the initial delay is running, so calls made during that second
        // are dropped. Update makes the first real selection when the delay expires.
        if (enableFocusTime <= 0)
        {
            var found = false;

            for (int i = 0; i < grid.count; i++)
            {
                var uiSub = grid.GetRTItems()[i].GetComponent<UiSub>();

                if (uiSub != null && uiSub.button != null && uiSub.button.interactable)
                {
                    found = true;
                    Controller.SelectedGameObject = uiSub.button.gameObject;
                    break;
                }
            }

            if (!found)
            {
                // When no offer button can take focus, the base screen's default selection is
                // used.
                base.SelectFocusOnScreen();
            }
        }
    }

    public void ExecuteButtonContinue()
    {
        // Starts the switch to the game screen, then begins the next game.
        UiManager.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
        GameMaster.Instance.NextGame();
        AudioManager.Instance.PlayUiClick();
    }

    public void ExecuteButtonReplayKit()
    {
        AudioManager.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonContinue();
    }

    public override void GoBack()
    {
        
    }
}
