/*
 * Provides a strided view over a shared array of doubles. Element (row, col) lives at m_start +
 * row*m_row_inc + col*m_col_inc, so transposes, blocks and diagonals come from changing the
 * offset, counts and increments without moving any data. Each view built here, clones included,
 * points at the same array, so a write through one view is seen by all of them. Whole-matrix loops
 * choose their order by which increment is 1, so the inner loop steps through adjacent elements.
 * Operations on two or three views walk them in step through row or column iterators and expect
 * matching shapes.
 */
using System;
using CylaTec.Data;

namespace CylaTec.Maths.Matrices
{
	public class SubMatrix : ICloneable 
	{
	
    /// <summary>
    /// Backing array, held by reference; every view derived from this one reads and writes this
    /// same array.
    /// </summary>
    internal double[]  m_data   ;
    internal int       m_start  ;
    internal int       m_nrows  ;
    internal int       m_ncols  ;
    /// <summary>
    /// Distance in m_data between neighbouring rows and between neighbouring columns; with a row
    /// increment of 1, each column is contiguous.
    /// </summary>
    internal int       m_row_inc;
    internal int       m_col_inc;

    /// <summary>
    /// Wraps data as a column-major nrows x ncols matrix starting at offset 0: for 3 x 2, element
    /// (2,1) is at 2 + 1*3 = 5.
    /// </summary>
    public SubMatrix(double[] data, int nrows, int ncols)
    {
      m_data    = data; 
      m_nrows   = nrows;
      m_ncols   = ncols;
      m_row_inc = 1;
      m_col_inc = nrows;      
    }
    public SubMatrix(double[] data, int start, int nrows, int ncols,
      int rowinc, int colinc)
    {
      m_data    = data; 
      m_start   = start; 
      m_nrows   = nrows; 
      m_ncols   = ncols;
      m_row_inc = rowinc; 
      m_col_inc = colinc; 
    }
    /// <summary>
    /// Copies the layout, not the array; Clone relies on this, so a clone shares storage with its
    /// source.
    /// </summary>
    public SubMatrix(SubMatrix m)
    {
      m_data    = m.m_data; 
      m_start   = m.m_start; 
      m_nrows   = m.m_nrows; 
      m_ncols   = m.m_ncols;
      m_row_inc = m.m_row_inc; 
      m_col_inc = m.m_col_inc; 
    }
    public object Clone() { return new SubMatrix(this); }
    /// <summary>
    /// Swapping both the counts and the increments makes (r,c) of the result address (c,r) of this
    /// view; no element moves.
    /// </summary>
    public SubMatrix Transpose()
    {
      return new SubMatrix(
        m_data, m_start, m_ncols, m_nrows, m_col_inc, m_row_inc);
    }
    public double this[int row, int col] 
    {
      get { return m_data[m_start + row * m_row_inc + col * m_col_inc]; }
      set { m_data[m_start + row * m_row_inc + col * m_col_inc] = value; }
    }
    /// <summary>
    /// Bounds are half-open: Extract(1,3,0,2) gives the 2 x 2 block made of rows 1-2 and columns
    /// 0-1.
    /// </summary>
    public SubMatrix Extract(int r0, int r1, int c0, int c1)
    {
      return new SubMatrix(
        m_data, 
        m_start + r0 * m_row_inc + c0 * m_col_inc, 
        r1 - r0, c1 - c0, 
        m_row_inc, m_col_inc);
    }

