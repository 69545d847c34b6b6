/*
 * A growable multiset of ints kept in an array whose capacity grows in steps of g_atom. Callers
 * fill it with Add, sort it with RSort, and compare or transform it with Equals, Sqrt, Squared and
 * RPowers. The static Simplify takes two vectors, sorts both in descending order in place, and
 * removes the values they share.
 */
using System;

namespace CylaTec.Maths.Polynomials
{
    internal class IVector : ICloneable, IEquatable<IVector>
    {
        /// <summary>
        /// Allocation step: capacity starts at 4 and grows by multiples of 4.
        /// </summary>
        private const int g_atom = 4;
        private int[] m_vals;
        /// <summary>
        /// Count of used slots; m_vals may be longer.
        /// </summary>
        private int m_sz;

        public IVector()
        {
        }
        public IVector(IVector v)
        {
            m_sz = v.m_sz;
            // An empty source leaves m_vals null, so the first Add allocates fresh storage.
            if (m_sz > 0)
                m_vals = (int[])v.m_vals.Clone();
        }
        public object Clone()
        {
            return new IVector(this);
        }
        public int this[int idx]
        {
            get
            {
                return m_vals[idx];
            }
        }
        public bool Equals(IVector iv)
        {
            if (m_sz != iv.m_sz)
                return false;
            if (m_sz == 0)
                return true;
            // lval is the value counted last; a value equal to it is not counted again, which
            // saves work on runs of equal values after RSort.
            int lval = 0;
            for (int i = 0; i < m_sz; i++)
            {
                int v = m_vals[i];
                if (v != lval)
                {
                    int cnt1 = 0;
                    int cnt2 = 0;
                    for (int j = 0; j < m_sz; j++)
                    {
                        if (m_vals[j] == v)
                            cnt1++;
                        if (iv.m_vals[j] == v)
                            cnt2++;
                    }
                    // Sizes are already equal, so matching counts for each value counted means the
                    // multisets agree.
                    if (cnt1 != cnt2)
                        return false;
                    lval = v;
                }
            }
            return true;
        }
        public int Size
        {
            get { return m_sz; }
        }
        public void Clear()
        {
            m_sz = 0;
            // Dropping the array makes the next Add allocate a new one of size g_atom.
            m_vals = null;
        }
        public void RSort()
        {
            if (m_sz == 0)
                return;

            // Sorts ascending, then swaps the two ends inward to get descending order, e.g.
            // [3,1,2] → [1,2,3] → [3,2,1].
            Array.Sort(m_vals, 0, m_sz);

            int end = m_sz / 2;
            int j = 0;
            int i = m_sz - 1;
            while (j < end)
            {
                int temp = m_vals[j];
                m_vals[j] = m_vals[i];
                m_vals[i] = temp;
                j++;
                i--;
            }
        }
        public void Add(int s)
        {
            if (m_vals == null)
            {
                m_vals = new int[g_atom];
                m_vals[0] = s;
                m_sz = 1;
                return;
            }
            int[] temp;
            // When full, the array grows by g_atom and the old values are copied over.
            if (m_vals.Length == m_sz)
            {
                temp = new int[(m_sz + g_atom)];
                for (int i = 0; i < m_sz; i++)
                    temp[i] = m_vals[i];
                temp[m_sz++] = s;
                m_vals = temp;
                return;
            }
            m_vals[m_sz++] = s;
        }
        public void Add(int[] s, int ns)
        {
            if (m_vals != null)
            {
                if (m_sz + ns <= m_vals.Length)
                {
                    for (int i = 0; i < ns; i++)
                        m_vals[m_sz++] = s[i];
                    return;
                }
            }

            int sz = m_sz + ns;
            // figure number of atoms to use
            sz = ((1 + (sz / g_atom)) * g_atom);

            int[] temp = new int[sz];
            for (int i = 0; i < m_sz; i++)
                temp[i] = m_vals[i];
            for (int i = 0; i < ns; i++)
                temp[m_sz++] = s[i];

            m_vals = temp;
        }
        public void Add(IVector iv)
        {
            if (iv.m_sz == 0)
                return;

            Add(iv.m_vals, iv.m_sz);
        }
        public IVector Sqrt()
        {
            IVector v = new IVector();
            // Values are taken in pairs; any unequal or incomplete pair gives null, so the vector
            // must hold every value an even number of times in adjacent places.
            for (int i = 0; i < m_sz; i += 2)
            {
                if (i + 1 == m_sz || m_vals[i] != m_vals[i + 1])
                    return null;
                v.Add(m_vals[i]);
            }
            return v;
        }
        public IVector Squared()
        {
            IVector v = new IVector();
            if (m_sz == 0)
                return v;
            v.m_sz = 2 * m_sz;
            v.m_vals = new int[m_vals.Length * 2];
            // Writes each value twice in adjacent slots, e.g. [3,2] → [3,3,2,2], which is the form
            // Sqrt takes apart.
            for (int i = 0, len = 0; i < m_sz; i++)
            {
                v.m_vals[len++] = m_vals[i];
                v.m_vals[len++] = m_vals[i];
            }
            return v;
        }
        /// <summary>
        /// Returns the runs of equal adjacent values as (value, count) pairs, or null when empty.
        /// </summary>
        public int[] RPowers()
        {
            if (m_sz == 0)
                return null;

            // First pass counts the runs so the pairs array can be sized exactly.
            int count = 1;
            for (int i = 1, last = 0; i < m_sz; i++)
            {
                if (m_vals[i] != m_vals[last])
                {
                    count++;
                    last = i;
                }
            }

            int[] pairs = new int[2 * count];

            pairs[0] = m_vals[0];
            count = 1;
            for (int i = 1, last = 0; i < m_sz; i++)
            {
                if (m_vals[i] != pairs[last])
                {
                    // Closes the current run with its count and opens a new one; e.g. [5,5,2]
                    // gives [5,2,2,1].
                    pairs[++last] = count;
                    pairs[++last] = m_vals[i];
                    count = 1;
                }
                else
                {
                    count++;
                }
            }

            // The last run is closed here, after the loop.
            pairs[pairs.Length - 1] = count;
            return pairs;
        }
        /// <summary>
        /// Removes the values that both vectors have in common.
        /// </summary>
        /// <param name="n">first vector</param>
        /// <param name="d">second vector</param>
        /// <returns>number of elements simplified</returns>
        public static int Simplify(IVector n, IVector d)
        {
            n.RSort();
            d.RSort();
            
            int id = 0;
            int i = 0;
            int count = 0;

            // Both vectors are descending, so a merge walk finds the shared values. For n=[5,3,2]
            // and d=[3,2], 5 is skipped, then 3 and 2 match. The result is count 2, n=[5] and d
            // empty.
            while (id < d.m_sz && i < n.m_sz)
            {
                if (d.m_vals[id] == n.m_vals[i])
                {
                    count++;
                    // Matched values are marked 0 and removed later by Compact. Any 0 already in a
                    // vector is removed as well.
                    d.m_vals[id++] = 0;
                    n.m_vals[i++] = 0;
                    continue;
                }
                if (n.m_vals[i] > d.m_vals[id])
                {
                    i++;
                    continue;
                }
                id++;
            }
            if (count > 0)
            {
                n.Compact();
                d.Compact();
            }

            return count;
        }
        private void Compact()
        {
            int i = 0;
            // Shifts the non-zero values left in order; capacity is unchanged.
            for (int j = 0; j < m_sz; j++)
            {
                if (m_vals[j] != 0)
                    m_vals[i++] = m_vals[j];
            }
            m_sz = i;
        }
    }
}
