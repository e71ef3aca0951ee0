/*
 * Runs a gate that opens once every bomb is defused, starts a countdown to reach it, and closes
 * behind the player. Another script calls PublicUpdate each frame to open the door tween, shut it
 * again if bombs stop being all defused, and tick the timer and its UI. The timer starts only for
 * a checkpoint whose grandparent Line is on GameMaster's current level. OnTriggerEnter marks the
 * checkpoint used, which stops all further PublicUpdate work, and reports whether the timer had
 * run out.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

	public GameObject door;

	/// <summary>
	/// Set once the player passes; never cleared here.
	/// </summary>
	bool isUsed;
	bool isDoorOpen;

	TweenPosition doorTween;

    public bool isTimerRunning;
    /// <summary>
    /// Starts at 0, so a checkpoint whose timer never started reports an expired timer when
    /// reached.
    /// </summary>
    float timer;
    bool isTimerWarning;

	void Start () {
        door.SetActive(true);
		isDoorOpen = false;
		doorTween = door.GetComponent<TweenPosition>();
		// Starts with the door shown and its tween at the start pose, i.e. closed.
		doorTween.ResetToStart();
	}

	public void PublicUpdate()
    {
		if(!isUsed && !GameStateManager.isPaused) {

			if(Singleton<BombManager>.Instance.isAllBombsDefused && !isDoorOpen && !GameStateManager.isPaused) {
                // Opens only in the tutorial's DefuseBomb step or later, or when no tutorial is
                // running.
                if (Singleton<TutorialManager>.Instance.state >= TutorialManager.State.DefuseBomb || Singleton<TutorialManager>.Instance.state==TutorialManager.State.None) {
                    
                    isDoorOpen = true;
                    doorTween.PlayForward();

                    // The null checks guard the parent.parent chain; checkpoints on other levels
                    // still open their door but get no timer.
                    if(this.transform.parent != null && this.transform.parent.parent != null && this.transform.parent.parent.GetComponent<Line>() != null && this.transform.parent.parent.GetComponent<Line>().level == Singleton<GameMaster>.Instance.level) {
                        Singleton<GameMaster>.Instance.ActivateCheckpointTimer(this);
                        Singleton<UiManager>.Instance.screenGame.ActivateGateTimer(new Vector3(transform.position.x + 0.2f, transform.position.y, transform.position.z));
                        isTimerRunning = true;
                        timer = Singleton<GroundGeneration>.Instance.CalculateTimeToCheckpoint();
                    }
                }
			}
		// If not all bombs are defused any more, the door snaps shut; the next full defuse opens
		// it again.
		if (!Singleton<BombManager>.Instance.isAllBombsDefused && isDoorOpen) {

				isDoorOpen = false;
				doorTween.ResetToStart();
        }

            if(isTimerRunning && timer > 0) {
                timer -= Time.deltaTime;
                Singleton<UiManager>.Instance.screenGame.SetGateTimer(timer);

                // The warning fires once, at or below 5 s; isTimerWarning stops it repeating.
                if(timer <= 5f && isTimerWarning == false) {
                    isTimerWarning = true;
                    Singleton<UiManager>.Instance.screenGame.ActivateGateTimerWarning();
                }

                // On expiry the timer UI ends and time coins are removed; timer stays at or below
                // 0, so CheckpointReached later gets true.
                if (timer <= 0f) {
                    isTimerRunning = false;
                    Singleton<UiManager>.Instance.screenGame.EndGateTimer();

                    Singleton<GroundGeneration>.Instance.DisappearTimeCoins();
                }
            }
		}
	}

	void OnTriggerEnter(Collider other)
	{
       

		// Only a collider named PlayerObject counts, and only once.
		if(other.name.Equals("PlayerObject") && !isUsed)
		{
            Bounce.instance.direction = Bounce.Direction.NONE;
            Singleton<UiManager>.Instance.screenGame.DeactivateGateTimer();
            // Passes true when the countdown ran out or never started.
            Singleton<GameMaster>.Instance.CheckpointReached(timer <= 0f);
			Debug.Log("checkpoint!");
			isUsed = true;	
			isDoorOpen = false;
			doorTween.PlayReverse();
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Gate_Close, 0f, 0f);
        }
	}

    public void SuspendGateTimer(float time) {
        // Adds time only while the countdown runs; an expired or unstarted timer is left alone.
        if(isTimerRunning) {
            timer += time;
        }
    }
}
