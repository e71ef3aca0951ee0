/*
 * Pooled EMP pickup: collecting it raises empCount on the SaveData taken from GameSettings and
 * refreshes the consumables display. Activate resets it for reuse, and Deactivate returns it to
 * empPool.
 */
using UnityEngine;

public class CollectableEMP : Collectable 
{
	public TweenPlayer tweenPlayer;
	public Transform meshTransform;
	public Animation animation;

	// Collector pickup
	protected override void OnCollect()
	{
        
		tweenPlayer.StopAllGroups();
		animation.Play();

		SaveData save = Singleton<GameSettings>.Instance.data;
		save.empCount ++;
       
		// Refreshed after the count changes so the display shows the new value.
		Singleton<UiManager>.Instance.screenGame.UpdateConsumablesUI();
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
		
		animation.Rewind();
		animation.Play();
		animation.Sample();
		animation.Stop();
	}

    

    public override void Deactivate()
    {
        // Unregisters from the line first, then hands the object back to empPool.
        base.Deactivate();

        Singleton<ObjectPoolManager>.Instance.empPool.Release(this.gameObject);
    }
}
