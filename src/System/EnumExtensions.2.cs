/*
 * Extension-method forms that forward string names to the generic EnumExtensions<T>. That class's
 * parsing decides what is returned, including for unknown names.
 */
using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// Extension forms of EnumExtensions&lt;T&gt;: "melee".GetValue&lt;UnitType&gt;().
    /// </summary>
    public static class EnumExtensions
    {
        public static T GetValue<T>(this string enumName)
        {
            return EnumExtensions<T>.GetValue(enumName);
        }

        public static List<T> GetValues<T>(this string[] enumNames)
        {
            return EnumExtensions<T>.GetValues(enumNames);
        }

        public static List<T> GetValues<T>(this List<string> enumNames)
        {
            return EnumExtensions<T>.GetValues(enumNames);
        }
    }
}
