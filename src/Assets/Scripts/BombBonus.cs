/*
 * Mini-game bomb with the same countdown and corner flight as the standard bomb. Holding defuse
 * for 0.5 s asks GameMaster to open the mini-game instead of running a defuse timer. Defuse counts
 * the bomb at once, but delays its sound, tween and flight through a coroutine by the given
 * amount. Explode shows only the explosion effects, with no game-over call of its own.
 */
using System.Collections;
using UnityEngine;

public class BombBonus : BaseBomb
{
	public Transform meshTransform;

	public GameObject explosionObject;

	public AudioSource audioBombTicking;

	public PlaySound playSound;

	public MeshRenderer[] meshRenderer;

	public TweenLightIntensity tweenLight;

	public ParticleSystem defusingParticle;

	private bool gotoScreenCorner;

	private float gotoScreenCornerSpeed;

	private float gotoScreenCornerForTime;

	private Camera mainCamera;

	private float poolReleaseTime = 8f;

	private void Awake()
	{
		mainCamera = Camera.main;
		Init();
	}

	private void Update()
	{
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
			// ActivateMiniGame fires as the delay crosses zero. After that the delay is negative,
			// so this block stays idle until StartDefusing sets it again.
			if (defusing && !wasDefused && defusingDelay >= 0f)
			{
				defusingDelay -= Time.deltaTime;
				if (defusingDelay <= 0f)
				{
					Singleton<GameMaster>.Instance.ActivateMiniGame(this);
				}
			}
		}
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
		// Same accelerating flight to the viewport's top-right as the standard bomb, ending with
		// deactivation.
		Vector3 screenCorner = mainCamera.ViewportToWorldPoint(new Vector3(0.95f, 0.93f, 1f));
		gotoScreenCornerSpeed += Time.deltaTime * 2.8f;
		meshTransform.position = Vector3.MoveTowards(meshTransform.position, screenCorner, gotoScreenCornerSpeed);
		if (Vector3.Distance(meshTransform.position, screenCorner) < 0.1f)
		{
			gotoScreenCorner = false;
			base.gameObject.SetActive(false);
			Singleton<UiManager>.Instance.gameBar.AnimateIncreasingDefusedBombs();
		}
	}

	public override void Explode()
	{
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
		playSound.PlayRandom();
	}

	public override void StartDefusing()
	{
		if (active && !wasDefused)
		{
			// A 0.5 s hold opens the mini-game.
			defusingDelay = 0.5f;
			defusing = true;
		}
	}

	public override void StopDefusing()
	{
		defusing = false;
		audioBombTicking.Stop();
		defusingParticle.Stop();
	}

	public override void Defuse(float delay = 0f)
	{
		base.Defuse(delay);
		if (!wasDefused)
		{
			wasDefused = true;
			Singleton<GameMaster>.Instance.AddDefusedBomb();
			tweenPlayer.StopAllGroups();
			StopDefusing();
			Singleton<BombManager>.Instance.HideBombInfo(this);
			// The defused count and info hiding happen immediately. Only the feedback waits for
			// the delay.
			StartCoroutine(IE_Defuse(delay));
		}
	}

	private IEnumerator IE_Defuse(float delay)
	{
		// WaitForSeconds uses scaled time, so the delay stretches if Time.timeScale is reduced.
		yield return new WaitForSeconds(delay);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.BombDefused);
		tweenPlayer.Play();
		// Starts the 1.3 s wait before the corner flight.
		gotoScreenCornerForTime = 1.3f;
	}

	public void ShowReward(bool coins, bool money, bool time)
	{
		// Forwards the reward flags to the Reward3DPlayer on the same object.
		GetComponent<Reward3DPlayer>().Show(coins, money, time);
	}

	public override void StopBeepSound()
	{
		audioBombTicking.Stop();
	}

	public void Init()
	{
		base.Init();
		for (int i = 0; i < meshRenderer.Length; i++)
		{
			meshRenderer[i].enabled = true;
		}
		active = false;
		wasDefused = false;
		poolReleaseTime = 8f;
		tweenPlayer.ResetToStartAllGroups();
		tweenPlayer.Play(0, forward: true);
		explosionObject.SetActive(false);
		tweenLight.ResetToStart();
		defusingTimerCONST = defusingTimer;
		defusingDelay = 0.25f;
		RecalculateDefuseTime();
		isShortTimeAlertActive = false;
		tweenPlayer.ResetToStartAllGroups();
		tweenPlayer.Play(0, forward: true);
		explosionObject.SetActive(false);
		tweenLight.ResetToStart();
		gotoScreenCorner = false;
		gotoScreenCornerForTime = 0f;
		gotoScreenCornerSpeed = Time.deltaTime;
		meshTransform.localPosition = Vector3.zero;
		// Hides any reward shown during the previous use.
		GetComponent<Reward3DPlayer>().Hide();
	}
}
