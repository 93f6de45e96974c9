/*
 * Serializable resource reference to an AudioClip, behaviour inherited from ResourceAsset.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceAudioClip : ResourceAsset<AudioClip>
    {
    }
}
