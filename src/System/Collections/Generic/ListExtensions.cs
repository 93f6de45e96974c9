using System.Collections.Generic;

namespace System.Collections.Generic
{
    public static class ListExtensions
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// Fisher-Yates shuffle in place: each position n swaps with a random index from 0 to n
        /// inclusive. Lists of 0 or 1 items are left as they are.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Picks a uniformly random element. An empty list throws rather than returning a default.
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            if (list.Count == 0)
            {
                throw new IndexOutOfRangeException("Cannot take random element from an empty list");
            }
            return list[rng.Next(list.Count)];
        }

        public static bool IsIndexInRange<T>(this IList<T> list, int index)
        {
            return index >= 0 && index < list.Count;
        }
    }
}
