using System;

namespace CylaTec.Utilities
{
    /// <summary>
    /// Null-aware equality: two nulls are equal, and one null with one non-null is not. This
    /// differs from the spec types' own Equals overloads.
    /// </summary>
    public class Utilities
    {
        public static bool Equals<T>(T l, T r) where T : class, IEquatable<T>
        {
            if (l == r)
                return true;
            if (l == null)
                return false;
            if (r == null)
                return false;
            return l.Equals(r);
        }
    }
}
