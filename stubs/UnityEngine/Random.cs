// Stand-in for UnityEngine.Random: the engine's global, seedable random numbers. One static
// xorshift128 state; setting seed gives the same sequence again.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint x;
        private static uint y;
        private static uint z;
        private static uint w;

        static Random()
        {
            seed = Environment.TickCount;
        }

        /// <summary>Restarts the sequence: the four state words are spread from the seed.</summary>
        public static int seed
        {
            set
            {
                x = (uint)value;
                y = x * 1812433253u + 1u;
                z = y * 1812433253u + 1u;
                w = z * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value
        {
            get { return (Next() & 0x7FFFFFu) / 8388607f; }
        }

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min up to but not including max (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return min + (int)(Next() % (uint)(max - min));
            }
            if (min > max)
            {
                return min - (int)(Next() % (uint)(min - max));
            }
            return min;
        }

        /// <summary>A random opaque colour: hue, saturation and value each uniform in 0..1.</summary>
        public static Color ColorHSV()
        {
            float h = value * 6f;
            float s = value;
            float v = value;
            int sector = Math.Min((int)h, 5);
            float f = h - sector;
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }
    }
}
