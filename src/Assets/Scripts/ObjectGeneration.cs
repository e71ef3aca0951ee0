/*
 * Spawns objects that travel along a parent Line. Start derives a difficulty from the line's level
 * and picks a travel duration and a tween delay. Generate then spawns up to maxCount objects whose
 * start delays are staggered across one tween duration. Each object is taken from the matching car
 * pool in ObjectPoolManager or instantiated, and its TweenPosition is set to run forward or in
 * reverse. Pooled objects are recorded in generatedObjects, one list per car pool, which isVisible
 * toggles and ReleaseAllCars returns to the pools.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectGeneration : MonoBehaviour
{
    private Line parentLine;
    private int difficulty;

    public bool canReleaseObjects { get; set; }

    public ObjectGenerationType type;
    public List<GameObject> prefab;
    public bool switchDirection;

    public float randomMinDuration;
    public float randomMaxDuration;
    private float duration;

    public float randomMinPlayOnStartDelay;
    public float randomMaxPlayOnStartDelay;
    private float playOnStartDelay;

    public float randomMinDelay;
    public float randomMaxDelay;
    private float delay;

    public Vector3 from;
    public Vector3 to;

    [HideInInspector]
    public List<GameObject>[] generatedObjects;                                             //List of generated cars with pool system

    public TweenPosition actualTweenPos;

    public Tween.Style style = Tween.Style.Loop;

    public int maxCount = 10;

    private bool mIsVisible = true;     //CHANGES VISIBILITY OF THE OBJECTS: not the parent visibility!
    public bool isVisible
    {
        get
        {
            return mIsVisible;
        }
        set
        {
            // Assignments are ignored until Start creates the lists. After that, a changed value
            // is stored and every recorded object's active state is set to match it.
            if (mIsVisible != value && generatedObjects != null)
            {
                mIsVisible = value;
                for (int j = 0; j < generatedObjects.Length; j++)
                {
                    if (generatedObjects[j] != null)
                    {
                        for (int i = 0; i < generatedObjects[j].Count; i++)
                            generatedObjects[j][i].SetActive(mIsVisible);
                    }
                }
            }
        }
    }

    private void Start()
    {
        parentLine = transform.parent.GetComponent<Line>();
        // Level 0 gives difficulty 1, and anything above level 14 is held at 15, the top of the
        // scale used below.
        difficulty = parentLine.level + 1;
        if (difficulty > 15)
            difficulty = 15;

        canReleaseObjects = true;
        // The min–max duration range is split into 15 bands, and higher difficulty picks a band
        // nearer randomMinDuration. For min 4, max 10 and difficulty 5, each band is 0.4 wide, so
        // duration falls between 8 and 8.4.
        float duartionMin = randomMaxDuration - (randomMaxDuration - randomMinDuration) / 15f * difficulty;
        float duartionMax = randomMaxDuration - (randomMaxDuration - randomMinDuration) / 15f * (difficulty - 1);
        duration = Random.Range(duartionMin, duartionMax);

        delay = Random.Range(randomMinDelay, randomMaxDelay);

        // Sized from carPrefabs so that index j lines up with carPools[j] in CreateObject.
        generatedObjects = new List<GameObject>[Singleton<ObjectPoolManager>.Instance.carPrefabs.Length];
        for (int i = 0; i < generatedObjects.Length; i++)
            generatedObjects[i] = new List<GameObject>();

        Generate();
    }

    [ContextMenu("Generate")]
    public void Generate()
    {
        // playOnStartDelay is a field that is only ever added to, so a second call continues the
        // stagger from where the last call stopped.
        for (int i = 0; i < maxCount; i++)
        {
            CreateObject(playOnStartDelay);

            float rndDelay = Random.Range(randomMinPlayOnStartDelay, randomMaxPlayOnStartDelay);
            // Higher difficulty shortens the gap; at difficulty 15 it is halved.
            rndDelay /= 1 + difficulty / 15f;

            if (type.Equals(ObjectGenerationType.Car))
                rndDelay *= Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.CarsSlowdown);
            else if (type.Equals(ObjectGenerationType.Barrel))
                rndDelay *= Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.BarrelSlowdown);

            playOnStartDelay += rndDelay;
            
            // Stops once the next start plus a margin of 2 - difficulty/15 seconds would pass the
            // tween duration. The margin is 1 second at difficulty 15.
            if (playOnStartDelay + (2 - difficulty / 15f) > duration) //Adding time for spawning new object: 2 sec
                break;
        }
    }

    private void CreateObject(float playOnStartDelay)
    {
        // A null prefab slot skips this spawn, but the caller still advances the delay.
        int rndID = Random.Range(0, prefab.Count);
        if (prefab[rndID] == null)
            return;

        GameObject obj = null;
        TweenPosition tPos = null;
        bool hasPool = false;

        for (int j = 0; j < Singleton<ObjectPoolManager>.Instance.carPools.Length; j++)
        {
            // Pools are matched by prefab reference and the first match is used. For pooled
            // objects the TweenPosition sits on the first child.
            if (prefab[rndID] != null && prefab[rndID].Equals(Singleton<ObjectPoolManager>.Instance.carPools[j].prefab))
            {
                obj = Singleton<ObjectPoolManager>.Instance.carPools[j].Get();
                obj.SetActive(true);
                obj.transform.position = transform.position;
                tPos = obj.transform.GetChild(0).GetComponent<TweenPosition>();

                actualTweenPos = tPos;

                hasPool = true;
                generatedObjects[j].Add(obj);

                // Caravan is tested first because any name containing Caravan also contains Car.
                if (obj.name.Contains("Caravan"))
                {
                    obj.transform.GetChild(0).GetComponent<Caravan>().ln = parentLine;
                    Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Caravan, parentLine.level);
                }
                else if (obj.name.Contains("Car"))
                {
                    Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Cars, parentLine.level);
                }
                break;
            }
        }

        // With no matching pool, the prefab is instantiated under this spawner, its TweenPosition
        // is on the root, and it is not recorded in generatedObjects.
        if (prefab[rndID] != null && !hasPool)
        {
            obj = Instantiate(prefab[rndID]);
            obj.transform.SetParent(transform);
            obj.transform.position = transform.position;
            tPos = obj.GetComponent<TweenPosition>();

            if (!type.Equals(ObjectGenerationType.Car))
            {
                foreach (Transform child in obj.transform)
                {
                    //Apply line material to object:
                    child.gameObject.GetComponent<MeshRenderer>().sharedMaterial = parentLine.materialObjects;
                }
            }
        }

        // from and to override the prefab's tween only when at least one of them is non-zero.
        if(!from.Equals(Vector3.zero) || !to.Equals(Vector3.zero))
        {
            tPos.from = from;
            tPos.to = to;
        }

        // Cars get an x scale of 0.8 in both branches. The direction only changes the first
        // child's yaw: 180 when reversed and 0 otherwise.
        if (switchDirection){
            if(type.Equals(ObjectGenerationType.Car))
            {
                TweenScale tScale = null;
                if (hasPool)
                    tScale = obj.transform.GetChild(0).GetComponent<TweenScale>();
                else
                    tScale = obj.GetComponent<TweenScale>();

                tScale.from = new Vector3(0.8f, tScale.from.y, tScale.from.z);
                tScale.to = new Vector3(0.8f, tScale.to.y, tScale.to.z);

                obj.transform.GetChild(0).transform.eulerAngles = new Vector3(-90, 180, 0);
            }
        }
        else 
        {
            if (type.Equals(ObjectGenerationType.Car))
            {
                TweenScale tScale = null;
                if (hasPool)
                    tScale = obj.transform.GetChild(0).GetComponent<TweenScale>();
                else
                    tScale = obj.GetComponent<TweenScale>();

                tScale.from = new Vector3(0.8f, tScale.from.y, tScale.from.z);
                tScale.to = new Vector3(0.8f, tScale.to.y, tScale.to.z);

                obj.transform.GetChild(0).transform.eulerAngles = new Vector3(-90, 0, 0);
            }
        }

        tPos.playOnStart = false;
        tPos.style = style;

        // The slowdown power-up value multiplies the duration, so a value above 1 lengthens the
        // trip.
        if (type.Equals(ObjectGenerationType.Car))
            tPos.duration = duration * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.CarsSlowdown);
        else if (type.Equals(ObjectGenerationType.Barrel))
        {
            tPos.duration = duration * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.BarrelSlowdown);
            Singleton<GameNotificationManager>.Instance.AddNotification(GameNotificationManager.Type.Barrel, parentLine.level);
        }
        else
            tPos.duration = duration;
        
        tPos.playOnStartDelay = playOnStartDelay;
        tPos.delay = delay;
        
        // A reversed spawner starts its tween at the end and plays backwards, so its objects move
        // from the to position toward the from position.
        if (switchDirection)
        {
            tPos.ResetToEnd();
            tPos.PlayReverseFromEnd();
        }
        else
        {           
            tPos.ResetToStart();
            tPos.PlayForwardFromStart();
        }

        if (type.Equals(ObjectGenerationType.Car) || type.Equals(ObjectGenerationType.Barrel))
        {
            tPos.SetTime(3f); //To prevent object disappearing while going through camera's culling field
        }
    }

    public void ReleaseAllCars()
    {
        // Skipped during a ground restart. Otherwise each recorded object goes back to the pool
        // with the same index as its list.
        if (!Singleton<GroundGeneration>.Instance.isRestart && generatedObjects != null)
        {
            for (int j = 0; j < generatedObjects.Length; j++)
            {
                if (generatedObjects[j] != null)
                {
                    for (int i = 0; i < generatedObjects[j].Count; i++)
                        if (!Singleton<ObjectPoolManager>.IsNull && Singleton<ObjectPoolManager>.Instance.carPools != null && Singleton<ObjectPoolManager>.Instance.carPools[j] != null)
                            Singleton<ObjectPoolManager>.Instance.carPools[j].Release(generatedObjects[j][i]);
                }
            }
        }
    }
}
