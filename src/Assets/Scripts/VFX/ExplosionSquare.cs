/*
 * A ground marker counts down to a bomb blast. Activate sets the countdown and starts the scale
 * and bomb tweens. When the timer reaches zero, Update takes an explosion from the pool and
 * injures the player if the trigger callbacks report them inside. It then sets the explosion's
 * BurntGround and Light children from the Activate flags, releases both objects to their pools and
 * unregisters its position with the ExplosionManager.
 */
using UnityEngine;

public class ExplosionSquare : MonoBehaviour 
{
    #region PUBLIC_VARIABLES

    public float timeToImpact = 3F;
    public GameObject graphics;
    public TweenScale tween;
    public TweenPosition bombTween;

    #endregion

    #region PRIVATE_VARIABLES

    /// <summary>
    /// Set by trigger enter and exit with a Player-tagged collider, and cleared on each Activate.
    /// </summary>
    private bool isPlayerInZone;
    private bool isActivated;
    private bool showDecals;
    private bool showLight;
    private GameObject burntGroundObjest;
    private GameObject lightObject;

    #endregion

    #region UNITY_CALLBACK

    void Update()
    {
        if (timeToImpact > 0F && isActivated)
        {
            timeToImpact -= Time.deltaTime;
            if (timeToImpact <= 0F)
            {
                GameObject explosion = Singleton<ObjectPoolManager>.Instance.smallBombExplosionPool.Get();
                explosion.transform.position = transform.position;
                explosion.SetActive(true);

                graphics.SetActive(false);

                if (isPlayerInZone)
                {
                    Singleton<GameMaster>.Instance.player.SetInjure(Bounce.Direction.DOWN, InjureType.explosion, false);
                }

                // The cached child is looked up again only when it belongs to a different pooled
                // explosion than the one just taken.
                if (burntGroundObjest == null || burntGroundObjest.transform.parent != explosion.transform)
                {
                    burntGroundObjest = explosion.transform.FindChild("BurntGround").gameObject;
                }
                burntGroundObjest.SetActive(showDecals);

                if (lightObject == null || lightObject.transform.parent != explosion.transform)
                {
                    lightObject = explosion.transform.FindChild("Light").gameObject;
                }
                lightObject.SetActive(showLight);

                Singleton<ObjectPoolManager>.Instance.smallBombExplosionPool.Release(explosion, timeToImpact + 0.5F + 9F);
                Singleton<ObjectPoolManager>.Instance.explosionSquarePool.Release(gameObject);
                Singleton<ExplosionManager>.Instance.UnRegisterExplostion(transform.position);
            }
        }
    }

    #endregion

    #region PUBLIC_METHOD

    public void Activate(float duration, bool showDecals, bool showLight)
    {
        tween.duration = duration;
        timeToImpact = duration;
        tween.PlayForward();
        isActivated = true;
        // Delays the bomb tween so that it ends with the countdown: a duration of 3 with a 0.5 s
        // bomb tween gives a 2.5 s delay.
        bombTween.delay = duration - bombTween.duration;
        bombTween.PlayForward();

        this.showDecals = showDecals;
        this.showLight = showLight;

        graphics.SetActive(true);
        isPlayerInZone = false;
    }

    #endregion

    #region EVENT_LISTENER

    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            isPlayerInZone = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            isPlayerInZone = false;
        }
    }

    #endregion
}
