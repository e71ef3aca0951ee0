/*
 * Builds the post-match summary screen. On activation it fills the coin, money and defused-bomb
 * totals from GameMaster and plays a highscore tween when the match total matches the saved
 * highscore. It then lays out the inspector-assigned cards in a placeholder grid. When no offer
 * card exists yet, it also instantiates one store offer chosen from the saved afterscreen store
 * state (a type plus a per-type card number). That offer and the leaderboard are appended to the
 * shared cards list, and every card animates in with a staggered delay. Leaving through Continue
 * or Leaderboard clears the grid, destroys the offer with ClearInApp and then steps the saved
 * rotation with PrepareNextInApp, so the next visit offers the next type.
 */
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;
using System.Collections.Generic;

public class UiScreenAftermatch : UiScreen
{
	/// <summary>
	/// Hidden on every activation; ExecuteButtonReplayKit only plays a click sound.
	/// </summary>
	public GameObject replayKitGO;

	public Text coinsText;

	public Text moneyText;

	public Text defusedBombsText;

	/// <summary>
	/// Played forward when the highscore condition holds, otherwise reset to its start pose.
	/// </summary>
	public TweenScale highscoreTween;

	public UiPlaceholderGrid grid;

	/// <summary>
	/// Cards that are laid out and revealed on activation. It starts with the inspector entries,
	/// and the offer card and leaderboard are appended at runtime; ClearInApp takes them out again.
	/// </summary>
	public List<RectTransform> cards;

	public GameObject leaderboard;
	/// <summary>
	/// Row widgets filled by PopulateLeaderboard. Row index 3 is reused for the player's own record
	/// when that record lies further down the list, so at least four rows are expected.
	/// </summary>
	public UiLeaderboardLine[] leaderboardLines;

	// Apps
	GameObject inApp = null;
	/// <summary>
	/// inApp above doubles as the marker that the offer and leaderboard were already appended.
	/// These two fields keep the chosen offer type and card number so PrepareNextInApp knows which
	/// saved counter to advance.
	/// </summary>
	Purchaser.Type inAppType;
	int inAppIndex;
    
