using Obbetro;

namespace Pelsara.Mirage.Utilities
{
    /// <summary>
    /// Fills "{name}" placeholders in a text with the values of the same-named fields of a JSON
    /// object: "Deal {damage} damage" with {"damage": 2} gives "Deal 2 damage".
    /// </summary>
    public static class JSONStringFormatter
    {
        /// <summary>
        /// Placeholders without a field stay as they are; a null object leaves the text unchanged.
        /// </summary>
        public static string Format(string text, JSONObject values)
        {
            if (values == null)
            {
                return text;
            }

            for (int i = 0; i < values.keys.Count; i++)
            {
                JSONObject value = values.list[i];
                string valueText = value.type == JSONObject.Type.STRING ? value.str : value.ToString();
                text = text.Replace("{" + values.keys[i] + "}", valueText);
            }

            return text;
        }
    }
}
