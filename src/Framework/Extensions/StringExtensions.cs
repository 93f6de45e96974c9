namespace Pelsara.Framework.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// string.IsNullOrEmpty, callable on the string itself, null included.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