	protected override void ScreenActivation()
	{
		replayKitGO.SetActive(false);
		coinsText.text = Singleton<GameMaster>.Instance.totalCoins.ToString();
		defusedBombsText.text = Singleton<GameMaster>.Instance.totalDefusedBombs.ToString();
		moneyText.text = Singleton<GameMaster>.Instance.totalMoney.ToString();

		// The saved highscore is cast to int before comparing, so only an exact match with this
		// match's defused-bomb total starts the tween.
		if (Singleton<GameMaster>.Instance.totalDefusedBombs == (int)Singleton<GameSettings>.Instance.data.highscore)
		{
			highscoreTween.PlayForward();
		}
		else
		{
			highscoreTween.ResetToStart();
		}

		// On a repeat activation while inApp still exists, cards already holds the offer and
		// leaderboard, so they are re-added to the grid here along with the rest.
		grid.Clear(true);
		for (int i = 0; i < cards.Count; i++)
		{
			grid.Add(cards[i]);
		}
        
        Purchaser purchaser = Purchaser.Instance;
        // The offer is built only when ClearInApp has reset inApp to null (or on first use), which
        // keeps the offer and leaderboard from being appended twice.
        if (inApp == null)
        {
            SaveData data = GameSettings.Instance.data;

            // The stored type picks which per-type counter supplies the card number; a type
            // outside the four cases keeps index 0.
            inAppType = data.afterscreenStore.type;
            inAppIndex = 0;

            switch (inAppType)
            {
                case Purchaser.Type.Coins:
                    inAppIndex = data.afterscreenStore.showCountCoins;
                    break;
                case Purchaser.Type.Money:
                    inAppIndex = data.afterscreenStore.showCountMoney;
                    break;
                case Purchaser.Type.ConvertGear:
                    inAppIndex = data.afterscreenStore.showCountConvertGear;
                    break;
                case Purchaser.Type.InAppGear:
                    inAppIndex = data.afterscreenStore.showCountInAppGear;
                    break;
            }
            
            // Without an initialized purchaser the offer falls back to a ConvertGear card, which
            // is built from consumablesList rather than iapList. Random.Range with ints excludes
            // the upper bound, so the card number is 0 or 1.
            if (!purchaser.IsInitialized())
            {
                inAppType = Purchaser.Type.ConvertGear;
                inAppIndex = Random.Range(0, 2);
            }

            // Each case scans its list for entries whose visual settings match both the type and
            // the card number, and instantiates and adds every match; inApp ends up pointing at
            // the last one created.
            switch (inAppType)
            {
                case Purchaser.Type.Coins:
                    for(int i = 0; i < purchaser.iapList.Count; i++)
                    {
                        if(purchaser.iapList[i].visualSettings.type == Purchaser.Type.Coins && purchaser.iapList[i].visualSettings.cardNumber == inAppIndex)
                        {
                            // The card is parented to this screen, and its scale and local
                            // position are reset so the grid alone decides where it sits.
                            inApp = Instantiate(purchaser.iapList[i].visualSettings.uiPrefab, transform);
                            inApp.transform.localScale = Vector3.one;
                            inApp.transform.localPosition = Vector3.zero;
                            inApp.GetComponent<UiStoreCard>().Init();
                            // Coin cards carry the entry's reward coins, and their displayed price
                            // comes from the purchaser entry.
                            inApp.GetComponent<UiStoreCard>().InitCoins(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings, purchaser.iapList[i].rewardCoins);
                            inApp.GetComponent<UiStoreCard>().SetPrice(purchaser.iapList[i].price);

                            grid.Add(inApp.GetComponent<RectTransform>());
                            cards.Add(inApp.GetComponent<RectTransform>());
                        }
                    }
                    break;
                case Purchaser.Type.Money:
                    for (int i = 0; i < purchaser.iapList.Count; i++)
                    {
                        if (purchaser.iapList[i].visualSettings.type == Purchaser.Type.Money && purchaser.iapList[i].visualSettings.cardNumber == inAppIndex)
                        {
                            inApp = Instantiate(purchaser.iapList[i].visualSettings.uiPrefab, transform);
                            inApp.transform.localScale = Vector3.one;
                            inApp.transform.localPosition = Vector3.zero;
                            inApp.GetComponent<UiStoreCard>().Init();
                            inApp.GetComponent<UiStoreCard>().InitMoney(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings, purchaser.iapList[i].rewardMoney);
                            inApp.GetComponent<UiStoreCard>().SetPrice(purchaser.iapList[i].price);

                            grid.Add(inApp.GetComponent<RectTransform>());
                            cards.Add(inApp.GetComponent<RectTransform>());
                        }
                    }
                    break;
                case Purchaser.Type.ConvertGear:
                    for (int i = 0; i < purchaser.consumablesList.Count; i++)
                    {
                        if (purchaser.consumablesList[i].visualSettings.type == Purchaser.Type.ConvertGear && purchaser.consumablesList[i].visualSettings.cardNumber == inAppIndex)
                        {
                            inApp = Instantiate(purchaser.consumablesList[i].visualSettings.uiPrefab, transform);
                            inApp.transform.localScale = Vector3.one;
                            inApp.transform.localPosition = Vector3.zero;
                            inApp.GetComponent<UiStoreCard>().Init();
                            // ConvertGear cards take their money price and flash and emp amounts
                            // from the consumable entry, so no SetPrice call follows.
                            inApp.GetComponent<UiStoreCard>().InitConvertGear(purchaser.consumablesList[i].key, purchaser.consumablesList[i].visualSettings, 
                                purchaser.consumablesList[i].priceMoney, purchaser.consumablesList[i].flash, purchaser.consumablesList[i].emp);

                            grid.Add(inApp.GetComponent<RectTransform>());
                            cards.Add(inApp.GetComponent<RectTransform>());
                        }
                    }
                    break;
                case Purchaser.Type.InAppGear:
                    for (int i = 0; i < purchaser.iapList.Count; i++)
                    {
                        if (purchaser.iapList[i].visualSettings.type == Purchaser.Type.InAppGear && purchaser.iapList[i].visualSettings.cardNumber == inAppIndex)
                        {
                            inApp = Instantiate(purchaser.iapList[i].visualSettings.uiPrefab, transform);
                            inApp.transform.localScale = Vector3.one;
                            inApp.transform.localPosition = Vector3.zero;
                            inApp.GetComponent<UiStoreCard>().Init();
                            // In-app gear cards receive both the flash and EMP reward amounts
                            // before their price is set.
                            inApp.GetComponent<UiStoreCard>().InitInAppGear(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings,
                                purchaser.iapList[i].rewardFlash, purchaser.iapList[i].rewardEMP);
                            inApp.GetComponent<UiStoreCard>().SetPrice(purchaser.iapList[i].price);

                            grid.Add(inApp.GetComponent<RectTransform>());
                            cards.Add(inApp.GetComponent<RectTransform>());
                        }
                    }
                    break;
            }

            // The leaderboard is appended after the offer so it receives the largest reveal delay.
            grid.Add(leaderboard.GetComponent<RectTransform>());
            cards.Add(leaderboard.GetComponent<RectTransform>());
        }

        // Slots are computed while the leaderboard and ButtonScore are still in the grid, so their
        // space is kept after they are removed below.
        grid.RepositionAll();

        // Reveal delay is 0.1 s per index; for example, the fourth card (i = 3) starts after 0.3
        // s.
        for(int i = 0; i < cards.Count; i++)
        {
            cards[i].gameObject.SetActive(true);
            cards[i].GetComponent<UiCard>().BaseInit();
            cards[i].GetComponent<UiCard>().Show((float)i * 0.1f);
        }

        leaderboard.SetActive(false);
        // GameObject.Find only returns active objects, so ButtonScore must be active at this point
        // for the SetActive call below to have a target.
        GameObject replayButton = GameObject.Find("ScreenAftermatch/ButtonScore");
        replayButton.SetActive(false);

        grid.Remove(leaderboard.GetComponent<RectTransform>());
        grid.Remove(replayButton.GetComponent<RectTransform>());
    }

