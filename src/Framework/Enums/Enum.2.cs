using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// An enum asset whose items are of type T. The registered asset of this type is reached
    /// through the static members.
    /// </summary>
    public abstract class Enum<T> : Enum, IEnumerable<T> where T : EnumItem
    {
        [SerializeField]
        protected List<T> items = new List<T>();

        /// <summary>
        /// The first registered enum of this type, or null when none is registered.
        /// </summary>
        public static Enum<T> Values
        {
            get { return EnumRegistry.GetEnum(typeof(Enum<T>)) as Enum<T>; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public override EnumItem GetEnumItem(string guid)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && items[i].EnumItemGuid == guid)
                {
                    return items[i];
                }
            }

            return null;
        }

        public TItem GetEnumItem<TItem>(string guid) where TItem : EnumItem
        {
            return GetEnumItem(guid) as TItem;
        }

        /// <summary>
        /// Returns null when no enum of this type is registered or no item has this name.
        /// </summary>
        public static T GetEnumItemByName(string name)
        {
            Enum<T> values = Values;
            if (values == null)
            {
                return null;
            }

            for (int i = 0; i < values.items.Count; i++)
            {
                if (values.items[i] != null && values.items[i].Name == name)
                {
                    return values.items[i];
                }
            }

            return null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
