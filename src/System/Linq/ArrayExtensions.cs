using System;

namespace System.Linq
{
    public static class ArrayExtensions
    {
        static Random random = new Random();

        /// <summary>
        /// Picks a uniformly random element. An empty array throws rather than returning a default.
        /// </summary>
        public static T Random<T>(this T[] list)
        {
            if (list.Length == 0)
            {
                throw new IndexOutOfRangeException("Cannot take random element from an empty list");
            }
            return list[random.Next(list.Length)];
        }

        public static bool IsIndexWithinBounds<T>(this T[] list, int index)
        {
            return Collections.Generic.ListExtensions.IsIndexInRange(list, index);
        }

        /// <summary>
        /// Same in-place Fisher-Yates shuffle as the list version, sharing this class's random
        /// generator.
        /// </summary>
        public static void Shuffle<T>(this T[] list)
        {
            int n = list.Length;
            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
