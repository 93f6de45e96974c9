/*
 * A pair of whole numbers with component-wise arithmetic and value equality. == compares both
 * parts, Equals defers to it, and GetHashCode mixes both parts, so two values with the same x and
 * y behave as the same key in a dictionary or set.
 */
using System;

namespace Pelsara.Mirage
{
    /// <summary>
    /// Whole-number board coordinates or steps; equal values are equal keys.
    /// </summary>
    [Serializable]
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Each part reduced to its sign: (3, -2) gives (1, -1).
        /// </summary>
        public IntVector2 Normalized
        {
            get { return new IntVector2(Math.Sign(x), Math.Sign(y)); }
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x - b.x, a.y - b.y);
        }

        /// <summary>
        /// Scales both parts: (2, -1) * 3 gives (6, -3).
        /// </summary>
        public static IntVector2 operator *(IntVector2 a, int factor)
        {
            return new IntVector2(a.x * factor, a.y * factor);
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a boxed IntVector2, null included, gives false.
            return obj is IntVector2 && this == (IntVector2)obj;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than ^, so (1, 2) hashes to 397 ^ 2 = 399; the
            // arithmetic wraps on overflow in the default unchecked context.
            return x * 397 ^ y;
        }
    }
}
