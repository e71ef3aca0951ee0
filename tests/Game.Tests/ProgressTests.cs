// Progress that survives a restart: save and load, quests, ranks and the promotion, the storage's loot, the power-ups
// screen, theme letters and the daily bonus.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A game on a fresh save folder, past the tutorial (as after its promotion) and on the main menu.
sealed class MenuGame : IDisposable
{
	public readonly string save = Path.Combine(Path.GetTempPath(), "bomb-hunters-test-" + Guid.NewGuid().ToString("N"));
	readonly GameServer server = new GameServer();

	public MenuGame()
	{
		Host.ServerPort = server.port;
		Host.Start(save);
		Host.Seconds(3f);
		Singleton<TutorialManager>.Instance.state = TutorialManager.State.Done;
		Restart();
	}

	// Quits (the game saves) and starts again on the same save, until the main menu is up.
	public void Restart()
	{
		Engine.Quit();
		Host.Start(save);
		Screen(UiManager.Screens.MainMenu);
	}

	public void Dispose()
	{
		server.Dispose();
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	public static SaveData Data => Singleton<GameSettings>.Instance.data;
	public static UiManager Ui => Singleton<UiManager>.Instance;

	// Runs frames until screen is up and takes input (at most 10 s).
	public static void Screen(UiManager.Screens screen)
	{
		for (int i = 0; i < 300 && !(Ui != null && Ui.currentScreen == screen && Ui.allowInputs); i++)
			Host.Frames(1);
		Assert.Equal(screen, Ui.currentScreen);
	}

	// Clicks the object at path (as the host's `click`) and lets the game react.
	public static void Click(string path)
	{
		var output = new StringWriter();
		Host.Command("click " + path, output);
		Assert.Equal("", output.ToString());
	}

	// Clicks a button that has no path of its own (one of several clones).
	public static void Click(Component button)
	{
		Assert.True(PointerFeed.Click(button.gameObject), "not clickable: " + Host.PathOf(button.transform));
		Host.Frames(Host.FramesAfterCommand);
	}

	public static void Command(string line) { Host.Command(line, TextWriter.Null); }
}

public class ProgressTests : IDisposable
{
	readonly MenuGame game = new MenuGame();
	static SaveData Data => MenuGame.Data;
	static UiManager Ui => MenuGame.Ui;

	public void Dispose() { game.Dispose(); }

