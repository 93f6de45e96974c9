/*
 * Object pooling contracts whose pools are keyed either by a prefab GameObject or by a pool name.
 * Callers can preload a number of instances, activate one with or without a position and rotation,
 * or fetch a prepared item. Generic overloads return a PoolItem subtype. ExistsPool and CreatePool
 * handle pools keyed by name. Pooled objects that implement IPoolItemResettable expose a reset
 * hook.
 */
using UnityEngine;

namespace Pelsara.Framework.Pooling
{
	public interface IPoolItemResettable
	{
		void ResetPoolItem();
	}

	public interface IPoolService
	{
		void PreLoad(GameObject prefab, int count);

		PoolItem Activate(GameObject prefab, Vector3 position, Quaternion rotation);

		T Activate<T>(GameObject prefab, Vector3 position, Quaternion rotation) where T : PoolItem;

		PoolItem Activate(GameObject prefab);

		T Activate<T>(GameObject prefab) where T : PoolItem;

		PoolItem GetPreparedItem(GameObject prefab);

		T GetPreparedItem<T>(GameObject prefab) where T : PoolItem;

		bool ExistsPool(string poolName);

		void CreatePool(string poolName, GameObject gameObject);

		PoolItem Activate(string poolName, Vector3 position, Quaternion rotation);

		T Activate<T>(string poolName, Vector3 position, Quaternion rotation) where T : PoolItem;

		PoolItem Activate(string poolName);

		T Activate<T>(string poolName) where T : PoolItem;

		PoolItem GetPreparedItem(string poolName);

		T GetPreparedItem<T>(string poolName) where T : PoolItem;
	}
}
