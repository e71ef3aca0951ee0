// Scene "Loader": GameSettings and the managers and preferences the game reaches before Menu, kept across loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using CompleteProject;

/// <summary>
/// Builds the Loader scene's objects and fills their serialized fields with the game's fixed data,
/// using one helper method per component that needs a list or table.
/// </summary>
public static class LoaderScene
{
	public static void Build()
	{
		// Created before GameSettings so that their Awake runs first (GameSettings.Awake loads the save through them).
		var managers = SceneKit.Object("Managers");
		managers.AddComponent<DontDestroyOnLoad>();
		// Each manager below becomes its own child of Managers through this transform, named after
		// its type.
		Transform m = managers.transform;

		SceneKit.Add<BuildPreferences>("BuildPreferences", m).platformSettingsType = BuildPreferences.PlatformSettingsType.Autodetect;
		var analytics = SceneKit.Add<Analytics>("Analytics", m);
		// The Google Analytics component goes on the Analytics object itself, not on a child, and
		// is handed to Analytics through its field.
		analytics.googleAnalytics = analytics.gameObject.AddComponent<GoogleAnalyticsV4>();
		SceneKit.Add<OverscanManager>("OverscanManager", m);
		SceneKit.Add<Controller>("Controller", m).canvasRootObjects = new List<GameObject>();
		SceneKit.Add<DatabaseHandler>("DatabaseHandler", m);
		SceneKit.Add<TutorialManager>("TutorialManager", m);
		// From here on, each helper receives the newly added component and fills its tables before
		// the next manager is created.
		Quests(SceneKit.Add<QuestManager>("QuestManager", m));
		Audio(SceneKit.Add<AudioManager>("AudioManager", m));
		Skins(SceneKit.Add<SkinPreferences>("SkinPreferences", m));
		SceneKit.Add<ThemeLetters>("ThemeLetters", m).words = new List<string> { "BOMB HUNTERS", "DESERT", "FOREST", "MEADOW" };
		SceneKit.Add<LootManager>("LootManager", m);
		Characters(SceneKit.Add<CharacterPreferences>("CharacterPreferences", m));
		Ranks(SceneKit.Add<RankPreferences>("RankPreferences", m));
		PowerUps(SceneKit.Add<PowerUpManager>("PowerUpManager", m));
		Hq(SceneKit.Add<HQPreferences>("HQPreferences", m));
		Collectables(SceneKit.Add<CollectablePreferences>("CollectablePreferences", m));
		DailyBonus(SceneKit.Add<DailyBonusManager>("DailyBonusManager", m));
		SceneKit.Add<GameNotificationManager>("GameNotificationManager", m);
		SceneKit.Add<LeaderboardData>("LeaderboardData", m);
		SceneKit.Add<FacebookController>("FacebookController", m);
		SceneKit.Add<SocialManager>("SocialManager", m);
		SceneKit.Add<AdsController>("AdsController", m);
		SceneKit.Add<iCloudSave>("iCloudSave", m);

		// GameSettings gets its own root object, with the GameSettings tag and its own
		// DontDestroyOnLoad, apart from Managers.
		var settings = SceneKit.Object("GameSettings");
		settings.tag = "GameSettings";
		settings.AddComponent<DontDestroyOnLoad>();
		// The game's logs go to the host's output (GameSettings.Awake switches Debug logging to debugLogs).
		var gameSettings = settings.AddComponent<GameSettings>();
		gameSettings.debugLogs = true;
		// debug follows Host.DebugBuild, so it is on only in the host's debug builds.
		gameSettings.debug = Host.DebugBuild;
		// Enough for the tutorial's last step, which has the player buy the second character (500 coins).
		gameSettings.firstStartCoins = 500;
	}

