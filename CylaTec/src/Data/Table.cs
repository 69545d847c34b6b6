using System;

namespace CylaTec.Data
{
    /// <summary>
    /// Table is a data store class highly optimized for efficiency in numerical computation.
    /// 
    /// Because in these applications we have a common set-up of designing computations at library creation time and then sending
    /// data through set applications.
    /// 
    /// The class tries to use the underlying native support as possible. In creation we create a single large data structure of
    /// T instances as opposed to individual shard pieces.
    /// </summary>
    /// <typeparam name="T">Content type of the table. Must be a value type</typeparam>
    public class Table<T> where T : struct
    {
        private T[] m_data;
        private int m_nrows;
        private int m_ncols;

        /// <summary>
        /// Construction using the number of rows and columns.
        /// </summary>
        /// <param name="nrows"></param>
        /// <param name="ncols"></param>
        public Table(int nrows, int ncols)
        {
            m_data = new T[nrows * ncols];
            m_nrows = nrows;
            m_ncols = ncols;
        }

        /// <summary>
        /// Copy construction
        /// </summary>
        /// <param name="table"></param>
        public Table(Table<T> table)
        {
            m_data = (T[]) table.m_data.Clone();
            m_nrows = table.m_nrows;
            m_ncols = table.m_ncols;
        }

        /// <summary>
        /// Method of access
        /// </summary>
        /// <param name="r"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public T this[int r, int c]
        {
            get
            {
                // Storage is column-major: element (r, c) sits at r + c·nrows, e.g. (1, 2) in a
                // 3-row table is index 7.
                return m_data[r + c * m_nrows];
            }
            set
            {
                m_data[r + c * m_nrows] = value;
            }
        }

        public int RowsCount
        {
            get
            {
                return m_nrows;
            }
        }

        public int ColumnsCount
        {
            get
            {
                return m_ncols;
            }
        }

        /// <summary>
        /// Gets the row 'row' of the current table.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public SubArray<T> Row(int row)
        {
            // A row steps by nrows through the column-major data; its end is row + ncols·nrows, so
            // Length equals ncols.
            return new SubArray<T>(m_data, row, row + m_ncols * m_nrows, m_nrows);
        }

        /// <summary>
        /// Gets a specific column.
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public SubArray<T> Column(int col)
        {
            // A column is contiguous, so its view uses increment 1.
            return new SubArray<T>(m_data, col * m_nrows, (col+1) * m_nrows, 1);
        }

        /// <summary>
        /// Tests that there are no rows or columns.
        /// </summary>
        public bool IsEmpty
        {
            // The data array is always allocated by both constructors, so emptiness is judged by the
            // row and column counts.
            get { return m_nrows == 0 || m_ncols == 0; }
        }

        /// <summary>
        /// Extracts a sub region in the table. In this case it is less than using the other extract method.
        /// </summary>
        /// <param name="r0"></param>
        /// <param name="r1"></param>
        /// <param name="c0"></param>
        /// <param name="c1"></param>
        /// <returns></returns>
        public SubTable<T> Extract(int r0, int r1, int c0, int c1)
        {
            // Bounds are half-open: rows r0..r1-1 and columns c0..c1-1.
            return new SubTable<T>(m_data, r0 + c0 * m_nrows, r1 - r0, c1 - c0, 1, m_nrows);
        }

        /// <summary>
        /// Extracts a sub region in the table.
        /// </summary>
        /// <param name="r0"></param>
        /// <param name="c0"></param>
        /// <param name="nr"></param>
        /// <param name="nc"></param>
        /// <param name="rinc"></param>
        /// <param name="cinc"></param>
        /// <returns></returns>
        public SubTable<T> Extract(int r0, int c0, int nr, int nc, int rinc, int cinc)
        {
            // cinc counts whole columns and is scaled by nrows; rinc counts single elements.
            return new SubTable<T>(m_data, r0 + c0 * m_nrows, nr, nc, rinc, cinc * m_nrows);
        }

        /// <summary>
        /// Extracts the whole table.
        /// <see cref="Extract(int,int,int,int)"/>
        /// </summary>
        /// <returns></returns>
        public SubTable<T> Extract()
        {
            return new SubTable<T>(m_data, 0, m_nrows, m_ncols, 1, m_nrows);
        }
    }

