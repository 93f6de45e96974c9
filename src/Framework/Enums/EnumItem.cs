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
        /// Set by the enum that holds this item when it loads.
        /// </summary>
        public Enum ParentEnum
        {
            get { return parentEnum; }
            internal set { parentEnum = value; }
        }

        public int CompareTo(EnumItem other)
        {
            return order.CompareTo(other.order);
        }
    }
}
