// The five minigames, played as a player plays them: a minigame bomb is stood on, its screen opens, the hint is
// touched away, and the game is played with the input a player gives (keys clicked, wires cut, fuses dragged,
// meter buttons held, Submit pressed).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests : IDisposable
{
	readonly string save = Path.Combine(Path.GetTempPath(), "bomb-hunters-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	static UiManager Ui => Singleton<UiManager>.Instance;
	static GameMaster Master => Singleton<GameMaster>.Instance;
	static MiniGame Game => Singleton<MiniGameManager>.Instance.currentMiniGame;
	const string Screen = "Canvas/ScreenMiniGames/";

	static void Do(string command) { Host.Command(command, TextWriter.Null); }

	// A later start (tutorial done) whose Play starts a run; the level's bombs get time enough for a test.
	void StartRun()
	{
		Host.Start(save);
		Host.Seconds(3f);
		Singleton<TutorialManager>.Instance.state = TutorialManager.State.Done;
		Engine.Quit();
		Host.Start(save);
		Host.Seconds(3f);
		Do("click Canvas/ScreenMainMenu/ButtonPlay");
		Host.Seconds(1f);
		foreach (var b in Singleton<BombManager>.Instance.bombList) b.timer = 500f;
		Host.Seconds(5f);
		Do("touch");   // the level's notification (cars) pauses the run until touched away
		Until(() => !GameStateManager.isPaused && Time.timeScale == 1f);
	}

	// A minigame bomb one step ahead of the player, laid as GroundGeneration lays one.
	static BombBonus PlaceBomb(MiniGameType type)
	{
		var go = Singleton<ObjectPoolManager>.Instance.bombMiniGameBonusPool.Get();
		go.transform.position = Master.player.playerPos.position + Vector3.forward;
		go.SetActive(true);
		Singleton<BombManager>.Instance.AddBomb(go);
		var bomb = go.GetComponent<BombBonus>();
		bomb.Init();
		bomb.miniGameType = type;
		bomb.timer = 100f;
		bomb.level = Master.level;
		bomb.line = Singleton<GroundGeneration>.Instance.levelLines.Last(l => l.transform.position.z <= go.transform.position.z);
		bomb.Activate();
		return bomb;
	}

	static void Until(Func<bool> done, float seconds = 5f)
	{
		for (int i = 0; i < seconds / Host.Step && !done(); i++)
			Host.Frames(1);
		Assert.True(done());
	}

	// Steps onto a minigame bomb of type, waits for its screen and touches the hint away.
	static BombBonus Play(MiniGameType type)
	{
		var bomb = PlaceBomb(type);
		Do("button up");
		Until(() => Ui.currentScreen == UiManager.Screens.MiniGames && Ui.screenMiniGames.IsActivated);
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
		Host.Seconds(3.5f);
		Assert.False(Game.isActive);   // the hint shows for 4 s, then play starts
		Host.Seconds(0.6f);
		Assert.True(Game.isActive);
		float time = Game.time;
		Host.Seconds(1f);
		Assert.Equal(time - 1f, Game.time, 1);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CodeLockWonByTheCodeThenClaimed()
	{
		StartRun();
		int coins = Master.coins;
		var bomb = Play(MiniGameType.CodeLock);
		foreach (char c in Ui.screenMiniGames.hintCodeLockText.text)
			Do("click " + Screen + "CodeLock/Keys/Key" + c);
		Host.Seconds(0.5f);
		Assert.True(Ui.screenMiniGames.containerReward.activeInHierarchy);
		var reward = Ui.screenMiniGames.miniGameCodeLock.settings.rewards[0];
		Assert.Equal(MiniGame.RewardType.Coins, reward.type);
		Assert.Equal(coins + reward.value, Master.coins);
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
		Host.Seconds(Game.time + 0.2f);
		AssertFailed(bomb, health);
	}
}
