/*
 * Draws pseudo-random ints, floats and doubles within bounds from one shared Random, which SetSeed
 * replaces so later draws repeat; int and float overloads route through the double one.
 */
using System;


namespace Pelsara.Mirage
{
    public class RandomNumberService
    {
        private Random random = new Random();

        public RandomNumberService()
        {

        }

        public void SetSeed(int seed)
        {
            random = new Random(seed);
        }

        public int Range(int min, int max)
        {
            // Adding one makes max reachable: Range(1, 6) draws from [1, 7), which rounds down to 1
            // through 6.
            return (int)Math.Floor(Range((double)min, max + 1));
        }

        public float Range(float min, float max)
        {
            return (float)Range((double)min, max);
        }

        public double Range(double min, double max)
        {
            // NextDouble yields [0, 1), so the result lies in [min, max), excluding max.
            return random.NextDouble() * (max - min) + min;
        }
    }
}
