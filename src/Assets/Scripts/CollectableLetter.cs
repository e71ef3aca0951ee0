/*
 * Pooled letter pickup that shows its letter on two text meshes and reports it to ThemeLetters
 * when collected. Activate resets it for reuse, and Deactivate returns it to letterPool.
 */
using UnityEngine;

public class CollectableLetter : Collectable 
{
	public TweenPlayer tweenPlayer;
	public Transform meshTransform;
	public TextMesh textmesh1;
	public TextMesh textmesh2;
	public Animation animation;

	// Collector pickup
	protected override void OnCollect()
	{
		tweenPlayer.StopAllGroups();
		animation.Play();
        // Reports the field's current value, which matches the shown text unless letter changed
        // after Activate.
        Singleton<ThemeLetters>.Instance.Collect(letter);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectLetter,0f,0f);
    }

	// Activate / Desactivate
	public override void Activate()
	{
		limboTime = 3f;
		isActive = true;
		isCollected = false;
		// change shown letter
		textmesh1.text = letter.ToString();
		textmesh2.text = letter.ToString();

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
        
        Singleton<ObjectPoolManager>.Instance.letterPool.Release(this.gameObject);
    }
}
