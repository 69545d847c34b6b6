/*
 * Null-aware equality helpers for single IEquatable objects and for lists compared item by item.
 */
using System;

namespace CylaTec.Utilities
{
    public class Utilities
    {
        public static bool Equals<T>(T l, T r) where T : class, IEquatable<T>
        {
            // Reference-equal arguments, including two nulls, are equal; a single null is unequal,
            // and otherwise T's own Equals decides.
            if (l == r)
                return true;
            if (l == null)
                return false;
            if (r == null)
                return false;
            return l.Equals(r);
        }

        /// <summary>
        /// Null-aware equality of lists (or arrays): same length and equal items, in the same order.
        /// </summary>
        public static bool LEquals<T>(System.Collections.Generic.IList<T> l, System.Collections.Generic.IList<T> r)
        {
            if (l == r)
                return true;
            if (l == null || r == null)
                return false;
            if (l.Count != r.Count)
                return false;
            for (int i = 0; i < l.Count; ++i)
            {
                // Items use the default comparer for T, so IEquatable implementations are honoured
                // and null items compare equal to null.
                if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(l[i], r[i]))
                    return false;
            }
            return true;
        }
    }
}
