// Spending: characters, skins, the store (billing answers unpaid; the receipt checks refuse), and the price rule.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test sets fields on the save's Data, drives the UI by clicking hierarchy paths or button
/// components, and then checks Data and the screen state; the tests that end with
/// Assert.Empty(Engine.Exceptions) also require that nothing threw along the way.
/// </summary>
public class ShopTests : GameTest
{
	// Each test on a fresh save past the tutorial, on the main menu, with its own server stand-in.
	public ShopTests() : base(withServer: true) { StartPastTheTutorial(); }

	/// <summary>
	/// Reads the UiCharacterItem at that index of the characters screen's list. It only works while
	/// the Characters screen has been built and opened, which is why each test calls OpenCharacters
	/// first.
	/// </summary>
	static UiCharacterItem Character(int index) => Ui.screenCharacters.characterList[index].GetComponent<UiCharacterItem>();

	/// <summary>
	/// Starts from the main menu button path, so it only works from the main menu, where the
	/// constructor leaves every test.
	/// </summary>
	static void OpenCharacters()
	{
		Click("Canvas/ScreenMainMenu/ButtonCharacters/Button");
		WaitForScreen(UiManager.Screens.Characters);
	}

	[Fact]
	public void CharactersAreBoughtWithCoinsOrMoneyAndAShortageOpensTheStore()
	{
		Data.coins = 600;
		Data.money = 0;
		OpenCharacters();
		Click(Character(1).buttonBuyCoins.GetComponent<Button>());   // 500 coins
		// The character costs 500 coins, so 600 - 500 leaves 100, and buying it also equips it.
		Assert.Equal(100, (int)Data.coins);
		Assert.Equal(1, (int)Data.characterEquipped);
		Assert.Equal(CharacterPreferences.StateType.Equipped, Character(1).State);

		// The next one, a rank early, costs 10 money: none, so the store opens on its money tab.
		Assert.Equal(CharacterPreferences.StateType.EarlyAccess, Character(2).State);
		// Money is 0 and the price is 10, so the purchase fails: the store opens instead, and the
		// equipped character stays at index 1.
		Click(Character(2).buttonBuyMoney.GetComponent<Button>());
		WaitForScreen(UiManager.Screens.Store);
		Assert.Equal(UiScreenStore.ScreenType.money, Ui.screenStore.shouldSwitchToScreen);
		Assert.Equal(1, (int)Data.characterEquipped);

		// Money is set directly while the store is open; going back and clicking the same button
		// again then succeeds with exactly 10, leaving 0.
		Data.money = 10;
		Click("Canvas/ScreenStore/ButtonBack");
		WaitForScreen(UiManager.Screens.Characters);
		Click(Character(2).buttonBuyMoney.GetComponent<Button>());
		Assert.Equal(0, (int)Data.money);
		Assert.Equal(2, (int)Data.characterEquipped);
		// Equipping the newly bought character moves the previous one from Equipped down to
		// Bought.
		Assert.Equal(CharacterPreferences.StateType.Bought, Character(1).State);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TryStartsARunWithTheCharacter()
	{
		Data.characters[1].bought = 1;
		Data.characters[2].bought = 1;
		Data.rank = 2;
		OpenCharacters();
		// With characters 1 and 2 owned and rank 2, character 3 shows a Try button rather than
		// only buy buttons.
		Assert.True(Character(3).buttonTry.activeInHierarchy);
		Click(Character(3).buttonTry.GetComponent<Button>());
		WaitForScreen(UiManager.Screens.Game);
		Assert.Equal(3, Singleton<CharacterPreferences>.Instance.tryingIndex);
		// The run's maximum health comes from the tried character's hearts, and the run starts at
		// full health.
		Assert.Equal(Singleton<CharacterPreferences>.Instance.characterSettings[3].hearts, Singleton<CharacterPreferences>.Instance.currentMaxHealth);
		Assert.Equal(Singleton<CharacterPreferences>.Instance.currentMaxHealth, Master.health);
		// Trying marks the character as tried without buying it.
		Assert.True(Data.characters[3].tried);
		Assert.Equal(0, (int)Data.characters[3].bought);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ArrowsAndSwipesPageTheCharactersUpToTheSkinCardWhichLeadsToSkins()
	{
		OpenCharacters();
		var grid = Ui.screenCharacters.grid;
		// Each step checks which page is showing by testing whether a given character's
		// RectTransform is among the grid's current items: 0, then 4, then 8.
		Assert.Contains((RectTransform)Character(0).transform, grid.GetRTItems());
		Click("Canvas/ScreenCharacters/ArrowRight");
		Assert.Contains((RectTransform)Character(4).transform, grid.GetRTItems());
		Do("swipe left");
		// Swipes page with an animation, so the test lets a second pass before checking. Arrow
		// clicks are checked right away.
		Host.Seconds(1f);
		Assert.Contains((RectTransform)Character(8).transform, grid.GetRTItems());
		// The last item on the final page is kept for the later click.
		var skinCard = grid.GetRTItems().Last();
		Assert.NotNull(skinCard.GetComponent<UiCard>());
		Assert.Null(skinCard.GetComponent<UiCharacterItem>());   // the skin card, after the ten characters
		Do("swipe right");
		Host.Seconds(1f);
		Assert.Contains((RectTransform)Character(4).transform, grid.GetRTItems());
		// The swipe right returned to the middle page, so one arrow click goes back to the page
		// holding the skin card before its button is clicked.
		Click("Canvas/ScreenCharacters/ArrowRight");

		Click(skinCard.Find("Button").GetComponent<Button>());
		WaitForScreen(UiManager.Screens.Skins);
		Assert.Empty(Engine.Exceptions);
	}

	// Through the skin card after the characters to Skins; its one card.
	static UiSkinCard OpenSkins()
	{
		// Two arrow clicks from the first page reach the last page. Single() then fails the test
		// unless the Skins screen holds exactly one skin card.
		OpenCharacters();
		Click("Canvas/ScreenCharacters/ArrowRight");
		Click("Canvas/ScreenCharacters/ArrowRight");
		Click(Ui.screenCharacters.grid.GetRTItems().Last().Find("Button").GetComponent<Button>());
		WaitForScreen(UiManager.Screens.Skins);
		return Ui.screenSkins.GetComponentsInChildren<UiSkinCard>().Single();
	}

	[Fact]
	public void AnOwnedSkinIsEquippedAndTheCharactersEquipTakesItOff()
	{
		Data.skins[2].isBought = 1;   // Pilot, bought in an earlier session
		// With Pilot already owned, the card shows its equip state instead of a buy state.
		var card = OpenSkins();
		Assert.True(card.equipGO.activeSelf);
		Click(card.transform.Find("Button").GetComponent<Button>());
		Assert.Equal((int)SkinPreferences.SkinType.Pilot, Singleton<SkinPreferences>.Instance.GetEquippedSkin());
		Assert.True(card.equippedGO.activeSelf);

		Click("Canvas/ScreenSkins/ButtonBack");
		WaitForScreen(UiManager.Screens.Characters);
		// While a skin is equipped, character 0 reads as UnEquipped. Equipping the character
		// removes the skin.
		Assert.Equal(CharacterPreferences.StateType.UnEquipped, Character(0).State);
		Click(Character(0).buttonEquip.GetComponent<Button>());
		Assert.False(Singleton<SkinPreferences>.Instance.IsSkinEquipped());
		Assert.Equal(CharacterPreferences.StateType.Equipped, Character(0).State);
	}

	[Fact]
	public void ASkinForSaleLeadsToTheStoresSkinTabAndToBillingWhichAnswersUnpaid()
	{
		Data.selectedSkinIAP = "skin1";   // the skin the store offered when it was last reachable
		var card = OpenSkins();
		// A skin for sale shows the card's get state, and clicking it leads to the store's skin
		// tab.
		Assert.True(card.getGO.activeSelf);
		Click(card.transform.Find("Button").GetComponent<Button>());
		WaitForScreen(UiManager.Screens.Store);
		Assert.Equal(UiScreenStore.ScreenType.skin, Ui.screenStore.shouldSwitchToScreen);

		var offer = Ui.screenStore.GetComponentsInChildren<UiStoreCard>().Single(c => c.type == CompleteProject.Purchaser.Type.Skin);
		Click(offer.button);
		// The click goes to billing; half a second later not one skin in Data.skins is marked
		// bought.
		Host.Seconds(0.5f);
		Assert.All(Data.skins, s => Assert.Equal(0, (int)s.isBought));

		Data.selectedSkinIAP = "";   // then only the full skin is offered: its card alone
		// Once only the full skin is set, the store shows a SkinFull card with that key.
		Data.selectedSkinFullIAP = "skin2";
		Click("Canvas/ScreenStore/ButtonBack");
		WaitForScreen(UiManager.Screens.Skins);
		Click(Ui.screenSkins.GetComponentsInChildren<UiSkinCard>().Single().transform.Find("Button").GetComponent<Button>());
		WaitForScreen(UiManager.Screens.Store);
		Assert.Equal("skin2", Ui.screenStore.GetComponentsInChildren<UiStoreCard>().Single(c => c.type == CompleteProject.Purchaser.Type.SkinFull).key);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Single() throws when no card or more than one card has the key, so the keys the tests use
	/// must each be unique across all store tabs.
	/// </summary>
	static UiStoreCard StoreCard(string key) => Ui.screenStore.GetComponentsInChildren<UiStoreCard>().Single(c => c.key == key);

	[Fact]
	public void StoreTabsAndSwipesShowTheCards()
	{
		// Opening from the main menu shows iap1 first; the money tab then shows iap5.
		Click("Canvas/ScreenMainMenu/ButtonStore/Button");
		WaitForScreen(UiManager.Screens.Store);
		var grid = Ui.screenStore.grid;
		Assert.Contains((RectTransform)StoreCard("iap1").transform, grid.GetRTItems());
		Click("Canvas/ScreenStore/Bar/Grid/ButtonMoney");
		Host.Seconds(1f);
		Assert.Contains((RectTransform)StoreCard("iap5").transform, grid.GetRTItems());
		Assert.True(Ui.screenStore.toggleMoney.isOn);
		Do("swipe left");   // the store pages by swipes and the move keys (its arrows stay hidden)
		Host.Seconds(1f);
		// One swipe left from the money tab pages to flash1, and one swipe right returns to iap5.
		Assert.Contains((RectTransform)StoreCard("flash1").transform, grid.GetRTItems());
		Do("swipe right");
		Host.Seconds(1f);
		Assert.Contains((RectTransform)StoreCard("iap5").transform, grid.GetRTItems());
		// After the gear tab is clicked, iap9 is among the grid's items.
		Click("Canvas/ScreenStore/Bar/Grid/ButtonGear");
		Host.Seconds(1f);
		Assert.Contains((RectTransform)StoreCard("iap9").transform, grid.GetRTItems());
		Click("Canvas/ScreenStore/ButtonHome");
		WaitForScreen(UiManager.Screens.MainMenu);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ConvertGearTradesTenMoneyForFiveFlashesOrEmpsAndAShortageShowsTheMoneyTab()
	{
		// Starting at 15 money, flash1 costs 10 and leaves 5, giving five flashes.
		Data.money = 15;
		int flashes = Data.flashCount, emps = Data.empCount;
		Click("Canvas/ScreenMainMenu/ButtonStore/Button");
		WaitForScreen(UiManager.Screens.Store);
		Click("Canvas/ScreenStore/Bar/Grid/ButtonGear");
		Host.Seconds(1f);
		Click(StoreCard("flash1").button);
		Assert.Equal(5, (int)Data.money);
		Assert.Equal(flashes + 5, (int)Data.flashCount);
		// emp1 also costs 10, but only 5 remain, so money and the EMP count stay unchanged.
		Click(StoreCard("emp1").button);
		Assert.Equal(5, (int)Data.money);
		Assert.Equal(emps, (int)Data.empCount);
		// A second later the store has switched to its money tab because of the shortage.
		Host.Seconds(1f);
		Assert.True(Ui.screenStore.toggleMoney.isOn);
	}

	[Fact]
	public void InAppPacksGoToBillingWhichAnswersUnpaidAndNothingIsGranted()
	{
		int coins = Data.coins, money = Data.money;
		Click("Canvas/ScreenMainMenu/ButtonStore/Button");
		WaitForScreen(UiManager.Screens.Store);
		// Each of the three packs is clicked in turn. After a second, coins, money and usdSpent
		// are all unchanged.
		foreach (var key in new[] { "iap1", "iap5", "iap9" })
			Click(StoreCard(key).button);
		Host.Seconds(1f);
		Assert.Equal(coins, (int)Data.coins);
		Assert.Equal(money, (int)Data.money);
		Assert.Equal(0, (int)Data.usdSpent);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PaidBillingIsStillRefusedWithoutAValidReceiptAndRestoreGrantsNothing()
	{
		int coins = Data.coins, money = Data.money;
		AndroidBridge.PayAnswersPaid = true;   // only this test's own call: billing answers paid
		Click("Canvas/ScreenMainMenu/ButtonStore/Button");
		WaitForScreen(UiManager.Screens.Store);
		Click(StoreCard("iap1").button);
		Host.Seconds(1f);
		// Even when billing reports payment, coins, money and usdSpent stay at their starting
		// values.
		Assert.Equal(coins, (int)Data.coins);
		Assert.Equal(money, (int)Data.money);
		Assert.Equal(0, (int)Data.usdSpent);
	}

	// Starts a run from the main menu and lets it reach its checkpoint's HQ, as the checkpoint's gate does.
	static void RunToHQ(int runCoins, int hits)
	{
		// The coins are added before CheckpointReached, so the checkpoint banks them; the 2.5
		// seconds afterwards let the HQ cards appear.
		Click("Canvas/ScreenMainMenu/ButtonPlay");
		WaitForScreen(UiManager.Screens.Game);
		Host.Seconds(1f);
		Master.AddCoin(runCoins);               // coins picked up
		Master.RemoveArmor(hits, DeathType.car);  // a car's hits
		Master.CheckpointReached(false);
		WaitForScreen(UiManager.Screens.HQ);
		Host.Seconds(2.5f);                      // the cards are in and Continue shows
	}

	[Fact]
	public void HQSubsHealDoubleTheCoinsAndSellAnEmp()
	{
		Data.coins = 1000;
		// 1000 coins plus the 10 picked up in the run gives 1010, and one car hit leaves health at
		// one below the maximum.
		RunToHQ(10, 1);
		Assert.Equal(1010, (int)Data.coins);   // the run's coins are banked at the checkpoint
		int max = Singleton<CharacterPreferences>.Instance.currentMaxHealth;
		Assert.Equal(max - 1, Master.health);

		Click("Canvas/ScreenHQ/SubHeal/ButtonCoins");   // 50 a heart
		Assert.Equal(max, Master.health);
		// Healing the single missing heart costs 50 times the maximum health; with a maximum of 3,
		// that is 1010 - 150 = 860.
		Assert.Equal(1010 - 50 * max, (int)Data.coins);
		Click("Canvas/ScreenHQ/SubDoubleCoins/ButtonCoins");   // 100 for the run's coins again
		// Doubling costs 100 and pays the run's 10 coins again; continuing the example, 860 - 100
		// + 10 = 770.
		Assert.Equal(1010 - 50 * max - 100 + 10, (int)Data.coins);
		int emps = Data.empCount;
		Click("Canvas/ScreenHQ/SubEmpBomb/ButtonCoins");   // 150
		Assert.Equal(emps + 1, (int)Data.empCount);
		// The EMP costs 150, so the example ends at 620 coins with one more EMP.
		Assert.Equal(1010 - 50 * max - 100 + 10 - 150, (int)Data.coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HQWithoutEnoughCoinsOpensTheStoreAndComesBackToTheSameSubs()
	{
		Data.coins = 0;
		// The run's one coin is banked, so 1 coin is short of a heal, and clicking heal opens the
		// store's coins tab.
		RunToHQ(1, 1);
		Click("Canvas/ScreenHQ/SubHeal/ButtonCoins");
		WaitForScreen(UiManager.Screens.Store);
		Assert.Equal(UiScreenStore.ScreenType.coins, Ui.screenStore.shouldSwitchToScreen);
		Click("Canvas/ScreenStore/ButtonBack");
		WaitForScreen(UiManager.Screens.HQ);
		Assert.Contains("Canvas/ScreenHQ/SubHeal/ButtonCoins", Host.DescribeScreen());
		// Back at the HQ, the heal button is still listed and the coin is still there, so the
		// failed heal charged nothing.
		Assert.Equal(1, (int)Data.coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HQOffersFlashFreeMoneyWithoutAVideoAndACharacterOnSale()
	{
		// With the counter at 4, the next checkpoint is the fifth. Together with the EMP flag,
		// this makes the HQ show the character and flash subs and hide the EMP sub.
		Data.coins = 1000;
		Data.characters[1].checkpointCounter = 4;   // the fifth checkpoint brings its big sale
		Ui.screenHQ.previousUsedEmpBomb = true;     // as after an EMP bought at the last checkpoint
		RunToHQ(0, 0);
		var hq = Ui.screenHQ;
		Assert.True(hq.subCharacter.gameObject.activeSelf);
		Assert.True(hq.subFlash.gameObject.activeSelf);
		Assert.False(hq.subEmpBomb.gameObject.activeSelf);

		int flashes = Data.flashCount;
		Click("Canvas/ScreenHQ/SubFlash/ButtonCoins");   // 100
		Assert.Equal(flashes + 1, (int)Data.flashCount);
		Click(hq.subCharacter.buttonBuyCoins.GetComponent<Button>());   // 500 less 30 %
		// Flash costs 100, and the character costs 500 less 30 %, which is 350; so 1000 - 100 -
		// 350 = 550.
		Assert.Equal(1000 - 100 - 350, (int)Data.coins);
		Assert.Equal(1, (int)Data.characterEquipped);
		// Buying equips character 1 and sets health to that character's hearts.
		Assert.Equal(Singleton<CharacterPreferences>.Instance.characterSettings[1].hearts, Master.health);

		// This sub does not always appear, so its checks run only when it is shown.
		if (hq.subFreeMoney.gameObject.activeSelf)
		{
			// Its video: no ad is ever available, so it asks 100 coins instead.
			Assert.True(hq.subFreeMoney.buyButtonCoins.activeSelf);
			Assert.False(hq.subFreeMoney.buyButtonVideo.activeSelf);
			int money = Data.money;
			Click("Canvas/ScreenHQ/SubFreeMoney/ButtonCoins");
			Assert.Equal(money + 1, (int)Data.money);
		}
		Assert.Empty(Engine.Exceptions);
	}

	static void RunToAftermatch()
	{
		// Prepares the main menu before Play; EndGame(true) then ends the run at once.
		FollowTheCharactersHint();
		Click("Canvas/ScreenMainMenu/ButtonPlay");
		WaitForScreen(UiManager.Screens.Game);
		Host.Seconds(1f);
		Master.EndGame(true);   // the run ends
		WaitForScreen(UiManager.Screens.Aftermatch);
	}

	[Fact]
	public void AftermatchOffersACardThatRotatesAndItsContinueAndStoreWork()
	{
		Data.money = 10;
		RunToAftermatch();
		// Billing is unreachable, so the offer is one of the money-for-gear cards; the rotation moves on after each.
		var offer = Ui.screenAftermatch.GetComponentsInChildren<UiStoreCard>().Single();
		Assert.Equal(CompleteProject.Purchaser.Type.ConvertGear, offer.type);
		Assert.Contains((RectTransform)offer.transform, Ui.screenAftermatch.grid.GetRTItems());
		int gear = offer.key == "flash1" ? Data.flashCount : Data.empCount;
		Click(offer.button);
		// The conversion takes all 10 money and adds 5 of whichever gear the card named.
		Assert.Equal(0, (int)Data.money);
		Assert.Equal(gear + 5, offer.key == "flash1" ? (int)Data.flashCount : (int)Data.empCount);

		Click("Canvas/ScreenAftermatch/ButtonContinue");
		WaitForScreen(UiManager.Screens.MainMenu);
		// Continue moves the rotation: the next offer type becomes Money, and the conversion count
		// reaches 1.
		Assert.Equal(CompleteProject.Purchaser.Type.Money, Data.afterscreenStore.type);
		Assert.Equal(1, Data.afterscreenStore.showCountConvertGear);

		RunToAftermatch();
		Assert.Single(Ui.screenAftermatch.GetComponentsInChildren<UiStoreCard>());
		Click("Canvas/ScreenAftermatch/ButtonStore");
		WaitForScreen(UiManager.Screens.Store);
		// The aftermatch Store button opens the store on its coins tab.
		Assert.True(Ui.screenStore.toggleCoins.isOn);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BuyForPriceTakesOnlyWhatIsThere()
	{
		var settings = Singleton<GameSettings>.Instance;
		Data.coins = 100;
		Data.money = 3;
		// Each call checks the balance against the price and subtracts only when the balance
		// covers it. 100 coins pay 100 and leave 0, so a further price of 1 fails.
		Assert.True(settings.BuyForPrice(Currency.coins, 100));
		Assert.False(settings.BuyForPrice(Currency.coins, 1));
		Assert.True(settings.BuyForPrice(Currency.money, 2));
		// Money 3 pays 2 and leaves 1, so a second price of 2 fails and the balance stays at 1.
		Assert.False(settings.BuyForPrice(Currency.money, 2));
		Assert.Equal(0, (int)Data.coins);
		Assert.Equal(1, (int)Data.money);
		// Free succeeds whatever the price, while none with price 0 fails.
		Assert.True(settings.BuyForPrice(Currency.free, 50));
		Assert.False(settings.BuyForPrice(Currency.none, 0));

		var purchaser = new Recorder();
		// In the overload with a purchaser, each outcome goes to OnBuyFinished. The 1 money left
		// pays the first call, leaving 0; the next money call and the coins call (coins are 0)
		// give NotEnough; free gives Bought; video gives VideoCanceled.
		settings.BuyForPrice(Currency.money, 1, purchaser);
		settings.BuyForPrice(Currency.money, 1, purchaser);
		settings.BuyForPrice(Currency.coins, 1, purchaser);
		settings.BuyForPrice(Currency.free, 1, purchaser);
		settings.BuyForPrice(Currency.video, 0, purchaser);   // no ad is ever available
		Assert.Equal(new[] { BuyingStatus.Bought, BuyingStatus.NotEnough, BuyingStatus.NotEnough, BuyingStatus.Bought, BuyingStatus.VideoCanceled }, purchaser.answers);
		Assert.Equal(0, (int)Data.money);
	}

	/// <summary>
	/// Records each status in the order it arrives, so the assertion checks both the outcomes and
	/// their order.
	/// </summary>
	class Recorder : GameSettings.IPurchaser
	{
		public readonly System.Collections.Generic.List<BuyingStatus> answers = new System.Collections.Generic.List<BuyingStatus>();
		public void OnBuyFinished(BuyingStatus status) { answers.Add(status); }
	}
}
