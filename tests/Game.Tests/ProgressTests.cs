// Progress that survives a restart: save and load, quests, ranks and the promotion, the storage's loot, the power-ups
// screen, theme letters and the daily bonus.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
	// Each test on a fresh save past the tutorial, on the main menu, with its own server stand-in.
	public ProgressTests() : base(withServer: true) { StartPastTheTutorial(); }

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
		// Completes the first quest, so after the restart the second must be open.
		Singleton<QuestManager>.Instance.SkipQuest();
		Click("Canvas/ScreenMainMenu/ButtonOptions");
		WaitForScreen(UiManager.Screens.Options);
		// The toggle flips the setting; the flipped value must survive the restart.
		Click("Canvas/ScreenOptions/Music/Toggle");
		bool music = Data.options.music;
		Restart();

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

		Data.appVersion = 3;   // an older save whose skin list is lost: rebuilt from the current skins, each once
		Data.skins.Clear();
		Restart();
		Assert.Equal(Singleton<SkinPreferences>.Instance.settings.Count, Data.skins.Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void QuestsScreenShowsTheQuestAndClaimGrantsItsRewardAndChecksTheRank()
	{
		Data.stats.moves = 50;            // the first quest's 50 hops
		Data.defusedBombs = 3;            // the first rank's threshold: the claim's rank check promotes
		Restart();                   // the main menu checks the quests
		int coins = Data.coins;
		Click("Canvas/ScreenMainMenu/ButtonQuests/Button");
		WaitForScreen(UiManager.Screens.Quests);
		string screen = Host.DescribeScreen();
		// DescribeScreen quotes each text, so the quotes match whole texts only.
		Assert.Contains("\"100%\"", screen);
		Assert.Contains("\"+100\"", screen);
		Assert.Contains("\"Make moves in total\"", screen);   // the quest's card shows on the first visit

		Click("Canvas/ScreenQuests/ProgressCard/RewardCard/ButtonClaim");
		Assert.Equal(coins + 100, (int)Data.coins);
		var quests = Singleton<QuestManager>.Instance.GetAllQuests();
		Assert.False(quests[0].IsActive);
		Assert.True(quests[1].IsActive);
		// The claim's rank check used the 3 defused bombs: rank 1.
		Assert.Equal(1, Singleton<RankPreferences>.Instance.currentRank);
		WaitForScreen(UiManager.Screens.Promotion);
		Assert.True(Ui.screenPromotion.questScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkipCompletesTheQuestWithoutRewardForItsPrice()
	{
		var quests = Singleton<QuestManager>.Instance.GetAllQuests();
		var quest = quests[0];
		Data.coins = 1000;
		Click("Canvas/ScreenMainMenu/ButtonQuests/Button");
		WaitForScreen(UiManager.Screens.Quests);
		Assert.Contains("button Canvas/ScreenQuests/QuestCards/Quest2/ButtonCoins\n", Host.DescribeScreen());
		Click("Canvas/ScreenQuests/QuestCards/Quest2/ButtonCoins");
		// The price in the game's currency format, as the coin bar shows it with a minus.
		string change = "\"-" + Functions.GetCurrencyFormat(quest.QuestAttributes.skipPrice) + "\"";
		Assert.Contains(change, Host.DescribeScreen());   // the menu bar's coin change, until it fades out
		// 3 s for the change to fade out.
		Host.Seconds(3f);
		string screen = Host.DescribeScreen();
		Assert.DoesNotContain(change, screen);
		Assert.DoesNotContain("\"" + quest.QuestAttributes.titleLocalized + "\"", screen);   // the skipped quest's card left
		Assert.Contains("\"" + quests[1].QuestAttributes.titleLocalized + "\"", screen);
		Assert.True(quest.IsCompleted);
		Assert.False(quest.IsActive);
		Assert.Equal(1000 - quest.QuestAttributes.skipPrice, (int)Data.coins);
		Assert.True(quests[1].IsActive);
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
		// Unix seconds; the range allows for the time the skips took: 119 to 120 minutes.
		Assert.InRange(unlock - Functions.ToUnixTime(DateTime.UtcNow), 119 * 60, 120 * 60);   // two hours on
		Assert.Equal(unlock + 120 * 60, quests[6].unlockTime);   // each next one two hours after the one before

		Host.Seconds(1f);
		Assert.False(quests[5].IsActive);
		quests[5].unlockTime = Functions.ToUnixTime(DateTime.UtcNow.AddSeconds(-1));   // as two hours later
		// One frame for the manager to see the time has passed.
		Host.Frames(1);
		Assert.True(quests[5].IsActive);
		Assert.Equal(0, quests[5].unlockTime);
	}

	[Fact]
	public void AfterTheLastQuestTheCycleStartsAgainAtTheSixthWithItsCountFromZero()
	{
		var manager = Singleton<QuestManager>.Instance;
		var quests = manager.GetAllQuests();
		foreach (var q in quests)
		{
			// ^1 is the last quest.
			q.IsCompleted = q != quests[^1];   // all done but the last, which is open
			q.IsActive = q == quests[^1];
			q.unlockTime = 0;
		}
		Data.stats.metSnipers = 3;   // the sixth quest's snipers, met in the first cycle
		manager.SkipQuest();
		Assert.True(quests[5].IsActive);
		// The cycle's restart clears its counter, so the 3 snipers met before no longer count.
		Assert.Equal(0, (int)Data.stats.metSnipers);
		manager.CheckAll();
		Assert.False(quests[5].IsCompleted);
	}

	[Fact]
	public void RankRisesAtItsThreshold()
	{
		var ranks = Singleton<RankPreferences>.Instance;
		// One below the threshold, then at it.
		Data.defusedBombs = ranks.settings[0].defusedBombs - 1;
		ranks.Check();
		Assert.Equal(0, ranks.currentRank);
		Data.defusedBombs = ranks.settings[0].defusedBombs;
		ranks.Check();
		Assert.Equal(1, ranks.currentRank);
		// The promotion spends the defused bombs: the count starts again at 0.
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
		Restart();
		Click("Canvas/ScreenMainMenu/ButtonQuests/Button");
		WaitForScreen(UiManager.Screens.Quests);
		Click("Canvas/ScreenQuests/ProgressCard/RewardCard/ButtonClaim");
		WaitForScreen(UiManager.Screens.Promotion);
		Host.Seconds(8f);
	}

	[Fact]
	public void PromotionGivesARanksRewardsAndStoresTheUnboughtOnceEvenAfterTheStore()
	{
		// No money, so the last card's money button leads to the store.
		Data.money = 0;
		Promote();
		// Rank 1: a free sniper slowdown level, then 100 coins for 200 coins, then a money-coins level for 2 money.
		Assert.Contains("\"Snipers are 10% slower.\"", Host.DescribeScreen());
		Click("Canvas/ScreenPromotion/CardMix/PowerUp1/ButtonFree");
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(PowerUp.SniperSlowdown).index);
		Assert.Contains("\"Snipers are 20% slower.\"", Host.DescribeScreen());
		Host.Seconds(1f);
		int coins = Data.coins;
		Click("Canvas/ScreenPromotion/CardMix/PowerUp2/ButtonCoins");
		// Pays 200 and gets 100: 100 fewer in all.
		Assert.Equal(coins - 200 + 100, (int)Data.coins);
		Host.Seconds(1f);

		// Not enough money for the last card: to the store's money tab, and back to the same cards.
		Click("Canvas/ScreenPromotion/CardMix/PowerUp3/ButtonMoney");
		WaitForScreen(UiManager.Screens.Store);
		Assert.Equal(UiScreenStore.ScreenType.money, Ui.screenStore.shouldSwitchToScreen);
		Click("Canvas/ScreenStore/ButtonBack");
		WaitForScreen(UiManager.Screens.Promotion);
		Assert.True(PromotionCards[0].isBought && PromotionCards[1].isBought && !PromotionCards[2].isBought);
		Assert.All(PromotionCards, c => Assert.True(c.gameObject.activeInHierarchy));
		// Unbought cards are stored only on leaving the promotion, not on going to the store.
		Assert.Empty(Data.rankRewards);

		Click("Canvas/ScreenPromotion/Continue/ButtonContinue");
		WaitForScreen(UiManager.Screens.Quests);
		Assert.Equal(new[] { PowerUp.MoreMoneyCoins }, Data.rankRewards.Select(r => r.powerUpType));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StorageGivesOneFreeBoxThenSellsRewardsForMoneyAndThePowerUpsScreenShowsTheLevelsAndPages()
	{
		foreach (var type in new[] { PowerUp.Magnet, PowerUp.CarsSlowdown })
			Data.rankRewards.Add(new SL_RankReward { powerUpType = type, rewardType = RankPreferences.RewardType.PowerUp, rewardAmount = 1 });
		Data.money = 5;
		Click("Canvas/ScreenMainMenu/ButtonBarracks/Button");
		WaitForScreen(UiManager.Screens.Storage);
		var cards = Ui.screenStorage.subPowerUps;
		Assert.Equal(Currency.free, cards[0].currency);
		Click("Canvas/ScreenStorage/PowerUp1/ButtonFree");
		Host.Seconds(1f);
		// Which reward the free box gave is read from its card; the other is the one sold next.
		PowerUp first = cards[0].powerUpType, second = first == PowerUp.Magnet ? PowerUp.CarsSlowdown : PowerUp.Magnet;
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(first).index);
		Assert.False(Singleton<LootManager>.Instance.IsFreeLoot());   // the next free box comes a day later by the server
		// 86,400 s is one day; ±10 s allows for the time the test takes.
		Assert.InRange(Data.nextFreeLootTime - Functions.ToUnixTime(DateTime.UtcNow), 86390, 86410);

		Assert.Equal(Currency.money, cards[1].currency);
		// 5 money is all Data holds, so the purchase leaves 0.
		Assert.Equal(5, cards[1].price);
		Click("Canvas/ScreenStorage/PowerUp2/ButtonMoney");
		Assert.Equal(0, (int)Data.money);
		Assert.Equal(1, Singleton<PowerUpManager>.Instance.GetPowerUpData(second).index);
		Host.Seconds(4f);

		Click("Canvas/ScreenStorage/ButtonPowerUps");
		WaitForScreen(UiManager.Screens.PowerUps);
		string screen = Host.DescribeScreen();
		Assert.Contains("\"The magnet lasts 10.\"", screen);      // level 1
		Assert.Contains("\"Cars are 20% slower.\"", screen);
		Assert.Contains("\"Snipers are 10% slower.\"", screen);   // level 0
		// Four cards a page: the first page's grid holds the first four only, the last page the last three.
		Assert.Equal(4, Ui.screenPowerUps.grid.GetRTItems().Count);
		// No left arrow on the first page.
		Assert.Null(Host.FindPath("Canvas/ScreenPowerUps/ArrowLeft"));
		Click("Canvas/ScreenPowerUps/ArrowRight");
		Click("Canvas/ScreenPowerUps/ArrowRight");
		Assert.Equal(3, Ui.screenPowerUps.grid.GetRTItems().Count);
		Host.Seconds(1f);
		Assert.Null(Host.FindPath("Canvas/ScreenPowerUps/ArrowRight"));   // the last page
		Click("Canvas/ScreenPowerUps/ArrowLeft");
		Host.Seconds(1f);
		Assert.NotNull(Host.FindPath("Canvas/ScreenPowerUps/ArrowRight"));
		Click("Canvas/ScreenPowerUps/ButtonHome");
		WaitForScreen(UiManager.Screens.Storage);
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
		// 30 s ahead: not due yet.
		Data.nextFreeLootTime = Functions.ToUnixTime(DateTime.UtcNow.AddSeconds(30));
		Host.Frames(1);
		Assert.False(loot.IsFreeLoot());
		Data.nextFreeLootTime = Functions.ToUnixTime(DateTime.UtcNow.AddSeconds(-30));   // as a day after the last one
		Host.Frames(1);
		Assert.True(loot.IsFreeLoot());
		Data.rankRewards.Clear();
		Assert.False(loot.IsFreeLoot());   // nothing in the box
		// GetFree stored a time from the server.
		Assert.True(next > 0);
	}

	[Fact]
	public void LettersFillTheThemeAndACompletedThemeUnlocksTheNext()
	{
		var letters = Singleton<ThemeLetters>.Instance;
		// Spaces hold no letter: count is the letters to collect.
		int count = letters.words[0].Replace(" ", "").Length;
		for (int i = 0; i < 3; i++)
			letters.Collect(letters.GetCharacter());   // as a letter picked up in a run
		// For example 3 of 12 letters is 0.25, compared to 3 decimals.
		Assert.Equal(3f / count, letters.GetCompletedPercent(), 3);
		Restart();
		// The screen rounds up: 3 of 7 letters is 42.9, shown as "43%".
		Assert.Contains("\"" + Mathf.CeilToInt(300f / count) + "%\"", Host.DescribeScreen());
		letters = Singleton<ThemeLetters>.Instance;
		for (int i = 3; i < count; i++)
			letters.Collect(letters.GetCharacter());
		Assert.True(Data.themeLetters[0].completed);
		Assert.Equal(1, letters.completedThemes);
		Assert.Equal(letters.words[1][0], letters.themeLettersList[1][0]);
		// The new theme starts at 0%.
		Assert.Equal(0f, letters.GetCompletedPercent());

		Click("Canvas/ScreenMainMenu/ButtonThemeLetters");
		WaitForScreen(UiManager.Screens.ThemeLetters);
		var shown = Ui.screenThemeLetters.containers.SelectMany(c => c.GetComponentsInChildren<Text>()).Count();
		Assert.Equal(0, shown);   // a dot for each letter of the new theme: none collected yet
		Assert.Contains("ArrowLeft", Host.DescribeScreen());   // the completed theme before it
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithEveryThemeUnlockedTheLettersStillFillTheFirstTheme()
	{
		var letters = Singleton<ThemeLetters>.Instance;
		Singleton<GameSettings>.Instance.unlockedAllTheme = true;   // the developer setting: three level styles from the start
		letters.LoadAll();   // as the start loads them
		// Three level styles unlocked count as two completed themes.
		Assert.Equal(2, letters.completedThemes);
		int count = letters.words[0].Replace(" ", "").Length;
		for (int i = 0; i < count; i++)
			letters.Collect(letters.GetCharacter());
		// The letters still go to theme 0, not to the theme after the unlocked ones.
		Assert.True(Data.themeLetters[0].completed);
	}

	[Fact]
	public void DailyBonusClaimsTheDaysRewardAndMovesTheCycleOnByServerTime()
	{
		int coins = Data.coins;
		// The key V brings up the daily bonus here.
		Do("key V");
		WaitForScreen(UiManager.Screens.DailyBonus);
		// The day's reward is claimed on its own within 4 s.
		Host.Seconds(4f);
		Assert.Equal(coins + 50, (int)Data.coins);   // day 1
		Click("Canvas/ScreenDailyBonus/ButtonAds");   // no ad: nothing doubled
		Host.Seconds(1f);
		Assert.Equal(coins + 50, (int)Data.coins);
		Click("Canvas/ScreenDailyBonus/ButtonNotNow");
		WaitForScreen(UiManager.Screens.MainMenu);   // back where it came from
		Assert.Equal(1, (int)Data.nextDailyBonusDay);
		// 16 hours is 57,600 s; ±10 s for the time the test takes.
		Assert.InRange(Data.nextDailyBonusTime - Functions.ToUnixTime(DateTime.UtcNow), 57590, 57610);   // 16 hours on
		Assert.False(Singleton<DailyBonusManager>.Instance.CanShow);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DailyBonusDaysCycleAndStartAgainWhenADayIsMissed()
	{
		var bonus = Singleton<DailyBonusManager>.Instance;
		Assert.True(bonus.CanShow);   // never claimed
		// Day index 6 is the seventh day, so the next wraps to 0.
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
		// Due again: 19 hours late keeps day 2, while 21 hours late starts over.
		Assert.True(bonus.CanShow);
		Assert.Equal(2, bonus.CurrentDay);
		Data.nextDailyBonusTime = Functions.ToUnixTime(DateTime.UtcNow.AddHours(-21));   // a day missed: day 1 again
		Host.Frames(1);
		Assert.True(bonus.CanShow);
		Assert.Equal(0, bonus.CurrentDay);
	}
}
