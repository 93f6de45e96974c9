using System.Text.RegularExpressions;
using UnityEngine;

namespace Pelsara.Mirage.Utilities
{
    /// <summary>
    /// Rich-text colouring of parts of a text.
    /// </summary>
    public static class ColorTextExtensions
    {
        /// <summary>
        /// Each run of digits gets the colour: "Deal 12" gives "Deal &lt;color=#FFFFFF&gt;12&lt;/color&gt;".
        /// </summary>
        public static string ColorDigits(this string text, Color color)
        {
            return Regex.Replace(text, "[0-9]+", match => Colored(match.Value, color));
        }

        /// <summary>
        /// Text between two marks gets the colour and loses the marks: "*Swift* unit" gives
        /// "&lt;color=#FFFFFF&gt;Swift&lt;/color&gt; unit". An unpaired mark stays.
        /// </summary>
        public static string ColorBetweeenCharacters(this string text, Color color, char mark)
        {
            string escapedMark = Regex.Escape(mark.ToString());
            return Regex.Replace(text, escapedMark + "([^" + escapedMark + "]*)" + escapedMark, match => Colored(match.Groups[1].Value, color));
        }

        private static string Colored(string text, Color color)
        {
            return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), text);
        }
    }
}