	// One quest for each quest type; the sixth is where the list starts again once all are done.
	static void Quests(QuestManager q)
	{
		// Each tuple holds a quest's type, the count the player must reach, and its rewards in
		// coins, money and bombs.
		var list = new (Quest.Type type, int target, int coins, int money, int bombs)[]
		{
			(Quest.Type.Moves, 50, 100, 0, 0),
			(Quest.Type.DefuseOneGame, 3, 150, 0, 0),
			(Quest.Type.MovesOneGame, 40, 150, 0, 0),
			(Quest.Type.MinigameSuccess, 1, 0, 1, 0),
			(Quest.Type.Highscore, 1, 200, 0, 0),
			(Quest.Type.MetSnipers, 3, 200, 0, 0),
			(Quest.Type.MetGrenadiers, 3, 200, 0, 0),
			(Quest.Type.CarHit, 2, 100, 0, 1),
			(Quest.Type.WaterHit, 2, 100, 0, 1),
			(Quest.Type.SniperHit, 2, 150, 0, 1),
			(Quest.Type.ExplosionHit, 2, 150, 0, 1),
			(Quest.Type.BuyEMP, 1, 200, 0, 0),
			(Quest.Type.UseFlash, 1, 200, 0, 0),
			(Quest.Type.SaveOrBuyMoney, 5, 0, 2, 0),
		};
		q.questAtts = new List<QuestAttributes>();
		foreach (var e in list)
		{
			// The keys come from the type's name in upper case: Quest.Type.Moves gives
			// QUEST_MOVES, so the title key is QUEST_MOVES_TIT and the description key is
			// QUEST_MOVES_DES.
			string key = "QUEST_" + e.type.ToString().ToUpperInvariant();
			// skipPrice reads questAtts.Count before this Add, so the first quest costs 100 coins
			// to skip, the second 120, and the fourteenth 100 + 20 × 13 = 360.
			q.questAtts.Add(new QuestAttributes
			{
				type = e.type, title = key + "_TIT", description = key + "_DES", target = e.target,
				rewardCoins = e.coins, rewardMoney = e.money, rewardBombs = e.bombs,
				skipCurrency = Currency.coins, skipPrice = 100 + 20 * q.questAtts.Count, show = true,
			});
		}
		// questCount is taken from the filled list, so it is 14 and stays in step if tuples are
		// added or removed.
		q.questCount = q.questAtts.Count;
	}

	static void Audio(AudioManager a)
	{
		// Every audio source below becomes a child of the AudioManager's own object.
		Transform t = a.transform;
		a.masterMixer = new AudioMixer();
		a.soundMixer = new AudioMixer();
		a.soundAudioSource = SceneKit.Add<AudioSource>("Sound", t);
		a.voiceoverAudioSource = SceneKit.Add<AudioSource>("Voiceover", t);
		a.soundAudioSourceRiver = SceneKit.Add<AudioSource>("River", t);
		a.soundAudioSourceDefusing = SceneKit.Add<AudioSource>("Defusing", t);
		// Only the Defusing source is passed through GamePrefabs.Sound, with false as the second
		// argument.
		GamePrefabs.Sound(a.soundAudioSourceDefusing, false);
		a.soundAudioSourceAmbient01 = SceneKit.Add<AudioSource>("Ambient01", t);
		a.musicAudioSource = SceneKit.Add<AudioSource>("Music", t);
		a.uiAudioSource = SceneKit.Add<AudioSource>("Ui", t);
		// Each array gets one entry fewer than its enum has values: an enum with 12 values gives
		// 11 sounds.
		a.sounds = Sounds(Enum.GetValues(typeof(AudioManager.SoundType)).Length - 1);
		a.characterSounds = Sounds(Enum.GetValues(typeof(AudioManager.CharacterSoundType)).Length - 1);
	}

	/// <summary>
	/// Fills every slot with a new Sound, so no entry is left null; a count of zero gives an empty
	/// array.
	/// </summary>
	static AudioManager.Sound[] Sounds(int count)
	{
		var sounds = new AudioManager.Sound[count];
		for (int i = 0; i < count; i++)
			sounds[i] = new AudioManager.Sound();
		return sounds;
	}

	// Ids follow the ten characters' ids (0-9), as the leaderboard's character id takes either.
	static void Skins(SkinPreferences s)
	{
		s.settings = new List<SkinPreferences.Settings>();
		// There is one entry per SkinType value, in enum order: the value numbered 0 gets id 10
		// and the one numbered 3 gets id 13, and each key is SKIN_ plus the upper-case name.
		foreach (SkinPreferences.SkinType type in Enum.GetValues(typeof(SkinPreferences.SkinType)))
			s.settings.Add(new SkinPreferences.Settings { type = type, id = 10 + (int)type, localizationKey = "SKIN_" + type.ToString().ToUpperInvariant() });
	}

	static void Characters(CharacterPreferences c)
	{
		// Both tables are indexed by the character's rank, 0 to 9, and must hold at least ten
		// entries for the loop below.
		int[] hearts = { 2, 2, 3, 3, 3, 4, 4, 4, 5, 5 };
		int[] coins = { 0, 500, 1000, 1500, 2000, 3000, 4000, 5000, 7500, 10000 };
		c.characterSettings = new List<CharacterPreferences.CharacterSettings>();
		// Every character gets the same sale terms; only hearts, coin price and early price vary
		// with i, and the early price is 5 × i money, from 0 at rank 0 to 45 at rank 9.
		for (int i = 0; i < 10; i++)
			c.characterSettings.Add(new CharacterPreferences.CharacterSettings
			{
				rank = i, hearts = hearts[i], smallSalePercent = 10, bigSalePercent = 30, bigSaleCheckpoint = 5,
				price = new CharacterPreferences.CurrencySettings { currency = Currency.coins, value = coins[i] },
				earlyPrice = new CharacterPreferences.CurrencySettings { currency = Currency.money, value = 5 * i },
			});
	}

