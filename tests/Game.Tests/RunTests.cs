// The run (step 5): starting, moving, the ground, pickups, enemies, injuries, revive, checkpoint and aftermatch,
// played through the host's Game scene with the stand-in's input and frames.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays a run in the Game scene, acts through Do commands and Host timing, then checks
/// Master, Data and the UI. Most tests end by asserting that no exception was logged.
/// </summary>
public class RunTests : GameTest
{
	/// <summary>
	/// These are properties, so each use reads the current instances rather than ones cached from
	/// an earlier scene.
	/// </summary>
	static Bounce Bounce => Bounce.instance;
	static GroundGeneration Ground => Singleton<GroundGeneration>.Instance;

	// A later start (tutorial done) with the given controls and rank, every enemy already met (no cards), then Play.
	void StartRun(Controls controls = Controls.dpad_right, int rank = 0, bool met = true)
	{
		StartAtMainMenu(() =>
		{
			Data.options.controls = controls;
			Data.rank = rank;
			// Adding every notification type counts every enemy as met, so no card pauses the run;
			// met: false leaves the list as it is.
			if (met)
				Data.gameNotifications.AddRange((GameNotificationManager.Type[])Enum.GetValues(typeof(GameNotificationManager.Type)));
		});
		// The button's path is built from the menu's transform; the 2 s wait lets the run start
		// before the test goes on.
		Do("click " + Host.PathOf(Ui.screenMainMenu.transform) + "/ButtonPlay");
		Host.Seconds(2f);
	}

	// Stands on each active bomb of the level until it is defused.
	void DefuseAll()
	{
		// Only armed bombs of the current level are taken, nearest z first so the walk goes
		// forward. ToList fixes the list before any walking changes the scene.
		foreach (var bomb in Singleton<BombManager>.Instance.bombList.Where(b => b.active && b.level == Master.level).OrderBy(b => b.transform.position.z).ToList())
		{
			// WalkTo takes a whole row, so the bomb's z is rounded to its row.
			WalkTo(bomb.transform.position.x, Mathf.RoundToInt(bomb.transform.position.z));
			// At most 20 half-second waits (10 s) per bomb; the loop stops as soon as it is
			// defused.
			for (int i = 0; i < 20 && !bomb.wasDefused; i++)
			{
				Host.Seconds(0.5f);
				if (Ui.currentScreen == UiManager.Screens.DailyBonus)   // shown while defusing, once two bombs are defused
				{
					Do("click Canvas/ScreenDailyBonus/ButtonNotNow");
					Host.Seconds(1.5f);
				}
			}
		}
	}

	// Puts the player on a cell as the game's respawn does (SetPlayerOnGround), without the respawn's immunity, and
	// lets the camera follow (lines far from it are hidden).
	void Place(float x, int z)
	{
		// lastGroundPosition is set first because SetPlayerOnGround puts the player there.
		Bounce.lastGroundPosition = new Vector3(x, 0f, z);
		Bounce.SetPlayerOnGround();
		// Clearing immunity lets a hit right after placing count, which the enemy and road tests
		// rely on.
		Master.player.immortal = false;
		Host.Seconds(1.5f);
	}

	// The z of the first row of a kind ahead of the player whose row behind is grass, on a line with a bridge or
	// without; more levels are laid until one has it.
	int RowAhead(SubLineType kind, bool bridge = false)
	{
		// Each failed pass calls Generate to lay another level, for up to 12 passes. Rows of all
		// lines are merged and sorted by z so a row's neighbour behind it is found. For example,
		// grass at z 5 and water at z 6 with the player at z 0 gives 6.
		for (int tries = 0; tries < 12; tries++, Ground.Generate())
		{
			var rows = Ground.levelLines.SelectMany(l => l.subLines).OrderBy(s => s.position.z).ToList();
			for (int i = 1; i < rows.Count; i++)
				if (rows[i].type == kind && rows[i - 1].type == SubLineType.Grass && rows[i].position.z > Cell.z
					&& rows[i].parentTransform.gameObject.GetComponentsInChildren<Transform>(true).Any(t => t.CompareTag("Bridge")) == bridge)
					return Mathf.RoundToInt(rows[i].position.z);
		}
		throw new Exception("no " + kind + " row");
	}

	// The first of a line's generated objects (pickups still to collect, units); more levels are laid until one has it.
	static GameObject Find(Func<Line, System.Collections.Generic.List<GameObject>> list)
	{
		// Up to 20 passes, with Generate between them. An object with no Collectable (a unit) is
		// returned at once; a pickup only while it is still active, so collected ones are skipped.
		for (int tries = 0; tries < 20; tries++, Ground.Generate())
			foreach (var go in Ground.levelLines.SelectMany(list))
				if (go.GetComponent<Collectable>() == null || go.GetComponent<Collectable>().isActive)
					return go;
		throw new Exception("none generated");
	}

