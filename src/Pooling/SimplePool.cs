using System;
using System.Collections.Generic;
using Pelsara.Framework.Enums;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelsara.Pooling
{
    /// <summary>
    /// Keeps one pool a prefab: despawned objects are deactivated, taken out of their parent (a
    /// layout counts only the objects in use) and handed out again by the next spawn of that
    /// prefab. Typed spawns find the prefab through the pool controller registered for the key's
    /// type.
    /// </summary>
    public static class SimplePool
    {
        private static readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
        private static readonly Dictionary<Type, IPoolController> poolControllers = new Dictionary<Type, IPoolController>();
        private static bool poolControllersRegistered;

        /// <summary>
        /// Each run of the player starts with no pools and no controllers, as a fresh Unity player
        /// does.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetOnLoad()
        {
            pools.Clear();
            poolControllers.Clear();
            poolControllersRegistered = false;
        }

        internal class Pool
        {
            private readonly GameObject prefab;
            private readonly Stack<GameObject> inactive = new Stack<GameObject>();

            public Pool(GameObject prefab)
            {
                this.prefab = prefab;
            }

            public GameObject Spawn(Vector3 position, Quaternion rotation)
            {
                GameObject obj = null;
                // Pooled objects destroyed meanwhile (e.g. with their scene) are skipped.
                while (obj == null && inactive.Count > 0)
                {
                    obj = inactive.Pop();
                }

                if (obj == null)
                {
                    obj = Create();
                }

                obj.transform.position = position;
                obj.transform.rotation = rotation;
                obj.SetActive(true);
                foreach (IOnSpawn onSpawn in obj.GetComponentsInChildren<IOnSpawn>(true))
                {
                    onSpawn.OnSpawn();
                }

                return obj;
            }

            public void Despawn(GameObject obj)
            {
                foreach (IOnDespawn onDespawn in obj.GetComponentsInChildren<IOnDespawn>(true))
                {
                    onDespawn.OnDespawn();
                }

                obj.SetActive(false);
                obj.transform.SetParent(null, false);
                inactive.Push(obj);
            }

            public void Preload(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = Create();
                    obj.SetActive(false);
                    inactive.Push(obj);
                }
            }

            public void Clear()
            {
                while (inactive.Count > 0)
                {
                    GameObject obj = inactive.Pop();
                    if (obj != null)
                    {
                        Object.Destroy(obj);
                    }
                }
            }

            private GameObject Create()
            {
                GameObject obj = Object.Instantiate(prefab);
                PoolMember member = obj.GetComponent<PoolMember>();
                if (member == null)
                {
                    member = obj.AddComponent<PoolMember>();
                }

                member.Pool = this;
                foreach (IOnPool onPool in obj.GetComponentsInChildren<IOnPool>(true))
                {
                    onPool.OnPool();
                }

                return obj;
            }
        }

        private static Pool GetPool(GameObject prefab)
        {
            Pool pool;
            if (!pools.TryGetValue(prefab, out pool))
            {
                pool = new Pool(prefab);
                pools[prefab] = pool;
            }

            return pool;
        }

        /// <summary>
        /// Keeps the prefab's own position and rotation.
        /// </summary>
        public static GameObject Spawn(this GameObject prefab)
        {
            return GetPool(prefab).Spawn(prefab.transform.position, prefab.transform.rotation);
        }

        public static PoolMember SpawnType<TKey>(TKey type)
        {
            return SpawnType(type, Vector3.zero, Quaternion.identity);
        }

        public static PoolMember SpawnType<TKey>(TKey type, Vector3 position)
        {
            return SpawnType(type, position, Quaternion.identity);
        }

        /// <summary>
        /// A despawnDelay above zero returns the object to its pool after that many seconds.
        /// </summary>
        public static PoolMember SpawnType<TKey>(TKey type, Vector3 position, Quaternion rotation, float despawnDelay = 0f)
        {
            if (!poolControllersRegistered)
            {
                RegisterPoolControllers();
            }

            GameObject prefab = poolControllers[typeof(TKey)].GetPrefab(type);
            PoolMember member = GetPool(prefab).Spawn(position, rotation).GetComponent<PoolMember>();
            if (despawnDelay > 0f)
            {
                member.DespawnAfter(despawnDelay);
            }

            return member;
        }

        /// <summary>
        /// An object that no pool made is destroyed.
        /// </summary>
        public static void Despawn(this GameObject obj)
        {
            PoolMember member = obj.GetComponent<PoolMember>();
            if (member == null)
            {
                Object.Destroy(obj);
                return;
            }

            member.Pool.Despawn(obj);
        }

        public static void Despawn(PoolMember member)
        {
            Despawn(member.gameObject);
        }

        public static void AddObjectsToPool(GameObject prefab, int count)
        {
            GetPool(prefab).Preload(count);
        }

        /// <summary>
        /// Destroys the pooled objects of this prefab that are not in use.
        /// </summary>
        public static void ClearPool(GameObject prefab)
        {
            Pool pool;
            if (pools.TryGetValue(prefab, out pool))
            {
                pool.Clear();
                pools.Remove(prefab);
            }
        }

        public static void RegisterPoolController<TKey>(IPoolController poolController)
        {
            poolControllers[typeof(TKey)] = poolController;
        }

        /// <summary>
        /// The pool controllers are enum assets: each one in the registry registers itself once.
        /// </summary>
        private static void RegisterPoolControllers()
        {
            poolControllersRegistered = true;
            foreach (Framework.Enums.Enum registeredEnum in EnumRegistry.Enums)
            {
                IPoolController poolController = registeredEnum as IPoolController;
                if (poolController != null)
                {
                    poolController.Register();
                }
            }
        }
    }
}