	protected override void ScreenDeactivation()
	{
		
	}
        
    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    /// <summary>
    /// Undoes the runtime appends: the leaderboard and the offer leave both the grid and cards, and
    /// the offer object is destroyed. Resetting inApp to null lets the next activation build a
    /// fresh offer.
    /// </summary>
    void ClearInApp()
    {
        grid.Remove(leaderboard.GetComponent<RectTransform>());
        cards.Remove(leaderboard.GetComponent<RectTransform>());

        if (inApp != null)
        {
            cards.Remove(inApp.GetComponent<RectTransform>());
            grid.Remove(inApp.GetComponent<RectTransform>());

            Destroy(inApp);
            inApp = null;
        }
    }
    
    /// <summary>
    /// Advances the saved rotation from inAppType, which is the type actually shown, including the
    /// ConvertGear fallback. That type's card counter cycles 0 to 3 for Coins and Money and 0 to 1
    /// for the gear types. For example, showCountCoins 3 becomes 4, exceeds 3 and resets to 0. The
    /// stored type then steps independently of the fallback.
    /// </summary>
    void PrepareNextInApp()
    {
        Purchaser purchaser = Purchaser.Instance;
        SaveData data = GameSettings.Instance.data;

        switch (inAppType)
        {
            case Purchaser.Type.Coins:                
                data.afterscreenStore.showCountCoins++;
                if (data.afterscreenStore.showCountCoins > 3)
                {
                    data.afterscreenStore.showCountCoins = 0;
                }
                break;
            case Purchaser.Type.Money:
                data.afterscreenStore.showCountMoney++;
                if (data.afterscreenStore.showCountMoney > 3)
                {
                    data.afterscreenStore.showCountMoney = 0;
                }
                break;
            case Purchaser.Type.ConvertGear:
                data.afterscreenStore.showCountConvertGear++;
                if (data.afterscreenStore.showCountConvertGear > 1)
                {
                    data.afterscreenStore.showCountConvertGear = 0;
                }
                break;
            case Purchaser.Type.InAppGear:
                data.afterscreenStore.showCountInAppGear++;
                if (data.afterscreenStore.showCountInAppGear > 1)
                {
                    data.afterscreenStore.showCountInAppGear = 0;
                }
                break;
        }

        // Stepping by adding one to the enum and wrapping past InAppGear back to Coins requires
        // these values to be consecutive, with Coins first and InAppGear last.
        data.afterscreenStore.type = data.afterscreenStore.type + 1;
        if (data.afterscreenStore.type > Purchaser.Type.InAppGear)
        {
            data.afterscreenStore.type = Purchaser.Type.Coins;
        }
    }