	// Stands on an object's cell; the camera follows and shows its line. A pickup just laid first takes its line's
	// visibility, as one does before a player can reach it.
	void StandOn(GameObject go)
	{
		// The object may be switched on only once its line becomes visible, so the wait after
		// placing runs up to 90 frames; the last two frames let the landing take effect.
		Host.Frames(1);
		Place(go.transform.position.x, Mathf.RoundToInt(go.transform.position.z));
		for (int i = 0; i < 90 && !go.activeInHierarchy; i++)
			Host.Frames(1);
		Host.Frames(2);
	}

	void NoExceptions() { Assert.Empty(Engine.Exceptions); }

	// ---- Starting a run

	[Fact]
	public void PlayStartsARunWithTwoLevelsArmedAndFullHealth()
	{
		StartRun();
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		// The run starts on the centre cell of row 0.
		Assert.Equal(new Vector3(0.5f, 0f, 0f), Cell);
		Assert.Equal(0, Master.coins);
		Assert.Equal(0, Master.level);
		Assert.Equal(Singleton<CharacterPreferences>.Instance.currentMaxHealth, Master.health);
		// Level 1's checkpoint line already exists, but the bombs of level 1 stay unarmed until
		// level 0 is done.
		Assert.Contains(Ground.levelLines, l => l.level == 1 && l.CompareTag("Line_CP"));
		Assert.All(Bombs.bombList.Where(b => b.level == 0), b => Assert.True(b.active));
		Assert.All(Bombs.bombList.Where(b => b.level == 1), b => Assert.False(b.active));
		Assert.Contains("run: player x 0.5 z 0", Host.DescribeScreen());
		NoExceptions();
	}

	[Fact]
	public void TheTutorialGamePlaysToThePromotion()
	{
		// Start() without StartRun gives the tutorial run; the walk to row 4 enters the tutorial's
		// ground before its bombs are defused.
		Start();
		WalkTo(0.5f, 4);
		DefuseAll();
		// Two rows past the checkpoint line's z puts the player beyond the gate, which opens once
		// all bombs are defused.
		WalkTo(Cell.x, Mathf.RoundToInt(Ground.levelLines.First(l => l.CompareTag("Line_CP")).transform.position.z) + 2);
		Host.Seconds(3f);
		Assert.Equal(UiManager.Screens.Promotion, Ui.currentScreen);
		NoExceptions();
	}

	// ---- Moving

	[Fact]
	public void DpadArrowsHopOneCellEachAndCountTheMovesForTheQuest()
	{
		StartRun(Controls.dpad_left);
		int moves = Data.stats.moves;
		Do("click Canvas/ScreenGame/MainContainer/DpadLeft/Up");
		Host.Seconds(0.5f);
		Do("click Canvas/ScreenGame/MainContainer/DpadLeft/Left");
		Host.Seconds(0.5f);
		// Up then left from (0.5, 0, 0) ends one row up and one cell left.
		Assert.Equal(new Vector3(-0.5f, 0f, 1f), Cell);
		Assert.Equal(moves + 2, Data.stats.moves);
		// Progress is integer percent of 50 hops: with 2 moves it is 2 * 100 / 50 = 4.
		Assert.Equal(Data.stats.moves * 100 / 50, Singleton<QuestManager>.Instance.GetCurrentProgress());   // the first quest: 50 hops
		// Only the chosen side's d-pad exists under dpad_left.
		Assert.False(GameObject.Find("Canvas/ScreenGame/MainContainer/DpadRight") != null);
		NoExceptions();
	}

	[Fact]
	public void SwipesPickTheDirectionAndATapHopsUp()
	{
		StartRun(Controls.swipe);
		Do("swipe up");
		Do("swipe right");
		Do("swipe tap");
		Do("swipe down");
		Host.Seconds(0.5f);
		// From (0.5, 0, 0): up to z 1, right to x 1.5, the tap up to z 2, down back to z 1.
		Assert.Equal(new Vector3(1.5f, 0f, 1f), Cell);
		NoExceptions();
	}

	[Fact]
	public void KeysGamepadAxesAndTheJoystickMove()
	{
		StartRun(Controls.joystick);
		Do("button up");
		Do("button right");
		Host.Seconds(0.5f);
		Assert.Equal(new Vector3(1.5f, 0f, 1f), Cell);
		// the on-screen joystick (CN Controls' axes), no gamepad connected
		InputFeed.SetAxis("Horizontal", -1f);
		Host.Frames(3);
		InputFeed.SetAxis("Horizontal", 0f);
		Host.Seconds(0.5f);
		Assert.Equal(new Vector3(0.5f, 0f, 1f), Cell);
		// a gamepad's stick under the d-pad controls
		Data.options.controls = Controls.dpad_right;
		Do("gamepad on");
		InputFeed.SetAxis("Vertical", -1f);
		Host.Frames(3);
		InputFeed.SetAxis("Vertical", 0f);
		Host.Seconds(0.5f);
		Assert.Equal(new Vector3(0.5f, 0f, 0f), Cell);
		NoExceptions();
	}

