/*
 * Singleton that builds two object pools in Awake, one for bomb timers and one for bonus bomb
 * timers, each from its own prefab and container, and releases both together.
 */
using UnityEngine;

public class UiObjectPoolManager : Singleton<UiObjectPoolManager>
{
    public Transform bombTimerContainer;
    public GameObject bombTimerPrefab;
    [HideInInspector]
    public Pool bombTimerPool;

    public Transform bonusBombTimerContainer;
    public GameObject bonusBombTimerPrefab;
    [HideInInspector]
    public Pool bonusBombTimerPool;
    
    /// <summary>
    /// The pools are created here, so the pool fields are null before Awake runs.
    /// </summary>
    void Awake()
    {
        bombTimerPool = new Pool();
        bombTimerPool.Init(bombTimerPrefab, 2, bombTimerContainer);
        bombTimerPool.Populate();

        bonusBombTimerPool = new Pool();
        bonusBombTimerPool.Init(bonusBombTimerPrefab, 2, bonusBombTimerContainer);
        bonusBombTimerPool.Populate();
    }

    public void ReleaseAll()
    {
        bombTimerPool.ReleaseAll();
        bonusBombTimerPool.ReleaseAll();
    }
}
