/*
 * Serializable resource reference to a GameObject, behaviour inherited from ResourceAsset.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceGameObject : ResourceAsset<GameObject>
    {
    }
}