	[Fact]
	public void ObstaclesAndTheBordersRefuseAMove()
	{
		StartRun();
		Do("button down");   // z > 0 only
		Host.Seconds(0.5f);
		Assert.Equal(new Vector3(0.5f, 0f, 0f), Cell);
		// The obstacle is searched right of centre, inside the border and ahead of row 0, so the
		// cell left of it is on the board.
		var tree = Ground.levelLines.SelectMany(l => l.GetComponentsInChildren<Transform>()).First(t => t.CompareTag("Obstacle") && t.position.x > 0f && t.position.x < 7f && t.position.z > 0f);
		Place(tree.position.x - 1f, Mathf.RoundToInt(tree.position.z));
		int moves = Data.stats.moves;
		Do("button right");
		Host.Seconds(0.5f);
		Assert.Equal(tree.position.x - 1f, Cell.x);
		// A refused move is not counted in the move stat.
		Assert.Equal(moves, Data.stats.moves);
		// From -6.5 the first left hop reaches -7.5 and the second is refused.
		Place(-6.5f, 1);
		Do("button left");
		Host.Seconds(0.5f);
		Do("button left");
		Host.Seconds(0.5f);
		Assert.Equal(-7.5f, Cell.x);   // x within -7 .. 7 moves on, no further
		NoExceptions();
	}

	// ---- The ground

	[Fact]
	public void WaterDrownsThenThePlayerRespawnsOnTheLastGround()
	{
		StartRun();
		int z = RowAhead(SubLineType.Water);
		float x = 0.5f;
		// The row behind the water is grass, so z - 1 is firm ground to wait on.
		Place(x, z - 1);
		Host.Seconds(0.2f);
		int health = Master.health;
		// hop when no barrel is near the cell ahead
		for (int i = 0; i < 100 && UnityEngine.Object.FindObjectsOfType<Collider>().Any(c => c.CompareTag("MovingBridge") && Mathf.Abs(c.transform.position.z - z) < 0.5f && Mathf.Abs(c.transform.position.x - x) < 2f); i++)
			Host.Frames(1);
		Do("button up");
		// The health loss is checked straight after the hop, with no wait.
		Assert.Equal(health - 1, Master.health);
		Host.Seconds(2.5f);
		// The respawn returns the player to the grass it hopped from, movable and immune.
		Assert.Equal(new Vector3(x, 0f, z - 1), Cell);
		Assert.True(Master.player.canMove);
		Assert.True(Master.player.immortal);
		// a bridge carries the player over the water: the landing is ground to respawn on
		z = RowAhead(SubLineType.Water, bridge: true);
		var bridge = Ground.levelLines.SelectMany(l => l.gameObject.GetComponentsInChildren<Transform>(true)).First(t => t.CompareTag("Bridge") && Mathf.RoundToInt(t.position.z) == z);
		Place(bridge.position.x, z - 1);
		Do("button up");
		Host.Seconds(0.5f);
		Assert.Equal(new Vector3(bridge.position.x, 0f, z), Cell);
		// Landing on a bridge updates lastGroundPosition, and no health is lost this time.
		Assert.Equal(Cell, Bounce.lastGroundPosition);
		Assert.Equal(health - 1, Master.health);
		NoExceptions();
	}

