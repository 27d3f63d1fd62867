// Stand-in for Unity's UnityEngine.Random (xorshift128 generator; repeatable after InitState(seed)).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            s0 = (uint)seed; s1 = s0 * 1812433253u + 1; s2 = s1 * 1812433253u + 1; s3 = s2 * 1812433253u + 1;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11); s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // [0, 1] inclusive, as Unity's
        public static float value => (Next() & 0x7FFFFF) / 8388607f;

        // min inclusive, max inclusive
        public static float Range(float min, float max) => min + (max - min) * value;

        // min inclusive, max exclusive (min when equal)
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + (int)(Next() % (uint)((long)max - min));
            return min - (int)(Next() % (uint)((long)min - max));
        }
    }
}
