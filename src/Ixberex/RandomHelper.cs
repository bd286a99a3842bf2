using System;

namespace Ixberex
{
    /// <summary>
    /// Seeded random numbers for the game's own draws.
    /// </summary>
    public static class RandomHelper
    {
        private static Random s_Random = new Random();

        /// <summary>
        /// Setting the seed restarts the sequence from it.
        /// </summary>
        public static int seed
        {
            set
            {
                s_Random = new Random(value);
            }
        }

        /// <summary>
        /// An int from min (included) to max (excluded).
        /// </summary>
        public static int Range(int min, int max)
        {
            return s_Random.Next(min, max);
        }
    }
}
