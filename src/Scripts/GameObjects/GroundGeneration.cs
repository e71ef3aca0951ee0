/*
 * Builds the course as a chain of line prefabs laid end to end along +z, one difficulty level at a
 * time, and fills each line's spawn points with bombs, pickups, letters, friend boxes and enemy
 * units. GenerateStart clears the previous run and lays an opening line plus two levels; later
 * Generate calls, direct or delayed, append one more level each and release lines two levels
 * behind. GenerateLine is the single place a prefab is instantiated; it advances the shared
 * position cursor and bumps per-level and per-run counters that CalculateInteractables reads back.
 * Update, and the pause, stun and collect helpers, walk the parallel levelLineObjects and
 * levelLines lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroundGeneration : Singleton<GroundGeneration>
{
    /// <summary>
    /// One entry per difficulty step; Generate clamps its index to the last entry, so levels past
    /// the end of the list reuse the final settings.
    /// </summary>
    [SerializeField]
    public List<LevelSettings> levels;

    /// <summary>
    /// Regular line prefabs that Generate draws from at random; initLines, CPLines and SpaceLines
    /// hold the opening, checkpoint and spacer prefabs.
    /// </summary>
    public List<GameObject> lines;
    public List<GameObject> initLines;
    public List<GameObject> CPLines;
    public List<GameObject> SpaceLines;

    /// <summary>
    /// Kept parallel with levelLines: index i in both refers to the same instantiated line, and
    /// every add or remove touches both lists together.
    /// </summary>
    public List<GameObject> levelLineObjects = new List<GameObject>();
    public List<Line> levelLines = new List<Line>();

    public Transform playerPosition;

	/// <summary>
	/// Index of the most recently instantiated prefab, in whichever list it came from; Generate
	/// rerolls until its pick differs from it.
	/// </summary>
	private int lastLineID;
	private int levelStyleRandom;

	public bool isRestart { get; private set; }

	/// <summary>
	/// Insertion cursor: position is where the next line starts, and startPosition is where the
	/// current level's first line started, used as the origin for bomb timers.
	/// </summary>
	[NonSerialized]
	public Vector3 startPosition;
	[NonSerialized]
	public Vector3 position;
	/// <summary>
	/// Index into levels, clamped in Generate; it starts at the same value as currentLevel and both
	/// advance together.
	/// </summary>
	private int currentLevelMaxCount;
	private int currentLevel;
	/// <summary>
	/// Counters for the level being generated; Generate resets most of them, but currentFBFriend
	/// and currentEmp are reset only in GenerateStart, so those items appear at most once per run.
	/// </summary>
	private int currentCoins;
	private int currentTimes;
	private int currentMagnets;
	private int currentBombs;
	private int currentMinigames;
	private int currentSnipers;
	private int currentFBFriend;
	private int currentLetters;
	private int currentFlash;
	private int currentEmp;
	/// <summary>
	/// Extra seconds added to bomb timers; starts at 5 each level and grows 3.5 per timed bomb.
	/// </summary>
	private float timeBonus;

	private int minigame;

	public Material levelGreenMat_main;
	public Material levelGreenMat_planar;
	public Material levelGreenMat_water;

	public Material levelMeadowMat_main;
	public Material levelMeadowMat_planar;
	public Material levelMeadowMat_water;

	public Material levelWoodMat_main;
	public Material levelWoodMat_planar;
	public Material levelWoodMat_water;

	public Material levelDesertMat_main;
	public Material levelDesertMat_planar;
	public Material levelDesertMat_water;

    /// <summary>
    /// Curve sampled at (distance into level)/50 and scaled by 18 to add a non-linear part to bomb
    /// timers.
    /// </summary>
    public AnimationCurve ac;

	/// <summary>
	/// z where the last placed checkpoint line ends, used to tell grenadiers spawned just past it
	/// apart.
	/// </summary>
	public int lastCheckpoint = 0;

	/// <summary>
	/// The pools and bombs are released before the line objects are destroyed and the lists
	/// cleared, so nothing pooled stays attached to a destroyed line. The opening line plus two
	/// Generate calls leave two full levels ahead of the player. Theme style is drawn from
	/// 0..completedThemes, so one completed theme allows styles 0 or 1.
	/// </summary>
	public void GenerateStart()
	{
		isRestart = true;
		Bounce.instance.Restart ();
        Singleton<ObjectPoolManager>.Instance.ReleaseAll();
        Singleton<UiObjectPoolManager>.Instance.ReleaseAll();
		foreach (GameObject line in levelLineObjects)
		{
			Destroy(line);
		}
		levelLineObjects.Clear();
		levelLines.Clear();

		Singleton<BombManager>.Instance.Restart();
		playerPosition.position = new Vector3(0.5f, 0, 0);
		startPosition = Vector3.zero;
        position = Vector3.zero;
        lastCheckpoint = 0;
        lastLineID = 0;
        currentLevel = Singleton<GameSettings>.Instance.firstLevelDifficulty;
        currentLevelMaxCount = Singleton<GameSettings>.Instance.firstLevelDifficulty;
        currentCoins = 0;
        currentTimes = 0;
        currentMagnets = 0;
        currentBombs = 0;
        currentMinigames = 0;
        currentSnipers = 0;
        currentFBFriend = 0;
        currentLetters = 0;
        currentFlash = 0;
        currentEmp = 0;
		Singleton<ThemeLetters>.Instance.GenerateRandomCharacter();
		int themesCount = Singleton<ThemeLetters>.Instance.completedThemes + 1;
		levelStyleRandom = UnityEngine.Random.Range(0, themesCount);

        // The tutorial start uses opening prefab 1 and every other start uses prefab 0.
        if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Start)
		{
			GenerateLine(1, initLines);
		}
		else
		{
			GenerateLine(0, initLines);
		}
		Generate();
		Generate();
	}

	void Awake()
    {
        instance = this;
    }

	Transform cameraTransform;

	void Start()
	{
        cameraTransform = Singleton<GameMaster>.Instance.gameCamera.transform;
		GenerateStart();
	}

	void Update()
	{
		// isRestart stays true only until the first Update after GenerateStart.
		isRestart = false;

		// Sentinel at z 200, so with no water sub-line nearby the distance exceeds 3 and the river
		// sound stops.
		Vector3 nearestWaterLinePos = new Vector3(20, 20, 200);
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			Line l = levelLines[i];
			foreach (var subLine in l.subLines)
			{
				if (subLine.type == SubLineType.Water)
				{
					if (Mathf.Abs(subLine.position.z - playerPosition.position.z) < Mathf.Abs(nearestWaterLinePos.z - playerPosition.position.z))
					{
						nearestWaterLinePos = subLine.position;
					}
				}
			}
		}

		float dist = Mathf.Abs(nearestWaterLinePos.z - playerPosition.position.z);

		// Volume falls linearly with distance: at 0 it is 0.2, at 1.5 it is 0.1, and beyond 3 the
		// source is stopped.
		if (dist <= 3.0f)
		{
			Singleton<AudioManager>.Instance.soundAudioSourceRiver.volume = 0.2f * ((3.0f - dist) / 3.0f);
			if (!Singleton<AudioManager>.Instance.soundAudioSourceRiver.isPlaying)
			{
				Singleton<AudioManager>.Instance.soundAudioSourceRiver.Play();
			}
        } else
		{
			if (Singleton<AudioManager>.Instance.soundAudioSourceRiver.isPlaying)
			{
				Singleton<AudioManager>.Instance.soundAudioSourceRiver.Stop();
			}
		}

		// Loops over levelLineObjects.Count but reads levelLines, relying on the two lists staying
		// the same length.
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			Line l = levelLines[i];
			if (l.currentTransform != null)
			{
				float z = l.currentTransform.position.z;
				float lineEnd = z + l.height;
				// Window runs from camera z + 18 to camera z + 46; a line counts as visible when
				// its start or its end z lies inside it.
				float visibleFrom = cameraTransform.position.z - 10 + 28;
				float visibleTo = cameraTransform.position.z + 14 + 32;
				if ((lineEnd <= visibleTo && lineEnd >= visibleFrom) || (z <= visibleTo && z >= visibleFrom))
				{
					l.isVisible = true;
				}
				else
				{
					l.isVisible = false;
				}
			}

			if (l.checkpoint != null)
			{
				l.checkpoint.PublicUpdate();
			}
		}
	}

	/// <summary>
	/// Per-level quotas read by Generate and CalculateInteractables; height also sets how many
	/// regular lines a level gets.
	/// </summary>
	[Serializable]
	public struct LevelSettings
	{
		public int height;
		public int coins;
		public int times;
		public int magnets;
		public int bombs;
		public int snipers;
	}

	/// <summary>
	/// Defers Generate by the given delay through CoroutineUtil.WaitForRealSeconds.
	/// </summary>
	public void Generate(float delay)
	{
		StartCoroutine(IE_Generate(delay));
	}

	IEnumerator IE_Generate(float delay)
	{
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
		Generate();
	}

	/// <summary>
	/// Clamping keeps levels[currentLevelMaxCount] valid for every later read in this method and in
	/// GenerateLine.
	/// </summary>
	public void Generate()
	{
		if (currentLevelMaxCount >= levels.Count)
		{
			currentLevelMaxCount = levels.Count - 1;
		}
		Debug.Log("Generate Level");
		// Lines whose level is two behind currentLevel are released unless tagged Line_CP or
		// Line_FIRST or marked destroyLater; anything older is released outright. With
		// currentLevel 5, level-3 checkpoint lines survive and all level-2 lines go. The i-- keeps
		// the loop from skipping the element shifted into slot i.
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			Line line = levelLines[i];
			if (line.level + 2 == currentLevel)
			{
				if (!(line.tag == "Line_CP" || line.tag == "Line_FIRST") && !line.destroyLater)
				{
					line.ReleaseObjectsAtPool();
					Destroy(levelLineObjects[i]);
					levelLineObjects.RemoveAt(i);
					levelLines.RemoveAt(i);
					i--;
				}
			} else if (line.level + 2 <= currentLevel)
			{
				line.ReleaseObjectsAtPool();
				Destroy(levelLineObjects[i]);
				levelLineObjects.RemoveAt(i);
				levelLines.RemoveAt(i);
				i--;
			}
		}
		// Letters and flash reset per level here; friend and EMP counters do not.
		currentCoins = 0;
		currentTimes = 0;
		currentMagnets = 0;
		currentBombs = 0;
		currentMinigames = 0;
		currentSnipers = 0;
		currentFlash = 0;
		currentLetters = 0;
		timeBonus = 5.0f;

		// A level gets a minigame slot 65% of the time, only past level 1 and at rank 1 or higher;
		// the tutorial forces one at level 1.
		if (UnityEngine.Random.value < 0.65f && Singleton<MiniGamePreferences>.Instance.isAnyAvailable && currentLevel > 1 && Singleton<RankPreferences>.Instance.currentRank >= 1)
		{
			minigame = 1;
		} else
		{
			minigame = 0;
		}
		if (Singleton<TutorialManager>.Instance.activated && currentLevel == 1)
		{
			minigame = 1;
		}
		Line randomLine;
		for (int i = 0; i <= levels[currentLevelMaxCount].height; i++)
		{
			if (i == 0)
			{
				startPosition = position;
			}

			// Picks a prefab index different from the previous one; a prefab whose minLevel
			// exceeds currentLevel is rejected by forcing rand back to lastLineID so the loop
			// repeats.
			int rand;
			do
			{
				rand = UnityEngine.Random.Range(0, lines.Count);
                randomLine = lines[rand].GetComponent<Line>();

				if (randomLine.minLevel > currentLevel)
				{
					rand = lastLineID;
				}
			}
			while (rand == lastLineID);

			// During the tutorial's first level the random pick is overridden with fixed prefab
			// indexes chosen from lastLineID.
			if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Start && currentLevel == 0)
			{
				if (lastLineID == 1)
				{
					rand = 52;
				}
				else
				{
					rand = 25;
				}
			}

			int coinsCount = 0;
			int bombsCount = 0;
			int timesCount = 0;
			int magnetCount = 0;
			int snipersCount = 0;
			int minigamesCount = 0;

			// Counts are computed per line from the level quota and what this level has placed so
			// far; GenerateLine updates those counters as it places items.
			bombsCount = CalculateInteractables(i, levels[currentLevelMaxCount].bombs, currentBombs);
			minigamesCount = CalculateInteractables(i, minigame, currentMinigames);
			coinsCount = CalculateInteractables(i, levels[currentLevelMaxCount].coins, currentCoins);
			timesCount = CalculateInteractables(i, levels[currentLevelMaxCount].times, currentTimes);
			magnetCount = CalculateInteractables(i, levels[currentLevelMaxCount].magnets, currentMagnets);
			snipersCount = CalculateInteractables(i, levels[currentLevelMaxCount].snipers, currentSnipers);
			if (Singleton<RankPreferences>.Instance.currentRank == 0)
			{
				snipersCount = 0;
			}
			// The checkpoint line is marked destroyLater so it survives the first cleanup pass;
			// lastCheckpoint records the cursor after placement, which is the checkpoint's far
			// end.
			if (i == levels[currentLevelMaxCount].height)
			{
				if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Start && currentLevel == 0)
				{
					GenerateLine(4, CPLines, true, currentLevel);
				}
				else
				{
					GenerateLine(UnityEngine.Random.Range(0, CPLines.Count), CPLines, true, currentLevel);
					lastCheckpoint = (int)position.z;
				}
			}
			else if (i >= levels[currentLevelMaxCount].height - 2)
			{
				if (i == 0 && currentLevel >= 1)
				{
					GenerateLine(UnityEngine.Random.Range(0, SpaceLines.Count), SpaceLines, true, currentLevel);
				}
				GenerateLine(rand, lines, true, currentLevel, coinsCount, bombsCount, timesCount, magnetCount, snipersCount, minigamesCount);
			}
			else
			{
				// From level 1 on, a spacer line is inserted before each level's first regular
				// line.
				if (i == 0 && currentLevel >= 1)
				{
					GenerateLine(UnityEngine.Random.Range(0, SpaceLines.Count), SpaceLines, false, currentLevel);
				}
				GenerateLine(rand, lines, false, currentLevel, coinsCount, bombsCount, timesCount, magnetCount, snipersCount, minigamesCount);
			}
		}
		currentLevel++;
		currentLevelMaxCount++;
	}

	/// <summary>
	/// Instantiates one prefab at the cursor, records it in both lists and moves the cursor by its
	/// height: at z 10 with height 3 the next line starts at 13. Spawns are then filled in a fixed
	/// order (bomb, minigame, coins, times, magnets, letter, friend, units), each claiming a spawn
	/// by clearing spawnsAvailability, so earlier kinds get first choice.
	/// </summary>
	private void GenerateLine(int idLine, List<GameObject> listLines, bool destroyLater = false, int level = -1,
		int coins = 0, int bombs = 0, int times = 0, int magnets = 0, int snipers = 0, int minigames = 0)
	{
		lastLineID = idLine;

		GameObject lineObject = Instantiate<GameObject>(listLines[idLine]);
		Line line = lineObject.GetComponent<Line>();
		// Style 0..3 maps to green, desert, wood and meadow materials; other values leave the
		// prefab's own materials.
		if (levelStyleRandom == 0)
		{
			line.SwitchMaterial(levelGreenMat_main, levelGreenMat_planar, levelGreenMat_water);
		}
		else if (levelStyleRandom == 1)
		{
			line.SwitchMaterial(levelDesertMat_main, levelDesertMat_planar, levelDesertMat_water);
		}
		else if (levelStyleRandom == 2)
		{
			line.SwitchMaterial(levelWoodMat_main, levelWoodMat_planar, levelWoodMat_water);
		}
		else if (levelStyleRandom == 3)
		{
			line.SwitchMaterial(levelMeadowMat_main, levelMeadowMat_planar, levelMeadowMat_water);
		}
            line.ID = idLine;
		line.destroyLater = destroyLater;
		line.level = level;
		levelLineObjects.Add(lineObject);
		levelLines.Add(line);
		lineObject.transform.position = position;
		lineObject.transform.SetParent(transform);
		position = new Vector3(position.x, position.y, position.z + line.height);

		int r;

		// At most one bomb per line, even when bombs is greater than 1.
		if (bombs > 0 && line.spawns.Count > 0)
		{
			r = UnityEngine.Random.Range(0, line.spawns.Count);
			line.spawnsAvailability[r] = false;
			GameObject bomb = Singleton<ObjectPoolManager>.Instance.bombPool.Get();
			bomb.transform.position = line.spawns[r].transform.position;
			bomb.SetActive(true);
			currentBombs++;
			bombs--;
			Singleton<BombManager>.Instance.AddBomb(bomb);
			Bomb bScript = bomb.GetComponent<Bomb>();
			bScript.Init();
			bScript.line = line;
			// Tutorial phases add 25 s at level 0 and 15 s at level 1 on top of the running bonus.
			if (Singleton<TutorialManager>.Instance.state < TutorialManager.State.Promotion && currentLevel == 0)
			{
				timeBonus += 25.0f;
			}
			if (Singleton<TutorialManager>.Instance.state < TutorialManager.State.SwitchToCharacters && currentLevel == 1)
			{
				timeBonus += 15.0f;
			}
			// With d = cursor z − level start − 1 (cursor already past this line), timer = 0.9·d +
			// 18·ac(d/50) + timeBonus; for d 20, a curve value of 0.5 and bonus 5 that gives 18 +
			// 9 + 5 = 32 s. Each bomb then raises the bonus by 3.5.
			bScript.timer = ((this.position.z - startPosition.z - 1.0f) * 0.9f) + ac.Evaluate((this.position.z - startPosition.z - 1.0f) / 50.0f) * 18.0f + timeBonus;
			timeBonus += 3.5f;
			bScript.level = level;
            line.generatedBombs.Add(bomb);
		}

		// Gets a single random spawn attempt; if that spawn is taken, no minigame is placed on
		// this line.
		if (Singleton<MiniGamePreferences>.Instance.isAnyAvailable && minigames > 0 && line.spawns.Count > 0)
		{
			r = UnityEngine.Random.Range(0, line.spawns.Count);
			if (line.spawnsAvailability[r])
			{
				MiniGamePreferences mgPrefs = Singleton<MiniGamePreferences>.Instance;
				line.spawnsAvailability[r] = false;
				GameObject miniGame = Singleton<ObjectPoolManager>.Instance.bombMiniGameBonusPool.Get();
				miniGame.transform.position = line.spawns[r].transform.position;
				miniGame.SetActive(true);
				currentMinigames++;
				Singleton<BombManager>.Instance.AddBomb(miniGame);
				BombBonus bombMgBonus = miniGame.GetComponent<BombBonus>();
				bombMgBonus.Init();
				bombMgBonus.line = line;
				List<MiniGameType> availableMiniGameTypes = new List<MiniGameType>();
				if (mgPrefs.isFusesAvailable)
				{
					availableMiniGameTypes.Add(MiniGameType.Fuses);
				}
				if (mgPrefs.isCodeLockAvailable)
				{
					availableMiniGameTypes.Add(MiniGameType.CodeLock);
				}
				if (mgPrefs.isDestroyChipAvailable)
				{
					availableMiniGameTypes.Add(MiniGameType.DestroyChip);
				}
				if (mgPrefs.isVoltageStabilizationAvailable)
				{
					availableMiniGameTypes.Add(MiniGameType.VoltageStabilization);
				}
				if (mgPrefs.isCutWireAvailable)
				{
					availableMiniGameTypes.Add(MiniGameType.CutWire);
				}
				// The type is drawn from the minigame types whose preference flag is set, using
				// the same timer formula as bombs.
				bombMgBonus.miniGameType = availableMiniGameTypes[UnityEngine.Random.Range(0, availableMiniGameTypes.Count)];
				bombMgBonus.timer = ((this.position.z - startPosition.z - 1.0f) * 0.9f) + ac.Evaluate((this.position.z - startPosition.z - 1.0f) / 50.0f) * 18.0f + timeBonus;
				timeBonus += 3.5f;
				bombMgBonus.level = level;

				line.generatedBombs.Add(miniGame);
				Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Minigames, line.level);
			}
		}

		// The attempt counter is shared by the inner search and the outer loop, so all coins on a
		// line together get about 50 picks before giving up.
		if (coins > 0 && line.spawns.Count > 0)
		{
			int count = 0;
			do
			{
				do
				{
					r = UnityEngine.Random.Range(0, line.spawns.Count);
					count++;
				}
				while (count < 50 && !line.spawnsAvailability[r]);

				if (count < 50)
				{
					line.spawnsAvailability[r] = false;

					// A coin slot becomes a flash pickup at most once per level, only on lines
					// that also have units, for players at rank above 1 who have never used or
					// held one.
					if (Singleton<GameSettings>.Instance.data.usedFlash == 0 && currentFlash < 1 && snipers > 0 && (int)Singleton<GameSettings>.Instance.data.flashCount == 0 &&
						Singleton<RankPreferences>.Instance.currentRank > 1)
					{
						GameObject flash = Singleton<ObjectPoolManager>.Instance.flashPool.Get();
						flash.transform.position = line.spawns[r].transform.position;
						flash.SetActive(true);
						Collectable item = flash.GetComponent<Collectable>();
						item.Activate();
						item.line = line;
						currentCoins++;
						currentFlash++;
						coins--;
						line.generatedFlash.Add(flash);
					}
					else if (currentEmp < 1 && line.generatedBombs.Count > 0 && (int)Singleton<GameSettings>.Instance.data.empCount == 0 && Singleton<RankPreferences>.Instance.currentRank > 1)
					{
						// The EMP pickup (its pool, Line.generatedEMP): once a run, beside a bomb, while the player holds none.
						GameObject emp = Singleton<ObjectPoolManager>.Instance.empPool.Get();
						emp.transform.position = line.spawns[r].transform.position;
						emp.SetActive(true);
						Collectable item = emp.GetComponent<Collectable>();
						item.Activate();
						item.line = line;
						currentCoins++;
						currentEmp++;
						coins--;
						line.generatedEMP.Add(emp);
					}
					else
					{
						GameObject coin = Singleton<ObjectPoolManager>.Instance.coinPool.Get();
						coin.transform.position = line.spawns[r].transform.position;
						coin.SetActive(true);
						Collectable item = coin.GetComponent<Collectable>();
						item.Activate();
						item.line = line;
						currentCoins++;
						coins--;
						line.generatedCoins.Add(coin);
					}
				}

				count++;
			}
			while (coins > 0 && count < 50);
		}

		// Time pickups are placed only while this level's bomb count is still below its quota.
		if (times > 0)
		{
			if (currentBombs < levels[currentLevelMaxCount].bombs && line.spawns.Count > 0)
			{
				int count = 0;
				do
				{
					do
					{
						r = UnityEngine.Random.Range(0, line.spawns.Count);
						count++;
					}
					while (count < 50 && !line.spawnsAvailability[r]);

					if (count < 50)
					{
						line.spawnsAvailability[r] = false;
						GameObject coin = Singleton<ObjectPoolManager>.Instance.timePool.Get();
						coin.transform.position = line.spawns[r].transform.position;
						coin.SetActive(true);
						Collectable item = coin.GetComponent<Collectable>();
						item.Activate();
						item.line = line;
						currentTimes++;
						times--;
						line.generatedTimes.Add(coin);
					}

					count++;
				}
				while (times > 0 && count < 50);
			}
		}

		// Magnets are also capped by the level's magnet quota, not just the per-line count.
		if (magnets > 0)
		{
			if (currentMagnets < levels[currentLevelMaxCount].magnets && line.spawns.Count > 0)
			{
				int count = 0;
				do
				{
					do
					{
						r = UnityEngine.Random.Range(0, line.spawns.Count);
						count++;
					}
					while (count < 50 && !line.spawnsAvailability[r]);

					if (count < 50)
					{
						line.spawnsAvailability[r] = false;
						GameObject magnet = Singleton<ObjectPoolManager>.Instance.magnetPool.Get();
						magnet.transform.position = line.spawns[r].transform.position;
						magnet.SetActive(true);
						Collectable item = magnet.GetComponent<Collectable>();
						item.Activate();
						item.line = line;
						currentMagnets++;
						magnets--;
						line.generatedMagnets.Add(magnet);
					}

					count++;
				}
				while (magnets > 0 && count < 50);
			}
		}
		// At most one letter per level, from level 1 onward, while some theme is unfinished.
		if (line.spawns.Count > 0 && currentLetters < 1 && currentLevel >= 1 && !Singleton<ThemeLetters>.Instance.IsAllThemeCompleted())
		{
			int count = 0;
			do
			{
				r = UnityEngine.Random.Range(0, line.spawns.Count);
				count++;
			}
			while (count < 50 && !line.spawnsAvailability[r]);

			if (count < 50)
			{
				char c = Singleton<ThemeLetters>.Instance.GetCharacter();
				// A space or '#' from ThemeLetters means no letter is placed; the spawn stays free
				// and the character is not rerolled.
				if (!c.Equals(' '))
				{
					if (!Singleton<ThemeLetters>.Instance.GetCharacter().Equals('#'))
					{
						line.spawnsAvailability[r] = false;
						GameObject letter = Singleton<ObjectPoolManager>.Instance.letterPool.Get();
						letter.transform.position = line.spawns[r].transform.position;
						letter.SetActive(true);
						Collectable item = letter.GetComponent<Collectable>();
						item.letter = Singleton<ThemeLetters>.Instance.GetCharacter();
						item.Activate();
						item.line = line;
						line.generatedLetters.Add(letter);
						currentLetters++;
						// Rolled only after a letter is placed, so the next level offers a new
						// character.
						Singleton<ThemeLetters>.Instance.GenerateRandomCharacter();
					}
				}
			}
		}

		// Looks for the first friend not yet in visitedFriends; isOK ends false only when such a
		// friend was found, and the negation below turns it into 'found'.
		if (Singleton<LeaderboardData>.Instance.fbFriends.Count > 0 && currentFBFriend == 0)
		{
			LeaderboardData.SL_FBFriend friend = new LeaderboardData.SL_FBFriend();
			bool isOK = true;

			foreach (LeaderboardData.SL_FBFriend f in Singleton<LeaderboardData>.Instance.fbFriends)
			{
				isOK = false;
				foreach (SL_VisitedFriend visitedFriend in Singleton<GameSettings>.Instance.data.visitedFriends)
				{
					if (visitedFriend.fbid.Equals(f.id))
					{
						isOK = true;
						break;
					}
				}
				if (!isOK)
				{
					friend.id = f.id;
					friend.profilePicture = f.profilePicture;
					break;
				}
			}
			isOK = !isOK;

			if (line.spawns.Count > 0)
			{
				if (isOK)
				{
					int count = 0;
					do
					{
						r = UnityEngine.Random.Range(0, line.spawns.Count);
						count++;
					}
					while (count < 50 && !line.spawnsAvailability[r]);

					if (count < 50)
					{
						line.spawnsAvailability[r] = false;
						GameObject friendBox = Singleton<ObjectPoolManager>.Instance.fbBoxPool.Get();
						friendBox.transform.position = line.spawns[r].transform.position;
						friendBox.SetActive(true);
						Collectable item = friendBox.GetComponent<Collectable>();
						item.Activate();
						item.line = line;
						item.profilePicture = friend.profilePicture;
						// The visit is saved with the current Unix time when the box is placed,
						// not when it is collected.
						SL_VisitedFriend visitedFriendData = new SL_VisitedFriend();
						visitedFriendData.fbid = friend.id.ToString();
						visitedFriendData.lastVisited = Functions.ToUnixTime(DateTime.UtcNow);
						currentFBFriend++;
						Singleton<GameSettings>.Instance.data.visitedFriends.Add(visitedFriendData);
						line.generatedFriends.Add(friendBox);
					}
				}
			}
		}

		// Units use sniperSpawns and require rank above 1; the loop shares a 50-attempt budget
		// like coins.
		if (snipers > 0 && line.sniperSpawns.Count > 0)
		{
			if (currentSnipers < levels[currentLevelMaxCount].snipers && Singleton<RankPreferences>.Instance.currentRank > 1)
			{
				int count = 0;
				do
				{
					r = UnityEngine.Random.Range(0, line.sniperSpawns.Count);
					int i = 0;
					do
					{
						r = UnityEngine.Random.Range(0, line.sniperSpawns.Count);
						i++;
					}
					while (i < 50 && !line.sniperSpawnsAvailability[r]);
					if (i < 50)
					{
						line.sniperSpawnsAvailability[r] = false;

						// Rank 2 or lower always gets a sniper. Otherwise a 1-in-4 roll gives a
						// sniper, then independent 3-in-9 rolls at rank 4+ try drone (never on
						// destroyLater lines) and taser, then 5-in-9 gives a grenadier, and
						// anything left is a sniper.
						if (UnityEngine.Random.Range(0, 4) < 1 || Singleton<RankPreferences>.Instance.currentRank <= 2)
						{
							GameObject sniper = Singleton<ObjectPoolManager>.Instance.sniperPool.Get();
							sniper.SetActive(true);
							Sniper sniperUnit = sniper.GetComponent<Sniper>();
							sniperUnit.Init(line.level);
							sniper.transform.position = line.sniperSpawns[r].transform.position;
							currentSnipers++;
							snipers--;
							line.generatedSnipers.Add(sniper);
							Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Sniper, line.level);
						}
						else if (UnityEngine.Random.Range(0, 9) < 3 && Singleton<RankPreferences>.Instance.currentRank >= 4 && !destroyLater)
						{
							GameObject drone = Singleton<ObjectPoolManager>.Instance.droneUnitPool.Get();
							drone.SetActive(true);
							DronePilot droneUnit = drone.GetComponent<DronePilot>();
							droneUnit.Init();
							drone.transform.position = line.sniperSpawns[r].transform.position;
							currentSnipers++;
							snipers--;
							line.generatedDrone.Add(drone);
							Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Dron, line.level);
						} else if (UnityEngine.Random.Range(0, 9) < 3 && Singleton<RankPreferences>.Instance.currentRank >= 4)
						{
							GameObject taser = Singleton<ObjectPoolManager>.Instance.taserUnitPool.Get();
							taser.SetActive(true);
							TaserUnit taserUnit = taser.GetComponent<TaserUnit>();
							taserUnit.Unpause(0.0f);
							taserUnit.Init(line.level);
							taser.transform.position = line.sniperSpawns[r].transform.position;
							currentSnipers++;
							snipers--;
							line.generatedTaser.Add(taser);
							Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Taser, line.level);
						}
						else if (UnityEngine.Random.Range(0, 9) < 5)
						{
							GameObject grenadier = Singleton<ObjectPoolManager>.Instance.grenadierPool.Get();
							grenadier.SetActive(true);
							Grenadier grenadierUnit = grenadier.GetComponent<Grenadier>();
							// Grenadiers within 5 units past the last recorded checkpoint end are
							// initialised with the flag set.
							if (line.sniperSpawns[r].transform.position.z < lastCheckpoint + 5)
							{
								grenadierUnit.Init(line.level, true);
							}
							else
							{
								grenadierUnit.Init(line.level, false);
							}
							grenadier.transform.position = line.sniperSpawns[r].transform.position;
							currentSnipers++;
							snipers--;
							line.generatedGrenadier.Add(grenadier);
							Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Grenadier, line.level);
						}
						else
						{
							GameObject sniper = Singleton<ObjectPoolManager>.Instance.sniperPool.Get();
							sniper.SetActive(true);
							Sniper sniperUnit = sniper.GetComponent<Sniper>();
							sniperUnit.Init(line.level);
							sniper.transform.position = line.sniperSpawns[r].transform.position;
							currentSnipers++;
							snipers--;
							line.generatedSnipers.Add(sniper);
							Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Sniper, line.level);
						}
					}

					count++;
				}
				while (snipers > 0 && count < 50);
			}
		}
	}

	public int CalculateInteractables(int m_line, int interactables, int currentInteractables)
	{
		int value = 0;
		int notGenerated = interactables - levels[currentLevelMaxCount].height;
		if (currentInteractables < interactables)
		{
			int r1 = UnityEngine.Random.Range(0, 101);
			float diff = (float)(m_line + 1) / (float)levels[currentLevelMaxCount].height * 150.0f;
			if (r1 <= diff)
			{
				value++;
			}

			for (int i = 0; i < notGenerated; i++)
			{
				r1 = UnityEngine.Random.Range(0, 101);
				if (r1 <= diff)
				{
					value++;
				}
			}
		}
		return value;
	}

	/// <summary>
	/// Asks each live line to collect its items within a 2.1 radius.
	/// </summary>
	public void CollectItemsInRange()
	{
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			levelLineObjects[i].GetComponent<Line>().CollectItemsInRange(2.1f);
		}
	}

	public void DisappearTimeCoins()
	{
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			levelLineObjects[i].GetComponent<Line>().DisappearTimeCoins();
		}
	}

	/// <summary>
	/// Returns the bomb timer for reaching this level's checkpoint: the distance from the
	/// checkpoint line's origin to the player times 4 plus 5 s, plus 25 s in early tutorial; 10 m
	/// gives 45 s. Returns 0 when bombs are set not to explode and 10 when no checkpoint line is
	/// found.
	/// </summary>
	public float CalculateTimeToCheckpoint()
	{
		if (Singleton<GameSettings>.Instance.bombNotExploding)
		{
			return 0.0f;
		}
		// This local shadows the generator's counter; the tutorial check below deliberately uses
		// this.currentLevel.
		int currentLevel = Singleton<GameMaster>.Instance.level;
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			Line line = levelLineObjects[i].GetComponent<Line>();
			if (line.level == currentLevel && line.tag.Equals("Line_CP"))
			{
                Transform tr = line.transform;
                int count = tr.childCount;
				for (int j = 0; j < count; j++)
				{
                    if (tr.GetChild(j).name.Contains("checkpoint"))
					{
                        int ext = 5;
						if (Singleton<TutorialManager>.Instance.state < TutorialManager.State.Promotion && this.currentLevel <= 1)
						{
							ext += 25;
						}
                        return Vector3.Distance(tr.position, playerPosition.position) * 4.0f + ext;
					}
				}
			}
		}
		return 10.0f;
	}

	/// <summary>
	/// Only units on lines of GameMaster's current level are affected, here and in the unpause,
	/// stun and friend methods below.
	/// </summary>
	public void PauseAllUnits()
	{
		int currentLevel = Singleton<GameMaster>.Instance.level;
		for (int i = 0; i < levelLineObjects.Count; i++)
		{
			Line line = levelLineObjects[i].GetComponent<Line>();
			if (line.level == currentLevel)
			{
				for (int j = 0; j < line.generatedGrenadier.Count; j++)
				{
					line.generatedGrenadier[j].GetComponent<Grenadier>().Pause();
				}
				for (int j = 0; j < line.generatedSnipers.Count; j++)
				{
					line.generatedSnipers[j].GetComponent<Sniper>().Pause();
				}
				for (int j = 0; j < line.generatedDrone.Count; j++)
				{
					line.generatedDrone[j].GetComponent<DronePilot>().Pause();
				}
				for (int j = 0; j < line.generatedTaser.Count; j++)
				{
					line.generatedTaser[j].GetComponent<TaserUnit>().Pause();
				}
			}
		}
	}

	public void UnpauseAllUnits(bool allLines = false, float forTime = 1.50f)
	{
		int currentLevel = Singleton<GameMaster>.Instance.level;
		for (int i = 0; i < levelLines.Count; i++)
		{
			if (levelLines[i].level == currentLevel)
			{
				for (int j = 0; j < levelLines[i].generatedGrenadier.Count; j++)
				{
					levelLines[i].generatedGrenadier[j].GetComponent<Grenadier>().Unpause(forTime);
				}
				for (int j = 0; j < levelLines[i].generatedSnipers.Count; j++)
				{
					levelLines[i].generatedSnipers[j].GetComponent<Sniper>().Unpause(forTime);
				}
				for (int j = 0; j < levelLines[i].generatedDrone.Count; j++)
				{
					levelLines[i].generatedDrone[j].GetComponent<DronePilot>().Unpause(forTime);
				}
				for (int j = 0; j < levelLines[i].generatedTaser.Count; j++)
				{
					levelLines[i].generatedTaser[j].GetComponent<TaserUnit>().Unpause(forTime);
				}
			}
		}
	}

	/// <summary>
	/// Stun goes through BaseUnit, so every unit kind gets the same 10 s stun.
	/// </summary>
	public void StunAllUnits()
	{
		int currentLevel = Singleton<GameMaster>.Instance.level;
		for (int i = 0; i < levelLines.Count; i++)
		{
			if (levelLines[i].level == currentLevel)
			{
				for (int j = 0; j < levelLines[i].generatedGrenadier.Count; j++)
				{
					levelLines[i].generatedGrenadier[j].GetComponent<BaseUnit>().Stun(10.0f);
				}
				for (int j = 0; j < levelLines[i].generatedSnipers.Count; j++)
				{
					levelLines[i].generatedSnipers[j].GetComponent<BaseUnit>().Stun(10.0f);
				}
				for (int j = 0; j < levelLines[i].generatedDrone.Count; j++)
				{
					levelLines[i].generatedDrone[j].GetComponent<BaseUnit>().Stun(10.0f);
				}
				for (int j = 0; j < levelLines[i].generatedTaser.Count; j++)
				{
					levelLines[i].generatedTaser[j].GetComponent<BaseUnit>().Stun(10.0f);
				}
			}
		}
	}

	/// <summary>
	/// Shows an on-screen arrow for each friend box on the current level, using that box's profile
	/// picture.
	/// </summary>
	public void ActivateFriends()
	{
		int currentLevel = Singleton<GameMaster>.Instance.level;
		for (int i = 0; i < levelLines.Count; i++)
		{
			if (levelLines[i].level == currentLevel)
			{
				for (int j = 0; j < levelLines[i].generatedFriends.Count; j++)
				{
					Singleton<UiManager>.Instance.screenGame.ActivateFriendArrow(levelLines[i].generatedFriends[j].transform.position, levelLines[i].generatedFriends[j].GetComponent<CollectableFBBox>().profilePicture);
				}
			}
		}
	}
}
