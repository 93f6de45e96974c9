using UnityEngine;

namespace Pelsara.Framework.SubPrefab
{
    /// <summary>
    /// Puts a copy of a prefab under this object, made the first time it is asked for, and lets
    /// subclasses set it up in OnInstantiate.
    /// </summary>
    public abstract class SubPrefab<T> : SubPrefab where T : Object
    {
        [SerializeField]
        private T prefab;

        private T instance;

        public T Instance
        {
            get
            {
                if (instance == null)
                {
                    Instantiate();
                }

                return instance;
            }
        }

        public override GameObject InstanceGameObject
        {
            get
            {
                Component component = instance as Component;
                return component != null ? component.gameObject : instance as GameObject;
            }
        }

        public override Object PrefabObject
        {
            get { return prefab; }
        }

        /// <summary>
        /// Replaces an earlier copy, so calling it twice leaves one copy.
        /// </summary>
        public override void Instantiate()
        {
            Remove();
            instance = Object.Instantiate(prefab, transform, false);
            OnInstantiate();
        }

        public virtual void OnInstantiate()
        {
        }

        public override void Remove()
        {
            if (instance != null)
            {
                Destroy(InstanceGameObject);
                instance = null;
            }
        }
    }
}
