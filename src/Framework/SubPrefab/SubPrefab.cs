/*
 * Abstract MonoBehaviour base exposing the instance and its source object, with abstract
 * Instantiate and Remove steps for subclasses.
 */
using UnityEngine;

namespace Pelsara.Framework.SubPrefab
{
    public abstract class SubPrefab : MonoBehaviour
    {
        public abstract GameObject InstanceGameObject { get; }
        public abstract UnityEngine.Object PrefabObject { get; }

        public abstract void Instantiate();
        public abstract void Remove();
    }
}
