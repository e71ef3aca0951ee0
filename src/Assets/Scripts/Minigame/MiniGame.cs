/*
 * Base class for a timed minigame. Activate raises isActive and shows the timer bar. Update counts
 * time down each frame and calls Fail once it reaches zero. Succeed and Fail both finish through
 * End, which clears isActive, hides the bar and ends the minigames screen. time and timeMax have
 * protected setters, so derived classes set the countdown, and the bar fill is always time /
 * timeMax.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MiniGame : MonoBehaviour
{
    [System.Serializable]
    public class Reward
    {
        public RewardType type;
        public int value;
    }

    public enum RewardType { None, Coins, Money, Time}

    public float time { get; protected set; }
    public float timeMax { get; protected set; }
    public bool isActive { get; set; }

    public GameObject bar;
    public Image progressBar;
    public Image progressBarRed;
    public MiniGameType minigameType;

    public const int DIFFICULTY_MAX = 10;
    public int difficulty = 0;

    protected bool isWarningMode;

    /// <summary>
    /// Clears warning mode and rewinds the alpha tween so blinking from an earlier round does not
    /// carry over. It does not set time.
    /// </summary>
    public virtual void Activate()
    {
        isActive = true;
        isWarningMode = false;
        bar.SetActive(true);
        progressBar.GetComponent<TweenAlpha>().ResetToStart();
    }

    public virtual void Generate()
    {
        
    }
    protected virtual void Update()
    {
        // The countdown runs only while the game is active and time is positive, so Fail fires
        // once, on the frame time first drops to zero or below.
        if (isActive && time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                Fail();
            }
        }

        // This runs once per round. The flag stops the tween from restarting every frame after
        // time falls below half of timeMax, and only Activate clears it.
        if (time < timeMax / 2f && !isWarningMode)
        {
            isWarningMode = true;
            progressBar.GetComponent<TweenAlpha>().Play();
        }

        progressBar.fillAmount = time / timeMax;
        progressBarRed.fillAmount = progressBar.fillAmount;
    }

    public virtual void End()
    {
        isActive = false;
        Singleton<UiManager>.Instance.screenMiniGames.End();

        bar.SetActive(false);
    }

    public virtual void Succeed()
    {
        End();

        Analytics.Instance.logMinigameEvent(minigameType.ToString(), Singleton<MiniGameManager>.Instance.currentDifficulty, true);
        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.MinigameSuccess, 1);
        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.DefuseOneGame, 1);

        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Positive);

        // Random.Range with ints excludes the upper bound, so rnd is 0 or 1 and the voice line
        // plays on about half of successes.
        int rnd = UnityEngine.Random.Range(0, 2);
        if (rnd == 1)
            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Imgood, 0.5f, true, true);
        
        Singleton<UiManager>.Instance.screenMiniGames.Succeed();
    }

    public virtual void Fail()
    {
        Debug.Log("MiniGame: failed");

        Analytics.Instance.logMinigameEvent(minigameType.ToString(), Singleton<MiniGameManager>.Instance.currentDifficulty, false);

        Singleton<GameMaster>.Instance.DeactiveMiniGame(false);
        End();
    }

    public virtual void OnHide()
    {
        
    }
}
