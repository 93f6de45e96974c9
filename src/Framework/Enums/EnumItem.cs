using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// One value of an enum asset, known by its guid within that enum and by its name.
    /// </summary>
    public abstract class EnumItem : ScriptableObject
    {
        [SerializeField]
        private string enumItemGuid;

        /// <summary>
        /// Items compare by this value, e.g. window layers by their draw order.
        /// </summary>
        [SerializeField]
        protected int order;

        private Enum parentEnum;

        public string Name
        {
            get { return name; }
        }

        public string EnumItemGuid
        {
            get { return enumItemGuid; }
        }

        /// <summary>
        /// The registered enum that holds this item, found on first use; null when none does.
        /// </summary>
        public Enum ParentEnum
        {
            get
            {
                if (parentEnum == null)
                {
                    for (int i = 0; i < EnumRegistry.Enums.Count; i++)
                    {
                        if (!EnumRegistry.Enums[i].IsNull() && EnumRegistry.Enums[i].GetEnumItem(enumItemGuid) == this)
                        {
                            parentEnum = EnumRegistry.Enums[i];
                        }
                    }
                }

                return parentEnum;
            }
        }

        public int CompareTo(EnumItem other)
        {
            return order.CompareTo(other.order);
        }
    }
}
