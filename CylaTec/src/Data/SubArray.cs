using System;

namespace CylaTec.Data
{
    /// <summary>
    /// This is an indexing wrapper for arrays.
    /// 
    /// It can step through every 5th element or can be reversed.
    /// 
    /// It cannot do a lot -- it needs to be passed into other classes in order for them to do anything.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public struct SubArray<T>
    {
        /// <summary>
        /// A SubArray is a value type holding a reference: copies share the same backing array.
        /// </summary>
        public SubArray(int n)
        {
            m_data = new T[n];
            m_beg = 0;
            m_end = n;
            m_inc = 1;
        }

        public SubArray(T[] data)
        {
            m_data = data;
            m_beg = 0;
            m_end = data.Length;
            m_inc = 1;
        }

        public SubArray(T[] data, int beg, int end, int inc)
        {
            m_data = data;
            m_beg = beg;
            m_end = end;
            m_inc = inc;
        }

        public T this[int idx]
        {
            // No bounds check against end: only the backing array bounds apply, so an index past
            // Length can reach elements outside the view.
            get { return m_data[m_beg + idx * m_inc]; }
            set { m_data[m_beg + idx * m_inc] = value; }
        }

        public bool IsEmpty
        {
            // Empty only when begin equals end; a zero-increment view is not empty by this test,
            // though its Length is 0.
            get { return (m_beg == m_end); }
        }

        public int Length
        {
            get
            {
                if (m_inc == 0)
                    return 0;

                // Length is (end - beg) / inc, e.g. beg 2, end 11, inc 3 gives 3 elements;
                // negative increments reverse the walk.
                return (m_end - m_beg) / m_inc;
            }
        }

        #region internal data
        private T[] m_data;
        private int m_beg;
        private int m_end;
        private int m_inc;
        #endregion

        /// <summary>
        /// Set is a utility function intended to quickly set all values of this iterator.
        /// </summary>
        /// <param name="tval"></param>
        public void Set(T tval)
        {
            int i = m_beg;
            if (m_inc == 1)
            {
                // Loops stop on exact equality with m_end, so end - beg must be a multiple of inc
                // or the loop runs past the range.
                while (i != m_end)
                    m_data[i++] = tval;
            }
            else
            {
                while (i != m_end)
                {
                    m_data[i] = tval;
                    i += m_inc;
                }
            }
        }

        /// <summary>
        /// Copy is a utility function for use in the scientific library.
        /// </summary>
        /// <param name="a"></param>
        public void Copy(SubArray<T> a)
        {
            int i = m_beg;
            int j = a.m_beg;
            // Length is taken from this view; the source must hold at least as many elements along
            // its own stride.
            if (m_inc == 1 && a.m_inc == 1)
            {
                while (i != m_end)
                    m_data[i++] = a.m_data[j++];
            }
            else
            {
                while (i != m_end)
                {
                    m_data[i] = a.m_data[j];
                    i += m_inc;
                    j += a.m_inc;
                }
            }
        }

        public SubArray<T> Range(int i0, int i1)
        {
            // i0 and i1 are in element units of this view, and are mapped through its stride.
            return new SubArray<T>(m_data, m_beg + i0 * m_inc, m_beg + i1 * m_inc, m_inc);
        }
    }
}
