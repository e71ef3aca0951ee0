/*
 * Runs a storage screen that shows reward cards drawn from LootManager's mixed rank rewards, plus
 * a button card that leads to the power-up list. On activation it sets the card count to the
 * number of rewards available, capped at the number of card slots. It lays the cards out in the
 * grid and prices each unbought card as free or 5 money, depending on whether free loot is
 * available. BuyPowerUp levels up the chosen power-up, logs the purchase, uses up any free loot,
 * removes the reward and repopulates the list. IE_MoveToCard then animates the card into the
 * button and either hides it or refills it with a reward not already shown.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenStorage : UiScreen{
    public UiSubPowerUp[] subPowerUps;
    public UiCard powerUpButton;
    public UiPlaceholderGrid grid;
    public Text allPowerUpCardDescription;
    public TweenScale powerUpButtonTween;

    private RankPreferences rankPreferences;

    /// <summary>
    /// Number of slots in use, the smaller of rankRewardsMixed.Count and subPowerUps.Length;
    /// IE_MoveToCard lowers it when rewards run short.
    /// </summary>
    private int activeCardCount;

    /// <summary>
    /// Free-loot state read at activation; Update compares against it to notice free loot becoming
    /// available.
    /// </summary>
    private bool freeLoot = false;

    protected override void ScreenActivation(){

        freeLoot = LootManager.Instance.IsFreeLoot();

        LootManager.Instance.PopulateMixedRewards();

        rankPreferences = RankPreferences.Instance;

        grid.Clear(true);

        // Example: 5 slots and 3 rewards give 3 active cards, while 7 rewards give 5.
        if (LootManager.Instance.rankRewardsMixed.Count >= subPowerUps.Length) {
            activeCardCount = subPowerUps.Length;
        }
        else {
            activeCardCount = LootManager.Instance.rankRewardsMixed.Count;
        }

        for (int i = 0; i < subPowerUps.Length; i++){
            if (i < activeCardCount) {
                // Every active card starts unbought, so the isBought check below can only be true
                // for inactive slots.
                subPowerUps[i].isBought = false;
                subPowerUps[i].isPromotionScreen = false;
                grid.Add(subPowerUps[i].GetComponent<RectTransform>());
                subPowerUps[i].Activate(0f, true);
            } else {
                subPowerUps[i].SetVisibility(false);
            }

            if (subPowerUps[i].isBought) {
                subPowerUps[i].AnimationStorageStart();
            }
        }

        // The button is added after all active cards, so it takes the last grid position.
        grid.Add(powerUpButton.GetComponent<RectTransform>());
        grid.RepositionAll();

        // index steps through rankRewardsMixed separately from i and advances only for unbought
        // cards, so rewards go in order to those cards; it cannot pass activeCardCount, which is
        // at most the reward count.
        int index = 0;

        for (int i = 0; i < activeCardCount; i++) {

            if (!subPowerUps[i].isBought) {

                // Free loot gets a free price and the storage animation; otherwise the card costs
                // 5 money and plays the loot animation.
                if (LootManager.Instance.IsFreeLoot()) {
                    PowerUp powerUp = LootManager.Instance.rankRewardsMixed[index].powerUpType;
                    subPowerUps[i].SetPrice(Currency.free, 0);
                    subPowerUps[i].Activate(0f, false);
                    subPowerUps[i].InitPowerUp(powerUp,
                        PowerUpManager.Instance.GetPowerUpData(powerUp).index,
                        PowerUpManager.Instance.GetList(powerUp).Count - 1);
                    subPowerUps[i].AnimationStorageStart();
                } else{
                    PowerUp powerUp = LootManager.Instance.rankRewardsMixed[index].powerUpType;
                    subPowerUps[i].SetPrice(Currency.money, 5);
                    subPowerUps[i].Activate(0f, false);
                    subPowerUps[i].InitPowerUp(powerUp,
                        PowerUpManager.Instance.GetPowerUpData(powerUp).index,
                        PowerUpManager.Instance.GetList(powerUp).Count - 1);
                    subPowerUps[i].AnimationLootStart();
                }
                index++;
            }
            // Each active card reports back to BuyFinished, which refocuses after a completed
            // purchase.
            subPowerUps[i].BuyFinished = BuyFinished;
        }

        for (int i = 0; i < subPowerUps.Length; i++) {
            if (i < activeCardCount) {
                // Cards are staggered by 0.1 s each, so with three cards the last appears at 0.2
                // s, just before the button at 0.3 s.
                subPowerUps[i].Show(i * 0.1f, true);
            }
        } 

        powerUpButton.BaseInit();
        powerUpButton.Show(0.3f, true);

        allPowerUpCardDescription.text = string.Format(ScriptLocalization.Get("UNLOCKED_VAR"), PowerUpManager.Instance.GetBoughtPowerUpsCount(),
            PowerUpManager.Instance.GetAllPowerUpsCount());
        
        powerUpButton.gameObject.SetActive(true);
    }

    protected override void ScreenDeactivation(){

    }

    private void Update() {
        // Fires only on a change from no free loot to free loot; freeLoot is updated first so the
        // screen switch happens once, and ScreenActivation re-reads the state.
        if (IsActivated && !freeLoot && LootManager.Instance.IsFreeLoot()) {
            freeLoot = LootManager.Instance.IsFreeLoot();

            UiManager.Instance.SwitchToScreen(UiManager.Screens.Storage, 0.30f);
        }
    }

    protected override void InternetConnectionChanged() {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public void ExecuteButtonContinue(){
        UiManager.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        AudioManager.Instance.PlayUiClick();
    }

    public void ExecuteButtonPowerUps() {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.PowerUps, 0.3f);
        AudioManager.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace(){
        ExecuteButtonContinue();
    }

    public void BuyFinished(bool bought) {
        if (bought) {
            SelectFocusOnScreen();
        }
    }

    /// <summary>
    /// Focuses the first card whose button Controller reports as selectable, falling back to the
    /// base screen's focus when none is.
    /// </summary>
    public override void SelectFocusOnScreen() {
        bool selected = false;
        for (int i = 0; i < subPowerUps.Length; i++) {
            if (Controller.IsSelectable(subPowerUps[i].button)) {
                selected = true;
                Controller.SelectedGameObject = subPowerUps[i].button.gameObject;

                break;
            }
        }

        if (!selected) {
            base.SelectFocusOnScreen();
        }
    }

    /// <summary>
    /// Waits the given seconds before refocusing, so focus can be set after animations finish.
    /// </summary>
    private IEnumerator IE_SelectFocusOnScreen(float delay) {
        yield return new WaitForSeconds(delay);
        SelectFocusOnScreen();
    }

    public void SelectFocusOnScreen(float delay) {
        StartCoroutine(IE_SelectFocusOnScreen(delay));
    }

    public void ClearFocus(){
        Controller.ClearFocus();
    }
    
    /// <summary>
    /// Both branches level up the power-up, refresh the card and log the purchase in online or
    /// offline currency; they differ only in the buy animation played.
    /// </summary>
    public void BuyPowerUp(UiSubPowerUp sub) {
        PowerUp powerUp = sub.powerUpType;
        if (LootManager.Instance.IsFreeLoot()) {
            PowerUpManager.Instance.LevelUp(powerUp);
            sub.InitPowerUp(powerUp,
                PowerUpManager.Instance.GetPowerUpData(powerUp).index,
                PowerUpManager.Instance.GetList(powerUp).Count - 1);
            if (!sub.isOfflineCurrency) {
                Analytics.Instance.logPurchaseEvent("storage_powerup", sub.currency, sub.price);
            }
            else {
                Analytics.Instance.logPurchaseEvent("storage_powerup", sub.offlineCurrency, sub.offlinePrice);
            }

            sub.AnimationBuy();
        } else {
            PowerUpManager.Instance.LevelUp(powerUp);
            sub.InitPowerUp(powerUp,
                PowerUpManager.Instance.GetPowerUpData(powerUp).index,
                PowerUpManager.Instance.GetList(powerUp).Count - 1);
            if (!sub.isOfflineCurrency) {
                Analytics.Instance.logPurchaseEvent("storage_powerup", sub.currency, sub.price);
            }
            else {
                Analytics.Instance.logPurchaseEvent("storage_powerup", sub.offlineCurrency, sub.offlinePrice);
            }
            sub.AnimationLootBuy();
        }

        // When the purchase used free loot, GetFree consumes it and every other unbought active
        // card is switched to 5 money with a switch animation.
        bool changeFreeToMoney = false;

        if (LootManager.Instance.IsFreeLoot()) {
            LootManager.Instance.GetFree();
            changeFreeToMoney = true;
        }

        // The reward is removed and the list repopulated here, so rankRewardsMixed is already
        // current when IE_MoveToCard reads it.
        LootManager.Instance.RemoveReward(powerUp);
        LootManager.Instance.PopulateMixedRewards();

        for (int i = 0; i < activeCardCount; i++) {
            if (!subPowerUps[i].isBought) {
                if (changeFreeToMoney) {
                    subPowerUps[i].SetPrice(Currency.money, 5);
                    subPowerUps[i].Activate(0f, false);
                    subPowerUps[i].AnimationLootSwitch();
                }
            }
        }

        // The 1f is passed on to SetPrice as the time used when reactivating the card's button.
        StartCoroutine(IE_MoveToCard(sub, 1f));

        allPowerUpCardDescription.text = string.Format(ScriptLocalization.Get("UNLOCKED_VAR"), PowerUpManager.Instance.GetBoughtPowerUpsCount(),
            PowerUpManager.Instance.GetAllPowerUpsCount());
    }

    /// <summary>
    /// Timeline: 2 s wait, then sound, move and scale to 0.7, then 0.5 s, the button tween, then
    /// 0.6 s before the card is hidden or refilled, 3.1 s in all.
    /// </summary>
    private IEnumerator IE_MoveToCard(UiSubPowerUp subPowerUp, float enableButtonForTime) {
        yield return new WaitForSeconds(2f);

        AudioManager.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardMoveToLoot, 0f, 0f);

        subPowerUp.Move(powerUpButton.transform.localPosition);
        subPowerUp.Scale(new Vector3(0.7f, 0.7f, 1));

        yield return new WaitForSeconds(0.5f);

        powerUpButtonTween.PlayForward();

        yield return new WaitForSeconds(0.6f);

        // With fewer rewards than active cards, this card is retired; example: 3 active cards and
        // 2 remaining rewards hide it and leave 2 active.
        if (activeCardCount > LootManager.Instance.rankRewardsMixed.Count) {
            subPowerUp.SetVisibility(false);
            activeCardCount--;
        } else {
            // Builds the remaining reward types and removes one matching entry for each unbought
            // card already showing it, so powerUps[0] is a reward not on screen; example: rewards
            // A, B, C, D with cards showing A and C leave B, D, and the card gets B.
            List<PowerUp> powerUps = new List<PowerUp>();

            for (int i = 0; i < LootManager.Instance.rankRewardsMixed.Count; i++) {
                powerUps.Add(LootManager.Instance.rankRewardsMixed[i].powerUpType);
            }

            for (int i = 0; i < subPowerUps.Length; i++) {
                if (!subPowerUps[i].isBought) {
                    for (int j = 0; j < powerUps.Count; j++) {
                        if (powerUps[j] == subPowerUps[i].powerUpType) {
                            powerUps.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            // Cleared before SetPrice, which only prices unbought cards.
            subPowerUp.isBought = false;
            SetPrice(subPowerUp, enableButtonForTime);
            grid.RepositionObjectInList(subPowerUp.GetComponent<RectTransform>());

            subPowerUp.Show(0f, true);
            subPowerUp.InitPowerUp(powerUps[0], PowerUpManager.Instance.GetPowerUpData(powerUps[0]).index, PowerUpManager.Instance.GetList(powerUps[0]).Count - 1);
            subPowerUp.AnimationLootStart();
        }
    }

    /// <summary>
    /// Leaves bought cards alone; an unbought card is priced free while free loot is available,
    /// otherwise 5 money, and its button is reactivated with the given time.
    /// </summary>
    public void SetPrice(UiSubPowerUp subPowerUp, float enableButtonForTime) {
        if (!subPowerUp.isBought){
            if (LootManager.Instance.IsFreeLoot()) {
                subPowerUp.SetPrice(Currency.free, 0);
                subPowerUp.Activate(enableButtonForTime, false);
            }
            else {
                subPowerUp.SetPrice(Currency.money, 5);
                subPowerUp.Activate(enableButtonForTime, false);
            }
        }
    }

    /// <summary>
    /// Going back behaves the same as pressing continue, returning to the main menu.
    /// </summary>
    public override void GoBack() {
        ExecuteButtonContinue();
    }
}
