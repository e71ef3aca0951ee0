/*
 * Drops a random pooled collectable whenever this object's x reaches the current drop point, then
 * switches the drop point between -3 and 3, so one item falls per pass. Each item is activated,
 * tied to the Line ln, added to the matching list on that line and timed to deactivate after 5
 * seconds.
 */
using UnityEngine;

public class Caravan : MonoBehaviour 
{
    public Line ln;

    /// <summary>
    /// Only -3 and 3 are ever assigned.
    /// </summary>
    int generatePosition=-3;

	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Being within 0.1 of the drop x counts as arriving; flipping the target right after a
        // drop stops the same spot from firing on the following frames.
        if (Mathf.Abs(gameObject.transform.position.x - generatePosition) < 0.1f)
        {
            GenerateItems();

            if (generatePosition == -3)
            {
                generatePosition = 3;
            }
            else if(generatePosition==3)
            {
                generatePosition = -3;
            }
        }
	}

    void GenerateItems()
    {
        // The int overload excludes its upper bound, giving 0 coin, 1 time or 2 magnet, each about
        // one in three.
        int collectableType = UnityEngine.Random.Range(0, 3);
        GameObject goGenerated;

        if (collectableType == 0)
        {
            goGenerated = Singleton<ObjectPoolManager>.Instance.coinPool.Get();
        }
        else if (collectableType == 1)
        {
            goGenerated = Singleton<ObjectPoolManager>.Instance.timePool.Get();
        }
        else
        {
            goGenerated = Singleton<ObjectPoolManager>.Instance.magnetPool.Get();
        }

        goGenerated.transform.position = gameObject.transform.position;
        goGenerated.SetActive(true);
        Collectable collectableGenerated = goGenerated.GetComponent<Collectable>();
        collectableGenerated.Activate();
        // line is set here so that Deactivate can unregister the item from ln.
        collectableGenerated.line = ln;

        if (collectableType == 0)
        {
            ln.generatedCoins.Add(goGenerated);
        }
        else if (collectableType == 1)
        {
            ln.generatedTimes.Add(goGenerated);
        }
        else
        {
            ln.generatedMagnets.Add(goGenerated);
        }

        // The item goes through Deactivate after 5 s whether or not it was collected.
        collectableGenerated.DeactivateOnTime(5.0f);
    }

}
