/*
 * Orders strings so that digit runs compare as numbers, letting "item9" sort before "item10".
 * Compare strips spaces and splits each string into alternating text and digit parts. It caches
 * each split under the original string and compares part by part through PartCompare. Dispose
 * clears the cache, and Compare needs that cache, so the comparer should not be used after
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Supports comparison between alphanumeric strings
    /// </summary>
    public class NaturalSortComparer<T> : IDisposable, IComparer<string>
    {
        private readonly bool isAscending;

        /// <summary>
        /// Caches the split parts of each compared string
        /// </summary>
        private Dictionary<string, string[]> table = new Dictionary<string, string[]>();

        public NaturalSortComparer(bool inAscendingOrder = true)
        {
            this.isAscending = inAscendingOrder;
        }


        #region IComparer<string> Members

        int IComparer<string>.Compare(string x, string y)
        {
            if (x == y) { return 0; }

            string[] x1, y1;

            if (!table.TryGetValue(x, out x1))
            {
                // The capture group keeps the digit runs as elements: "item10b" becomes ["item",
                // "10", "b"] and "item9" becomes ["item", "9", ""].
                x1 = Regex.Split(x.Replace(" ", ""), "([0-9]+)");
                table.Add(x, x1);
            }

            if (!table.TryGetValue(y, out y1))
            {
                y1 = Regex.Split(y.Replace(" ", ""), "([0-9]+)");
                table.Add(y, y1);
            }

            int returnVal; // declared here to avoid another declaration in the loop below.

            // For those two, "item" matches, then "10" and "9" parse to 10 and 9, so x is greater.
            // Strings that differ only in spaces split alike and compare equal.
            for (int i = 0; i < x1.Length && i < y1.Length; i++)
            {
                if (x1[i] != y1[i])
                {
                    returnVal = PartCompare(x1[i], y1[i]);
                    return isAscending ? returnVal : -returnVal;
                }
            }

            // If all shared parts match, the string that splits into more parts is reported
            // smaller.
            if (y1.Length > x1.Length) returnVal = 1;
            else if (x1.Length > y1.Length) returnVal = -1;
            else returnVal = 0;

            return isAscending ? returnVal : -returnVal;
        }

        /// <summary>
        /// Compares an alphnumeric string
        /// </summary>
        private static int PartCompare(string left, string right)
        {
            int x, y;
            // A digit run too long for int fails TryParse and falls back to culture-aware string
            // comparison.
            if (!int.TryParse(left, out x))
                return left.CompareTo(right);

            if (!int.TryParse(right, out y))
                return left.CompareTo(right);

            return x.CompareTo(y);
        }


        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            table.Clear();
            table = null;
        }

        #endregion

    }
}
