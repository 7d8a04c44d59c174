/*
 * Shuffles a list in place with a Fisher–Yates pass, using either a supplied System.Random or
 * Unity's global random generator.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts
{
    public static class Extensions
    {
        public static void Shuffle<T>(this IList<T> list, System.Random rng)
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

        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // With int arguments Range excludes the maximum, so n + 1 lets k equal n, which
                // matches rng.Next(n + 1) above.
                int k = UnityEngine.Random.Range(0, n + 1);

                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
