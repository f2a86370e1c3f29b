// Stand-in for UnityEngine.Random (Unity engine): one seedable xorshift128 generator shared by the whole game; reset to a fixed seed.
using System;

namespace UnityEngine
{
    public static class Random
    {
        internal const int DefaultSeed = 0;

        private static int lastSeed;
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(DefaultSeed);
        }

        // Reading gives the seed last set; setting reseeds (so "seed += n" starts a new sequence).
        public static int seed
        {
            get { return lastSeed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            lastSeed = seed;
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        internal static void Reset()
        {
            InitState(DefaultSeed);
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        // A float between min and max, both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int from min (included) to max (excluded); min when they are equal.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
            }
            return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
        }
    }
}
