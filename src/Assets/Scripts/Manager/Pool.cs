/*
 * Keeps instances of one prefab in three lists that share an index: the object, whether it is
 * handed out, and a countdown for delayed release. After Init, Populate pre-creates poolSize
 * inactive copies. Get hands out the first free one and Release frees one at once. The delayed
 * Release sets a countdown that UpdatePool, which must be called every frame, lowers by
 * Time.deltaTime until it frees and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;


// Simple prefab object pooling
public class Pool
{
	public GameObject prefab;
	public int poolSize;
	public Transform parent;

	private List<GameObject> pool = new List<GameObject>();
	private List<bool> usedObjects = new List<bool> ();
	// This is strange but should be faster than creating a dictionary for the object and a delay as int
	private List<float> releaseObjectForTime = new List<float>();

	public Pool() {}

	public void Init(GameObject prefab, int poolSize, Transform parent)
	{
		this.prefab = prefab;
		this.poolSize = poolSize;
		this.parent = parent;
	}

	public void UpdatePool()
	{
		for (int i = 0; i < usedObjects.Count; i++) 
		{
			if (releaseObjectForTime [i] > 0) 
			{
				releaseObjectForTime [i] -= Time.deltaTime;
				if (releaseObjectForTime [i] <= 0) {

					usedObjects [i] = false;
					pool [i].SetActive (false);
				}
			}
		}
	}

	GameObject Create(bool used = false)
	{
		GameObject go = GameObject.Instantiate(prefab, parent);
		go.SetActive(false);
		pool.Add(go);
		usedObjects.Add(used);
		releaseObjectForTime.Add (0);
		return go;
	}

	public void Populate()
	{
		for(int i=0; i < poolSize; i++)
		{
			Create();
		}
	}

	public GameObject Get()
	{
		for (int i = 0; i < pool.Count; i++)
		{
			if (!usedObjects[i])
			{
				usedObjects[i] = true;
				return pool[i];
			}
		}

		// When every instance is in use the pool grows by one, already marked used; Get never
		// activates the object it returns.
		return Create(true);
	}

	public void Release(GameObject go)
	{
		go.SetActive(false);

		for (int i = 0; i < usedObjects.Count; i++)
		{
			if (pool[i].Equals(go))
			{
				usedObjects[i] = false;
				break;
			}
		}
	}

	public void Release(GameObject go, float delay)
	{
		for (int i = 0; i < usedObjects.Count; i++)
		{
			if (pool[i].Equals(go))
			{
				releaseObjectForTime [i] = delay;
				break;
			}
		}
	}

	public void ReleaseAll()
	{
		for (int i = 0; i < usedObjects.Count; i++)
		{
				usedObjects[i] = false;
				releaseObjectForTime[i] = 0;
				pool[i].SetActive(false);
		}
	}
}
