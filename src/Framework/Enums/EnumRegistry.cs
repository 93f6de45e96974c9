/*
 * Holds a serialized list of Enum assets, loaded from Resources under the type's name, and looks
 * entries up by guid or by type. Every static member goes through Instance, which loads the asset
 * on first use and stays null if none is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.Enums
{
    public class EnumRegistry : ScriptableObject
    {
        [SerializeField] 
        private List<Enum> enums = new List<Enum>();

        private IList<Enum> enumsAsReadOnly;
        private static EnumRegistry instance;

        public static IList<Enum> Enums
        {
            get
            {
                EnumRegistry registry = Instance;
                // The read-only wrapper is built once per loaded registry, and it reflects later
                // changes to the list.
                if (registry.enumsAsReadOnly == null)
                {
                    registry.enumsAsReadOnly = registry.enums.AsReadOnly();
                }

                return registry.enumsAsReadOnly;
            }
        }

        private static EnumRegistry Instance
        {
            get
            {
                LoadRegistry();
                return instance;
            }
        }

        /// <summary>
        /// Runs on startup through Unity's hook and again on each Instance access; the null check
        /// reuses an asset already loaded.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod]
        private static void LoadRegistry()
        {
            if (instance == null)
            {
                instance = Resources.Load<EnumRegistry>(typeof(EnumRegistry).Name);
            }
        }

        public static Enum GetEnum(string guid)
        {
            if (Instance == null)
            {
                return null;
            }

            for (int i = 0; i < Instance.enums.Count; i++)
            {
                // Null entries are skipped and the first match is returned, so with duplicate
                // guids the earlier entry wins.
                if (!Instance.enums[i].IsNull() && Instance.enums[i].EnumGuid == guid)
                {
                    return Instance.enums[i];
                }
            }

            return null;
        }

        public static T GetEnum<T>(string guid) where T : Enum
        {
            // Returns null when nothing matches and also when the match is not a T.
            return GetEnum(guid) as T;
        }

        public static Enum GetEnum(Type type)
        {
            if (Instance == null)
            {
                return null;
            }

            for (int i = 0; i < Instance.enums.Count; i++)
            {
                // IsInstanceOfType also matches subclasses, so the first entry of the type or a
                // derived type is returned.
                if (!Instance.enums[i].IsNull() && type.IsInstanceOfType(Instance.enums[i]))
                {
                    return Instance.enums[i];
                }
            }

            return null;
        }
    }
}
