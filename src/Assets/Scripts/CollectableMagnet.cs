/*
 * Pooled magnet pickup that adds magnet time to the player and starts the player's magnet
 * particles when collected. Activate resets it for reuse, and Deactivate returns it to magnetPool.
 */
using UnityEngine;

public class CollectableMagnet : Collectable 
{
	public TweenPlayer tweenPlayer;
	public Transform meshTransform;
	public Animation animation;
	
	// Collector pickup
	protected override void OnCollect()
	{
		// Adds to any time left, so magnets stack; the 7 s base is scaled by the power-up value,
		// so a value of 1.5 gives 10.5 s.
		Bounce.instance.player.magnetTime += 7f * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.Magnet);
        Bounce.instance.player.magnetParticle.Play();
		tweenPlayer.StopAllGroups();
		animation.Play();
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectMagnet,0f,0f);
    }

	// Activate / Desactivate
	public override void Activate()
	{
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

        Singleton<ObjectPoolManager>.Instance.magnetPool.Release(this.gameObject);
    }
}
