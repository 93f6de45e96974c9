/*
 * Serializable resource reference to a Texture, behaviour inherited from ResourceAsset.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceTexture : ResourceAsset<Texture>
    {
    }
}
