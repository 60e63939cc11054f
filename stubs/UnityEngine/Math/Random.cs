// Stand-in for UnityEngine (outside code): Random, real math.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The engine's shared random numbers: an xorshift128 generator, so one seed gives one
    /// sequence. It starts from the clock, as a fresh run does.
    /// </summary>
    public static class Random
    {
        static int currentSeed;
        static uint s0, s1, s2, s3;

        static Random() { seed = Environment.TickCount; }

        /// <summary>The seed last set; setting it restarts the sequence.</summary>
        public static int seed
        {
            get { return currentSeed; }
            set
            {
                currentSeed = value;
                s0 = (uint)value;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            float t = (Next() & 0x7FFFFFu) / 8388607f;
            return min + (max - min) * t;
        }

        /// <summary>An int from min included to max excluded; min itself when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
            if (min > max) return (int)(min - (long)(Next() % (uint)((long)min - max)));
            return min;
        }
    }
}