	// Fifteen ranks; each promotion offers three cards: two power-ups and coins or money.
	static void Ranks(RankPreferences r)
	{
		r.settings = new List<RankPreferences.Settings>();
		for (int i = 0; i < 15; i++)
		{
			// Even ranks give 100 × (i + 1) coins and odd ranks give 1 + i / 3 money with integer
			// division: rank 0 gives 100 coins, rank 13 gives 5 money, rank 14 gives 1500 coins.
			var coinsCard = i % 2 == 0
				? new RankPreferences.PowerUpSettings { rewardType = RankPreferences.RewardType.Coins, rewardAmount = 100 * (i + 1) }
				: new RankPreferences.PowerUpSettings { rewardType = RankPreferences.RewardType.Money, rewardAmount = 1 + i / 3 };
			// The two power-up cards wrap over 11 PowerUp values, five apart: rank 7 offers
			// power-ups 7 and 1, and rank 10 offers 10 and 4.
			var cards = new[]
			{
				new RankPreferences.PowerUpSettings { rewardType = RankPreferences.RewardType.PowerUp, rewardAmount = 1, type = (PowerUp)(i % 11) },
				coinsCard,
				new RankPreferences.PowerUpSettings { rewardType = RankPreferences.RewardType.PowerUp, rewardAmount = 1, type = (PowerUp)((i + 5) % 11) },
			};
			// The first card is free, the next ones cost more.
			cards[0].price = new RankPreferences.CurrencySettings { currency = Currency.free, value = 0 };
			// The middle card, which holds the coins or money reward, is priced in coins: 200 at
			// rank 0, rising to 900 at rank 14.
			cards[1].price = new RankPreferences.CurrencySettings { currency = Currency.coins, value = 200 + 50 * i };
			// The third card costs 2 + i / 3 money with integer division: 2 for ranks 0 to 2, up
			// to 6 for ranks 12 to 14.
			cards[2].price = new RankPreferences.CurrencySettings { currency = Currency.money, value = 2 + i / 3 };
			// Rank 0 needs 3 defused bombs; from rank 1 on the count is 5 × (i + 1), so 10 at rank
			// 1 and 75 at rank 14.
			r.settings.Add(new RankPreferences.Settings { defusedBombs = i == 0 ? 3 : 5 * (i + 1), powerUps = cards });
		}
	}

	// Level 0 is what every player starts with (a first small effect; none yet for the bomb's two), each bought level
	// improves it. readableFormat is the number the description (POWERUP_DES_n) shows: percent, seconds or squares.
	static void PowerUps(PowerUpManager p)
	{
		// Eleven power-ups are set here, matching the modulus Ranks uses for its card types; each
		// values array is paired level by level with its readable array.
		p.SniperSlowdownSettings = Levels(PowerUp.SniperSlowdown, new[] { 1.1f, 1.2f, 1.3f, 1.4f }, new[] { 10, 20, 30, 40 });
		p.CarsSlowdownSettings = Levels(PowerUp.CarsSlowdown, new[] { 1.1f, 1.2f, 1.3f, 1.4f }, new[] { 10, 20, 30, 40 });
		p.BarrelSlowdownSettings = Levels(PowerUp.BarrelSlowdown, new[] { 1.1f, 1.2f, 1.3f, 1.4f }, new[] { 10, 20, 30, 40 });
		p.BombMalfunctionSettings = Levels(PowerUp.BombMalfunction, new[] { 1000f, 60f, 45f, 30f }, new[] { 0, 60, 45, 30 });
		// FasterDefus falls from 3 to 1.5 and is the only power-up given a non-zero range, 0.5, on
		// all four levels.
		p.FasterDefusSettings = Levels(PowerUp.FasterDefus, new[] { 3f, 2.5f, 2f, 1.5f }, new[] { 0, 15, 30, 50 }, 0.5f);
		p.MoreMoneyCoinsSettings = Levels(PowerUp.MoreMoneyCoins, new[] { 1.1f, 1.25f, 1.5f, 2f }, new[] { 10, 25, 50, 100 });
		p.MoreTimeCoinsSettings = Levels(PowerUp.MoreTimeCoins, new[] { 1.1f, 1.25f, 1.5f, 2f }, new[] { 10, 25, 50, 100 });
		p.MagnetSettings = Levels(PowerUp.Magnet, new[] { 1f, 1.5f, 2f, 2.5f }, new[] { 7, 10, 14, 17 });
		p.GrenadierSlowdownSettings = Levels(PowerUp.GrenadierSlowdown, new[] { 1f, 2f, 3f, 4f }, new[] { 1, 2, 3, 4 });
		p.FuseTimeBonusSettings = Levels(PowerUp.FuseTimeBonus, new[] { 2f, 4f, 6f, 8f }, new[] { 2, 4, 6, 8 });
		p.SniperShorterRangeSettings = Levels(PowerUp.SniperShorterRange, new[] { 1f, 2f, 3f, 4f }, new[] { 1, 2, 3, 4 });
	}

