using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelsara.Framework.ResourceAssets
{
    /// <summary>
    /// A reference by guid to an asset under Resources, loaded on first use. Owners that take the
    /// asset keep it loaded; it is unloaded when the last of them lets go.
    /// </summary>
    [Serializable]
    public abstract class ResourceAsset<T> where T : Object
    {
        [SerializeField]
        private string guid;

        protected T cachedObject;

        /// <summary>
        /// Made on first use: a serializer may build this object without running a constructor.
        /// </summary>
        private HashSet<object> owners;

        protected ResourceAsset()
        {
        }

        protected ResourceAsset(string guid)
        {
            this.guid = guid;
        }

        public bool IsLoaded
        {
            get { return cachedObject != null; }
        }

        /// <summary>
        /// False when the guid is not in the registry.
        /// </summary>
        public bool IsValid
        {
            get { return GetRegistryEntry() != null; }
        }

        public ResourceAssetRegistryEntry GetRegistryEntry()
        {
            return ResourceAssetRegistry.Instance.GetEntry(guid);
        }

        /// <summary>
        /// Loads without taking an owner; only Unload() lets it go.
        /// </summary>
        public T Get()
        {
            if (!IsLoaded && IsValid)
            {
                cachedObject = Resources.Load<T>(GetRegistryEntry().Path);
            }

            return cachedObject;
        }

        public T Get(object owner)
        {
            if (owners == null)
            {
                owners = new HashSet<object>();
            }

            owners.Add(owner);
            return Get();
        }

        public U Get<U>(object owner) where U : Object
        {
            return Get(owner) as U;
        }

        /// <summary>
        /// Unloads whatever owners still hold it.
        /// </summary>
        public void Unload()
        {
            owners = null;
            OnUnload();
        }

        public void Unload(object owner)
        {
            if (owners != null && owners.Remove(owner) && owners.Count == 0)
            {
                OnUnload();
            }
        }

        protected virtual void OnUnload()
        {
            cachedObject = null;
        }
    }
}
