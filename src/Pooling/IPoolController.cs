/*
 * Registers a pool and gives out prefabs by typed key or index.
 */
using UnityEngine;
namespace Pelsara.Pooling
{
    public interface IPoolController
    {
        void Register();
        int Count { get; }
        GameObject GetPrefab<T>(T type);
        GameObject GetPrefab(int index);
    }
}