    /// <summary>
    /// Fills the leaderboard rows from the friend leaderboard. An empty list gets a rank-1 record
    /// for the local player, built from the saved name and equipped character and added to the
    /// shared LeaderboardData list itself. myRecordID ends as the index of the last record flagged
    /// yourScore, or -1 when none is flagged.
    /// </summary>
    void PopulateLeaderboard()
    {
        List<LeaderboardData.LeaderboardRecord> leaderboards = LeaderboardData.Instance.leaderboardFriend;

        if (leaderboards.Count == 0)
        {
            LeaderboardData.LeaderboardRecord myRecord = new LeaderboardData.LeaderboardRecord();
            myRecord.name = GameSettings.Instance.data.playerName;
            myRecord.characterID = (int)GameSettings.Instance.data.characterEquipped;
            myRecord.rank = 1;
            myRecord.yourScore = true;
            leaderboards.Add(myRecord);
        }


        int myRecordID = -1;
        for (int i = 0; i < leaderboards.Count; i++)
        {
            if (leaderboards[i].yourScore)
            {
                myRecordID = i;
            }
        }

        if (leaderboards != null)
        {
            // Every row is hidden first so rows beyond the record count stay off.
            for (int i = 0; i < leaderboardLines.Length; i++)
            {
                leaderboardLines[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < leaderboards.Count; i++)
            {
                // Records past the number of rows are not drawn.
                if (i < leaderboardLines.Length)
                {
                    leaderboardLines[i].gameObject.SetActive(true);
                    // background marks other players' rows and background2 marks the player's own
                    // row.
                    leaderboardLines[i].background.SetActive(!leaderboards[i].yourScore);
                    leaderboardLines[i].background2.SetActive(leaderboards[i].yourScore);
                    leaderboardLines[i].name.text = leaderboards[i].name;
                    leaderboardLines[i].rank.text = Functions.GetNumberFormat(leaderboards[i].rank) + ".";

                    // Avatar precedence: a profile picture wins. Otherwise a characterID of 100 or
                    // above is looked up as a skin render. If that gives nothing, an ID below the
                    // heads array length selects a head sprite, and any other ID leaves both
                    // images hidden.
                    if (leaderboards[i].profilePicture != null)
                    {
                        leaderboardLines[i].profilePicture.enabled = true;
                        leaderboardLines[i].profilePicture.sprite = leaderboards[i].profilePicture;
                        leaderboardLines[i].character.enabled = false;
                    }
                    else
                    {
                        bool codeHasSkin = false;
                        if (leaderboards[i].characterID >= 100)
                        {
                            SkinPreferences.Settings settings = SkinPreferences.Instance.GetSettings(leaderboards[i].characterID);
                            if (settings != null)
                            {
                                leaderboardLines[i].character.sprite = settings.leaderboardRender;
                                leaderboardLines[i].profilePicture.enabled = false;
                                leaderboardLines[i].character.enabled = true;
                                codeHasSkin = true;
                            }
                        }
                        
                        if (!codeHasSkin)
                        {
                            if (leaderboards[i].characterID < UiManager.Instance.screenLeaderboards.heads.Length)
                            {
                                leaderboardLines[i].character.sprite = UiManager.Instance.screenLeaderboards.heads[leaderboards[i].characterID];
                                leaderboardLines[i].profilePicture.enabled = false;
                                leaderboardLines[i].character.enabled = true;
                            } else
                            {
                                leaderboardLines[i].profilePicture.enabled = false;
                                leaderboardLines[i].character.enabled = false;
                            }
                        }
                    }
                }
            }

            // When the player's record is past index 3, row 3 is overwritten with it. For example,
            // myRecordID 7 replaces the fourth listed record, so the player still appears on
            // screen.
            if (myRecordID > 3)
            {
                leaderboardLines[3].gameObject.SetActive(true);
                leaderboardLines[3].background.SetActive(!leaderboards[myRecordID].yourScore);
                leaderboardLines[3].background2.SetActive(leaderboards[myRecordID].yourScore);
                leaderboardLines[3].name.text = leaderboards[myRecordID].name;
                leaderboardLines[3].rank.text = Functions.GetNumberFormat(leaderboards[myRecordID].rank) + ".";

                if (leaderboards[myRecordID].profilePicture != null)
                {
                    leaderboardLines[3].profilePicture.enabled = true;
                    leaderboardLines[3].profilePicture.sprite = leaderboards[myRecordID].profilePicture;
                    leaderboardLines[3].character.enabled = false;
                }
                else
                {
                    bool codeHasSkin = false;
                    if (leaderboards[myRecordID].characterID >= 100)
                    {
                        SkinPreferences.Settings settings = SkinPreferences.Instance.GetSettings(leaderboards[myRecordID].characterID);
                        if (settings != null)
                        {
                            leaderboardLines[3].character.sprite = settings.leaderboardRender;
                            leaderboardLines[3].profilePicture.enabled = false;
                            leaderboardLines[3].character.enabled = true;
                            codeHasSkin = true;
                        }
                    }

                    if (!codeHasSkin)
                    {
                        if (leaderboards[myRecordID].characterID < UiManager.Instance.screenLeaderboards.heads.Length)
                        {
                            leaderboardLines[3].character.sprite = UiManager.Instance.screenLeaderboards.heads[leaderboards[myRecordID].characterID];
                            leaderboardLines[3].profilePicture.enabled = false;
                            leaderboardLines[3].character.enabled = true;
                        }
                        else
                        {
                            leaderboardLines[3].profilePicture.enabled = false;
                            leaderboardLines[3].character.enabled = false;
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Reads the rank before and after RankPreferences.Check(false). A rise routes to the promotion
	/// screen, flagged as not coming from quests; otherwise it returns to the main menu.
	/// </summary>
	public void ExecuteButtonContinue()
	{
		int lastRank = RankPreferences.Instance.currentRank;
		RankPreferences.Instance.Check(false);
		if (lastRank < RankPreferences.Instance.currentRank)
		{
			UiManager.Instance.screenPromotion.questScreen = false;
			UiManager.Instance.SwitchToScreen(UiManager.Screens.Promotion, 0.3f);
		}
		else
		{
			UiManager.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
		}
        
		Singleton<AudioManager>.Instance.PlayUiClick();

        // Clearing here makes the next activation build a new offer, and PrepareNextInApp makes
        // that offer the next type in the rotation.
        grid.Clear(true);
		ClearInApp();
		PrepareNextInApp();
    }

	/// <summary>
	/// The grid and offer are left intact, so coming back to this screen reuses the current offer
	/// card.
	/// </summary>
	public void ExecuteButtonStore()
	{
		UiManager.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
		UiManager.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void ExecuteButtonLeaderboard()
	{
		UiManager.Instance.SwitchToScreen(UiManager.Screens.Leaderboards, 0.3f);
		Singleton<AudioManager>.Instance.PlayUiClick();

        // Same teardown as Continue, so the rotation also advances when the player leaves through
        // the leaderboard.
        grid.Clear(true);
        ClearInApp();
        PrepareNextInApp();
    }

	public void ExecuteButtonReplayKit()
	{
		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	/// <summary>
	/// The space key acts as the Continue button.
	/// </summary>
	public override void DebugOnInputKeySpace()
	{
		ExecuteButtonContinue();
	}

	/// <summary>
	/// Back input does nothing on this screen.
	/// </summary>
	public override void GoBack()
	{
		
	}
}
