/*
 * Runs one play session as a scene-wide singleton. It resets the run's counters and starts a
 * round, tracks coins, money, defused bombs and health as the round goes, and at the end banks
 * earnings into GameSettings and shows the aftermatch screen. Most multi-step flows are
 * coroutines: start, checkpoint, the revive offer, game end and the bomb mini game. Update drives
 * several countdown fields that other methods arm by setting them above zero. Pausing goes through
 * the shared GameStateManager.isPaused flag, which many of these methods set or clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMaster : Singleton<GameMaster> {
	public Player player;
	public Camera gameCamera;
	public CameraShake cameraShake;
	public CameraFollow cameraFollow;
	public GameObject levelObject;
	public PostProcessManager postProcessManager;
	/// <summary>
	/// Seconds until the Aftermatch screen opens. Zero means nothing is pending. IE_EndGame arms it
	/// with 1.5 or 0.3, and Update counts it down in unscaled time.
	/// </summary>
	public float showAfterscreenTime = 0f;

    [HideInInspector]
    public float unPauseGameForTime;

    [HideInInspector]
    public float lastSaveTimer;
    [HideInInspector]
    public bool pauseSaveTimer;
    [HideInInspector]
    public bool isBombSaveTimer;

    /// <summary>
    /// Coins for the current stretch only. NextGame and a reward-dropping checkpoint zero it, while
    /// totalCoins keeps the whole run's count.
    /// </summary>
    public int coins {
		get; private set;
	}

	public int totalCoins {
		get; set;
	}

	public int money {
		get; private set;
	}

	public int totalMoney {
		get; private set;
	}

	/// <summary>
	/// Difficulty passed to BombManager.RecalculateBombs. ResetGame starts it at
	/// GameSettings.firstLevelDifficulty, and each NextGame adds one.
	/// </summary>
	public int level {
		get; private set;
	}

	public int defusedBombs {
		get; set;
	}

	public int totalDefusedBombs {
		get; private set;
	}

	/// <summary>
	/// Kept between 0 and CharacterPreferences.currentMaxHealth by AddArmor and RemoveArmor.
	/// </summary>
	public int health {
		get; private set;
	}

	public bool isCoinsSaved {
		get; set;
	}

	public int checkpointCount {
		get; private set;
	}

	/// <summary>
	/// Makes sure the end-of-game teardown in EndGame runs once per run. Only ResetGame clears it.
	/// </summary>
	public bool isGameEnded {
		get; private set;
	}

	public bool isQuitting {
		get;
		set;
	}

	/// <summary>
	/// Seconds until the EMP can be used again. UseEmp sets it to 25, and Update lowers it only
	/// while the game is unpaused.
	/// </summary>
	public float empCooldown {
		get;
		set;
	}

	public float flashCooldown {
		get;
		set;
	}

	private UiGameBar gameBar;
	private CameraZoom cameraZoom;

	/// <summary>
	/// True until the first StartGame. That first start skips GenerateStart and clearing
	/// notifications.
	/// </summary>
	private bool firstRun = true;

	private bool isHighscoreBombCollected = false;

	private Checkpoint lastCheckpoint;

	/// <summary>
	/// Allows one revive per run. When it is already true, the next revive prompt ends the game
	/// instead.
	/// </summary>
	private bool usedLastSave = false;

	private void Awake() {
		// Without a GameSettings-tagged object the scene was opened directly, so the Loader scene
		// is loaded instead of resetting game state.
		if (GameObject.FindWithTag("GameSettings") == null) {
			SceneManager.LoadScene("Loader");
		}
		else {
			GameStateManager.SetDefault();
		}
	}

	private void Start () {
		gameBar = Singleton<UiManager>.Instance.gameBar;
		// Every health and camera method depends on these cached references, so none of them may
		// run before Start.
		cameraZoom = gameCamera.GetComponent<CameraZoom>();
	}

	private void Update () {
		// Show afterscreen
		if (showAfterscreenTime > 0f) {
			// Unscaled time keeps this countdown running even when Time.timeScale is 0.
			showAfterscreenTime -= Time.unscaledDeltaTime;
			if (showAfterscreenTime <= 0f) {
				Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Aftermatch, 0.3f);
			}
		}

		// Unpauses game and returns timer back to normal
		if (unPauseGameForTime > 0f) {
			unPauseGameForTime -= Time.unscaledDeltaTime;
			if (unPauseGameForTime <= 0f) {
				GameStateManager.isPaused = false;
				Time.timeScale = 1f;
			}
		}

		// Cooldowns use scaled time and tick only while unpaused, so a 25-second cooldown counts
		// 25 seconds of actual play.
		if (GameStateManager.isPaused == false) {
			if (flashCooldown > 0f) {
				flashCooldown -= Time.deltaTime;
			}
			if (empCooldown > 0f) {
				empCooldown -= Time.deltaTime;
			}
		}

        // Checkpoint timer
        if (lastSaveTimer > 0f && !pauseSaveTimer) {
            lastSaveTimer -= Time.unscaledDeltaTime;
            if (lastSaveTimer <= 0f) {
                NotUseLastSave();
            }
        }
	}

	/// <summary>
	/// ResetGame runs at once, before the delay, so the counters are already zero while the
	/// coroutine waits.
	/// </summary>
	public void StartGame(float delay = 0f) {
		ResetGame();
		StartCoroutine(IE_StartGame(delay));
	}

	private IEnumerator IE_StartGame(float delay = 0f) {
		yield return new WaitForSeconds(delay);

		Singleton<UiManager>.Instance.faderLogo.Hide();
		Singleton<CameraFollow>.Instance.ResetCamera();

		// While it is NOT first ever run of the game - generate ground
		if (firstRun == false) {
			// Make sure no notifications are shown to the player
			Singleton<GameNotificationManager>.Instance.Clear();
			Singleton<GroundGeneration>.Instance.GenerateStart();
		}
		else {
			firstRun = false;
		}
        // During the tutorial's Start state the bombs are not recalculated and friends are not
        // activated.
        if (Singleton<TutorialManager>.Instance.state != TutorialManager.State.Start) {
            Singleton<BombManager>.Instance.RecalculateBombs(level);
            Singleton<GroundGeneration>.Instance.ActivateFriends();
        }

        if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Start) {
			Singleton<GraphicsManager>.Instance.TakeFPS(10f);
		}

		gameBar.defusedBombs.text = totalDefusedBombs.ToString();

		// Zero is the sentinel for full health, so this fills the bar to currentMaxHealth.
		RefreshHealth(0); // Just use the default health value.

		GameStateManager.isPaused = false;
		Singleton<BombManager>.Instance.SortBombsUi();

		// The integer Range excludes its upper bound, so ran is 0 to 5 and each of the six voice
		// lines has an equal chance.
		int ran = UnityEngine.Random.Range(0, 6);
		
		if (ran == 0) {
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ReadyForAction, 1f, true, true);
			
		} else if (ran == 1) {
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ReadyForAction2, 1f, true, true);
			
		} else if (ran == 2) {
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.WhatYouGot, 1, true, true);
			
		} else if (ran == 3) {
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.BombEnthusiast, 1, true, true);
			
		} else if (ran == 4) {
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ProceedWithcaution, 1, true, true);

		} else if (ran == 5) {
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.GoAhead, 1, true, true);

		}

		Singleton<GameNotificationManager>.Instance.Show(2f);
		// Game audio is unmuted 0.7 seconds after the notifications are shown.
		yield return new WaitForSeconds(0.7f);

		Singleton<AudioManager>.Instance.UnMuteGame();
	}

	/// <summary>
	/// Moves to the next stretch after a checkpoint. Level and checkpointCount go up, the
	/// per-stretch counters go to zero, and the run totals are kept.
	/// </summary>
	public void NextGame () {
        Bounce.instance.MoveUp(true);
        checkpointCount++;
		level ++;
		coins = 0;
		money = 0;
		defusedBombs = 0;
		GameStateManager.isPaused = false;

		Singleton<BombManager>.Instance.RecalculateBombs(level);
		Singleton<GroundGeneration>.Instance.ActivateFriends();
		Singleton<BombManager>.Instance.SortBombsUi();

		// Both thresholds are strict, so for example level 4 with rank 4 adds the bomb-strike
		// notice, but level 3 does not.
		if (level > 3 && Singleton<RankPreferences>.Instance.currentRank > 3) {
			Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.BombStrike, level);
		}
		Singleton<GameNotificationManager>.Instance.Show(2f);
	}

    public void LastSaveDialog (bool bombExploded) {
        if (isQuitting == false)
            StartCoroutine(IE_LastSaveDialog(bombExploded));
    }

    private IEnumerator IE_LastSaveDialog(bool bombExploded) {
        Debug.Log("LastSaveDialog");
        // isQuitting is checked again after the 1.5-second wait because it can change while the
        // coroutine waits.
        yield return new WaitForSeconds(1.5f);
        if (isQuitting == false) {
            if (usedLastSave == true) {
                EndGame(true);
            }
            else {
                pauseSaveTimer = false;
                isBombSaveTimer = bombExploded;
                // PauseGame only pauses units and sets the flag. The revive countdown still runs
                // because Update uses unscaled time for it.
                PauseGame();
                lastSaveTimer = 7f;
                Singleton<UiManager>.Instance.screenRevive.shouldActivateTimeContent = bombExploded;
                // Random.value lies in [0, 1], so the money price is chosen about 30% of the time.
                Singleton<UiManager>.Instance.screenRevive.buyForMoney = UnityEngine.Random.value <= 0.3f;
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Revive, 0.3f);
            }
        }
    }

    /// <summary>
    /// Inputs are switched off before the instant end so the revive screen cannot be used again
    /// during the teardown.
    /// </summary>
    public void NotUseLastSave() {
        Singleton<UiManager>.Instance.allowInputs = false;
        Debug.Log("NotUseLastSave");
        lastSaveTimer = 0f;
        EndGame(true);
    }

    public void UseLastSave() {
        Debug.Log("UseLastSave");
        lastSaveTimer = 0f;
        usedLastSave = true;
        player.CharacterReset();
        // After an explosion every bomb is suspended for 20. After a death the player gets back
        // one point of health and is put on the ground.
        if (isBombSaveTimer) {
            foreach (var bomb in Singleton<BombManager>.Instance.bombList) {
                bomb.Suspend(20f);
            }
        } else {
            RefreshHealth(1);
            Bounce.instance.SetPlayerOnGround();
        }
        // The camera is then reset the same way as at the end of the tutorial path in IE_EndGame.
        UnpauseGame(2.5f);
        cameraFollow.followToCenter = false;
        cameraFollow.followToPosition = false;
        cameraZoom.zoom = cameraFollow.GetPresetCameraSize();
        cameraFollow.autosetCameraSize = true;
        cameraZoom.enabled = false;

        Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ReadyForAction, 1, false, false);
    }

	public void EndGame (bool instant = false) {
		// Repeat calls during the same run do nothing, so bomb sounds stop and the volume fades
		// once.
		if (isGameEnded == false) {
			isGameEnded = true;

			Singleton<BombManager>.Instance.StopBeebSoundAllBombs();

			Singleton<AudioManager>.Instance.FadeGameVolume();

			StartCoroutine(IE_EndGame(instant));
		}
	}

	/// <summary>
	/// Zooms to 3 on the explosion. A revive is offered only once the tutorial is Done. Otherwise
	/// the game ends with the full, non-instant timing.
	/// </summary>
	public void EndGame(Vector3 explosionPosition) {
		cameraFollow.FollowToPosition(explosionPosition);
		cameraZoom.zoom = 3f;
		cameraZoom.enabled = true;

		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done) {
            LastSaveDialog(true);
		} else {
            EndGame();
		}
	}

    private IEnumerator IE_EndGame(bool instant = false) {
        // Wait for a little while...
        yield return new WaitForSeconds(.5f);

        // In the tutorial's BombExploded state the run is not scored. The tutorial goes back to
        // Start and a new game begins, and StartGame's ResetGame clears isGameEnded again.
        if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.BombExploded) {
            GameStateManager.isPaused = true;

            // Bombs have stopped blinking and ticking
            Singleton<BombManager>.Instance.StopDefusingAllBombs();

            // ...and wait for a little while again...
            yield return new WaitForSeconds(1.5f);

            // ...then trigger the logo faders...
            Singleton<UiManager>.Instance.ActivateLogoFader();

            // ...and start the game again.
            Singleton<TutorialManager>.Instance.state = TutorialManager.State.Start;
            StartGame(0.5f);

            // Lastly, restore camera settings back to default. Done here since transition to the game-screen takes some
            // time, and we have a brief moment to do this where the view will not move.
            cameraFollow.followToCenter = false;
            cameraFollow.followToPosition = false;
            cameraZoom.zoom = cameraFollow.GetPresetCameraSize();
            cameraFollow.autosetCameraSize = true;
            cameraZoom.enabled = false;
        }
        else {
            GameStateManager.isPaused = true;

            // An instant end opens the aftermatch screen after 0.3 seconds instead of 1.5.
            if (instant == false) {
                showAfterscreenTime = 1.5f;
            }
            else {
                showAfterscreenTime = .3f;
            }

            // This is also the place to save purchases from the game
            Singleton<GameSettings>.Instance.firstGameStart = false;
            // Banks only the current stretch's coins and money, because earlier stretches were
            // banked at their checkpoints.
            Singleton<GameSettings>.Instance.data.coins += coins;
            Singleton<GameSettings>.Instance.data.money += money;
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, money);

            // Save highscore

            if (totalDefusedBombs > Singleton<GameSettings>.Instance.data.highscore) {
                Singleton<GameSettings>.Instance.data.highscore = totalDefusedBombs;
                Singleton<QuestManager>.Instance.SetValue(Quest.Type.Highscore, 1);
                if (Singleton<GameSettings>.instance.data.dialogs.showed_rate < 2) {
                    Singleton<GameSettings>.instance.data.dialogs.showed_rate++;
                }
            }
            Singleton<SocialManager>.Instance.ReportScoreProgress(Singleton<GameSettings>.Instance.data.highscore);


            // Defused bombs have animation playing while bomb is being defused but also when bomb has exploded.
            Singleton<BombManager>.Instance.StopDefusingAllBombs();

            // Reset when not playing (so the has current character popup works on hq)
            Singleton<CharacterPreferences>.Instance.tryingIndex = -1;
        }

        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.GameOver, 0f, 0f);
        Singleton<UiManager>.Instance.screenGame.DeactivateFriendArrow();

        // Sends the stored highscore, which may be new or unchanged, to the leaderboard.
        StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestUpdateLeaderboard(Singleton<GameSettings>.Instance.data.highscore));

        // An instant end skips both waits, but the camera still zooms out and is released.
        if (instant == false) {
            yield return new WaitForSeconds(1f);
        }

        // Zoom camera out
        cameraFollow.followToCenter = false;
        cameraFollow.followToPosition = false;
        cameraZoom.zoom = cameraFollow.GetPresetCameraSize();

        if (instant == false) {
            yield return new WaitForSeconds(2f);
        }

        // Release camera view
        cameraFollow.autosetCameraSize = true;
        cameraZoom.enabled = false;
    }

    public void PauseGame () {
		Singleton<GroundGeneration>.Instance.PauseAllUnits();
		GameStateManager.isPaused = true;
	}

	public void UnpauseGame (float forTime = 1.5f) {
		// forTime goes to UnpauseAllUnits. UseLastSave passes 2.5, and other callers use the
		// default 1.5.
		Singleton<GroundGeneration>.Instance.UnpauseAllUnits(false, forTime);
		GameStateManager.isPaused = false;
	}

	/// <summary>
	/// Holds the player in place while the checkpoint plays out, and lets them move again before
	/// the next ground is generated.
	/// </summary>
	private IEnumerator IE_CheckpointReached (bool dropReward) {
		player.canMove = false;

		// Play sound
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CheckpointSuccess, 0f, 0f);

		// Drop rewards
		if (dropReward) {
			player.DropRewards();

			// Taking the stretch's amounts out of the totals and zeroing them means the banking
			// step below adds nothing for a reward-dropping checkpoint.
			totalCoins -= coins;
			totalMoney -= money;
			coins = 0;
			money = 0;

			yield return new WaitForSeconds(1f);
		}

		yield return new WaitForSeconds(0.2f);

		// Pause game
		Singleton<GameMaster>.Instance.PauseGame();

		Singleton<CollectablePreferences>.Instance.CheckpointReached();

		Singleton<GameSettings>.Instance.data.coins += coins;
		Singleton<GameSettings>.Instance.data.money += money;
		Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, money);
		// Saves everything before the rank check, so the banked amounts persist whichever screen
		// opens next.
		Singleton<GameSettings>.Instance.SaveAll();

		// Check if rank increases first so we might enable promotionscreen
		int previousRank = Singleton<RankPreferences>.Instance.currentRank;
		Singleton<RankPreferences>.Instance.Check(false);

		if (previousRank < Singleton<RankPreferences>.Instance.currentRank) {
			Singleton<UiManager>.Instance.screenPromotion.questScreen = false;
			Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Promotion, 0.3f);
            // Range(0, 2) gives 0 or 1, so the level-up line plays half the time.
            if (UnityEngine.Random.Range(0, 2) == 0) {
                Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.LevelUp, .5f, false, true);
            }
        }
		else {
			Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.HQ, 0.3f);

			// 0 to 3, one of four voice lines with equal chance.
			int ran = UnityEngine.Random.Range(0, 4);

			if (ran == 0) {
				Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.WeDidIt, 0.5f, false, true);
			} else if (ran == 1) {
				Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Finally, 0.5f, false, true);
			} else if (ran == 2) {
					Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.MoveAlongPeople, 0.5f, false, true);
			} else if (ran == 3) {
				Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Ilovebombs, 0.5f, false, true);
			}
		}

        player.canMove = true;
        Analytics.Instance.logLevelDoneEvent();

		Singleton<GroundGeneration>.Instance.Generate();
	}

	public void CheckpointReached (bool dropReward) {
		StartCoroutine(IE_CheckpointReached(dropReward));
	}

	/// <summary>
	/// Puts every per-run field back to its start value. Each consumable cooldown and the one-use
	/// revive are cleared here.
	/// </summary>
	private void ResetGame () {
		isQuitting = false;
		isGameEnded = false;
		checkpointCount = 1;
		coins = 0;
		money = 0;
		level = Singleton<GameSettings>.Instance.firstLevelDifficulty;
		defusedBombs = 0;
		totalCoins = 0;
		totalMoney = 0;
		totalDefusedBombs = 0;
		player.SetForNewGame();
		player.CharacterReset();
		showAfterscreenTime = 0f;
		isHighscoreBombCollected = false;
		empCooldown = 0f;
		flashCooldown = 0f;

		Singleton<ExplosionManager>.Instance.ClearExplosionList();
		Singleton<HQPreferences>.Instance.ResetSettings();
		Singleton<CollectablePreferences>.Instance.ResetSettings();
		Singleton<UiManager>.Instance.screenGame.DeactivateGateTimer();
        usedLastSave = false;
    }

	public void CollectHighscoreBomb () {
		isHighscoreBombCollected = true;
	}

	/// <summary>
	/// Adds to both the stretch count and the run total.
	/// </summary>
	public void AddCoin(int value = 1)
    {
		coins += value;
		totalCoins += value;
	}

	public void AddMoney(int value = 1)
    {
		money += value;
		totalMoney += value;
	}

	/// <summary>
	/// The persisted counters always go up by exactly one, whatever value is passed.
	/// </summary>
	public void AddDefusedBomb(int value = 1) {
		defusedBombs += value;
		totalDefusedBombs += value;
		Singleton<GameSettings>.Instance.data.defusedBombs++;
		Singleton<GameSettings>.Instance.data.defusedBombsLuck++;
	}

	/// <summary>
	/// Clamped to the maximum, so with health 2, max 3 and value 5 the result is 3. Any gain also
	/// clears the player's death flag.
	/// </summary>
	public void AddArmor (int value = 1) {
		health += value;
		if (health > Singleton<CharacterPreferences>.Instance.currentMaxHealth) {
			health = Singleton<CharacterPreferences>.Instance.currentMaxHealth;
		}
		gameBar.SetHealth(health, true);
		player.death = false;
	}

	/// <summary>
	/// Clamps at zero. When health reaches zero the player dies and both consumable rotations may
	/// advance.
	/// </summary>
	public void RemoveArmor (int value = 1, DeathType dtype = DeathType.none) {
		health -= value;
		if (health <= 0) {
			health = 0;
		}
		gameBar.SetHealth(health, true);
		if (health <= 0)
		{
			player.SetDeath(dtype);
            // Each death counts down a persisted counter. When it reaches zero it is rerolled to 3
            // to 7, since Range's upper bound is exclusive, and empIndex advances, wrapping to 0
            // after the last entry of empBombSettings.
            if (--Singleton<GameSettings>.Instance.data.empDeathsToReset <= 0)
            {
                Singleton<GameSettings>.Instance.data.empDeathsToReset = UnityEngine.Random.Range(3, 8);
                Singleton<HQPreferences>.Instance.empIndex++;
                if (Singleton<HQPreferences>.Instance.empIndex >= Singleton<HQPreferences>.Instance.empBombSettings.Count)
                {
                    Singleton<HQPreferences>.Instance.empIndex = 0;
                }
            }

            // Works the same way for the flash rotation, which wraps over flashSettings.
            if (--Singleton<GameSettings>.Instance.data.flashDeathsToReset <= 0)
            {
                Singleton<GameSettings>.Instance.data.flashDeathsToReset = UnityEngine.Random.Range(3, 8);
                Singleton<HQPreferences>.Instance.flashIndex++;
                if (Singleton<HQPreferences>.Instance.flashIndex >= Singleton<HQPreferences>.Instance.flashSettings.Count)
                {
                    Singleton<HQPreferences>.Instance.flashIndex = 0;
                }
            }
        }

		// Runs on every hit, including the fatal one.
		Singleton<UiManager>.Instance.screenGame.AddRemovedArmorUi(value);
	}

	/// <summary>
	/// Zero means full health. Any other value sets health directly, while the bar's maximum stays
	/// at currentMaxHealth.
	/// </summary>
	public void RefreshHealth (int newHealth = 0) {
		if (newHealth == 0) {
			health = Singleton<CharacterPreferences>.Instance.currentMaxHealth;

			gameBar.SetHealth(health, false);
			gameBar.SetMaxHealth(health);
		}
		else {
			health = newHealth;

			gameBar.SetHealth(health, false);
			gameBar.SetMaxHealth(Singleton<CharacterPreferences>.Instance.currentMaxHealth);
		}
		player.death = false;
	}

	/// <summary>
	/// True when the next defused bomb would beat the stored highscore. For example, with highscore
	/// 10 and totalDefusedBombs 10, 11 &gt; 10 holds. Every other condition must also hold.
	/// </summary>
	public bool shouldShowHighscore {
		get {
			return isHighscoreBombCollected == false && totalDefusedBombs + 1 > Singleton<GameSettings>.Instance.data.highscore && Singleton<GameSettings>.Instance.firstGameStart == false && isGameEnded == false && Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done;
		}
	}

	public void UseEmp () {
		// Needs the cooldown to have run out and at least one EMP in stock. A use costs one EMP
		// and starts a 25-second cooldown.
		if (empCooldown <= 0f && Singleton<GameSettings>.Instance.data.empCount > 0) {
			Singleton<GameSettings>.Instance.data.empCount --;
			empCooldown = 25f;
            
            Singleton<BombManager>.Instance.DisableAllBombs();
            player.StartEmpBombAnimation();
        }
	}

	public void UseFlash () {
		// Works like UseEmp, but also counts the use toward the UseFlash quest and stuns every
		// unit instead of disabling bombs.
		if (flashCooldown <= 0f && Singleton<GameSettings>.Instance.data.flashCount > 0) {
			Singleton<GameSettings>.Instance.data.usedFlash++;
			Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.UseFlash, 1);

			Singleton<GameSettings>.Instance.data.flashCount --;
			flashCooldown = 25f;

			Singleton<GroundGeneration>.Instance.StunAllUnits();
			Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.FlashGrenade, 0f, 0f);
            Singleton<UiManager>.Instance.screenGame.DeactivateTutorialFlash();
        }
	}

    public void AddFlash()
    {
        // Ignored after the game has ended, and the stock is capped at 99.
        if ((isGameEnded == false) && (Singleton<GameSettings>.Instance.data.flashCount < 99))
        {
            Singleton<GameSettings>.Instance.data.flashCount++;
            Singleton<UiManager>.Instance.screenGame.UpdateConsumablesUI();
        }
    }

    public void ActivateDailyBonus() {
		
		// Freezes scaled time. Update restores it only through unPauseGameForTime.
		Time.timeScale = 0f;
		GameStateManager.isPaused = true;
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.DailyBonus, 0.3f);
		Singleton<AudioManager>.Instance.MuteGame();
	}


	/// <summary>
	/// Zooms to 2 and centres the camera. The mini game starts one second later, after PauseGame.
	/// </summary>
	public void ActivateMiniGame (BaseBomb bomb) {
		cameraFollow.autosetCameraSize = false;
		cameraFollow.followToCenter = true;
		cameraZoom.zoom = 2f;
		cameraZoom.enabled = true;

		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.ZoomIn, 0f, 0f);


		StartCoroutine(IE_ActivateMiniGame(bomb));
	}

	private IEnumerator IE_ActivateMiniGame (BaseBomb bomb) {
		PauseGame();

		yield return new WaitForSeconds(1f);

		Singleton<MiniGameManager>.Instance.Activate(bomb);
	}

	public void DeactiveMiniGame(bool succeed) {
		Singleton<MiniGameManager>.Instance.Deactivate();
		StartCoroutine(IE_DeactivateMiniGame(succeed));
	}

	/// <summary>
	/// The game is unpaused before a failed bomb explodes, so the explosion and the injury happen
	/// with units running again.
	/// </summary>
	private IEnumerator IE_DeactivateMiniGame (bool succeed) {
		yield return new WaitForSeconds(0.2f);

		UnpauseGame();

		if (succeed == false) {
			Singleton<MiniGameManager>.Instance.currentBomb.Explode();
			player.SetInjure(Bounce.Direction.NONE, InjureType.minigame, true);
		}

		yield return new WaitForSeconds(0.3f);

		cameraFollow.followToCenter = false;
		cameraZoom.zoom = cameraFollow.GetPresetCameraSize();

		// The camera is released two seconds after the zoom-out starts, the same timing IE_EndGame
		// uses.
		yield return new WaitForSeconds(2f);

		cameraFollow.autosetCameraSize = true;
		cameraZoom.enabled = false;
	}

	public void ActivateCheckpointTimer(Checkpoint checkpoint) {
		lastCheckpoint = checkpoint;
	}

	/// <summary>
	/// Does nothing unless a checkpoint was registered through ActivateCheckpointTimer and its
	/// timer is currently running.
	/// </summary>
	public void SuspendGateTimer(float time) {
		if (lastCheckpoint != null && lastCheckpoint.isTimerRunning) {
			lastCheckpoint.SuspendGateTimer(time);
		}
	}
}
