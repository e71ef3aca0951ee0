/*
 * Standard bomb. Update counts down the timer, then runs the player's defuse hold: a 0.25 s delay,
 * then defusingTimer, then Defuse. After a defuse it waits 1.3 s, flies the mesh to the top-right
 * of the viewport, deactivates itself and animates the defused counter. Explode can instead
 * disable a bomb through BombManager, depending on the BombMalfunction power-up and the stored
 * luck value. Otherwise it shows the explosion and ends the game unless
 * GameSettings.bombNotExploding is set.
 */
using UnityEngine;

public class Bomb : BaseBomb
{
	public Transform meshTransform;

	public GameObject explosionObject;

	public AudioSource audioBombTicking;

	public PlaySound playSound;

	public MeshRenderer[] meshRenderer;

	public TweenLightIntensity tweenLight;

	public ParticleSystem defusingParticle;

	private float poolReleaseTime;

	private bool gotoScreenCorner;

	private float gotoScreenCornerSpeed;

	private float gotoScreenCornerForTime;

	private Camera mainCamera;

	private void Awake()
	{
		// Caches the camera used for the corner flight, then resets state through Init.
		mainCamera = Camera.main;
		Init();
	}

	private void Update()
	{
		// Paused, inactive or already defused bombs freeze both the countdown and the defuse hold.
		if (!GameStateManager.isPaused && active && !wasDefused)
		{
			if (timer > 0f)
			{
				timer -= Time.deltaTime;
				timeLabel = timer.ToString("F1");
			}
			else
			{
				Explode();
			}
			if (defusing && !wasDefused)
			{
				// The first 0.25 s of a hold only plays particles. After that, defusingTimer runs
				// down and Defuse fires once it drops below zero. For example, defusingTimer 2
				// means a hold of about 2.25 s.
				if (defusingDelay >= 0f)
				{
					defusingDelay -= Time.deltaTime;
					defusingParticle.Play();
				}
				else if (defusingTimer >= 0f)
				{
					defusingTimer -= Time.deltaTime;
				}
				else
				{
					Defuse();
				}
			}
		}
		// Delay set by Defuse before the corner flight begins.
		if (gotoScreenCornerForTime > 0f)
		{
			gotoScreenCornerForTime -= Time.deltaTime;
			if (gotoScreenCornerForTime <= 0f)
			{
				gotoScreenCorner = true;
			}
		}
		if (!gotoScreenCorner)
		{
			return;
		}
		// Viewport (0.95, 0.93) at depth 1 is just inside the top-right corner. It is recomputed
		// every frame, so the target follows the camera.
		Vector3 screenCorner = mainCamera.ViewportToWorldPoint(new Vector3(0.95f, 0.93f, 1f));
		// Speed grows by 2.8 per second, so each frame's step gets longer and the flight speeds
		// up.
		gotoScreenCornerSpeed += Time.deltaTime * 2.8f;
		meshTransform.position = Vector3.MoveTowards(meshTransform.position, screenCorner, gotoScreenCornerSpeed);
		// Within 0.1 units the bomb deactivates and the game bar animates the defused count.
		if (Vector3.Distance(meshTransform.position, screenCorner) < 0.1f)
		{
			gotoScreenCorner = false;
			base.gameObject.SetActive(false);
			Singleton<UiManager>.Instance.gameBar.AnimateIncreasingDefusedBombs();
		}
	}