	[Fact]
	public void FirstStartBuildsTheDataAndASecondStartRestoresIt()
	{
		// The first start built one entry per skin, at the current version (no skin added twice).
		Assert.Equal(Singleton<SkinPreferences>.Instance.settings.Count, Data.skins.Count);
		Assert.Equal(Data.skins.Count, Data.skins.Select(s => s.type).Distinct().Count());
		Assert.Equal(GameSettings.APP_VERSION, (int)Data.appVersion);
		Assert.Equal(1, (int)Data.characters[0].bought);
		Assert.Equal(11, Data.powerups.Length);

		Data.coins = 321;
		Data.money = 12;
		Data.rank = 2;
		Data.characters[3].bought = 1;
		Data.characterEquipped = 3;
		Data.skins[1].isBought = 1;
		Data.skins[1].isEquipped = 1;
		Singleton<PowerUpManager>.Instance.LevelUp(PowerUp.Magnet);
		Singleton<QuestManager>.Instance.SkipQuest();
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonOptions");
		MenuGame.Screen(UiManager.Screens.Options);
		MenuGame.Click("Canvas/ScreenOptions/Music/Toggle");
		bool music = Data.options.music;
		game.Restart();

		Assert.Equal(321, (int)Data.coins);
		Assert.Equal(12, (int)Data.money);
		Assert.Equal(2, (int)Data.rank);
		Assert.Equal(1, (int)Data.characters[3].bought);
		Assert.Equal(3, (int)Data.characterEquipped);
		Assert.Equal(1, (int)Data.skins[1].isEquipped);
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(PowerUp.Magnet).index);
		var quests = Singleton<QuestManager>.Instance.GetAllQuests();
		Assert.True(quests[0].IsCompleted);
		Assert.True(quests[1].IsActive);
		Assert.Equal(music, Data.options.music);
		Assert.Equal(TutorialManager.State.Done, Singleton<TutorialManager>.Instance.state);
		Assert.Equal(Data.skins.Count, Singleton<SkinPreferences>.Instance.settings.Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HopsInARunAddToTheMovesQuest()
	{
		var quest = Singleton<QuestManager>.Instance.GetAllQuests()[0];
		Assert.Equal(Quest.Type.Moves, quest.GetType());
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonPlay");
		MenuGame.Screen(UiManager.Screens.Game);
		Host.Seconds(7f);   // the level's first notification holds the run for 6 s
		foreach (var move in new[] { "up", "up", "left", "up" })
		{
			MenuGame.Command("button " + move);
			Host.Seconds(0.3f);
		}
		Assert.InRange((int)Data.stats.moves, 1, 4);
		Assert.Equal(Data.stats.moves * 100 / 50, Singleton<QuestManager>.Instance.GetCurrentProgress());
	}

	[Fact]
	public void QuestsScreenShowsTheQuestAndClaimGrantsItsRewardAndChecksTheRank()
	{
		Data.stats.moves = 50;            // the first quest's 50 hops
		Data.defusedBombs = 3;            // the first rank's threshold: the claim's rank check promotes
		game.Restart();                   // the main menu checks the quests
		int coins = Data.coins;
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonQuests/Button");
		MenuGame.Screen(UiManager.Screens.Quests);
		string screen = Host.DescribeScreen();
		Assert.Contains("\"100%\"", screen);
		Assert.Contains("\"+100\"", screen);

		MenuGame.Click("Canvas/ScreenQuests/ProgressCard/RewardCard/ButtonClaim");
		Assert.Equal(coins + 100, (int)Data.coins);
		var quests = Singleton<QuestManager>.Instance.GetAllQuests();
		Assert.False(quests[0].IsActive);
		Assert.True(quests[1].IsActive);
		Assert.Equal(1, Singleton<RankPreferences>.Instance.currentRank);
		MenuGame.Screen(UiManager.Screens.Promotion);
		Assert.True(Ui.screenPromotion.questScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkipCompletesTheQuestWithoutRewardForItsPrice()
	{
		var quest = Singleton<QuestManager>.Instance.GetAllQuests()[0];
		Data.coins = 1000;
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonQuests/Button");
		MenuGame.Screen(UiManager.Screens.Quests);
		MenuGame.Click("Canvas/ScreenQuests/QuestCards/Quest2/ButtonCoins");
		Assert.True(quest.IsCompleted);
		Assert.False(quest.IsActive);
		Assert.Equal(1000 - quest.QuestAttributes.skipPrice, (int)Data.coins);
		Assert.True(Singleton<QuestManager>.Instance.GetAllQuests()[1].IsActive);
	}

	[Fact]
	public void ALockedQuestUnlocksAfterItsWait()
	{
		var manager = Singleton<QuestManager>.Instance;
		var quests = manager.GetAllQuests();
		for (int i = 0; i < 5; i++)
			manager.SkipQuest();   // the five open quests
		Assert.DoesNotContain(quests, q => q.IsActive);
		long unlock = quests[5].unlockTime;
		Assert.InRange(unlock - Functions.ToUnixTime(DateTime.UtcNow), 119 * 60, 120 * 60);   // two hours on
		Assert.Equal(unlock + 120 * 60, quests[6].unlockTime);   // each next one two hours after the one before

		Host.Seconds(1f);
		Assert.False(quests[5].IsActive);
		quests[5].unlockTime = Functions.ToUnixTime(DateTime.UtcNow.AddSeconds(-1));   // as two hours later
		Host.Frames(1);
		Assert.True(quests[5].IsActive);
		Assert.Equal(0, quests[5].unlockTime);
	}

	[Fact]
	public void RankRisesAtItsThreshold()
	{
		var ranks = Singleton<RankPreferences>.Instance;
		Data.defusedBombs = ranks.settings[0].defusedBombs - 1;
		ranks.Check();
		Assert.Equal(0, ranks.currentRank);
		Data.defusedBombs = ranks.settings[0].defusedBombs;
		ranks.Check();
		Assert.Equal(1, ranks.currentRank);
		Assert.Equal(0, (int)Data.defusedBombs);
		Data.rank = ranks.rankCount;   // the last rank: no further one
		Data.defusedBombs = 1000;
		ranks.Check();
		Assert.Equal(ranks.rankCount, ranks.currentRank);
	}

	static UiSubPowerUp[] PromotionCards => Ui.screenPromotion.subPowerUps;

	// Reaches the promotion of rank 1 through a claimed quest, and waits until its cards take a click.
	void Promote()
	{
		Data.stats.moves = 50;
		Data.defusedBombs = 3;
		game.Restart();
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonQuests/Button");
		MenuGame.Screen(UiManager.Screens.Quests);
		MenuGame.Click("Canvas/ScreenQuests/ProgressCard/RewardCard/ButtonClaim");
		MenuGame.Screen(UiManager.Screens.Promotion);
		Host.Seconds(8f);
	}

	[Fact]
	public void PromotionGivesARanksRewardsAndStoresTheUnboughtOnceEvenAfterTheStore()
	{
		Data.money = 0;
		Promote();
		// Rank 1: a free sniper slowdown level, then 100 coins for 200 coins, then a money-coins level for 2 money.
		Assert.Contains("\"Snipers are 10% slower.\"", Host.DescribeScreen());
		MenuGame.Click("Canvas/ScreenPromotion/PowerUp1/ButtonFree");
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(PowerUp.SniperSlowdown).index);
		Assert.Contains("\"Snipers are 20% slower.\"", Host.DescribeScreen());
		Host.Seconds(1f);
		int coins = Data.coins;
		MenuGame.Click("Canvas/ScreenPromotion/PowerUp2/ButtonCoins");
		Assert.Equal(coins - 200 + 100, (int)Data.coins);
		Host.Seconds(1f);

		// Not enough money for the last card: to the store's money tab, and back to the same cards.
		MenuGame.Click("Canvas/ScreenPromotion/PowerUp3/ButtonMoney");
		MenuGame.Screen(UiManager.Screens.Store);
		Assert.Equal(UiScreenStore.ScreenType.money, Ui.screenStore.shouldSwitchToScreen);
		MenuGame.Click("Canvas/ScreenStore/ButtonBack");
		MenuGame.Screen(UiManager.Screens.Promotion);
		Assert.True(PromotionCards[0].isBought && PromotionCards[1].isBought && !PromotionCards[2].isBought);
		Assert.All(PromotionCards, c => Assert.True(c.gameObject.activeInHierarchy));
		Assert.Empty(Data.rankRewards);

		MenuGame.Click("Canvas/ScreenPromotion/Continue/ButtonContinue");
		MenuGame.Screen(UiManager.Screens.Quests);
		Assert.Equal(new[] { PowerUp.MoreMoneyCoins }, Data.rankRewards.Select(r => r.powerUpType));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StorageGivesOneFreeBoxThenSellsRewardsForMoneyAndThePowerUpsScreenShowsTheLevels()
	{
		foreach (var type in new[] { PowerUp.Magnet, PowerUp.CarsSlowdown })
			Data.rankRewards.Add(new SL_RankReward { powerUpType = type, rewardType = RankPreferences.RewardType.PowerUp, rewardAmount = 1 });
		Data.money = 5;
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonBarracks/Button");
		MenuGame.Screen(UiManager.Screens.Storage);
		var cards = Ui.screenStorage.subPowerUps;
		Assert.Equal(Currency.free, cards[0].currency);
		MenuGame.Click("Canvas/ScreenStorage/PowerUp1/ButtonFree");
		Host.Seconds(1f);
		PowerUp first = cards[0].powerUpType, second = first == PowerUp.Magnet ? PowerUp.CarsSlowdown : PowerUp.Magnet;
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(first).index);
		Assert.False(Singleton<LootManager>.Instance.IsFreeLoot());   // the next free box comes a day later by the server
		Assert.InRange(Data.nextFreeLootTime - Functions.ToUnixTime(DateTime.UtcNow), 86390, 86410);

		Assert.Equal(Currency.money, cards[1].currency);
		Assert.Equal(5, cards[1].price);
		MenuGame.Click("Canvas/ScreenStorage/PowerUp2/ButtonMoney");
		Assert.Equal(0, (int)Data.money);
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(second).index);
		Host.Seconds(4f);

		MenuGame.Click("Canvas/ScreenStorage/ButtonPowerUps");
		MenuGame.Screen(UiManager.Screens.PowerUps);
		string screen = Host.DescribeScreen();
		Assert.Contains("\"The magnet lasts 10.\"", screen);      // level 1
		Assert.Contains("\"Cars are 20% slower.\"", screen);
		Assert.Contains("\"Snipers are 10% slower.\"", screen);   // level 0
		// Four cards a page: the first page's grid holds the first four only, the last page the last three.
		Assert.Equal(4, Ui.screenPowerUps.grid.GetRTItems().Count);
		MenuGame.Click("Canvas/ScreenPowerUps/ArrowRight");
		MenuGame.Click("Canvas/ScreenPowerUps/ArrowRight");
		Assert.Equal(3, Ui.screenPowerUps.grid.GetRTItems().Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFreeBoxComesBackOncePerDayOfServerTime()
	{
		var loot = Singleton<LootManager>.Instance;
		Data.rankRewards.Add(new SL_RankReward { powerUpType = PowerUp.Magnet, rewardType = RankPreferences.RewardType.PowerUp });
		Assert.True(loot.IsFreeLoot());   // never taken
		loot.GetFree();
		Assert.False(loot.IsFreeLoot());  // asking the server
		Host.Seconds(1f);
		Assert.False(loot.IsFreeLoot());
		long next = Data.nextFreeLootTime;
		Data.nextFreeLootTime = Functions.ToUnixTime(DateTime.UtcNow.AddSeconds(30));
		Host.Frames(1);
		Assert.False(loot.IsFreeLoot());
		Data.nextFreeLootTime = Functions.ToUnixTime(DateTime.UtcNow.AddSeconds(-30));   // as a day after the last one
		Host.Frames(1);
		Assert.True(loot.IsFreeLoot());
		Data.rankRewards.Clear();
		Assert.False(loot.IsFreeLoot());   // nothing in the box
		Assert.True(next > 0);
	}

	[Fact]
	public void LettersFillTheThemeAndACompletedThemeUnlocksTheNext()
	{
		var letters = Singleton<ThemeLetters>.Instance;
		int count = letters.words[0].Replace(" ", "").Length;
		for (int i = 0; i < 3; i++)
			letters.Collect(letters.GetCharacter());   // as a letter picked up in a run
		Assert.Equal(3f / count, letters.GetCompletedPercent(), 3);
		game.Restart();
		Assert.Contains("\"" + Mathf.CeilToInt(300f / count) + "%\"", Host.DescribeScreen());
		letters = Singleton<ThemeLetters>.Instance;
		for (int i = 3; i < count; i++)
			letters.Collect(letters.GetCharacter());
		Assert.True(Data.themeLetters[0].completed);
		Assert.Equal(1, letters.completedThemes);
		Assert.Equal(letters.words[1][0], letters.themeLettersList[1][0]);
		Assert.Equal(0f, letters.GetCompletedPercent());

		MenuGame.Click("Canvas/ScreenMainMenu/ButtonThemeLetters");
		MenuGame.Screen(UiManager.Screens.ThemeLetters);
		var shown = Ui.screenThemeLetters.containers.SelectMany(c => c.GetComponentsInChildren<Text>()).Count();
		Assert.Equal(0, shown);   // a dot for each letter of the new theme: none collected yet
		Assert.Contains("ArrowLeft", Host.DescribeScreen());   // the completed theme before it
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DailyBonusClaimsTheDaysRewardAndMovesTheCycleOnByServerTime()
	{
		int coins = Data.coins;
		MenuGame.Command("key V");
		MenuGame.Screen(UiManager.Screens.DailyBonus);
		Host.Seconds(4f);
		Assert.Equal(coins + 50, (int)Data.coins);   // day 1
		MenuGame.Click("Canvas/ScreenDailyBonus/ButtonAds");   // no ad: nothing doubled
		Host.Seconds(1f);
		Assert.Equal(coins + 50, (int)Data.coins);
		MenuGame.Click("Canvas/ScreenDailyBonus/ButtonNotNow");
		MenuGame.Screen(UiManager.Screens.MainMenu);   // back where it came from
		Assert.Equal(1, (int)Data.nextDailyBonusDay);
		Assert.InRange(Data.nextDailyBonusTime - Functions.ToUnixTime(DateTime.UtcNow), 57590, 57610);   // 16 hours on
		Assert.False(Singleton<DailyBonusManager>.Instance.CanShow);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DailyBonusIsOfferedInARunAfterTwoDefusedBombsAndReturnsToIt()
	{
		MenuGame.Click("Canvas/ScreenMainMenu/ButtonPlay");
		MenuGame.Screen(UiManager.Screens.Game);
		Host.Seconds(7f);
		var master = Singleton<GameMaster>.Instance;
		var bomb = UnityEngine.Object.FindObjectsOfType<Bomb>().First(b => b.active);
		master.AddDefusedBomb(2);   // two bombs defused in this run
		bomb.StartDefusing();       // the player steps onto the next
		MenuGame.Screen(UiManager.Screens.DailyBonus);
		Assert.Equal(0f, Time.timeScale);
		int coins = Data.coins;
		Host.Seconds(4f);
		Assert.Equal(coins + 50, (int)Data.coins);
		MenuGame.Click("Canvas/ScreenDailyBonus/ButtonNotNow");
		MenuGame.Screen(UiManager.Screens.Game);
		Host.Seconds(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(master.isGameEnded);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DailyBonusDaysCycleAndStartAgainWhenADayIsMissed()
	{
		var bonus = Singleton<DailyBonusManager>.Instance;
		Assert.True(bonus.CanShow);   // never claimed
		Data.nextDailyBonusDay = 6;
		bonus.SetNextDay();
		Assert.Equal(0, bonus.CurrentDay);   // seven days, then day 1 again
		bonus.SetNextDay();
		bonus.SetNextDay();
		Host.Seconds(1f);                    // the server's time has come
		Assert.False(bonus.CanShow);
		Assert.Equal(2, bonus.CurrentDay);

		Data.nextDailyBonusTime = Functions.ToUnixTime(DateTime.UtcNow.AddHours(-19));   // due for 19 hours: the streak holds
		Host.Frames(1);
		Assert.True(bonus.CanShow);
		Assert.Equal(2, bonus.CurrentDay);
		Data.nextDailyBonusTime = Functions.ToUnixTime(DateTime.UtcNow.AddHours(-21));   // a day missed: day 1 again
		Host.Frames(1);
		Assert.True(bonus.CanShow);
		Assert.Equal(0, bonus.CurrentDay);
	}

	[Fact]
	public void ACloudLoadBringsBackTheSavedQuests()
	{
		var manager = Singleton<QuestManager>.Instance;
		manager.SkipQuest();   // quest 2 is on when the cloud copy is made
		Ui.screenMainMenu.ExecuteProfile();   // the main menu hides its profile button; its handler still opens it
		MenuGame.Screen(UiManager.Screens.Profile);
		void Cloud(string choice)
		{
			MenuGame.Click("Canvas/ScreenProfile/Cloud/Button");
			var popUp = UnityEngine.Object.FindObjectOfType<UiPopUpICloud>();
			MenuGame.Click(choice == "save" ? popUp.saveButton : popUp.loadButton);
			MenuGame.Click(popUp.containerQuestion.transform.Find("ButtonYes").GetComponent<Button>());
			MenuGame.Click(popUp.okButton);
			Host.Seconds(1f);
		}
		Cloud("save");
		manager.SkipQuest();
		manager.SkipQuest();
		Assert.True(manager.GetAllQuests()[3].IsActive);

		Cloud("load");
		var quests = Singleton<QuestManager>.Instance.GetAllQuests();
		Assert.True(quests[0].IsCompleted);
		Assert.True(quests[1].IsActive);
		Assert.False(quests[2].IsCompleted);
		Assert.Empty(Engine.Exceptions);
	}
}