	[Fact]
	public void ABarrelCarriesThePlayerAndDrownsItPastTheEdge()
	{
		StartRun();
		int z = RowAhead(SubLineType.Water);
		Place(0.5f, z - 1);
		Collider barrel = null;
		// Polls for up to 600 frames until a barrel on the water row passes within 0.3 of x 0.5,
		// right ahead of the player.
		for (int i = 0; i < 600 && barrel == null; i++)
		{
			Host.Frames(1);
			barrel = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.CompareTag("MovingBridge") && Mathf.Abs(c.transform.position.z - z) < 0.5f && Mathf.Abs(c.transform.position.x - 0.5f) < 0.3f);
		}
		Assert.NotNull(barrel);
		int health = Master.health;
		Do("button up");
		Host.Seconds(0.5f);
		Assert.True(Bounce.onBridge);
		Assert.Equal(health, Master.health);
		// The player rides on the barrel: its x tracks the barrel's.
		Assert.True(Mathf.Abs(barrel.transform.position.x - Cell.x) < 0.3f);
		// The barrel keeps carrying the player until it drifts past the border; |x| beyond 7.7 is
		// outside the -7.5 .. 7.5 cells.
		for (int i = 0; i < 600 && Master.health == health; i++)
			Host.Frames(1);
		Assert.Equal(health - 1, Master.health);
		Assert.True(Mathf.Abs(Cell.x) > 7.7f);
		NoExceptions();
	}

	[Fact]
	public void TheCheckpointRefusesEntryUntilAllBombsAreDefused()
	{
		StartRun();
		// The gate row is the Checkpoint row of level 0's checkpoint line.
		int gate = Mathf.RoundToInt(Ground.levelLines.First(l => l.level == 0 && l.CompareTag("Line_CP")).subLines.First(s => s.type == SubLineType.Checkpoint).position.z);
		Place(0.5f, gate - 1);
		Do("button up");
		Host.Seconds(0.5f);
		Assert.Equal(gate - 1, Mathf.RoundToInt(Cell.z));
		// Defusing every armed bomb opens the gate; the 1 s wait lets it open before the second
		// hop.
		foreach (var bomb in Bombs.bombList.Where(b => b.active)) bomb.Defuse();
		Host.Seconds(1f);
		Do("button up");
		Host.Seconds(0.5f);
		Assert.Equal(gate, Mathf.RoundToInt(Cell.z));
		NoExceptions();
	}

	// ---- Lines, cars

	[Fact]
	public void OldLinesAreDestroyedWithTheirObjectsAndFarLinesHidden()
	{
		StartRun();
		var far = Ground.levelLines.Last();
		// The last laid line is beyond the camera, so it starts hidden and inactive.
		Assert.False(far.isVisible);
		Assert.False(far.gameObject.activeSelf);
		Assert.True(Ground.levelLines.First(l => l.level == 0).isVisible);
		// Ten rows before it is close enough for the camera to show it again.
		Place(0.5f, Mathf.RoundToInt(far.transform.position.z) - 10);   // the camera comes near: shown again
		Assert.True(far.isVisible);
		Assert.True(far.gameObject.activeSelf);
		// A level 0 plain line with at least one coin is chosen, so a coin can be followed when
		// the line goes.
		var old = Ground.levelLines.First(l => l.level == 0 && l.CompareTag("Line") && l.generatedCoins.Count > 0);
		var coin = old.generatedCoins[0];
		Ground.Generate();   // the first checkpoint's level: level 0 lines go
		Ground.Generate();
		Host.Frames(2);
		// Unity's == reports a destroyed object as null, so this checks that the line was
		// destroyed.
		Assert.True(old == null);
		Assert.True(coin != null && !coin.activeSelf);   // back in its pool
		NoExceptions();
	}

	[Fact]
	public void TheTutorialsRowStaysOutOfLaterLevels()
	{
		StartRun();
		for (int i = 0; i < 40; i++)
		{
			Ground.Generate();
			// Inactive children are searched too, so a hidden line with a tutorial trigger would
			// still be found.
			Assert.DoesNotContain(Ground.levelLines, l => l.GetComponentInChildren<TutorialTrigger>(true) != null);
		}
	}

	[Fact]
	public void ACaravanDropsPickupsOnItsLine()
	{
		StartRun();
		Caravan caravan = null;
		// Each pass places the player on the first line of level tries so the camera shows that
		// level, then looks for a caravan with a line set, laying a level between passes.
		for (int tries = 0; tries < 12 && caravan == null; tries++, Ground.Generate())
		{
			Place(0.5f, Mathf.RoundToInt(Ground.levelLines.First(l => l.level == tries).transform.position.z));   // the camera shows the level's lines
			caravan = UnityEngine.Object.FindObjectsOfType<Caravan>().FirstOrDefault(c => c.ln != null);
		}
		Assert.NotNull(caravan);
		var line = caravan.ln;
		// Polls up to 600 frames until an active pickup of the caravan's line stands at x 3 or -3.
		for (int i = 0; i < 600 && line.generatedCoins.Concat(line.generatedTimes).Concat(line.generatedMagnets).All(p => !p.activeSelf || Mathf.Abs(p.transform.position.x) != 3f); i++)
			Host.Frames(1);
		// A dropped pickup lies on the caravan's row and can still be collected.
		Assert.Contains(line.generatedCoins.Concat(line.generatedTimes).Concat(line.generatedMagnets), p => p.GetComponent<Collectable>().isActive && Mathf.RoundToInt(p.transform.position.z) == Mathf.RoundToInt(caravan.transform.position.z));
		NoExceptions();
	}

	[Fact]
	public void ACarHitInjuresThePlayer()
	{
		StartRun();
		int z = RowAhead(SubLineType.Road);
		// The player stands on the road itself and waits up to 600 frames for a car.
		Place(0.5f, z);
		int health = Master.health;
		for (int i = 0; i < 600 && Master.health == health; i++)
			Host.Frames(1);
		Assert.Equal(health - 1, Master.health);
		NoExceptions();
	}

	// ---- Pickups

	[Fact]
	public void ACoinGoesToTheRunCoins()
	{
		StartRun();
		var coin = Find(l => l.generatedCoins);
		StandOn(coin);
		Assert.True(Master.coins > 0);
		Assert.False(coin.GetComponent<Collectable>().isActive);
		NoExceptions();
	}

	[Fact]
	public void TimeGivesEveryBombMoreTimeAndTheGateTimerToo()
	{
		StartRun();
		var time = Find(l => l.generatedTimes);
		var bomb = Bombs.bombList.First(b => b.active);
		// Timer plus the current time is the bomb's end time, so the time spent walking does not
		// count. For example, timer 20 at time 5 gives 25; after the pickup at time 7 with timer
		// 24 it is 31, past 25 + 1.
		float before = bomb.timer + Time.time;
		StandOn(time);
		Assert.True(bomb.timer + Time.time > before + 1f);
		NoExceptions();
	}

	[Fact]
	public void AMagnetPullsItemsInRangeOnEachLanding()
	{
		StartRun();
		var magnet = Find(l => l.generatedMagnets);
		StandOn(magnet);
		Assert.True(Master.player.magnetTime > 0f);
		var coin = Find(l => l.generatedCoins);
		// The side is chosen toward the centre, so two cells from the coin stays inside the
		// borders.
		float side = coin.transform.position.x > 0f ? -1f : 1f;
		Place(coin.transform.position.x + 2f * side, Mathf.RoundToInt(coin.transform.position.z));
		for (int i = 0; i < 90 && !coin.activeInHierarchy; i++)
			Host.Frames(1);
		Do(side < 0 ? "button right" : "button left");   // lands one cell from the coin
		// Checked with no wait: the pull happens on the landing itself.
		Assert.False(coin.GetComponent<Collectable>().isActive);
		NoExceptions();
	}

	[Fact]
	public void ALetterIsCollectedAndAFullThemeShowsTheNewThemeCard()
	{
		StartRun();
		var letters = Singleton<ThemeLetters>.Instance;
		var letter = Find(l => l.generatedLetters);
		char c = letter.GetComponent<Collectable>().letter;
		var theme = Data.themeLetters[0];
		// Every slot of theme 0 except those holding the letter found is marked collected, so
		// picking it up completes the theme.
		for (int i = 0; i < theme.collected.Length; i++)
			if (letters.themeLettersList[0][i] != c) theme.collected[i] = true;
		StandOn(letter);
		Assert.True(Data.themeLetters[0].completed);
		Host.Seconds(2f);
		var card = Ui.screenGame.uiGameNotification;
		Assert.True(card.contentTheme.activeSelf);
		// The new-theme card pauses the game.
		Assert.True(GameStateManager.isPaused);
		NoExceptions();
	}

	[Fact]
	public void FlashAndEmpPickupsFillTheButtons()
	{
		StartRun(rank: 2);
		Data.flashCount = 0;
		Data.empCount = 0;
		var emp = Find(l => l.generatedEMP);   // laid at rank 2 with none in hand
		StandOn(emp);
		Assert.Equal(1, (int)Data.empCount);
		Host.Seconds(3.5f);   // the collected EMP goes back to its pool once
		Assert.DoesNotContain(Ground.levelLines, l => l.generatedEMP.Contains(emp));
		var flash = Find(l => l.generatedFlash);   // laid beside a sniper while none was ever used
		StandOn(flash);
		Assert.Equal(1, (int)Data.flashCount);
		NoExceptions();
	}

	[Fact]
	public void AFriendsBoxGivesCoinsOrAFlash()
	{
		StartRun();
		// Adding a friend lets a friend's box be laid; Find also records the visit under the
		// friend's id.
		Singleton<LeaderboardData>.Instance.fbFriends.Add(new LeaderboardData.SL_FBFriend { id = "42", name = "Friend" });   // as a signed-in player's friends
		var box = Find(l => l.generatedFriends);
		Assert.Contains(Data.visitedFriends, v => v.fbid == "42");
		int coins = Master.coins, flashes = Data.flashCount;
		// One row before the box, so the hop up lands on it.
		Place(box.transform.position.x, Mathf.RoundToInt(box.transform.position.z) - 1);
		Do("button up");
		// The exclusive or requires exactly one reward: either 40 coins or one flash, not both and
		// not neither.
		Assert.True(Master.coins == coins + 40 ^ Data.flashCount == flashes + 1);
		NoExceptions();
	}

	// ---- Enemies

	[Fact]
	public void ASniperFiresAtThePlayerInItsLineOfFire()
	{
		StartRun(rank: 2);
		var sniper = Find(l => l.generatedSnipers);
		int health = Master.health;
		// Placing again every 0.2 s clears any immunity and keeps the player in line with the
		// sniper, for at most 300 tries.
		for (int i = 0; i < 300 && Master.health == health; i++)
		{
			Place(sniper.transform.position.x + 3f, Mathf.RoundToInt(sniper.transform.position.z));
			Host.Seconds(0.2f);
		}
		Assert.Equal(health - 1, Master.health);
		NoExceptions();
	}

	[Fact]
	public void ATurnedSnipersLineOfFireCoversOnlyTheCellsAlongIt()
	{
		StartRun(rank: 2);
		var sniper = Find(l => l.generatedSnipers).GetComponent<Sniper>();
		// The other snipers are switched off so that only this one can fire.
		foreach (var other in UnityEngine.Object.FindObjectsOfType<Sniper>().Where(u => u != sniper))
			other.gameObject.SetActive(false);
		// Every direction is set to 60 degrees, matching the turned rotation, so the sniper keeps
		// aiming the same way.
		sniper.directions = new[] { 60f, 60f, 60f };
		sniper.sniper.localRotation = Quaternion.Euler(0f, 60f, 0f);
		Vector3 s = sniper.transform.position;
		Place(s.x + 3f, Mathf.RoundToInt(s.z));   // across the sniper's row: beside the line of fire
		Assert.False(HitWithin(3f));
		Place(s.x + 1f, Mathf.RoundToInt(s.z));   // on it
		Assert.True(HitWithin(3f));
		NoExceptions();
	}

	// Waits until the player's health drops (at most seconds); returns whether it did.
	bool HitWithin(float seconds)
	{
		int health = Master.health;
		// At 30 frames per second: 3 s gives at most 90 frames, and the loop stops at the first
		// drop.
		for (int i = 0; i < seconds * 30 && Master.health == health; i++)
			Host.Frames(1);
		return Master.health < health;
	}

	[Fact]
	public void AGrenadiersGrenadeBlowsUpTheSquareThePlayerStandsIn()
	{
		StartRun(rank: 4);
		var grenadier = Find(l => l.generatedGrenadier);
		int health = Master.health;
		Place(grenadier.transform.position.x + 3f, Mathf.RoundToInt(grenadier.transform.position.z));
		bool squareUnderPlayer = false;
		for (int i = 0; i < 240 && Master.health == health; i++)
		{
			// Sampled before each frame, so the last value tells whether a blast square lay on the
			// player's cell just before the hit.
			squareUnderPlayer = UnityEngine.Object.FindObjectsOfType<ExplosionSquare>().Any(q => Vector3.Distance(q.transform.position, Cell) < 0.5f);
			Host.Frames(1);
		}
		Assert.Equal(health - 1, Master.health);
		Assert.True(squareUnderPlayer);
		NoExceptions();
	}

	[Fact]
	public void ADronesSquareFiresAtThePlayerThenCoolsDown()
	{
		StartRun(rank: 4);
		var drone = Find(l => l.generatedDrone).GetComponent<DronePilot>();
		int health = Master.health;
		Place(drone.explosionSquare.position.x, Mathf.RoundToInt(drone.explosionSquare.position.z));   // 1.5 s
		Assert.Equal(health - 1, Master.health);
		Host.Seconds(1.1f);   // the hit's immunity is over; the drone cools down 4.5 s
		Assert.False(Master.player.immortal);
		// One second (30 frames) inside the cool-down passes with no hit.
		Assert.False(HitWithin(1f));
		drone.Pause();   // as the level's units are paused under a card: it holds its fire
		Assert.False(HitWithin(3f));
		drone.Unpause();
		// Unpaused, and with the cool-down over, it hits again within a second.
		Assert.True(HitWithin(1f));
		drone.Stun(10f);   // stunned (a flash) while it cools down: it stays still until the stun ends
		Host.Seconds(5f);
		Assert.False(drone.droneMoveAnimator.enabled);
		NoExceptions();
	}

	[Fact]
	public void ATaserAimsThenFreezesThePlayer()
	{
		StartRun(rank: 4);
		var taser = Find(l => l.generatedTaser);
		// Paused before placing, so the taser cannot fire during the 1.5 s Place waits.
		taser.GetComponent<TaserUnit>().Pause();   // as the level's units are paused under a card: it holds its fire
		Place(taser.transform.position.x + 2f, Mathf.RoundToInt(taser.transform.position.z));   // 1.5 s
		Assert.False(Master.player.frozen);
		taser.GetComponent<TaserUnit>().Unpause();
		for (int i = 0; i < 90 && !Master.player.frozen; i++)
			Host.Frames(1);
		Assert.True(Master.player.frozen);
		Vector3 cell = Cell;
		Do("button up");
		// A frozen player ignores the move.
		Assert.Equal(cell, Cell);
		Host.Seconds(2.5f);
		Assert.False(Master.player.frozen);
		NoExceptions();
	}

	[Fact]
	public void TheFlashButtonStunsEveryUnitAndCoolsDown()
	{
		StartRun(rank: 2);
		var sniper = Find(l => l.generatedSnipers);
		// Moves the game on until the sniper's line is on the current level, since the flash stuns
		// that level's units.
		while (Master.level < Ground.levelLines.First(l => l.generatedSnipers.Contains(sniper)).level)
			Master.NextGame();
		Data.flashCount = 2;
		// Refreshes the button for the new count of 2 before it is clicked.
		Ui.screenGame.UpdateConsumablesUI();
		Do("click Canvas/ScreenGame/MainContainer/ButtonFlash");
		var units = Ground.levelLines.Where(l => l.level == Master.level).SelectMany(l => l.generatedSnipers).Select(g => g.GetComponent<BaseUnit>()).ToList();
		Assert.NotEmpty(units);
		Assert.All(units, u => Assert.True(u.isStunned));
		Assert.Equal(1, (int)Data.flashCount);
		// A second use during the cool-down spends nothing.
		Master.UseFlash();   // cooling down
		Assert.Equal(1, (int)Data.flashCount);
		NoExceptions();
	}

	// ---- Injuries, death, revive

	[Fact]
	public void AHitTakesArmourAndGivesBlinkingImmunityUntilDeathAtZero()
	{
		StartRun();
		int health = Master.health;
		Master.player.SetInjure(Bounce.Direction.LEFT, InjureType.car);
		Assert.Equal(health - 1, Master.health);
		Assert.True(Master.player.immortal);
		// A second hit while immune takes nothing.
		Master.player.SetInjure(Bounce.Direction.LEFT, InjureType.car);   // immune
		Assert.Equal(health - 1, Master.health);
		Host.Seconds(3f);
		Assert.False(Master.player.immortal);
		// Immunity is cleared before each hit, so health - 1 more hits bring health to 0; for
		// example, from 3: the first hit leaves 2, then i = 1 and 2 take it to 0.
		for (int i = 1; i < health; i++) { Master.player.immortal = false; Master.player.SetInjure(Bounce.Direction.LEFT, InjureType.sniper); }
		Assert.Equal(0, Master.health);
		Assert.True(Master.player.death);
		Assert.False(Master.player.canMove);
		NoExceptions();
	}

	void Die()
	{
		// One hit per point of health, each with immunity cleared; the 2.5 s wait lets the revive
		// screen come up.
		for (int i = Master.health; i > 0; i--) { Master.player.immortal = false; Master.player.SetInjure(Bounce.Direction.LEFT, InjureType.car); }
		Host.Seconds(2.5f);
	}

	[Fact]
	public void ReviveForMoneyGivesOneHealthAndARespawn()
	{
		StartRun();
		Data.money = 5;
		Die();
		Assert.Equal(UiManager.Screens.Revive, Ui.currentScreen);
		Do("click Canvas/ScreenRevive/ButtonRevive");   // no video: it asks money
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.Equal(1, Master.health);
		// The revive costs 2 money: 5 becomes 3.
		Assert.Equal(3, (int)Data.money);
		Assert.True(Master.player.canMove);
		NoExceptions();
	}

	[Fact]
	public void ReviveWithoutMoneyOpensTheStoreAndHomeDeclines()
	{
		StartRun();
		Data.money = 0;
		Die();
		Do("click Canvas/ScreenRevive/ButtonRevive");
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.Store, Ui.currentScreen);
		// The save timer is held while the store is open from the revive screen.
		Assert.True(Master.pauseSaveTimer);
		// Returns to the revive screen as leaving the store would, with a 0.3 s switch.
		Ui.SwitchToScreen(UiManager.Screens.Revive, 0.3f);
		Host.Seconds(1f);
		Do("click Canvas/ScreenRevive/ButtonHome");
		Host.Seconds(2f);
		Assert.True(Master.isGameEnded);
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);
		NoExceptions();
	}

	[Fact]
	public void TheReviveTimerRunsOutIntoTheAftermatch()
	{
		StartRun();
		Die();
		Assert.Equal(UiManager.Screens.Revive, Ui.currentScreen);
		// Eight seconds is longer than the revive screen's countdown.
		Host.Seconds(8f);
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);
		NoExceptions();
	}

	// ---- Checkpoint, aftermatch

	// Stands before the gate, defuses the level's bombs (the gate timer starts), waits (past the timer when late), enters.
	void OpenAndEnterTheGate(bool late)
	{
		int gate = Mathf.RoundToInt(Ground.levelLines.First(l => l.level == Master.level && l.CompareTag("Line_CP")).subLines.First(s => s.type == SubLineType.Checkpoint).position.z);
		Place(0.5f, gate - 1);
		foreach (var bomb in Bombs.bombList.Where(b => b.active && b.level == Master.level)) bomb.Defuse();
		// A late entry waits 12 s, past the gate timer that started with the defusing; otherwise
		// 0.5 s.
		Host.Seconds(late ? 12f : 0.5f);
		Do("button up");
		Host.Seconds(2.5f);
	}

	[Fact]
	public void TheGateBanksTheRunCoinsShowsHQAndContinueStartsTheNextLevel()
	{
		StartRun(rank: 1);
		int saved = Data.coins;
		Master.AddCoin(7);
		OpenAndEnterTheGate(false);
		// Entering in time adds the 7 run coins to the saved coins.
		Assert.Equal(saved + 7, (int)Data.coins);
		Assert.Equal(UiManager.Screens.HQ, Ui.currentScreen);
		Host.Seconds(3f);   // Continue fades in
		// The Continue button is found by name under the HQ screen and clicked by its path.
		Do("click " + Host.PathOf(Ui.screenHQ.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "ButtonContinue").transform));
		Host.Seconds(2f);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.Equal(1, Master.level);
		// The next level's bombs are armed once it starts.
		Assert.All(Bombs.bombList.Where(b => b.level == 1), b => Assert.True(b.active));
		NoExceptions();
	}

	[Fact]
	public void ALateGateDropsTheRunCoins()
	{
		StartRun(rank: 1);
		int saved = Data.coins;
		Master.AddCoin(7);
		OpenAndEnterTheGate(true);
		Assert.Equal(saved, (int)Data.coins);
		// After a late entry, the run's coins are dropped rather than added to the saved coins.
		Assert.Equal(0, Master.coins);
		NoExceptions();
	}

	[Fact]
	public void ARankUpAtTheGateShowsThePromotion()
	{
		StartRun();
		OpenAndEnterTheGate(false);
		Assert.Equal(UiManager.Screens.Promotion, Ui.currentScreen);
		Assert.Equal(1, (int)Data.rank);   // three bombs make rank 1
		NoExceptions();
	}

	[Fact]
	public void TheAftermatchShowsTheRunAndSavesTheHighscore()
	{
		StartRun();
		// The quest is switched on so that the money saved is counted in its stat.
		Singleton<QuestManager>.Instance.GetAllQuests().First(q => q.GetType() == Quest.Type.SaveOrBuyMoney).IsActive = true;
		int money = Data.money, saved = Data.stats.saveOrBuyMoney;
		Master.AddCoin(9);
		Master.AddMoney(2);   // a minigame's reward
		Master.AddDefusedBomb(3);
		Master.EndGame(true);
		Host.Seconds(2f);
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);
		// The highscore comes from the 3 defused bombs.
		Assert.Equal(3, (int)Data.highscore);
		Assert.Equal(money + 2, (int)Data.money);
		Assert.Equal(saved + 2, Data.stats.saveOrBuyMoney);   // saved once
		string screen = Host.DescribeScreen();
		// The aftermatch screen shows the run's 9 coins and 3 bombs as quoted texts.
		Assert.Contains("\"9\"", screen);
		Assert.Contains("\"3\"", screen);
		Do("click Canvas/ScreenAftermatch/ButtonContinue");
		Host.Seconds(2f);
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		NoExceptions();
	}

	[Fact]
	public void AfterARankUpTheAftermatchContinuesToThePromotion()
	{
		StartRun();
		// Three defused bombs raise rank 0 to rank 1, so the aftermatch leads on to the promotion
		// screen.
		for (int i = 0; i < 3; i++) Master.AddDefusedBomb();
		Master.EndGame(true);
		Host.Seconds(2f);
		Do("click Canvas/ScreenAftermatch/ButtonContinue");
		Host.Seconds(2f);
		Assert.Equal(UiManager.Screens.Promotion, Ui.currentScreen);
		NoExceptions();
	}

	// ---- Notifications, camera

	[Fact]
	public void MeetingANewEnemyShowsItsCardAndPausesUntilATouch()
	{
		StartRun(met: false);
		Host.Seconds(1.5f);
		var card = Ui.screenGame.uiGameNotification;
		if (!card.animationContainer.activeSelf)   // the first road started may lie on the next level (the camera starts at 0)
		{
			Master.NextGame();
			Host.Seconds(2.5f);
		}
		Assert.True(card.animationContainer.activeSelf);
		Assert.True(GameStateManager.isPaused);
		Assert.Contains(GameNotificationManager.Type.Cars, Data.gameNotifications);
		Assert.Contains("text \"Watch out for", Host.DescribeScreen());
		// The early tap is ignored and the game stays paused.
		Do("swipe tap");   // too early: the card stays 3 s
		Assert.True(GameStateManager.isPaused);
		Host.Seconds(3f);
		Do("swipe tap");
		Host.Seconds(1.5f);
		Assert.False(GameStateManager.isPaused);
		// Time scale is back to 1 once the card closes.
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("Watch out", Host.DescribeScreen());   // faded out with the card
		NoExceptions();
	}

	[Fact]
	public void TheCardsContinueUnpausesOnce()
	{
		StartRun(met: false);
		Host.Seconds(1.5f);
		Ui.screenGame.uiGameNotification.ExecuteButtonContinue();
		Host.Seconds(1.5f);
		Assert.False(GameStateManager.isPaused);
		Ui.screenGame.ExecuteButtonPause();
		// Still paused after 6 s: closing the card with Continue leaves no timer that would
		// unpause later.
		Host.Seconds(6f);   // the card's own timer would have run out by now
		Assert.True(GameStateManager.isPaused);
		Assert.Equal(0f, Time.timeScale);
		NoExceptions();
	}

	[Fact]
	public void TheCameraFollowsShakesOnAHitAndZoomsForAMinigame()
	{
		StartRun();
		var camera = Master.gameCamera.transform;
		Vector3 start = camera.position;
		// Three hops, then 2 s for the camera to catch up more than two rows ahead.
		for (int i = 0; i < 3; i++) Do("button up");
		Host.Seconds(2f);
		Assert.True(camera.position.z > start.z + 2f);
		Vector3 still = camera.localPosition;
		Master.player.SetInjure(Bounce.Direction.LEFT, InjureType.car);
		Host.Frames(2);
		// The hit shakes the camera, which shows up in its local position within 2 frames.
		Assert.NotEqual(still, camera.localPosition);
		var zoom = camera.GetComponent<CameraZoom>();
		// Starting a minigame on an armed bomb turns on the camera's zoom, set to 2.
		Master.ActivateMiniGame(Bombs.bombList.First(b => b.active));
		Assert.True(zoom.enabled);
		Assert.Equal(2f, zoom.zoom);
		NoExceptions();
	}
}