	public override void Explode()
	{
		// When the BombMalfunction value is below the luck value (truncated to int), BombManager
		// disables a bomb instead of this one exploding, and the luck resets to zero.
		if (Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.BombMalfunction) < (int)Singleton<GameSettings>.Instance.data.defusedBombsLuck)
		{
			Singleton<BombManager>.Instance.DisableBombByMalfunction();
			Singleton<GameSettings>.Instance.data.defusedBombsLuck = 0;
		}
		else
		{
			// The flag copy is made here because base.Explode clears isHighscoreBomb.
			if (isHighscoreBomb)
			{
				CreateHighscoreFlag();
			}
			base.Explode();
			StopDefusing();
			active = false;
			explosionObject.SetActive(true);
			for (int i = 0; i < meshRenderer.Length; i++)
			{
				meshRenderer[i].enabled = false;
			}
			Singleton<BombManager>.Instance.HideBombInfo(this);
			tweenPlayer.StopAllGroups();
			tweenPlayer.ResetToStartAllGroups();
			tweenLight.PlayForward();
			// With bombNotExploding set, the explosion still shows but the game does not end.
			if (!Singleton<GameSettings>.Instance.bombNotExploding)
			{
				if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.DefuseBomb)
				{
					Singleton<TutorialManager>.Instance.state = TutorialManager.State.BombExploded;
				}
				Bounce.instance.CheckOnBridgePosition();
				Singleton<GameMaster>.Instance.EndGame(meshTransform.position);
				Singleton<GameMaster>.Instance.player.animationController.CatchingHead();
			}
			playSound.PlayRandom();
			Analytics.Instance.logDeathEvent("BombExplode");
		}
	}

	public override void StartDefusing()
	{
		if (active && !wasDefused)
		{
			// One chance in 15, since the integer range 0..14 has 15 values.
			int randomSound = Random.Range(0, 15);
			if (randomSound == 0)
			{
				Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Defusing, 0.5f, acceptPause: false, acceptTimer: true);
			}
			defusingDelay = 0.25f;
			defusing = true;
			Singleton<AudioManager>.Instance.canPlayDefusingSound = true;
			// At 7 s or less, an untouched defuse (timer still at its start) is re-rolled from the
			// lower half only: value - range/2 up to value, for example 1.5 to 2 for value 2 and
			// range 1.
			if (timer <= 7f)
			{
				PowerUpManager powerUpManager = Singleton<PowerUpManager>.Instance;
				if (powerUpManager != null && defusingTimer == defusingTimerCONST)
				{
					defusingTimer = Random.Range(powerUpManager.GetPowerUpValue(PowerUp.FasterDefus) - powerUpManager.GetPowerUpRange(PowerUp.FasterDefus) / 2f, powerUpManager.GetPowerUpValue(PowerUp.FasterDefus));
					defusingTimerCONST = defusingTimer;
				}
			}
			// The daily bonus is offered only after more than one bomb has been defused in total.
			if (Singleton<GameMaster>.Instance.totalDefusedBombs > 1 && Singleton<DailyBonusManager>.Instance.CanShow)
			{
				Singleton<GameMaster>.Instance.ActivateDailyBonus();
			}
		}
	}

	public override void StopDefusing()
	{
		defusing = false;
		audioBombTicking.Stop();
		Singleton<AudioManager>.Instance.canPlayDefusingSound = false;
		defusingParticle.Stop();
	}

	public override void Defuse(float delay = 0f)
	{
		// Captured before base.Defuse clears the highscore state.
		bool wasHighscoreBomb = isHighscoreBomb;
		base.Defuse(delay);
		// base.Defuse raises onDefuseEvent on every call, but the counting, sounds and flight
		// below run only on the first.
		if (!wasDefused)
		{
			wasDefused = true;
			timeLabel = "OFF";
			Singleton<GameMaster>.Instance.AddDefusedBomb();
			Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.BombDefused);
			tweenPlayer.StopAllGroups();
			tweenPlayer.Play();
			StopDefusing();
			Singleton<BombManager>.Instance.HideBombInfo(this);
			gotoScreenCornerForTime = 1.3f;
			if (wasHighscoreBomb)
			{
				if (!Singleton<TutorialManager>.Instance.activated)
				{
					int randomSound = Random.Range(0, 2);
					if (randomSound == 0)
					{
						Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Highscore, 0.5f, acceptPause: false, acceptTimer: true);
					}
					else if (randomSound == 1)
					{
						Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Highscore2, 0.5f, acceptPause: false, acceptTimer: true);
					}
				}
			}
			else if (timer <= 5f)
			{
				int randomSound = Random.Range(0, 4);
				if (randomSound == 0)
				{
					Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Close, 1f, acceptPause: false, acceptTimer: true);
				}
				else if (randomSound == 1)
				{
					Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Poh, 1f, acceptPause: false, acceptTimer: true);
				}
				else if (randomSound == 2)
				{
					Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Poh2, 1f, acceptPause: false, acceptTimer: true);
				}
			}
			else if (timer >= 10f)
			{
				// With 10 s or more left, "Easy" plays with one chance in 5.
				int randomSound = Random.Range(0, 5);
				if (randomSound == 0)
				{
					Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Easy, 1f, acceptPause: false, acceptTimer: true);
				}
			}
			Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.DefuseOneGame, 1);
		}
	}

	public override void StopBeepSound()
	{
		audioBombTicking.Stop();
	}

	/// <summary>
	/// Full reset: shows the meshes, disarms the bomb, re-rolls the defuse time and stops any
	/// corner flight.
	/// </summary>
	public void Init()
	{
		base.Init();
		for (int i = 0; i < meshRenderer.Length; i++)
		{
			meshRenderer[i].enabled = true;
		}
		active = false;
		wasDefused = false;
		RecalculateDefuseTime();
		defusingTimerCONST = defusingTimer;
		defusingDelay = 0.25f;
		isShortTimeAlertActive = false;
		poolReleaseTime = 8f;
		tweenPlayer.ResetToStartAllGroups();
		tweenPlayer.Play(0, forward: true);
		explosionObject.SetActive(false);
		tweenLight.ResetToStart();
		gotoScreenCorner = false;
		gotoScreenCornerForTime = 0f;
		// The flight starts at one frame's delta as its initial step.
		gotoScreenCornerSpeed = Time.deltaTime;
		// Puts the mesh back after a previous corner flight moved it.
		meshTransform.localPosition = Vector3.zero;
	}
}
