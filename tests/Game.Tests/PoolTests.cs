/*
 * Checks the object pool manager in a one-object scene. Every public GameObject field is pointed
 * at one prefab, and the coin prefab gets its own. The coin pool then hands out distinct inactive
 * clones parented under the manager, and a released coin is switched off and handed out again. A
 * delayed release keeps an explosion active until its delay has passed.
 */
using UnityEngine;
using Xunit;

public class PoolTests
{
	[Fact]
	public void ObjectPoolManagerHandsOutPooledObjectsAndTakesThemBack()
	{
		Engine.Reset();
		Engine.BuildScene("Game", () =>
		{
			ObjectPoolManager manager = new GameObject("ObjectPoolManager").AddComponent<ObjectPoolManager>();
			GameObject item = Engine.Prefab(new GameObject("Item"));
			foreach (var f in typeof(ObjectPoolManager).GetFields())
				if (f.FieldType == typeof(GameObject)) f.SetValue(manager, item);
			manager.carPrefabs = new[] { item };
			manager.coinPrefab = Engine.Prefab(new GameObject("Coin"));
		});
		ObjectPoolManager pools = Singleton<ObjectPoolManager>.Instance;

		GameObject first = pools.coinPool.Get();
		GameObject second = pools.coinPool.Get();
		Assert.NotSame(first, second);
		Assert.Equal("Coin(Clone)", first.name);
		Assert.Same(pools.transform, first.transform.parent);
		Assert.False(first.activeSelf);

		first.SetActive(true);
		pools.coinPool.Release(first);
		Assert.False(first.activeSelf);
		Assert.Same(first, pools.coinPool.Get());

		GameObject blast = pools.smallBombExplosionPool.Get();
		blast.SetActive(true);
		pools.smallBombExplosionPool.Release(blast, 0.5f);
		// After 0.3 s the 0.5 s delay has not run out, so the blast is still on; after the second
		// 0.3 s (0.6 s in all) it has.
		Frames.Run(0.3f);
		Assert.True(blast.activeSelf);
		Frames.Run(0.3f);
		Assert.False(blast.activeSelf);
		Assert.Same(blast, pools.smallBombExplosionPool.Get());
	}
}
