/*
 * Warms up effects by showing each once. After half a second of real time, it places a splash, a
 * small explosion, a bomb with its explosion and defuse particle, and the player's magnet particle
 * at a camera-visible point. Half a second later it hides them or returns them to their pools.
 */
using System.Collections;

using UnityEngine;

public class FxPreloader : Singleton<FxPreloader>
{
    public Transform cameraVisibleTransform;
    public Transform splashParticle;

    /// <summary>
    /// Guards Load so the warm-up runs only once per instance.
    /// </summary>
    private bool loaded;

    [ContextMenu("Load")]
    public void Load()
    {
        if (!loaded)
        {
            loaded = true;
            StartCoroutine(IE_Load());
        }
    }

    private IEnumerator IE_Load()
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));

        ObjectPoolManager op = Singleton<ObjectPoolManager>.Instance;

        splashParticle.position = cameraVisibleTransform.position;
        splashParticle.gameObject.SetActive(true);

        GameObject smallBomb = op.smallBombExplosionPool.Get();
        // Sounds are disabled while shown so the warm-up is silent, and re-enabled after release
        // so pooled objects play normally later.
        smallBomb.GetComponent<PlaySound>().enabled = false;
        smallBomb.transform.position = cameraVisibleTransform.position;
        smallBomb.gameObject.SetActive(true);

        GameObject bomb = op.bombPool.Get();
        Bomb bombComponent = bomb.GetComponent<Bomb>();
        bomb.transform.position = cameraVisibleTransform.position;
        bombComponent.audioBombTicking.enabled = false;
        bomb.SetActive(true);
        bombComponent.explosionObject.SetActive(true);
        bombComponent.defusingParticle.Play();
        Singleton<GameMaster>.Instance.player.magnetParticle.Play();

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));

        splashParticle.gameObject.SetActive(false);

        op.smallBombExplosionPool.Release(smallBomb);
		smallBomb.GetComponent<PlaySound>().enabled = true;

        bombComponent.explosionObject.SetActive(false);
        op.bombPool.Release(bomb);
        bombComponent.audioBombTicking.enabled = true;

        bombComponent.defusingParticle.Stop();
        Singleton<GameMaster>.Instance.player.magnetParticle.Stop();
        Singleton<GameMaster>.Instance.player.magnetParticle.Clear();
    }
}
