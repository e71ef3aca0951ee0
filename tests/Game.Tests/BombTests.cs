// Bombs (step 6): defusing by standing on one, the highscore bomb, the timers on the game screen, explosions and
// the BombMalfunction power-up, the EMP, the alert trigger, the tutorial's bomb and the daily bonus offered while defusing.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BombTests : GameTest
{

	// A later start (tutorial done, every enemy met so no cards pause the run), then Play; the cars on the bombs' roads
	// pass through the player.
	void StartRun(Action before = null)
	{
		StartAtMainMenu(() =>
		{
			// Applied before the game quits and saves, so the second start loads every
			// notification as already shown.
			Data.gameNotifications.AddRange((GameNotificationManager.Type[])Enum.GetValues(typeof(GameNotificationManager.Type)));
			before?.Invoke();
		});
		Do("click Canvas/ScreenMainMenu/ButtonPlay");
		// Gives the run time to build its level and arm its bombs before they are looked up.
		Host.Seconds(2f);
		foreach (var car in UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.CompareTag("Car")))
			car.enabled = false;
		foreach (var bomb in Bombs.bombList.Where(b => b.active))   // time enough for a test
		{
			bomb.timer = 60f;
			bomb.isShortTimeAlertActive = false;
			// Resets the timer's display too, so Warning() starts false for every bomb, as the
			// timer tests expect.
			TimerOf(bomb).Reset();
		}
	}

	// Puts the player on a cell as the game's respawn does (SetPlayerOnGround).
	static void Place(float x, int z)
	{
		Bounce.instance.lastGroundPosition = new Vector3(x, 0f, z);
		Bounce.instance.SetPlayerOnGround();
		// SetPlayerOnGround may leave the player immortal as a respawn does; cleared so the run
		// plays as normal.
		Master.player.immortal = false;
	}

	static BaseBomb Nearest()
	{
		// Only bombs still to defuse in the current level, the lowest z first; First() throws if
		// none is left.
		return Bombs.bombList.Where(b => b.active && !b.wasDefused && b.isInCurrentLevel).OrderBy(b => b.mTransform.position.z).First();
	}

	/// <summary>
	/// Bombs sit on whole rows along z; rounding absorbs float drift, so 4.9999 gives row 5.
	/// </summary>
	static int Row(BaseBomb bomb) { return Mathf.RoundToInt(bomb.mTransform.position.z); }

	/// <summary>
	/// Timers and bombs are parallel lists: the timer at a bomb's index in bombList is its own.
	/// </summary>
	static UiBombTimer TimerOf(BaseBomb bomb) { return Bombs.bombTimerTransformList[Bombs.bombList.IndexOf(bomb)].GetComponent<UiBombTimer>(); }

	/// <summary>
	/// The warning is read off the timer's scale tween running.
	/// </summary>
	static bool Warning(UiBombTimer timer) { return timer.GetComponent<TweenScale>().isRunning; }

	[Fact]
	public void StandingOnABombDefusesItSteppingOffStops()
	{
		StartRun();
		var bomb = Nearest();
		// One row short of the bomb, so the hop Up below is what lands on it.
		WalkTo(bomb.mTransform.position.x, Row(bomb) - 1);
		Dpad("Up");
		Host.Seconds(1f);
		float progress = bomb.defusingProgress;
		Assert.True(progress > 0f && bomb.defusing);
		// The fill may lag the progress by a frame, so it may be up to 0.05 below it but never
		// above.
		Assert.InRange(Bombs.bombProgress[Bombs.bombList.IndexOf(bomb)].fillAmount, progress - 0.05f, progress);   // shown on its timer
		Dpad("Down");
		progress = bomb.defusingProgress;
		Host.Seconds(1f);
		Assert.False(bomb.defusing);
		// Stepping off pauses the progress; it neither resets nor runs down.
		Assert.Equal(progress, bomb.defusingProgress);
		int defused = Data.defusedBombs;
		Dpad("Up");
		// defusingTimer is the full time to defuse; the extra half second covers the frame steps.
		Host.Seconds(bomb.defusingTimer + 0.5f);
		Assert.True(bomb.wasDefused);
		// Master counts this run's bombs, Data the saved total.
		Assert.Equal(1, Master.defusedBombs);
		Assert.Equal(defused + 1, (int)Data.defusedBombs);
		Assert.False(TimerOf(bomb).gameObject.activeSelf);
		Host.Seconds(3f);   // the mesh flies to the counter, then the bomb goes
		Assert.False(bomb.gameObject.activeSelf);
		Assert.Equal("1", Ui.gameBar.defusedBombs.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheNearestBombThatBeatsTheHighscoreCarriesTheFlag()
	{
		// With the highscore at 0, the nearest bomb is the first to beat it.
		StartRun(() => Data.highscore = 0);
		var bomb = Nearest();
		Assert.True(bomb.isHighscoreBomb);
		Assert.True(bomb.highscoreFlag.activeSelf);
		Assert.True(TimerOf(bomb).typeObjects[(int)UiBombTimer.Type.Highscore].activeSelf);
		Assert.All(Bombs.bombList.Where(b => b != bomb), b => Assert.False(b.isHighscoreBomb));
		WalkTo(bomb.mTransform.position.x, Row(bomb));
		Host.Seconds(bomb.defusingTimer + 0.5f);
		Assert.True(bomb.wasDefused);
		Assert.Contains(bomb.line.transform.Cast<Transform>(), t => t.name == "HighscoreFlag(Clone)");   // the flag stays
		Host.Seconds(0.5f);
		Assert.DoesNotContain(Bombs.bombList, b => b.isHighscoreBomb);   // collected once a run
	}

	[Fact]
	public void TimersWarnWhenLowAndPointAtBombsOffScreen()
	{
		StartRun();
		var bombs = Bombs.bombList.Where(b => b.active && b.isInCurrentLevel).ToList();
		Assert.All(bombs, b => Assert.True(TimerOf(b).gameObject.activeSelf));
		var calm = bombs;
		Assert.All(calm, b => Assert.False(Warning(TimerOf(b))));
		// 9.5 s is low enough to warn; the others keep the 60 s StartRun gave them.
		calm[0].timer = 9.5f;
		Host.Frames(2);
		Assert.True(Warning(TimerOf(calm[0])));
		// Needs at least two bombs in the level; calm[1] throws otherwise.
		Assert.False(Warning(TimerOf(calm[1])));
		// a bomb far ahead: its timer stays at the screen's edge, its arrow pointing out towards it
		calm[1].mTransform.position = Cell + new Vector3(0f, 0f, 30f);
		Host.Frames(2);
		Assert.NotEqual(0f, TimerOf(calm[1]).transform.Find("Arrow").localRotation.eulerAngles.z);
		Assert.Contains("arrow points", Host.DescribeScreen());
	}

	[Fact]
	public void AnExplodingBombEndsTheRunThroughTheReviveWhichGivesTheBombsMoreTime()
	{
		// Enough money for the revive bought below.
		StartRun(() => Data.money = 5);
		var bomb = Nearest();
		var other = Bombs.bombList.First(b => b.active && b != bomb);
		// Half a second left, so the 1 s step lets it run out.
		bomb.timer = 0.5f;
		Host.Seconds(1f);
		Assert.True(bomb.exploded);
		Host.Seconds(3f);
		Assert.Equal(UiManager.Screens.Revive, Ui.currentScreen);
		Assert.True(Ui.screenRevive.timeGO.activeSelf);
		float before = other.timer;
		Do("click Canvas/ScreenRevive/ButtonRevive");   // no video: it asks money
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		// other may lose up to 1.5 s across the steps and the revive adds 15 s: more than before +
		// 13.5.
		Assert.True(other.timer > before - 1.5f + 15f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BombMalfunctionDisablesTheBombInstead()
	{
		StartRun(() => Data.defusedBombsLuck = 1001);   // over the power-up's level-0 value
		var bomb = Nearest();
		bomb.timer = 0.5f;
		Host.Seconds(1f);
		Assert.False(bomb.exploded);
		Assert.True(bomb.isDisabledByEmp);
		Assert.True(TimerOf(bomb).cross.activeSelf);
		// The malfunction spends the luck, back to 0.
		Assert.Equal(0, (int)Data.defusedBombsLuck);
		Assert.False(Master.isGameEnded);
	}

	[Fact]
	public void EmpCrossesEveryTimerCoolsDownAndTheGateTimerStarts()
	{
		// Two charges, so a count of 1 after the second call shows the cooldown refused it, not an
		// empty stock.
		StartRun(() => Data.empCount = 2);
		var bombs = Bombs.bombList.Where(b => b.active).ToList();
		Do("click Canvas/ScreenGame/MainContainer/ButtonEmp");
		Assert.True(Bombs.isAllBombsDefused);
		Assert.All(bombs, b => Assert.True(b.isDisabledByEmp && TimerOf(b).cross.activeSelf));
		Assert.Equal(1, (int)Data.empCount);
		// Called straight after the click, while cooling down, so it must do nothing.
		Master.UseEmp();   // cooling down
		Assert.Equal(1, (int)Data.empCount);
		Host.Seconds(0.5f);   // all are out: the gate opens and its timer shows
		var gate = Ui.screenGame.gateTimerTransform;
		Assert.True(gate.gameObject.activeSelf);
		Assert.True(gate.GetComponent<UiBombTimer>().typeObjects[(int)UiBombTimer.Type.Gate].activeSelf);
		Assert.Contains("for the gate", Host.DescribeScreen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheRowBeforeTheGateAlertsEveryBomb()
	{
		StartRun();
		var alert = UnityEngine.Object.FindObjectsOfType<BombAlertTrigger>().OrderBy(a => a.transform.position.z).First();
		var bombs = Bombs.bombList.Where(b => b.active && b.type == BaseBomb.Type.Normal).ToList();
		Assert.All(bombs, b => Assert.False(Warning(TimerOf(b))));
		// on the row behind it (as a respawn puts the player), then a hop onto it
		Place(0.5f, Mathf.RoundToInt(alert.transform.position.z) - 1);
		Host.Seconds(1.5f);
		Dpad("Up");
		Assert.All(bombs, b => Assert.True(b.isShortTimeAlertActive));
		// Only timers on screen are checked for the tween; hidden ones are skipped.
		Assert.All(bombs.Where(b => TimerOf(b).gameObject.activeInHierarchy), b => Assert.True(Warning(TimerOf(b))));
	}

	[Fact]
	public void TheTutorialBombTriggerArmsTheBombsBeforeTheFirstBomb()
	{
		// A first start: the tutorial runs and no bomb is armed yet.
		Start();
		Assert.All(Bombs.bombList, b => Assert.False(b.active));
		// At most 8 hops, stopping as soon as the tutorial reaches DefuseBomb.
		for (int i = 0; i < 8 && Singleton<TutorialManager>.Instance.state != TutorialManager.State.DefuseBomb; i++)
			Dpad("Up");
		Assert.Equal(TutorialManager.State.DefuseBomb, Singleton<TutorialManager>.Instance.state);
		Assert.All(Bombs.bombList.Where(b => b.level == 0), b => Assert.True(b.active));
		var first = Bombs.bombList.Where(b => b.level == 0).OrderBy(b => b.mTransform.position.z).First();
		Assert.True(Row(first) > Mathf.RoundToInt(Cell.z));   // armed before the player reaches a bomb
		WalkTo(first.mTransform.position.x, Row(first));
		Host.Seconds(first.defusingTimer + 0.5f);
		Assert.True(first.wasDefused);
	}

	[Fact]
	public void TheDailyBonusIsOfferedWhileDefusingAfterTwoBombsAndReturnsToTheRun()
	{
		StartRun();
		// Two bombs defused, then the player stands on the third; the bonus must come while that
		// one defuses.
		for (int n = 0; n < 3; n++)
		{
			var bomb = Nearest();
			Place(bomb.mTransform.position.x, Row(bomb));
			if (n == 2)
				break;
			Host.Seconds(bomb.defusingTimer + 0.5f);
			Assert.True(bomb.wasDefused);
			Assert.NotEqual(UiManager.Screens.DailyBonus, Ui.currentScreen);
		}
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.DailyBonus, Ui.currentScreen);
		// The bonus screen stops game time while it shows.
		Assert.Equal(0f, Time.timeScale);
		int coins = Data.coins;
		Host.Seconds(4f);
		Assert.Equal(coins + 50, (int)Data.coins);   // the day's reward is claimed
		// An empty output means the click was taken.
		Assert.Equal("", Do("click Canvas/ScreenDailyBonus/ButtonNotNow"));
		Host.Seconds(1.5f);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);   // back where it came from
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Master.isGameEnded);
	}
}
