using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// An asset holding enum items; EnumRegistry finds it by its guid or its type.
    /// </summary>
    public abstract class Enum : ScriptableObject
    {
        [SerializeField]
        private string enumGuid;

        public string EnumGuid
        {
            get { return enumGuid; }
        }

        /// <summary>
        /// No enum extends another one, so every enum is its own root.
        /// </summary>
        public Enum RootEnum
        {
            get { return this; }
        }

        /// <summary>
        /// Returns null when no item has this guid.
        /// </summary>
        public abstract EnumItem GetEnumItem(string guid);
    }

    public static class EnumNullExtensions
    {
        /// <summary>
        /// An extension, so an empty slot of a serialized list can be asked too.
        /// </summary>
        public static bool IsNull(this Enum value)
        {
            return value == null;
        }
    }
}
