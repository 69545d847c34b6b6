/*
 * Pairs a name with a key that a static counter hands out at construction, so the key records
 * creation order. Sort uses the key and returns the names in creation order, while CompareTo
 * orders instances by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaTec.Design
{
    class NameKey : IComparable<NameKey>, IComparable
    {
        internal string name;
        internal readonly int key;
        /// <summary>
        /// The next key to hand out; it is shared by every instance in the process.
        /// </summary>
        private static int KEY = 0;

        /// <summary>
        /// Copies the input to an array, sorts it by key and returns the names. For example,
        /// creating "b" and then "a" gives keys 0 and 1, so the result is {"b","a"}.
        /// </summary>
        internal static string[] Sort( IEnumerable<NameKey> nk)
        {
            NameKey[] cont = nk.ToArray();
            Array.Sort(cont, new KeyComparer());
            string[] ret = new string[cont.Length];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = cont[i].name;
            }

            return ret;
        }

        private class KeyComparer : IComparer<NameKey>
        {
            public int Compare(NameKey x, NameKey y)
            {
                return x.key.CompareTo(y.key);
            }
        }

        internal
        NameKey(string n)
        {
            this.name = n;
            this.key = KEY++;
        }

        #region IComparable<NameKey> Members

        public int CompareTo(NameKey other)
        {
            // Compares names only; the key plays no part here.
            return name.CompareTo(other.name);
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            NameKey nk = obj as NameKey;
            // A null or non-NameKey argument makes this instance sort first.
            if ( nk == null ) return -1;

            return name.CompareTo(nk.name);
        }

        #endregion
    }
}
