/*
 * Pooled flash pickup: collecting it stops its tweens, plays its animation, grants a flash through
 * GameMaster and plays a sound. Activate resets it for reuse, and Deactivate returns it to
 * flashPool.
 */
using UnityEngine;

public class CollectableFlash : Collectable 
{
	public TweenPlayer tweenPlayer;
	public Transform meshTransform;
	public Animation animation;

	// Collector pickup
	protected override void OnCollect()
	{
		tweenPlayer.StopAllGroups();
		animation.Play();
		Singleton<GameMaster>.Instance.AddFlash();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectLetter,0f,0f);
    }

	// Activate / Desactivate
	public override void Activate()
	{
		limboTime = 3f;
		isActive = true;
		isCollected = false;

        tweenPlayer.ResetToStartAllGroups();
        tweenPlayer.Play(0, true);

		// Rewind, Play, Sample and Stop leave the animation posed at its first frame.
		animation.Rewind();
		animation.Play();
		animation.Sample();
		animation.Stop();
	}

    

    public override void Deactivate()
    {
        base.Deactivate();

        Singleton<ObjectPoolManager>.Instance.flashPool.Release(this.gameObject);
    }
}
