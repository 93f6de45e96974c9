/*
 * Serializable resource reference to a ScriptableObject, behaviour inherited from ResourceAsset.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceScriptableObject : ResourceAsset<ScriptableObject>
    {
    }
}