	/// <summary>
	/// Makes one PowerUpSettings per entry in values and takes readableFormat from the same index,
	/// so readable must be at least as long as values; range is the same for every level.
	/// </summary>
	static List<PowerUpSettings> Levels(PowerUp type, float[] values, int[] readable, float range = 0f)
	{
		var list = new List<PowerUpSettings>();
		for (int i = 0; i < values.Length; i++)
			list.Add(new PowerUpSettings { type = type, value = values[i], range = range, readableFormat = readable[i] });
		return list;
	}

	static HQPreferences.CurrencySettings Price(Currency currency, int value)
	{
		return new HQPreferences.CurrencySettings { currency = currency, value = value };
	}

	static void Hq(HQPreferences h)
	{
		// Each HQ item list has three prices, two in coins and then 1 money; for double coins
		// these are 100, 200 and 1 money.
		h.doubleCoinsSettings = new List<HQPreferences.CurrencySettings> { Price(Currency.coins, 100), Price(Currency.coins, 200), Price(Currency.money, 1) };
		h.freeMoneySettings = new List<HQPreferences.FreeMoneySettings>
		{
			new HQPreferences.FreeMoneySettings { amount = 1, currencySettings = Price(Currency.video, 0) },
			new HQPreferences.FreeMoneySettings { amount = 1, currencySettings = Price(Currency.coins, 500) },
		};
		h.empBombSettings = new List<HQPreferences.CurrencySettings> { Price(Currency.coins, 150), Price(Currency.coins, 250), Price(Currency.money, 1) };
		h.flashSettings = new List<HQPreferences.CurrencySettings> { Price(Currency.coins, 100), Price(Currency.coins, 200), Price(Currency.money, 1) };
		h.healSettings = new List<HQPreferences.CurrencySettings> { Price(Currency.coins, 50), Price(Currency.coins, 100), Price(Currency.money, 1) };
	}

	static CollectablePreferences.Range Range(float min, float max)
	{
		return new CollectablePreferences.Range { min = min, max = max };
	}

	// checkpoint: checkpoints before the next settings; coins: a coin's value; timeBonus: a time coin's seconds.
	static void Collectables(CollectablePreferences c)
	{
		// The entries are read in order: a coin's value rises from 1 to 2–3, a time coin's seconds
		// fall from 4–6 to 2–4, and the last checkpoint range is 100 to 100.
		c.settings = new List<CollectablePreferences.Settings>
		{
			new CollectablePreferences.Settings { checkpoint = Range(2, 3), coins = Range(1, 1), timeBonus = Range(4, 6) },
			new CollectablePreferences.Settings { checkpoint = Range(3, 4), coins = Range(1, 2), timeBonus = Range(3, 5) },
			new CollectablePreferences.Settings { checkpoint = Range(100, 100), coins = Range(2, 3), timeBonus = Range(2, 4) },
		};
	}

	static void DailyBonus(DailyBonusManager d)
	{
		// There are seven days with one tuple each, giving the reward type and amount; coins rise
		// 50, 100, 200 and 300, and the seventh day gives 3 money.
		var days = new (DailyBonusManager.RewardType type, int amount)[]
		{
			(DailyBonusManager.RewardType.Coins, 50), (DailyBonusManager.RewardType.Coins, 100), (DailyBonusManager.RewardType.Flash, 1),
			(DailyBonusManager.RewardType.Coins, 200), (DailyBonusManager.RewardType.Emp, 1), (DailyBonusManager.RewardType.Coins, 300),
			(DailyBonusManager.RewardType.Money, 3),
		};
		// Each day's DayReward holds a one-element rewards array built from that day's tuple, so
		// the array's length follows the table.
		d.dayRewards = new DailyBonusManager.DayReward[days.Length];
		for (int i = 0; i < days.Length; i++)
			d.dayRewards[i] = new DailyBonusManager.DayReward { rewards = new[] { new DailyBonusManager.Reward { type = days[i].type, amount = days[i].amount } } };
	}
}
