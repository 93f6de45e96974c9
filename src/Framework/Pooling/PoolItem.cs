using UnityEngine;

namespace Pelsara.Framework.Pooling
{
    /// <summary>
    /// An object that a pool hands out. Pelsara.Pooling.PoolMember is the one in use.
    /// </summary>
    public abstract class PoolItem : MonoBehaviour
    {
    }
}
