// The five minigames, played as a player plays them: a minigame bomb is stood on, its screen opens, the hint is
// touched away, and the game is played with the input a player gives (keys clicked, wires cut, fuses dragged,
// meter buttons held, Submit pressed).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
	static MiniGame Game => Singleton<MiniGameManager>.Instance.currentMiniGame;
	const string Screen = "Canvas/ScreenMiniGames/";

	// A later start (tutorial done) whose Play starts a run; the level's bombs get time enough for a test.
	void StartRun()
	{
		StartAtMainMenu();
		Do("click Canvas/ScreenMainMenu/ButtonPlay");
		Host.Seconds(1f);
		// 500 s, so no level bomb explodes while a minigame is played.
		foreach (var b in Singleton<BombManager>.Instance.bombList) b.timer = 500f;
		Host.Seconds(5f);
		Do("touch");   // the level's notification (cars) pauses the run until touched away
		// Waits until the notification's pause is lifted and time runs at full speed.
		Until(() => !GameStateManager.isPaused && Time.timeScale == 1f);
	}

	// A minigame bomb one step ahead of the player, laid as GroundGeneration lays one.
	static BombBonus PlaceBomb(MiniGameType type)
	{
		var go = Singleton<ObjectPoolManager>.Instance.bombMiniGameBonusPool.Get();
		// One cell ahead on z, so "button up" hops onto it.
		go.transform.position = Master.player.playerPos.position + Vector3.forward;
		go.SetActive(true);
		Singleton<BombManager>.Instance.AddBomb(go);
		var bomb = go.GetComponent<BombBonus>();
		bomb.Init();
		// The type, timer, level and line are set after Init and before Activate, so Activate sees
		// them.
		bomb.miniGameType = type;
		bomb.timer = 100f;
		bomb.level = Master.level;
		// The last line at or behind the bomb is the one it lies on; Last throws if there is none.
		bomb.line = Singleton<GroundGeneration>.Instance.levelLines.Last(l => l.transform.position.z <= go.transform.position.z);
		bomb.Activate();
		return bomb;
	}

	static void Until(Func<bool> done, float seconds = 5f)
	{
		// At most seconds / Host.Step frames: at a 1/30 s step, 5 s is 150 frames.
		for (int i = 0; i < seconds / Host.Step && !done(); i++)
			Host.Frames(1);
		// Fails if done still does not hold when the time is up.
		Assert.True(done());
	}

	// Steps onto a minigame bomb of type, waits for its screen and touches the hint away.
	static BombBonus Play(MiniGameType type)
	{
		var bomb = PlaceBomb(type);
		// Hops onto the bomb placed one cell ahead.
		Do("button up");
		Until(() => Ui.currentScreen == UiManager.Screens.MiniGames && Ui.screenMiniGames.IsActivated);
		// Touches the hint away, so play starts.
		Do("touch");
		Assert.True(Game.isActive);
		return bomb;
	}

	// The claim button collects the reward: the bomb is defused and the run goes on.
	static void Claim(BaseBomb bomb)
	{
		Do("click " + Screen + "Reward/ButtonCollect");
		Host.Seconds(1f);
		Assert.True(bomb.wasDefused);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.False(GameStateManager.isPaused);
	}

	// The bomb explodes and the player takes the minigame injury.
	static void AssertFailed(BaseBomb bomb, int healthBefore)
	{
		Host.Seconds(1f);
		Assert.True(bomb.exploded);
		Assert.False(Game.isActive);
		// Exactly one health lost to the failed minigame.
		Assert.Equal(healthBefore - 1, Master.health);
		Assert.NotEqual(UiManager.Screens.MiniGames, Ui.currentScreen);
	}

	[Fact]
	public void StandingOnAMiniGameBombOpensItsMiniGame()
	{
		StartRun();
		var bomb = PlaceBomb(MiniGameType.CutWire);
		Do("button up");
		Host.Seconds(0.7f);
		Assert.True(GameStateManager.isPaused);   // the run pauses and the camera zooms in
		Assert.Equal(2f, Master.gameCamera.GetComponent<CameraZoom>().zoom);
		Until(() => Ui.currentScreen == UiManager.Screens.MiniGames && Ui.screenMiniGames.IsActivated);
		Assert.Same(Ui.screenMiniGames.miniGameCutWire, Game);
		Assert.True(Ui.screenMiniGames.hintCutWire.activeInHierarchy);
		// 3.5 s is still inside the 4 s hint.
		Host.Seconds(3.5f);
		Assert.False(Game.isActive);   // the hint shows for 4 s, then play starts
		Host.Seconds(0.6f);
		Assert.True(Game.isActive);
		float time = Game.time;
		Host.Seconds(1f);
		// The minigame clock counts down at game speed: one second less, compared to one decimal
		// place.
		Assert.Equal(time - 1f, Game.time, 1);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CodeLockWonByTheCodeThenClaimed()
	{
		StartRun();
		int coins = Master.coins;
		var bomb = Play(MiniGameType.CodeLock);
		// The hint holds the code; each digit c is clicked on the key named "Key" + c.
		foreach (char c in Ui.screenMiniGames.hintCodeLockText.text)
			Do("click " + Screen + "CodeLock/Keys/Key" + c);
		Host.Seconds(0.5f);
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
		var reward = Ui.screenMiniGames.miniGameCodeLock.settings.rewards[0];
		Assert.Equal(MiniGame.RewardType.Coins, reward.type);
		Assert.Equal(coins + reward.value, Master.coins);
		Assert.Single(Ui.screenMiniGames.rewards, r => r.gameObject.activeSelf);   // one entry, for the one reward granted
		Claim(bomb);
		Assert.Equal(1, Master.defusedBombs);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CodeLockWrongKeyResetsTheEntry()
	{
		StartRun();
		var bomb = Play(MiniGameType.CodeLock);
		string code = Ui.screenMiniGames.hintCodeLockText.text;
		// A digit the code does not use, so its key is wrong for sure; First throws if the code
		// uses all ten.
		char wrong = "0123456789".First(c => code.IndexOf(c) < 0);
		Do("click " + Screen + "CodeLock/Keys/Key" + code[0]);
		Do("click " + Screen + "CodeLock/Keys/Key" + wrong);
		foreach (char c in code.Substring(1))   // the rest after a wrong key does not open it
			Do("click " + Screen + "CodeLock/Keys/Key" + c);
		Host.Seconds(0.5f);
		Assert.True(Game.isActive);
		foreach (char c in code)   // the whole code from the start does
			Do("click " + Screen + "CodeLock/Keys/Key" + c);
		Host.Seconds(0.5f);
		Assert.False(Game.isActive);
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
	}

	[Fact]
	public void CodeLockTimeoutFails()
	{
		StartRun();
		int health = Master.health;
		var bomb = Play(MiniGameType.CodeLock);
		// Game.time is the time left; 0.2 s past it the game has run out.
		Host.Seconds(Game.time + 0.2f);
		AssertFailed(bomb, health);
	}

	// The wires as the player sees them stacked, the top one first.
	static Transform[] WiresFromTheTop()
	{
		// Reverse puts the last child first, the wire the player sees on top.
		return Ui.screenMiniGames.miniGameCutWire.wireContainer.Cast<Transform>().Where(w => w.gameObject.activeSelf).Reverse().ToArray();
	}

	[Fact]
	public void CutWireWonFromTheTopWithItsReward()
	{
		StartRun();
		// Replaced before Play, so the minigame opened there grants these two rewards.
		var rewards = Singleton<MGCutWirePreferences>.Instance.settings[0].rewards = new[]
		{
			new MiniGame.Reward { type = MiniGame.RewardType.Money, value = 2 }, new MiniGame.Reward { type = MiniGame.RewardType.Time, value = 10 },
		};
		int money = Master.money;
		// A bomb of the level, to read the Time reward's 10 s on it.
		var other = Singleton<BombManager>.Instance.bombList.First(b => b.isInCurrentLevel);
		var bomb = Play(MiniGameType.CutWire);
		var wires = WiresFromTheTop();
		Assert.Equal(3, wires.Length);   // the tutorial setting
		float timer = other.timer;
		foreach (var wire in wires)
			Do("click " + Host.PathOf(wire));
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
		Assert.Equal(money + 2, Master.money);   // money, and time on every bomb
		// Compared to one decimal place.
		Assert.Equal(timer + 10f, other.timer, 1);
		Claim(bomb);
	}

	[Fact]
	public void CutWireOutOfOrderFailsAtOnce()
	{
		StartRun();
		int health = Master.health;
		var bomb = Play(MiniGameType.CutWire);
		var wires = WiresFromTheTop();
		Do("click " + Host.PathOf(wires[0]));
		Assert.True(Game.isActive);
		Do("click " + Host.PathOf(wires[2]));   // the third before the second
		Assert.False(Game.isActive);
		AssertFailed(bomb, health);
	}

	// Submit while the screwdriver's tip is near the middle of an active chip, until none is left.
	static void StabChips(UiMiniGameDestroyChip chip, Func<bool> done)
	{
		// At most 30 × 20 = 600 frames.
		for (int i = 0; i < 30 * 20 && !done(); i++)
		{
			// Tip and chips are compared on mainSpace's local x, the axis the screwdriver sweeps.
			float tip = chip.mainSpace.InverseTransformPoint(chip.sdTransform.position).x;
			// Submit only while the x sweep runs and an active chip is within 20 units of the tip;
			// else a frame passes.
			if (chip.sdAxisX.isRunning && chip.gridTransform.GetComponentsInChildren<UiSwitch>().Any(c => c.state == UiSwitch.State.Active
				&& Mathf.Abs(chip.mainSpace.InverseTransformPoint(c.transform.position).x - tip) < 20f))
				InputFeed.PressButton("Submit");
			Host.Frames(1);
		}
	}

	[Fact]
	public void DestroyChipWonBySubmitOverTheChips()
	{
		StartRun();
		var bomb = Play(MiniGameType.DestroyChip);
		var chip = Ui.screenMiniGames.miniGameDestroyChip;
		StabChips(chip, () => !chip.isActive);
		Host.Seconds(0.5f);
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
		Claim(bomb);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DestroyChipTimeoutFailsAndStaysFailed()
	{
		StartRun();
		int health = Master.health;
		var bomb = Play(MiniGameType.DestroyChip);
		var chip = Ui.screenMiniGames.miniGameDestroyChip;
		// The last chip is hit just before the time runs out: the timer fails the game during the stab.
		StabChips(chip, () => chip.isActive && chip.sdAxisY.isRunning && typeof(MiniGame).GetProperty("time").GetSetMethod(true).Invoke(chip, new object[] { 0.05f }) == null);
		int coins = Master.coins;
		AssertFailed(bomb, health);
		Host.Seconds(1f);
		Assert.False(Ui.screenMiniGames.containerReward.activeSelf);   // no late success, no reward
		Assert.Equal(coins, Master.coins);
	}

	static string ColourOf(UnityEngine.UI.Image image)
	{
		// Names a colour by exact match in MiniGameColours; First throws for a colour not listed
		// there.
		return MenuScene.MiniGameColours.First(c => c.color == image.color).name;
	}

	[Fact]
	public void FusesWonByDraggingEachToItsSocket()
	{
		StartRun();
		var bomb = Play(MiniGameType.Fuses);
		var fuses = Ui.screenMiniGames.miniGameFuses;
		// Only open sockets are filled; a blinded one shows its colorBlind colour, checked next.
		var sockets = fuses.sockets.Where(s => !s.blinder.activeSelf).ToArray();
		Assert.All(fuses.sockets.Where(s => s.blinder.activeSelf), s => Assert.Equal(s.colorBlind, s.bodyImage.color));
		foreach (var socket in sockets)
		{
			// The fuse must match the socket in both colour and letter.
			var fuse = fuses.fuses.First(f => f.gameObject.activeInHierarchy && ColourOf(f.bodyImage) == ColourOf(socket.bodyImage) && f.letterText.text == socket.letterText.text);
			Do("drag " + Host.PathOf(fuse.transform) + " " + Host.PathOf(socket.transform));
		}
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
		Claim(bomb);
	}

	[Fact]
	public void FuseOnTheWrongSocketFailsAtOnce()
	{
		StartRun();
		int health = Master.health;
		var bomb = Play(MiniGameType.Fuses);
		var fuses = Ui.screenMiniGames.miniGameFuses;
		var socket = fuses.sockets.First(s => !s.blinder.activeSelf);
		// Any fuse with another letter is wrong for this socket, whatever its colour.
		var fuse = fuses.fuses.First(f => f.gameObject.activeInHierarchy && f.letterText.text != socket.letterText.text);
		Do("drag " + Host.PathOf(fuse.transform) + " " + Host.PathOf(socket.transform));
		AssertFailed(bomb, health);
	}

	// A meter as the player sees it: its pointer and the start and end of its green zone, on the 270 degree scale.
	static (float pointer, float from, float to) Meter(UiVoltageMeter meter)
	{
		// 360 − z turns the rotation clockwise and / 270 gives the fraction of the scale: z = 225
		// gives 135 / 270 = 0.5; z = 0 gives 0.
		float Clockwise(Transform t) { return (360f - t.localRotation.eulerAngles.z) % 360f / 270f; }
		float from = Clockwise(meter.greenBar);
		// fillAmount is a fraction of a full circle; × 360 / 270 puts it on the meter's scale, so
		// 0.15 fill spans 0.2.
		return (Clockwise(meter.pointer), from, from + meter.greenBar.GetComponent<UnityEngine.UI.Image>().fillAmount * 360f / 270f);
	}

	// For seconds, holds each meter's button while its pointer is under the aim that aim(meter) gives, and lets go above it.
	static void Steer(float seconds, Func<(float pointer, float from, float to), float> aimA, Func<(float pointer, float from, float to), float> aimB)
	{
		var meters = Ui.screenMiniGames.miniGameVoltageStabilization.container.GetComponentsInChildren<UiVoltageMeter>();
		var held = new bool[meters.Length];
		// Stops early once the minigame ends.
		for (int f = 0; f < seconds / Host.Step && Game.isActive; f++)
		{
			for (int i = 0; i < meters.Length; i++)
			{
				var m = Meter(meters[i]);
				bool hold = m.pointer < (i == 0 ? aimA : aimB)(m);
				// A press or release is sent only when the wanted state changes, and each must be
				// taken.
				if (hold != held[i])
					Assert.True(hold ? UnityEngine.EventSystems.PointerFeed.Press(meters[i].transform.Find("Button").gameObject)
						: UnityEngine.EventSystems.PointerFeed.Up(meters[i].transform.Find("Button").gameObject));
				held[i] = hold;
			}
			Host.Frames(1);
		}
		// Releases any button still held, so the next Steer or the claim starts with none pressed.
		for (int i = 0; i < meters.Length; i++)
			if (held[i])
				UnityEngine.EventSystems.PointerFeed.Up(meters[i].transform.Find("Button").gameObject);
	}

	[Fact]
	public void VoltageWonByHoldingBothPointersInTheGreen()
	{
		StartRun();
		var bomb = Play(MiniGameType.VoltageStabilization);
		// 12 s at most; Steer returns early once the game is won.
		Steer(12f, m => (m.from + m.to) / 2f, m => (m.from + m.to) / 2f);
		Assert.False(Game.isActive);
		Host.Seconds(0.5f);
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
		Claim(bomb);
	}

	[Fact]
	public void VoltageRisesOnlyWhileBothPointersAreInTheirGreenZones()
	{
		StartRun();
		var bomb = Play(MiniGameType.VoltageStabilization);
		var bar = Ui.screenMiniGames.miniGameVoltageStabilization.voltageBarPositive;
		// Each step brings the pointers where it aims them, then holds them there for a second.
		void Check(Func<(float pointer, float from, float to), float> aimA, Func<(float pointer, float from, float to), float> aimB, bool rises)
		{
			// 1.5 s to bring the pointers to their aims, then the bar is measured over 1 s.
			Steer(1.5f, aimA, aimB);
			float progress = bar.fillAmount;
			Steer(1f, aimA, aimB);
			// Either way the bar must move by more than 0.05 in that second.
			Assert.True(rises ? bar.fillAmount > progress + 0.05f : bar.fillAmount < progress - 0.05f);
		}
		Check(m => m.from + 0.05f, m => m.to - 0.05f, true);   // both just inside their zone's edges
		Check(m => m.from + 0.05f, m => m.from - 0.05f, false);   // the second just under its zone
		Check(m => m.to + 0.05f, m => m.to - 0.05f, false);   // the first just over its zone
	}

	[Fact]
	public void VoltageTimeoutFails()
	{
		StartRun();
		int health = Master.health;
		var bomb = Play(MiniGameType.VoltageStabilization);
		Host.Seconds(Game.time + 0.2f);
		AssertFailed(bomb, health);
	}

	[Fact]
	public void TutorialSettingsComeFirstThenRandomOnesWithoutRepeats()
	{
		Start();
		var manager = Singleton<MiniGameManager>.Instance;
		SL_MiniGames Played() { return Singleton<GameSettings>.Instance.data.miniGames; }
		var minigames = new (Action generate, Func<int> played)[]
		{
			(() => Singleton<MGFusesPreferences>.Instance.GenerateSettings(), () => Played().tutorialPlayedFuses),
			(() => Singleton<MGCodeLockPreferences>.Instance.GenerateSettings(), () => Played().tutorialPlayedCodeLock),
			(() => Singleton<MGDestroyChipPreferences>.Instance.GenerateSettings(), () => Played().tutorialPlayedDestroyChip),
			(() => Singleton<MGVoltageStabilizationPreferences>.Instance.GenerateSettings(), () => Played().tutorialPlayedVoltageStabilization),
			(() => Singleton<MGCutWirePreferences>.Instance.GenerateSettings(), () => Played().tutorialPlayedCutWire),
		};
		foreach (var (generate, played) in minigames)
		{
			generate();
			// Each GenerateSettings first gives difficulty 0 and counts the tutorial as played.
			Assert.Equal(0, manager.currentDifficulty);   // the tutorial setting, once
			Assert.Equal(1, played());
			// The next four calls must give 1 to 4, in any order.
			var picked = Enumerable.Range(0, 4).Select(i => { generate(); return manager.currentDifficulty; }).ToList();
			Assert.Equal(new[] { 1, 2, 3, 4 }, picked.OrderBy(d => d));   // each other setting once before any repeats
			// The tutorial count stays 1: it is not played again.
			Assert.Equal(1, played());
		}
	}
}
