/*
 * Owns the object pools used across the game. Awake creates and fills one pool per prefab with a
 * fixed starting size, plus one pool for each entry of carPrefabs. Update gives only the small
 * explosion pool a per-frame update. ReleaseAll calls ReleaseAll on every pool that Awake creates.
 * Other scripts read the pool fields directly, so those fields stay null until Awake has run.
 */
using UnityEngine;

public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
    public GameObject coinPrefab;
    [HideInInspector]
    public Pool coinPool;

    public GameObject timePrefab;
    [HideInInspector]
    public Pool timePool;

    public GameObject magnetPrefab;
    [HideInInspector]
    public Pool magnetPool;

    public GameObject fbBoxPrefab;
    [HideInInspector]
    public Pool fbBoxPool;

    public GameObject bombPrefab;
    public Transform bombContainer;
    [HideInInspector]
    public Pool bombPool;

    public GameObject letterPrefab;
    [HideInInspector]
    public Pool letterPool;

    public GameObject empPrefab;
    [HideInInspector]
    public Pool empPool;

    public GameObject flashPrefab;
    [HideInInspector]
    public Pool flashPool;

    public GameObject bombMiniGamePrefab;
    public Transform bombMiniGameContainer;
    [HideInInspector]
    public Pool bombMiniPool;

    public GameObject bombMiniGameBonusPrefab;
    public Transform bombMiniGameBonusContainer;
    [HideInInspector]
    public Pool bombMiniGameBonusPool;

    public GameObject explosionSquarePrefab;
    [HideInInspector]
    public Pool explosionSquarePool;

    public GameObject smallBombExplosionPrefab;
    [HideInInspector]
    public Pool smallBombExplosionPool;

    public GameObject sniperPrefab;
    [HideInInspector]
    public Pool sniperPool;

    public GameObject grenadierPrefab;
    [HideInInspector]
    public Pool grenadierPool;

    public GameObject droneUnitPrefab;
    [HideInInspector]
    public Pool droneUnitPool;

    public GameObject taserUnitPrefab;
    [HideInInspector]
    public Pool taserUnitPool;

    /// <summary>
    /// These are parallel arrays: carPools[i] is built from carPrefabs[i], and ObjectGeneration
    /// relies on that shared index to match its own per-pool lists.
    /// </summary>
    public GameObject[] carPrefabs;
    [HideInInspector]
    public Pool[] carPools;


    public GameObject grenadePrefab;
    [HideInInspector]
    public Pool grenadePool;

    /// <summary>
    /// Each pool is given its prefab, a starting count and a transform, then populated immediately.
    /// Counts range from 1 (emp, flash and the bonus bomb) to 20 (both explosion pools).
    /// </summary>
    void Awake()
    {
        coinPool = new Pool();
        coinPool.Init(coinPrefab, 10, transform);
        coinPool.Populate();

        timePool = new Pool();
        timePool.Init(timePrefab, 10, transform);
        timePool.Populate();

        fbBoxPool = new Pool();
        fbBoxPool.Init(fbBoxPrefab, 3, transform);
        fbBoxPool.Populate();

        magnetPool = new Pool();
        magnetPool.Init(magnetPrefab, 3, transform);
        magnetPool.Populate();


        letterPool = new Pool();
        letterPool.Init(letterPrefab, 2, transform);
        letterPool.Populate();

        empPool = new Pool();
        empPool.Init(empPrefab, 1, transform);
        empPool.Populate();

        flashPool = new Pool();
        flashPool.Init(flashPrefab, 1, transform);
        flashPool.Populate();

        // The two bomb pools are given their own container transforms instead of this manager's
        // transform.
        bombPool = new Pool();
        bombPool.Init(bombPrefab, 4, bombContainer);
        bombPool.Populate();

        bombMiniGameBonusPool = new Pool();
        bombMiniGameBonusPool.Init(bombMiniGameBonusPrefab, 1, bombMiniGameBonusContainer);
        bombMiniGameBonusPool.Populate();

        explosionSquarePool = new Pool();
        explosionSquarePool.Init(explosionSquarePrefab, 20, transform);
        explosionSquarePool.Populate();

        smallBombExplosionPool = new Pool();
        smallBombExplosionPool.Init(smallBombExplosionPrefab, 20, transform);
        smallBombExplosionPool.Populate();

        sniperPool = new Pool();
        sniperPool.Init(sniperPrefab, 2, transform);
        sniperPool.Populate();

        grenadierPool = new Pool();
        grenadierPool.Init(grenadierPrefab, 2, transform);
        grenadierPool.Populate();

        droneUnitPool = new Pool();
        droneUnitPool.Init(droneUnitPrefab, 2, transform);
        droneUnitPool.Populate();

        taserUnitPool = new Pool();
        taserUnitPool.Init(taserUnitPrefab, 2, transform);
        taserUnitPool.Populate();

        grenadePool = new Pool();
        grenadePool.Init(grenadePrefab, 2, transform);
        grenadePool.Populate();

        // Every car prefab gets its own pool of ten, in the same order as carPrefabs.
        carPools = new Pool[carPrefabs.Length];
        for (int i = 0; i < carPrefabs.Length; i++)
        {
            carPools[i] = new Pool();
            carPools[i].Init(carPrefabs[i], 10, transform);
            carPools[i].Populate();
        }
    }

    void Update()
    {
        // This is the only pool that receives a per-frame UpdatePool call.
        smallBombExplosionPool.UpdatePool();
    }

    public void ReleaseAll()
    {
        coinPool.ReleaseAll();
        timePool.ReleaseAll();

        bombPool.ReleaseAll();

        magnetPool.ReleaseAll();
        fbBoxPool.ReleaseAll();

        letterPool.ReleaseAll();

        empPool.ReleaseAll();

        droneUnitPool.ReleaseAll();
        taserUnitPool.ReleaseAll();
        flashPool.ReleaseAll();
        grenadePool.ReleaseAll();
        grenadierPool.ReleaseAll();

        bombMiniGameBonusPool.ReleaseAll();

        explosionSquarePool.ReleaseAll();
        smallBombExplosionPool.ReleaseAll();

        sniperPool.ReleaseAll();

        // Guards against a call made before Awake has built carPools. The loop bound
        // carPrefabs.Length equals the array's length.
        if (carPools != null)
        {
            for (int i = 0; i < carPrefabs.Length; i++)
            {
                carPools[i].ReleaseAll();
            }
        }
    }
}
