/*
 * Holds a serialized list of guid and path pairs and answers lookups by a linear scan;
 * ResourceAsset asks it for the path it passes to Resources.Load.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.ResourceAssets.Utils;
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets
{
    /// <summary>
    /// Maps the guids that resource assets hold to their paths under Resources.
    /// </summary>
    public class ResourceAssetRegistry : SingletonScriptableObject<ResourceAssetRegistry>
    {
        [SerializeField]
        private List<ResourceAssetRegistryEntry> entries = new List<ResourceAssetRegistryEntry>();

        /// <summary>
        /// Returns null for an unknown guid.
        /// </summary>
        public ResourceAssetRegistryEntry GetEntry(string guid)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                // Case-sensitive ordinal comparison; if two entries share a guid, the first in the
                // list wins.
                if (entries[i].Guid == guid)
                {
                    return entries[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Nothing in code sets guid or path, so entries come only from serialized data.
    /// </summary>
    [Serializable]
    public class ResourceAssetRegistryEntry
    {
        [SerializeField]
        private string guid;

        [SerializeField]
        private string path;

        public string Guid
        {
            get { return guid; }
        }

        public string Path
        {
            get { return path; }
        }
    }
}
