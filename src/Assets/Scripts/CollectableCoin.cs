/*
 * Pooled coin pickup: collecting it adds a random coin amount, plays its pickup animation and
 * sound, may play a voice line and shows the gain on the game screen. Activate resets it for
 * reuse, and Deactivate returns it to coinPool after the base class unregisters it from its line.
 */
using UnityEngine;

public class CollectableCoin : Collectable 
{
    public TweenPlayer tweenPlayer;
    public Transform meshTransform;
    public new Animation animation;
	
	// Collector pickup
	protected override void OnCollect()
	{
        // The random amount overwrites value, so the UI call below shows the same number that was
        // added.
        value = Singleton<CollectablePreferences>.Instance.GetCoinsRandom();
        Singleton<GameMaster>.Instance.AddCoin(value);
        tweenPlayer.StopAllGroups();
        animation.Play();

        // Range(0, 10) yields 0 to 9; 0 and 1 each play a different voice line, a one-in-ten
        // chance each.
        int prob = UnityEngine.Random.Range(0, 10);

        if (prob == 0)
        {
            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.GoodTeam, 0.5f,true,true);
        }
        else if (prob == 1)
        {
            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Iloveit, 0.5f, true, true);
        }
        
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectCoin,0f,0f);

        Singleton<UiManager>.Instance.screenGame.AddCoinUi(value,transform.position);
    }

    // Activate / Desactivate
    public override void Activate()
    {
        // limboTime is reset because the base Update counts it down to zero after every
        // collection.
        limboTime = 3f;
        isActive = true;
        isCollected = false;

        tweenPlayer.ResetToStartAllGroups();
        tweenPlayer.Play(0, true);

        // Rewind, Play, Sample and Stop pose the pickup animation at its first frame without
        // running it.
        animation.Rewind();
        animation.Play();
        animation.Sample();
        animation.Stop();
    }

   

    public override void Deactivate()
    {
        base.Deactivate();

        Singleton<ObjectPoolManager>.Instance.coinPool.Release(this.gameObject);
    }
}
