using System.Collections;
using Pelsara.Framework.Pooling;
using UnityEngine;

namespace Pelsara.Pooling
{
    /// <summary>
    /// Added by SimplePool to every object it makes; knows the pool the object goes back to.
    /// </summary>
    public class PoolMember : PoolItem
    {
        internal SimplePool.Pool Pool { get; set; }

        public void Despawn()
        {
            SimplePool.Despawn(gameObject);
        }

        /// <summary>
        /// Deactivating the object stops the wait, so an earlier despawn cancels it.
        /// </summary>
        internal void DespawnAfter(float delay)
        {
            StartCoroutine(WaitAndDespawn(delay));
        }

        private IEnumerator WaitAndDespawn(float delay)
        {
            yield return new WaitForSeconds(delay);
            Despawn();
        }
    }
}
