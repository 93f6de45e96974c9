/*
 * String helpers written as extension methods in the System namespace, so any file that imports
 * System can call them on a string, even on a null one.
 */
namespace System
{
    public static class StringExtensions
    {
        /// <summary>
        /// "reward" gives "Reward"; an empty string stays empty.
        /// </summary>
        public static string FirstToUpper(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // A null string also comes back as null.
                return text;
            }

            // Invariant casing keeps the result the same on every device language; a one-character
            // "a" gives "A", since Substring(1) is then empty.
            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }
}
