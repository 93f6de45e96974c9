/*
 * Pool entry data: prefab and preload amount, plus a variant with a typed key.
 */
using UnityEngine;
namespace Pelsara.Pooling
{
    public interface IPoolData
    {
        GameObject Prefab { get; }
        int PreloadAmount { get; }
    }

    public interface IPoolData<T> : IPoolData
    {
        T Type { get; }
    }
}
