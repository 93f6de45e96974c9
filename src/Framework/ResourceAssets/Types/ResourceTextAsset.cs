/*
 * Serializable resource reference to a TextAsset, behaviour inherited from ResourceAsset.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceTextAsset : ResourceAsset<TextAsset>
    {
    }
}
