/*
 * Abstract base for a countdown bomb component, holding the timer, defuse-timer, EMP and
 * highscore-marker state that subclasses share. Subclasses count the timer down in their own
 * Update and supply StartDefusing, StopDefusing and StopBeepSound. Init resets the visual state
 * and Activate arms the bomb. Explode and Defuse raise onExplodeEvent and onDefuseEvent; Defuse
 * also collects a highscore bomb, leaving a copy of its flag on the line.
 */
using UnityEngine;

public abstract class BaseBomb : MonoBehaviour
{
	public delegate void EventHandler();

	public enum Type
	{
		Normal,
		MiniGame
	}

	public Type type;

	public MiniGameType miniGameType;

	public TweenPlayer tweenPlayer;

	public GameObject sparksParticleObject;

	public GameObject highscoreAura;

	public GameObject highscoreFlag;

	public event EventHandler onExplodeEvent;

	public event EventHandler onDefuseEvent;

	public bool isDisabledByEmp { get; set; }

	public bool exploded { get; set; }

	public bool isTimerVisible { get; set; }

	/// <summary>
	/// Remaining countdown in seconds. Subclasses subtract Time.deltaTime on each unpaused frame
	/// and explode once it is zero or below.
	/// </summary>
	[HideInInspector]
	public float timer = 3000f;

	[HideInInspector]
	public bool wasDefused;

	[HideInInspector]
	public bool active;

	[HideInInspector]
	public bool defusing;

	[HideInInspector]
	public string timeLabel;

	[HideInInspector]
	public bool isShortTimeAlertActive;

	[HideInInspector]
	public int level;

	/// <summary>
	/// Parent for the flag copy that CreateHighscoreFlag leaves behind.
	/// </summary>
	[HideInInspector]
	public Line line;

	/// <summary>
	/// Starting defuse duration, kept so defusingProgress can compare it with the defusingTimer
	/// countdown.
	/// </summary>
	protected float defusingTimerCONST;

	public float defusingTimer;

	protected float defusingDelay;

	private bool mIsHighscoreBomb;

	private Transform baseTransform;

	public Transform mTransform
	{
		get
		{
			// Caches the transform on first access.
			if (baseTransform == null)
			{
				baseTransform = transform;
			}
			return baseTransform;
		}
	}

	public void Activate()
	{
		Debug.Log("Bomb activate:" + base.gameObject.name);
		active = true;
		wasDefused = false;
	}

	public virtual void Init()
	{
		isDisabledByEmp = false;
		sparksParticleObject.SetActive(false);
		highscoreAura.SetActive(false);
		// Goes through the property, so the aura and flag are turned off only if the bomb was a
		// highscore bomb.
		isHighscoreBomb = false;
		exploded = false;
		isTimerVisible = true;
	}

	public virtual void Explode()
	{
		exploded = true;
		isHighscoreBomb = false;
		Singleton<GameMaster>.Instance.cameraShake.Shake(1f, new Vector3(0.35f, 0.35f, 0f));
		if (this.onExplodeEvent != null)
		{
			this.onExplodeEvent();
		}
	}

	public virtual void Defuse(float delay = 0f)
	{
		// Collection happens only when GameMaster is showing highscores. Clearing the flag
		// afterwards stops a later Defuse call from collecting the same bomb again.
		if (isHighscoreBomb && Singleton<GameMaster>.Instance.shouldShowHighscore)
		{
			CreateHighscoreFlag();
			isHighscoreBomb = false;
			Singleton<GameMaster>.Instance.CollectHighscoreBomb();
		}
		if (this.onDefuseEvent != null)
		{
			this.onDefuseEvent();
		}
	}

	public float defusingProgress
	{
		get
		{
			// For example, with a starting duration of 3 and 1.5 left, progress is (3 - 1.5) / 3 =
			// 0.5.
			return (defusingTimerCONST - defusingTimer) / defusingTimerCONST;
		}
	}

	public void Suspend(float value)
	{
		// Extra time is added only if the bomb belongs to GameMaster's current level.
		if (isInCurrentLevel)
		{
			timer += value;
		}
	}

	public abstract void StartDefusing();

	public abstract void StopDefusing();

	public void RecalculateDefuseTime()
	{
		PowerUpManager powerUpManager = Singleton<PowerUpManager>.Instance;
		if (powerUpManager != null)
		{
			// Rolls a value in FasterDefus value ± range/2. For example, value 2 and range 1 give
			// 1.5 to 2.5 seconds.
			defusingTimer = Random.Range(powerUpManager.GetPowerUpValue(PowerUp.FasterDefus) - powerUpManager.GetPowerUpRange(PowerUp.FasterDefus) / 2f, powerUpManager.GetPowerUpValue(PowerUp.FasterDefus) + powerUpManager.GetPowerUpRange(PowerUp.FasterDefus) / 2f);
		}
		else
		{
			// Fixed 3 seconds when there is no PowerUpManager.
			defusingTimer = 3f;
		}
		defusingTimerCONST = defusingTimer;
	}

	public void DisableByEmp()
	{
		isDisabledByEmp = true;
		StopBeepSound();
		sparksParticleObject.SetActive(true);
		// Setting wasDefused stops the subclass countdown and explosion. No defuse event is raised
		// and nothing is counted.
		wasDefused = true;
		tweenPlayer.Stop(0);
		isHighscoreBomb = false;
		Singleton<GameMaster>.Instance.player.animationController.Defusing = false;
	}

	public abstract void StopBeepSound();

	public bool isInCurrentLevel
	{
		get
		{
			return level == Singleton<GameMaster>.Instance.level;
		}
	}

	public bool isHighscoreBomb
	{
		get
		{
			return mIsHighscoreBomb;
		}
		set
		{
			// Acts only on a change of state, so setting the same value again leaves the aura and
			// flag untouched.
			if (value && !mIsHighscoreBomb)
			{
				highscoreAura.SetActive(true);
				highscoreAura.GetComponent<ParticleSystem>().Play();
				highscoreFlag.SetActive(true);
			}
			if (!value && mIsHighscoreBomb)
			{
				highscoreFlag.SetActive(false);
				highscoreAura.GetComponent<ParticleSystem>().Stop();
			}
			mIsHighscoreBomb = value;
		}
	}

	public bool canBeVisibleTimer
	{
		get
		{
			return active && !wasDefused;
		}
	}

	protected void CreateHighscoreFlag()
	{
		// The clone is parented to the line at the original's world position. Its local scale is
		// the original's world scale, and the original is then hidden.
		GameObject flag = Object.Instantiate(highscoreFlag, line.transform);
		flag.transform.position = highscoreFlag.transform.position;
		flag.transform.localScale = highscoreFlag.transform.lossyScale;
		highscoreFlag.SetActive(false);
	}
}