    /// <summary>
    /// SubTable is intended to provide a simple alternative to the 2D-array object.
    /// 
    /// You can specify row and column increments. This enables the "reflection" of rows and columns and "skipping" of rows and columns.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SubTable<T> where T: struct
    {
        /// <summary>
        /// A view over shared storage: writes through any SubTable reach the owning Table and every
        /// other view of it.
        /// </summary>
        internal T[] m_data;
        internal int m_start;
        internal int m_nrows;
        internal int m_ncols;
        internal int m_row_inc;
        internal int m_col_inc;

        /// <summary>
        /// This constructor is intended for native support.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nrows"></param>
        /// <param name="ncols"></param>
        public SubTable(T[] data, int nrows, int ncols)
        {
            m_data = data;
            m_nrows = nrows;
            m_ncols = ncols;
            m_row_inc = 1;
            m_col_inc = nrows;
        }

        public SubTable(T[] data, int start, int nrows, int ncols, int rowinc, int colinc)
        {
            m_data = data;
            m_start = start;
            m_nrows = nrows;
            m_ncols = ncols;
            m_row_inc = rowinc;
            m_col_inc = colinc;
        }

        public SubTable(SubTable<T> m)
        {
            m_data = m.m_data;
            m_start = m.m_start;
            m_nrows = m.m_nrows;
            m_ncols = m.m_ncols;
            m_row_inc = m.m_row_inc;
            m_col_inc = m.m_col_inc;
        }

        public SubTable<T> Transpose()
        {
            // Transposing swaps the counts and increments only; no data moves.
            return new SubTable<T>(m_data, m_start, m_ncols, m_nrows, m_col_inc, m_row_inc);
        }

        /// <summary>
        /// method of access.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public T this[int row, int col]
        {
            get
            {
                return m_data[m_start + row * m_row_inc + col * m_col_inc];
            }
            set
            {
                m_data[m_start + row * m_row_inc + col * m_col_inc] = value;
            }
        }

        /// <summary>
        /// Extracts a sub-rectangle from this one. It is more efficient to use Extract with values of similar form to this code.
        /// </summary>
        /// <param name="r0"></param>
        /// <param name="r1"></param>
        /// <param name="c0"></param>
        /// <param name="c1"></param>
        /// <returns></returns>
        public SubTable<T> Extract(int r0, int r1, int c0, int c1)
        {
            // Offsets are relative to this view, so nested extracts compose without reference to
            // the parent table.
            return new SubTable<T>(m_data, m_start + r0 * m_row_inc + c0 * m_col_inc, r1 - r0, c1 - c0, m_row_inc, m_col_inc);
        }

        /// <summary>
        /// Extracts a sub-rectangle from this one. 
        /// <para><i>Any</i> sub-rectangle can be defined with these parameters.</para>
        /// </summary>
        /// <param name="r0">Starting row offset.</param>
        /// <param name="c0">Starting column offset.</param>
        /// <param name="nrows">Total rows to be represented.</param>
        /// <param name="ncols">Total columns to be represented.</param>
        /// <param name="rowinc">Increment to move between row elements. A value of 2 means every other. -1 is for reflecting.</param>
        /// <param name="colinc">Increment to move between column elements.</param>
        /// <returns></returns>
        public SubTable<T> Extract(int r0, int c0, int nrows, int ncols, int rowinc, int colinc)
        {
            // The increments multiply, e.g. rowinc -1 on a view with row step 1 walks rows in
            // reverse, starting from r0.
            return new SubTable<T>(m_data, m_start + r0 * m_row_inc + c0 * m_col_inc, nrows, ncols, m_row_inc * rowinc, m_col_inc * colinc);
        }

        /// <summary>
        /// Specialized routine to shift all elements in the array by a given offset.
        /// 
        /// This function is needed for rotations.
        /// </summary>
        /// <param name="n"></param>
        public void Shift(int n)
        {
            // Elements move n steps along the diagonal, i.e. (i, j) takes the value from (i-n,
            // j-n). Cells with no source keep their old values.
            int ninc;
            int i, j, k;
            if (n < 0)
            {
                // For a negative n, cells are walked from the top-left, so each source at kk -
                // ninc, further down the diagonal, is read before it is overwritten.
                ninc = (m_row_inc + m_col_inc) * n;
                i = 0;
                k = m_start;
                while (i < (m_ncols + n))
                {
                    j = 0;
                    int kk = k;

                    while (j < (m_nrows + n))
                    {
                        m_data[kk] = m_data[kk - ninc];
                        ++j;
                        kk += m_row_inc;
                    }
                    ++i;
                    k += m_col_inc;
                }
            }
            else if (n > 0)
            {
                ninc = (m_row_inc + m_col_inc) * n;
                i = n;
                // For a positive n, cells are walked from the bottom-right corner back, so sources
                // up and to the left are read before they are overwritten.
                k = m_start + (m_nrows - 1) * m_row_inc + (m_ncols - 1) * m_col_inc;
                while (i < m_ncols)
                {
                    j = n;
                    int kk = k;
                    while (j < m_nrows)
                    {
                        m_data[kk] = m_data[kk - ninc];
                        ++j;
                        kk -= m_row_inc;
                    }
                    ++i;
                    k -= m_col_inc;
                }
            }
            // Do nothing for 0;
        }

        /// <summary>
        /// Set, too can be performed very quickly.
        /// </summary>
        /// <param name="val"></param>
        public void Set(T val)
        {
            int i, j, k;
            // Separate paths so that whichever increment is 1 drives the inner loop over
            // contiguous memory.
            if (m_row_inc == 1)
            {
                i = 0; j = m_start;
                while (i < m_ncols)
                {
                    k = 0; int jj = j;
                    while (k < m_nrows)
                    {
                        m_data[jj] = val;
                        ++k; ++jj;
                    }
                    ++i; j += m_col_inc;
                }
            }
            else if (m_col_inc == 1)
            {
                i = 0; j = m_start;
                while (i < m_nrows)
                {
                    k = 0; int jj = j;
                    while (k < m_ncols)
                    {
                        m_data[jj] = val;
                        ++k; ++jj;
                    }
                    ++i; j += m_row_inc;
                }
            }
            else
            {
                i = 0; j = m_start;
                while (i < m_ncols)
                {
                    k = 0; int jj = j;
                    while (k < m_nrows)
                    {
                        m_data[jj] = val;
                        ++k; jj += m_row_inc;
                    }
                    ++i; j += m_col_inc;
                }
            }
        }

        public int RowsCount
        {
            get
            {
                return m_nrows;
            }
        }

        public int ColumnsCount
        {
            get
            {
                return m_ncols;
            }
        }

        /// <summary>
        /// Get me any row within this table.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public SubArray<T> Row(int r)
        {
            int s = m_start + r * m_row_inc;
            // A row's end is s + col_inc·ncols, so its Length equals ncols.
            int e = s + m_col_inc * m_ncols;
            return new SubArray<T>(m_data, s, e, m_col_inc);
        }

        /// <summary>
        /// Returns an array which corresponds to a column within this array.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public SubArray<T> Column(int c)
        {
            int s = m_start + c * m_col_inc;
            int e = s + m_row_inc * m_nrows;
            return new SubArray<T>(m_data, s, e, m_row_inc);
        }

        /// <summary>
        /// Extracts the diagonal within the matrix.
        /// </summary>
        /// <returns></returns>
        public SubArray<T> Diagonal()
        {
            int m = Math.Min(m_nrows, m_ncols);
            int iinc = m_row_inc + m_col_inc;

            // The diagonal step is row_inc + col_inc; for a plain 3-row column-major view that is
            // 4.
            return new SubArray<T>(m_data, m_start, m_start + iinc * m, iinc);
        }

        /// <summary>
        /// Returns the sub diagonal on the table offset from the main diagonal by pos.
        /// 
        /// <para>Pos Meaning</para>
        /// <para>[0] Main diagonal</para>
        /// <para>[+] Above main diagonal. The offset represents the entry in the top row for the window.</para>
        /// <para>[-] Below main diagonal. The offset represents the entry in the left column for the window.</para>
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public SubArray<T> SubDiagonal(int pos)
        {
            // An offset outside the table returns a default SubArray with no backing array and
            // Length 0; indexing it throws.
            if (pos >= m_ncols || -pos >= m_nrows)
                return new SubArray<T>();

            int s = m_start;
            int iinc = m_row_inc + m_col_inc;
            int n = Math.Min(m_nrows, m_ncols);

            if (pos > 0)
            {
                // A positive pos moves right along the top row, and a negative pos moves down the
                // left column, since -pos is positive.
                s += pos * m_col_inc;
                n = Math.Min(m_nrows, m_ncols - pos);
            }
            else if (pos < 0)
            {
                s -= pos * m_row_inc;
                n = Math.Min(m_nrows + pos, m_ncols);
            }

            return new SubArray<T>(m_data, s, s + iinc * n, iinc);
        }

        /// <summary>
        /// Move the window by the amount specified.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="dc"></param>
        public void Move(int dr, int dc)
        {
            // Only the origin moves; the size is unchanged, so the caller must keep the moved
            // window inside the data.
            m_start += dr * m_row_inc + dc * m_col_inc;
        }
    }
}
