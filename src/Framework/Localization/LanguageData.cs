using System;
using System.Collections.Generic;
using FullSerializer;

namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// The strings of one language, read from a JSON object of key and string; a key is found whatever its case.
    /// </summary>
    public class LanguageData
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public LanguageData(string json)
        {
            foreach (KeyValuePair<string, fsData> entry in fsJsonParser.Parse(json).AsDictionary)
            {
                strings[entry.Key] = entry.Value.AsString;
            }
        }

        public int Count
        {
            get { return strings.Count; }
        }

        public bool TryGetString(string key, out string value)
        {
            value = null;
            return key != null && strings.TryGetValue(key, out value);
        }
    }
}
