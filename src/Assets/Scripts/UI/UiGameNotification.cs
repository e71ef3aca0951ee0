/*
 * Shows a full-screen card announcing a new enemy type or a new theme, pausing the game while it
 * is visible. Activate or ActivateNewTheme sets the content, pauses GameMaster, sets timeScale to
 * 0, blocks UI inputs and starts a 6 second countdown. Update counts down in unscaled time, lets a
 * tap or ButtonA skip once under 3 seconds remain, and then calls Deactivate. Its coroutine plays
 * the closing animation and restores time, inputs, camera and audio.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Management of GameNotification, and its visual display. 
/// </summary>
public class UiGameNotification : UnityEngine.MonoBehaviour {
	public Animator animator;
	public GameObject animationContainer;
	public Text notifText;
	public UiCanvasGroupFader fader;
	public ParticleSystem particleSystem;
	public Image renderUnit;
	public Image renderTheme;
	public TweenPlayer weaknessTweenPlayer;

	public GameObject contentUnit;
	public GameObject contentTheme;

	public GameObject weaknessSniper;
	public GameObject weaknessGrenadier;
	public Sprite[] sprites;
	public Sprite[] themeSprites;

	/// <summary>
	/// Seconds until the card closes itself; Update only acts while it is above zero, so setting it
	/// to 0 stops the countdown.
	/// </summary>
	private float deactivateForTime;
	/// <summary>
	/// Countdown for the weakness tween, started at 3 only for the four types that show a weakness.
	/// </summary>
	private float showWeaknessForTime;

	private GameNotificationManager.Type type;

	private bool isNewUnit;

	// Use this for initialization
	void Start () {
		animationContainer.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.M))
        {
        }
        else if (Input.GetKeyDown(KeyCode.N))
        {
            Activate(GameNotificationManager.Type.Cars);
        }

        // Simulated manually with unscaled time because timeScale is 0 while a card is shown.
        particleSystem.Simulate(UnityEngine.Time.unscaledDeltaTime, false, false);

        if (showWeaknessForTime > 0)
        {
            showWeaknessForTime -= Time.unscaledDeltaTime;

            // Starting at 3 and decremented before this check, the timer is below 3 from the first
            // frame, so Play is called every frame until it runs out.
            if (showWeaknessForTime < 3f)
            {
                weaknessTweenPlayer.Play();
            }
        }

        if (deactivateForTime > 0)
        {
            deactivateForTime -= Time.unscaledDeltaTime;

            // Skipping is only accepted in the last 3 of the 6 seconds.
            if (deactivateForTime < 3f)
            {
                if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began
                    || (Singleton<Controller>.Instance.IsEnabled == true && Input.GetButtonDown("ButtonA")))
                {
                    deactivateForTime = 0;
                }
            }

            if (deactivateForTime <= 0)
            {
                Deactivate();
            }
        }
	}

	public void Activate(GameNotificationManager.Type type)
	{
        isNewUnit = true;
        this.type = type;
		Singleton<UiManager>.Instance.allowInputs = false;

        contentUnit.SetActive(true);
        contentTheme.SetActive(false);

		Singleton<UiManager>.Instance.SwitchCameraToPerspective();

		animationContainer.SetActive(true);
		animator.SetTrigger("Play");

		Singleton<UiManager>.Instance.screenGame.mainContainerTween.PlayForward();

		Singleton<AudioManager>.Instance.MuteGame();
		Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardShow);

		weaknessSniper.SetActive(false);
		weaknessGrenadier.SetActive(false);

		switch (type)
		{
            case GameNotificationManager.Type.Barrel:
                notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_BARREL");
                break;
			case GameNotificationManager.Type.Sniper:
				notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_SNIPER");
				showWeaknessForTime = 3f;
				break;
			case GameNotificationManager.Type.Grenadier:
				notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_GRENADIER");
				showWeaknessForTime = 3f;
                break;
            case GameNotificationManager.Type.BombStrike:
                notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_PLANE");
                break;
            case GameNotificationManager.Type.Caravan:
                notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_CARAVAN");
                break;
			case GameNotificationManager.Type.Minigames:
				notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_MINIGAME");
				break;
			case GameNotificationManager.Type.Cars:
				notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_CARS");
				break;
			case GameNotificationManager.Type.Dron:
				notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_DRON");
				showWeaknessForTime = 3f;
				break;
			case GameNotificationManager.Type.Taser:
				notifText.text = I2.Loc.ScriptLocalization.Get("GAMENOTIF_TASER");
				showWeaknessForTime = 3f;
				break;
            default:
                // Types without a case throw, so each notification type needs its own text here.
                throw new System.ArgumentOutOfRangeException();
		}

        // Sprites are indexed by the enum value; a type past the end of the array keeps the
        // previous sprite.
        if ((int)type < sprites.Length)
        {
            renderUnit.sprite = sprites[(int)type];
        }

        Singleton<GameMaster>.Instance.PauseGame();
        // timeScale stays 0 from here until IE_Deactivate, so this card's timing relies on
        // unscaled time.
        Time.timeScale = 0;

		fader.Show(false);
		deactivateForTime = 6;
	}

    public void ActivateNewTheme(ThemeType type)
    {
        // Cleared so Deactivate does not reverse the weakness tween for a theme card.
        isNewUnit = false;
        StartCoroutine(IE_ActivateNewTheme(type));
    }

    private IEnumerator IE_ActivateNewTheme(ThemeType type)
    {
        // WaitForSeconds uses scaled time, so this delay passes while the game is still running.
        yield return new WaitForSeconds(1.5f);

        Singleton<UiManager>.Instance.allowInputs = false;

        contentUnit.SetActive(false);
        contentTheme.SetActive(true);

        Singleton<AudioManager>.Instance.MuteGame();
        Singleton<UiManager>.Instance.SwitchCameraToPerspective();

        animationContainer.SetActive(true);
        animator.SetTrigger("Play");

        Singleton<UiManager>.Instance.screenGame.mainContainerTween.PlayForward();

        renderTheme.sprite = themeSprites[(int)type];

        Singleton<GameMaster>.Instance.PauseGame();
        Time.timeScale = 0;

        fader.Show(false);
        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardShow);

        deactivateForTime = 6;
    }

	public void Deactivate()
	{
        // Only the four types that start the weakness countdown in Activate reverse the tween
        // here.
        if (isNewUnit) switch (type)
        {
            case GameNotificationManager.Type.Sniper:
            case GameNotificationManager.Type.Grenadier:
            case GameNotificationManager.Type.Dron:
            case GameNotificationManager.Type.Taser:
        		weaknessTweenPlayer.Play(false);
                break;
        }

        // Inputs stay blocked until the closing coroutine finishes.
        Singleton<UiManager>.Instance.allowInputs = false;
        StartCoroutine(IE_Deactivate());
	}

	private IEnumerator IE_Deactivate()
	{
        animator.SetTrigger("End");
        // Realtime waits are needed because timeScale is still 0; the card finishes closing 1
        // second after Deactivate.
        yield return new WaitForSecondsRealtime(0.2f);

        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardHide);
        yield return new WaitForSecondsRealtime(0.8f);

        fader.Hide(false);
		Singleton<UiManager>.Instance.SwitchCameraToOrthographic();
		Singleton<GameMaster>.Instance.UnpauseGame(1.5f);
		Singleton<UiManager>.Instance.allowInputs = true;
		Singleton<UiManager>.Instance.screenGame.mainContainerTween.PlayReverse();
        Time.timeScale = 1;
		Singleton<AudioManager>.Instance.UnMuteGame();
		Bounce.instance.direction = Bounce.Direction.NONE;
    }

	public void ExecuteButtonContinue()
	{
		// Zeroing the countdown stops Update from calling Deactivate a second time.
		deactivateForTime = 0;
		Deactivate();
		Singleton<AudioManager>.Instance.PlayUiClick();
	}
}
