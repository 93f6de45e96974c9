/*
 * Splits a camel-case name into words by capitalising the first letter and putting a space before
 * each capital that follows a non-capital.
 */
using System.Text;

namespace Pelsara.Framework.Utilities
{
    public static class StringUtility
    {
        /// <summary>
        /// Turns a member name into words: "maxCardCount" gives "Max Card Count".
        /// </summary>
        public static string GetHumanReadableText(string text)
        {
            StringBuilder builder = new StringBuilder(text.Length + 4);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (i == 0)
                {
                    builder.Append(char.ToUpperInvariant(c));
                }
                else
                {
                    // Runs of capitals stay together: "myHTTPValue" gives "My HTTPValue", because
                    // only the H follows a non-capital.
                    if (char.IsUpper(c) && !char.IsUpper(text[i - 1]))
                    {
                        builder.Append(' ');
                    }

                    builder.Append(c);
                }
            }

            return builder.ToString();
        }
    }
}