    /// <summary>
    /// The new increments are multiples of the current ones, so rowinc 2 keeps every second row
    /// starting at r0.
    /// </summary>
    public SubMatrix Extract(int r0, int c0, int nrows, int ncols,
      int rowinc, int colinc)
    {
      return new SubMatrix(
        m_data, 
        m_start + r0 * m_row_inc + c0 * m_col_inc, 
        nrows, ncols, 
        m_row_inc * rowinc, m_col_inc * colinc);
    }
    /// <summary>
    /// Moves the contents along the diagonal by n places inside the view: element (r,c) takes the
    /// value of (r-n, c-n).
    /// </summary>
    public void Shift(int n)
    {
      if (n < 0)
      {
        // For negative n the source lies |n| rows and columns further on. The walk goes forward
        // from the top-left over the first nrows+n by ncols+n elements, so no element is
        // overwritten before it is read. The last |n| rows and columns keep their old values.
        int pos = (m_row_inc + m_col_inc) * n;
        for (int c = 0, lc_off = m_start; c < m_ncols + n; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows + n; r++, lr_off += m_row_inc)
            m_data[lr_off] = m_data[lr_off - pos];
      }
			else if (n > 0)
			{
        // For positive n the walk starts at the bottom-right element and runs backwards over
        // nrows-n by ncols-n elements, so sources above and to the left are still unchanged when
        // read. The first n rows and columns keep their old values.
        int pos = (m_row_inc + m_col_inc) * n;
				for (int c = n, lc_off = m_start + (m_nrows - 1) * m_row_inc + (m_ncols - 1) * m_col_inc; c < m_ncols; c++, lc_off -= m_col_inc)
					for (int r = n, lr_off = lc_off; r < m_nrows; r++, lr_off -= m_row_inc)
            m_data[lr_off] = m_data[lr_off - pos];
			}
		}
    /// <summary>
    /// All three branches add the same elements and differ only in order, so the inner loop steps
    /// by 1 whenever an increment is 1. Rounding can differ slightly between layouts.
    /// </summary>
    public double Sum()
    {
      double sum = 0;
      if (m_row_inc == 1)
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off++)
            sum += m_data[lr_off];
      }
      else if (m_col_inc == 1)
      {
        for (int r = 0, lr_off = m_start; r < m_nrows; r++, lr_off += m_row_inc)
          for (int c = 0, lc_off = lr_off; c < m_ncols; c++, lc_off++)
            sum += m_data[lc_off];
      }
      else
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off += m_row_inc)
            sum += m_data[lr_off];
      }

      return sum;
  
    }
    /// <summary>
    /// Goes by columns only when both views have row increment 1, so each column on both sides is
    /// contiguous; otherwise it goes by rows. The loop ends when either iterator reports no next
    /// element.
    /// </summary>
    public void Copy(SubMatrix src)
    {
      RCIterator me, it; 

      if (src.m_row_inc == 1 && m_row_inc == 1)
      {
        me = Columns(); it = src.Columns();
      }
      else
      {
        me = Rows(); it = src.Rows();
      }

      do me.Current.Copy(it.Current);
        while (me.Next() && it.Next());
    }
    public void Set(double val)
    {
      if (m_row_inc == 1)
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off++)
            m_data[lr_off] = val;
      }
      else if (m_col_inc == 1)
      {
        for (int r = 0, lr_off = m_start; r < m_nrows; r++, lr_off += m_row_inc)
          for (int c = 0, lc_off = lr_off; c < m_ncols; c++, lc_off++)
            m_data[lc_off] = val;
      }
      else
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off += m_row_inc)
            m_data[lr_off] = val;
      }
    }
    /// <summary>
    /// Sets to exactly 0 each element whose magnitude is below eps; with eps &lt;= 0 nothing
    /// changes.
    /// </summary>
    public void Clean(double eps)
    {
      if (m_row_inc == 1)
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off++)
            if (Math.Abs(m_data[lr_off]) < eps)
              m_data[lr_off] = 0.0;
      }
      else if (m_col_inc == 1)
      {
        for (int r = 0, lr_off = m_start; r < m_nrows; r++, lr_off += m_row_inc)
          for (int c = 0, lc_off = lr_off; c < m_ncols; c++, lc_off++)
            if (Math.Abs(m_data[lc_off]) < eps)
              m_data[lc_off] = 0.0;
      }
      else
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off += m_row_inc)
            if (Math.Abs(m_data[lr_off]) < eps)
              m_data[lr_off] = 0.0;
      }
    }


    public void Add(double val)
    {

      if (m_row_inc == 1)
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off++)
            m_data[lr_off] += val;
      }
      else if (m_col_inc == 1)
      {
        for (int r = 0, lr_off = m_start; r < m_nrows; r++, lr_off += m_row_inc)
          for (int c = 0, lc_off = lr_off; c < m_ncols; c++, lc_off++)
            m_data[lc_off] += val;
      }
      else
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off += m_row_inc)
            m_data[lr_off] += val;
      }
    }
    public void Mul(double val)
    {
      if (val == 0.0)
        Set(0.0);
      // Multiplying by one would leave every value as it is, so the loops are skipped.
      if (val == 1.0)
        return;

      if (m_row_inc == 1)
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off++)
            m_data[lr_off] *= val;
      }
      else if (m_col_inc == 1)
      {
        for (int r = 0, lr_off = m_start; r < m_nrows; r++, lr_off += m_row_inc)
          for (int c = 0, lc_off = lr_off; c < m_ncols; c++, lc_off++)
            m_data[lc_off] *= val;
      }
      else
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off += m_row_inc)
            m_data[lr_off] *= val;
      }
    }
    /// <summary>
    /// Changes the sign of every element in place, with the same loop choice as Sum.
    /// </summary>
    public void  Chs()
    {
      if (m_row_inc == 1)
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off++)
            m_data[lr_off] = -m_data[lr_off];
      }
      else if (m_col_inc == 1)
      {
        for (int r = 0, lr_off = m_start; r < m_nrows; r++, lr_off += m_row_inc)
          for (int c = 0, lc_off = lr_off; c < m_ncols; c++, lc_off++)
            m_data[lc_off] = -m_data[lc_off];
      }
      else
      {
        for (int c = 0, lc_off = m_start; c < m_ncols; c++, lc_off += m_col_inc)
          for (int r = 0, lr_off = lc_off; r < m_nrows; r++, lr_off += m_row_inc)
            m_data[lr_off] = -m_data[lr_off];
      }
    
    }
    /// <summary>
    /// Changes a single element, found with the same offset formula as the indexer.
    /// </summary>
    public void Add(int row, int col, double val)
    {
      m_data[m_start + row * m_row_inc + col * m_col_inc] += val;
    }
    public void Mul(int row, int col, double val)
    {
      m_data[m_start + row * m_row_inc + col * m_col_inc] *= val;
    }

    /// <summary>
    /// Adds m into this view element by element; only this view's values change.
    /// </summary>
    public void Add(SubMatrix m)
    {
      RCIterator l, r;

      if (m.m_row_inc == 1 && m_row_inc == 1)
      {
        l = Columns(); r = m.Columns();
      }
      else
      {
        l = Rows(); r = m.Rows();
      }

      do l.Current.Add(r.Current);
        while (l.Next() && r.Next());
    }
    public void Sub(SubMatrix m)
    {
      RCIterator l, r;

      if (m.m_row_inc == 1 && m_row_inc == 1)
      {
        l = Columns(); r = m.Columns();
      }
      else
      {
        l = Rows(); r = m.Rows();
      }


      do l.Current.Sub(r.Current);
        while (l.Next() && r.Next());
    }
    
    /// <summary>
    /// Stores ls + rs in this view; walking by columns needs all three views to have row increment
    /// 1.
    /// </summary>
    public void Sum(SubMatrix ls, SubMatrix rs)
    {
      RCIterator l, a, b;

      if (ls.m_row_inc == 1 && rs.m_row_inc == 1 && m_row_inc == 1)
      {
        l = Columns(); a = ls.Columns(); b = rs.Columns();
      }
      else
      {
        l = Rows(); a = ls.Rows(); b = rs.Rows();
      }

      do l.Current.Sum(a.Current, b.Current);
        while (l.Next() && a.Next() && b.Next());

    }
    public void Difference(SubMatrix ls, SubMatrix rs)
    {
      RCIterator l, a, b;

      if (ls.m_row_inc == 1 && rs.m_row_inc == 1 && m_row_inc == 1)
      {
        l = Columns(); a = ls.Columns(); b = rs.Columns();
      }
      else
      {
        l = Rows(); a = ls.Rows(); b = rs.Rows();
      }

      do l.Current.Difference(a.Current, b.Current);
        while (l.Next() && a.Next() && b.Next());
    }

    /// <summary>
    /// Stores m * n one column at a time. Column j of n is paired with column j here. The rows of m
    /// are rewound by Begin for each column and, as dot products, give entries 0, 1, ... of that
    /// column. For m 2 x 3 and n 3 x 2, this fills the 2 x 2 result column by column.
    /// </summary>
    public void Product(SubMatrix m, SubMatrix n)
    {
      RCIterator r = Columns();
      RCIterator a = m.Rows();
      RCIterator b = n.Columns();

      do
      {
        int r_pos = 0;
        RC my_r = r.Current;
        RC mt_c = b.Current;
        a.Begin();
        do my_r[r_pos++] = a.Current.Dot(mt_c);
        while (a.Next());

      } while (r.Next() && b.Next());
    }
    
    public int RowsCount { get { return m_nrows; } }
    public int ColumnsCount { get { return m_ncols; } }

    /// <summary>
    /// Columns is Rows of the transpose: the counts and increments are passed swapped.
    /// </summary>
    public RCIterator Rows() { return new RCIterator(m_data, m_start, m_nrows, m_ncols, m_row_inc, m_col_inc); }
    public RCIterator Columns() { return new RCIterator(m_data, m_start, m_ncols, m_nrows, m_col_inc, m_row_inc); }
    /// <summary>
    /// End is one step past the last element: in a column-major 3 x 2 view, Row(1) starts at 1 and
    /// steps by 3 over offsets 1 and 4, ending at 7.
    /// </summary>
    public RC Row(int r)
    {
      int start   = m_start + r * m_row_inc;
      int end     = start   + m_col_inc * m_ncols;

      return new RC(m_data, start, end, m_col_inc);
    }

    public RC Column(int c)
    {
      int start   = m_start + c * m_col_inc;
      int end     = start   + m_row_inc * m_nrows;

      return new RC(m_data, start, end, m_row_inc);
    }

    /// <summary>
    /// A step of row plus column increment moves one row down and one column right; a column-major
    /// 3 x 2 view gives offsets 0 and 4.
    /// </summary>
    public RC Diagonal()
    {
      int size  = Math.Min(m_nrows, m_ncols);
      int inc = m_row_inc + m_col_inc;

      return new RC(m_data, m_start, m_start + inc * size, inc);
    }
    /// <summary>
    /// Positive pos selects a diagonal above the main one, starting at column pos; negative pos
    /// selects one below, starting at row -pos. A pos outside the matrix gives a
    /// default-constructed result. In a column-major 3 x 4 view, pos 1 covers offsets 3, 7 and 11,
    /// and pos -1 covers offsets 1 and 5.
    /// </summary>
    public RC SubDiagonal(int pos)
    {
      if (pos >= m_ncols) return new RC();
      if (-pos >= m_nrows) return new RC();

      int start = m_start;
      int inc = m_row_inc + m_col_inc;
      int size = 0; 

      if (pos > 0)
      {
        start     += pos * m_col_inc;
        size      = Math.Min(m_nrows, m_ncols - pos);
      }
      else if (pos < 0)
      {
        start     -= pos * m_row_inc;
        size      = Math.Min(m_nrows + pos, m_ncols);
      }
      else
        size = Math.Min(m_nrows, m_ncols);

      return new RC(m_data, start, start + inc * size, inc);
    }

    /// <summary>
    /// Slides the window by dr rows and dc columns; the counts and increments stay the same.
    /// </summary>
    public void Move(int dr, int dc) { m_start += dr * m_row_inc + dc * m_col_inc; }

    /// <summary>
    /// Entry i of the result is row i of M dotted with r, placed by the iterator's Position, one
    /// entry per row.
    /// </summary>
    public static RC operator*(SubMatrix M, RC r)
    {
      RC res = new RC(M.RowsCount);

      RCIterator rit = M.Rows();
      do res[rit.Position] = rit.Current.Dot(r);
        while (rit.Next());

      return res;
    }
    /// <summary>
    /// Entry j of the result is column j of M dotted with l, one entry per column.
    /// </summary>
    public static RC operator*(RC l, SubMatrix M)
    {
      RC res = new RC(M.ColumnsCount);

      RCIterator cit = M.Columns();
      do res[cit.Position] = cit.Current.Dot(l);
        while (cit.Next());

      return res;
    }
  }
}
