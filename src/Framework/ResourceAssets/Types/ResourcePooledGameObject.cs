/*
 * Resource reference to a GameObject that clears its SimplePool pool before the base unload runs.
 */
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourcePooledGameObject : ResourceGameObject
    {
        protected override void OnUnload()
        {
            // With nothing loaded there is no pool to clear, and the base unload is skipped as
            // well.
            if (!IsLoaded)
            {
                return;
            }

            SimplePool.ClearPool(cachedObject);
            base.OnUnload();
        }
    }
}
