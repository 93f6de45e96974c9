using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// Looks up enum values by name regardless of case. The table is built once per enum type on
    /// first use.
    /// </summary>
    public class EnumExtensions<T>
    {
        private static Dictionary<string, T> valuesByName;
        private static Dictionary<string, T> ValuesByName {
            get {
                if ((valuesByName == null)) {
                    valuesByName = new Dictionary<string, T>();
                    var type = typeof(T);
                    var names = Enum.GetNames(type);
                    var values = ((T[])Enum.GetValues(type));
                    for (int i = 0; (i < names.Length); i++) {
                        valuesByName[names[i].ToLower()] = values[i];
                    }
                }
                return valuesByName;
            }
        }
        /// <summary>
        /// Unknown names return default(T) rather than throwing, which cannot be told apart from
        /// the member with value zero.
        /// </summary>
        public static T GetValue(string enumName)
        {
            T found;
            if (ValuesByName.TryGetValue(enumName.ToLower(), out found))
            {
                return found;
            }
            return default(T);
        }

        public static List<T> GetValues(string[] enumNames)
        {
            return GetValues(new List<string>(enumNames));
        }

        public static List<T> GetValues(List<string> enumNames)
        {
            // Null or empty input gives an empty list.
            if (enumNames == null || enumNames.Count == 0)
            {
                return new List<T>();
            }

            return enumNames.Select(s => GetValue(s)).ToList();
        }
    }
}
