/*
 * Pooled box pickup that Activate sets to hold either 40 coins or a flash. Collecting shows the
 * matching model, plays tweens and the star and spike particles, grants the coins or a flash, and
 * hides the friend arrow. Update stops the particles one second later, and Deactivate unregisters
 * the box and returns it to fbBoxPool.
 */
using UnityEngine;

public class CollectableFBBox : Collectable 
{
	public TweenPlayer tweenPlayer;

	public TweenPlayer tweenPlayerCoin;

    public ParticleSystem particleStars;

    public ParticleSystem particleSpikes;

	public Animation grenadeAnimation;

	public GameObject coinGO;

	public GameObject grenadeGO;

	/// <summary>
	/// Decided in Activate; OnCollect branches on it.
	/// </summary>
	bool isCoin = false;

    /// <summary>
    /// Seconds the collect particles keep playing; counted down in Update only after collection.
    /// </summary>
    float particleTime;

	// Collector pickup
	protected override void OnCollect()
	{
		if(isCoin) {
			coinGO.SetActive(true);
			grenadeGO.SetActive(false);

			// Coin boxes always pay a fixed 40 rather than a random amount.
			value = 40;
			Singleton<GameMaster>.Instance.AddCoin(value);
			tweenPlayer.StopAllGroups();
			tweenPlayer.Play();

			tweenPlayerCoin.StopAllGroups();
			tweenPlayerCoin.Play();

		
			particleStars.Play();
			particleSpikes.Play();

			particleTime = 1f;
			
			Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectCoin,0f,0f);

			Singleton<UiManager>.Instance.screenGame.AddCoinUi(value,this.transform.position);
            Singleton<UiManager>.Instance.screenGame.DeactivateFriendArrow();
		}
		else {
			
			coinGO.SetActive(false);
			grenadeGO.SetActive(true);

			tweenPlayer.StopAllGroups();
			tweenPlayer.Play();
			
			particleStars.Play();
			particleSpikes.Play();
			
			particleTime = 1f;

			grenadeAnimation.Play();
			Singleton<GameMaster>.Instance.AddFlash();
			Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CollectLetter,0f,0f);
            Singleton<UiManager>.Instance.screenGame.DeactivateFriendArrow();
        }

	}

    protected override void Update()
    {
        // base.Update runs first so the limbo countdown still returns the box to the pool.
        base.Update();
        if (isCollected && 0 < particleTime)
        {
            particleTime -= Time.deltaTime;
            if (particleTime <= 0f)
            {
                particleStars.Stop();
                particleSpikes.Stop();
            }
        }
    }

	// Activate / Desactivate
	public override void Activate()
	{
		limboTime = 3f;
		isActive = true;
		isCollected = false;
        
        tweenPlayer.ResetToStartAllGroups();
        tweenPlayerCoin.ResetToStartAllGroups();
        tweenPlayer.Play(0, true);

        // Random.value below 0.3 means a flash, so about 30 % of boxes are flash and 70 % coin.
        if (Random.value < 0.3f)
        {
            isCoin = false;
        }
        else
        {
            isCoin = true;
        }
       

    }

  

    public override void Deactivate()
    {
        base.Deactivate();

        Singleton<ObjectPoolManager>.Instance.fbBoxPool.Release(this.gameObject);
    }
}
