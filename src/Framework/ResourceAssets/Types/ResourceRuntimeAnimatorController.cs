/*
 * Serializable resource reference to a RuntimeAnimatorController, behaviour inherited from
 * ResourceAsset.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceRuntimeAnimatorController : ResourceAsset<RuntimeAnimatorController>
    {
    }
}
