/*
 * Pooled time pickup that, when collected, delays every bomb and the gate timer by a random bonus
 * and shows it on screen. Update also shrinks the mesh away after Hide is called, and Activate
 * undoes that by restoring scale and visibility. Deactivate unregisters it and returns it to
 * timePool.
 */
using UnityEngine;

public class CollectableTime : Collectable 
{
    public TweenPlayer tweenPlayer;
	public Transform meshTransform;
    public new Animation animation;

    /// <summary>
    /// Set by Hide; cleared by Update once the mesh is small enough to switch off, or by Activate.
    /// </summary>
    bool hiding;

	// Update is called once per frame
	protected override void Update ()
	{
        base.Update();
        if (hiding) {
            // Each frame closes 3 * deltaTime of the gap to zero, so the scale decays without
            // reaching 0; below 0.05 the mesh object is disabled.
            meshTransform.localScale = Vector3.Lerp(meshTransform.localScale, Vector3.zero, Time.deltaTime * 3f);
            if(meshTransform.localScale.x < 0.05f) {
                hiding = false;
                meshTransform.gameObject.SetActive(false);
            }
        }
	}

	// Collector pickup
	protected override void OnCollect()
	{
		// value is an int, passed on as float seconds to SuspendBomb and to the UI.
		value = Singleton<CollectablePreferences>.Instance.GetTimeBonusRandom();
		// tell all bombs to suspend
		SuspendBomb(value);
		// play hide animation
		tweenPlayer.StopAllGroups();
		animation.Play();
        // Range(0, 5) gives 0 to 4, so the tick-tack voice plays on about one collect in five.
        int prob = UnityEngine.Random.Range(0, 5);

        if (prob == 0)
        {
            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.TickTack, 1.5f,true,true);
        }

        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectTime,0f,0f);

        Singleton<UiManager>.Instance.screenGame.AddTimeUi(value, transform);
	}


	public void SuspendBomb(float value)
	{
		// Suspends each bomb in bombList by value, re-checks the timer alert against the new
		// times, then extends the gate timer by the same amount through GameMaster.
		BombManager m = Singleton<BombManager>.Instance;


		foreach(BaseBomb b in m.bombList)
		{
			b.Suspend(value);
		}
        Singleton<BombManager>.Instance.CheckTimerAlert();
        Singleton<GameMaster>.Instance.SuspendGateTimer(value);
	}

	// Activate / Desactivate
	public override void Activate()
    {
        // Re-enables and rescales the mesh, because Hide may have shrunk and disabled it before
        // the object went back to the pool.
        meshTransform.gameObject.SetActive(true);
        meshTransform.localScale = Vector3.one;
        hiding = false;
        limboTime = 3f;
		isActive = true;
		isCollected = false;

        tweenPlayer.ResetToStartAllGroups();
        tweenPlayer.Play(0, true);

        animation.Rewind();
		animation.Play();
		animation.Sample();
		animation.Stop();
	}

    

    public override void Deactivate()
    {
        base.Deactivate();

        Singleton<ObjectPoolManager>.Instance.timePool.Release(this.gameObject);
    }

    [ContextMenu("Hide")]
    public void Hide() {
        // Marks the item inactive and starts shrinking but leaves isCollected false, so the base
        // limbo countdown does not return it to the pool.
        hiding = true;
        isActive = false;
        tweenPlayer.StopAllGroups();
    }
}
