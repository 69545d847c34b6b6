using System;
using CylaTec.Data;

namespace CylaTec.Maths.Matrices
{
	/// <summary>
	/// Storage class for matrices 
	/// </summary>
	[Serializable()]
	public class Matrix: ICloneable
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public Matrix()
		{
			// Empty storage with zero rows and columns; every element loop runs zero times on this
			// instance.
			m_data = new double[0];
		}

		/// <summary>
		/// Creates a zero'd matrix with specific dimensions
		/// </summary>
		/// <param name="nrows">The number of rows</param>
		/// <param name="ncols">The number of columns</param>
		public Matrix(int nrows, int ncols)
		{
			// Storage is column-major: element (r,c) sits at r + c*nrows. For a 3x2 matrix, (1,1)
			// is at index 4.
			m_data = new double[nrows*ncols];
			m_nrows = nrows;
			m_ncols = ncols;
		}

		/// <summary>
		/// Creates a matrix with specific dimensions and specific contents
		/// </summary>
		/// <param name="data">The content</param>
		/// <param name="nrows">The number of rows</param>
		/// <param name="ncols">The number of columns</param>
		public Matrix(double[]data, int nrows, int ncols)
		{
			// The array is kept by reference, so later writes through either the caller's array or
			// this matrix are seen by both. Its length is not checked against nrows*ncols.
			m_data = data;
			m_nrows = nrows;
			m_ncols = ncols;
		}
		
		/// <summary>
		/// Copy constructor. Copies contents
		/// </summary>
		/// <param name="m">Matrix to copy</param>
		public Matrix(Matrix m)
		{
			// Copies the array, so the new matrix shares nothing with the source.
			m_data = (double[])m.m_data.Clone();
			m_nrows = m.m_nrows;
			m_ncols = m.m_ncols;
		}

		/// <summary>
		/// Creates a matrix from SubMatrix, copies contents
		/// </summary>
		/// <param name="sm">SubMatrix to copy</param>
		public Matrix(SubMatrix sm)
		{
			int nr = sm.RowsCount;
			int nc = sm.ColumnsCount;
			m_data = new double[nr*nc];
			m_nrows = nr;
			m_ncols = nc;

			// Walks the submatrix column by column, writing densely so the result keeps the
			// column-major layout. Rows step by m_row_inc and columns by m_col_inc within the
			// source array.
			int i0 = sm.m_start;
			int xs = 0;

			for(int c = 0; c < sm.m_ncols; c++)
			{
				int i = i0;
				for(int r = 0; r < sm.m_nrows; r++)
				{
					m_data[xs] = sm.m_data[i];
					i += sm.m_row_inc;
					xs++;
				}
				i0 += sm.m_col_inc;
			}
		}

		/// <summary>
		/// Creates an nxn identity matrix
		/// </summary>
		/// <param name="n">Dimension</param>
		/// <returns>Identity matrix</returns>
		public static Matrix Identity(int n)
		{
			Matrix ret = new Matrix(n, n);
			int r = 0;
			int i = 0;
			while(r < n)
			{
				ret.m_data[i] = 1.0;
				r++;
				// The next diagonal cell is n+1 slots further on in column-major order. For n=3
				// the ones land at 0, 4 and 8.
				i += (n+1);
			}
			return ret;
		}

		/// <summary>
		/// Generates a matrix with the specified values on the diagonal
		///  and the values 0 everywhere else.
		/// </summary>
		/// <param name="d">Vector containing diagonal</param>
		/// <returns>m</returns>
		public static Matrix Diagonal(double[] d)
		{
			Matrix M = new Matrix(d.Length, d.Length);
			int i=0;
			int i2=0;
			while(i<d.Length)
			{
				M.m_data[i2] = d[i];
				++i;
				i2 += d.Length+1;
			}
			return M;
		}

		/// <summary>
		/// Creates a copy of this Object
		/// </summary>
		/// <returns>A copy of this matrix</returns>
		public object Clone()
		{
			return new Matrix(this);
		}

		/// <summary>
		/// Accessor for internal storage
		/// </summary>
		/// <returns>Internal storage</returns>
		public double[] InternalStorage()
		{
			return m_data;
		}

		/// <summary>
		/// The number of rows
		/// </summary>
		public int RowsCount
		{
			get
			{
				return m_nrows;
			}
		}

		/// <summary>
		/// The number of columns
		/// </summary>
		public int ColumnsCount
		{
			get
			{
				return m_ncols;
			}
		}

		/// <summary>
		/// Accessor for individual values. Note, no exception will be thrown
		/// if the wrong index is used - the data will simply wrap around
		/// to a different location
		/// </summary>
		public double this[int row, int col]
		{
			get
			{
				// No bounds check on row or col; a row at or past RowsCount reads into the next
				// column instead of throwing.
				return m_data[row+col*m_nrows];
			}
			set
			{
				m_data[row+col*m_nrows] = value;
			}
		}

		/// <summary>
		/// Adds a value to the specified cell. Same notes apply
		/// as with this[,]
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="col">Column</param>
		/// <param name="val">Value to add to contents of cell</param>
		public void Add(int row, int col, double val)
		{
			m_data[row+col*m_nrows] += val;
		}

		/// <summary>
		/// Multiplies a value to the specified cell. Same notes apply
		/// as with this[,]
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="col">Column</param>
		/// <param name="val">Value to multiply with contents of cell</param>
		public void Mul(int row, int col, double val)
		{
			m_data[row+col*m_nrows] *= val;
		}

		/// <summary>
		/// Element-by-element addition of two matrices
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">Right-hand operand</param>
		/// <returns>l+r</returns>
		public static Matrix operator+(Matrix l, Matrix r)
		{
			Matrix ret = new Matrix(l.RowsCount, l.ColumnsCount);
			// Walks the left operand's storage length; r must hold at least as many elements, and
			// shapes are not compared.
			int n = l.m_data.Length;
			for(int i = 0; i < n; i++)
				ret.m_data[i] = l.m_data[i] + r.m_data[i];
			return ret;
		}

		/// <summary>
		/// Element-by-element addition of two matrices
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">Right-hand operand</param>
		/// <returns>l+r</returns>
		public static Matrix Add(Matrix l, Matrix r)
		{
			return l + r;
		}

		/// <summary>
		/// Element-by-element addition of two matrices. Adds the 
		/// argument to this matrix as if it were a 
		/// matrix-baked += operator
		/// </summary>
		/// <param name="m">Right-hand operand</param>
		public void Add(Matrix m)
		{
			// Loops over this matrix's length, so m must be at least as long.
			int n = m_data.Length;
			for (int i = 0; i < n; i++)
				m_data[i] += m.m_data[i];
		}

		/// <summary>
		/// Element-by-element subtraction of two matrices
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">right-hand operand</param>
		/// <returns>l-r</returns>
		public static Matrix operator-(Matrix l, Matrix r)
		{
			Matrix ret = new Matrix(l.RowsCount, l.ColumnsCount);
			int n = l.m_data.Length;
			for(int i = 0; i < n; i++)
				ret.m_data[i] = l.m_data[i]-r.m_data[i];
			return ret;
		}

		/// <summary>
		/// Element-by-element subtraction of two matrices
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">right-hand operand</param>
		/// <returns>l-r</returns>
		public static Matrix Subtract(Matrix l, Matrix r)
		{
			return l-r;
		}

		/// <summary>
		/// Element-by-element addition of two matrices. Subtracts the 
		/// argument to this matrix as if it were a 
		/// matrix-baked -= operator
		/// </summary>
		/// <param name="m">Right-hand operand</param>
		public void Sub(Matrix m)
		{
			int n = m_data.Length;
			for (int i = 0; i < n; i++)
				m_data[i] -= m.m_data[i];
		}

		/// <summary>
		/// Matrix multiplication
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">Right-hand operand</param>
		/// <returns>l*r</returns>
		public static Matrix operator*(Matrix l, Matrix r)
		{
			int nrows = l.m_nrows;
			int ncols = r.m_ncols;
			// m is the inner dimension; r is assumed to have m rows, which is not checked.
			int m = l.m_ncols;
			Matrix ret = new Matrix(nrows, ncols);
			// Caches one row of l so the inner loop reads contiguously from r's columns.
			double[] tlr = new double[m];

			for(int rrow = 0; rrow < nrows; rrow++)
			{
				int rleft = 0;
				int lleft = rrow;
				while(rleft < m)
				{
					tlr[rleft] = l.m_data[lleft];
					rleft++;
					// Stepping by nrows moves along a row in column-major storage.
					lleft += nrows;
				}

				int riright = 0;
				int rcol = rrow;
				// Each pass over m consecutive elements of r is one column of r, which gives one
				// entry of the result row.
				while(riright < r.m_data.Length)
				{
					double accum = 0.0;
					for(int rileft=0; rileft < m; rileft++)
					{
						accum += r.m_data[riright] * tlr[rileft];
						riright++;
					}

					ret.m_data[rcol] = accum;
					// Moves to the same row in the next result column.
					rcol += nrows;
				}
			}

			return ret;
		}

		/// <summary>
		/// Matrix multiplication
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">Right-hand operand</param>
		/// <returns>l*r</returns>
		public static Matrix Multiply(Matrix l, Matrix r)
		{
			return l*r;
		}

		/// <summary>
		/// Element-by-element addition of matrix and scalar
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">right-hand operand</param>
		/// <returns>l+r</returns>
		public static Matrix operator+(Matrix l, double r)
		{
			Matrix ret = new Matrix(l.RowsCount, l.ColumnsCount);
			int n = l.m_data.Length;
			for(int i = 0; i < n; i++)
				ret.m_data[i] = l.m_data[i] + r;
			return ret;
		}

		/// <summary>
		/// Element-by-element addition of matrix and scalar
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">right-hand operand</param>
		/// <returns>l+r</returns>
		public static Matrix Add(Matrix l, double r)
		{
			return l + r;
		}

		/// <summary>
		/// Element-by-element addition with a scalar value
		/// </summary>
		/// <param name="r">Right-hand side</param>
		public void Add(double r)
		{
			int n = m_data.Length;
			for (int i=0; i < n; i++)
				m_data[i] += r;
		}

		/// <summary>
		/// Element-by-element subtraction of matrix and scalar
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">right-hand operand</param>
		/// <returns>l-r</returns>
		public static Matrix operator-(Matrix l, double r)
		{
			Matrix ret = new Matrix(l.RowsCount, l.ColumnsCount);
			int n = l.m_data.Length;
			for(int i = 0; i < n; i++)
				ret.m_data[i] = l.m_data[i]-r;
			return ret;
		}

		/// <summary>
		/// Element-by-element subtraction of matrix and scalar
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">right-hand operand</param>
		/// <returns>l-r</returns>
		public static Matrix Subtract(Matrix l, double r)
		{
			return l-r;
		}

		/// <summary>
		/// Element-by-element subtraction with a scalar value
		/// </summary>
		/// <param name="r">Right-hand side</param>
		public void Sub(double r)
		{
			int n = m_data.Length;
			for (int i=0; i < n; i++)
				m_data[i] -= r;
		}

		/// <summary>
		/// Element-by-elemnt multiplication with a scalar value
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">Right-hand operand</param>
		/// <returns>l with elements multiplied by r</returns>
		public static Matrix operator*(Matrix l, double r)
		{
			// Multiplying by one returns a copy rather than l itself, so callers may always modify
			// the result.
			if(r == 1.0)
				return new Matrix(l);
			Matrix ret = new Matrix(l.RowsCount, l.ColumnsCount);
			// A new matrix is already zero-filled, so multiplying by zero needs no loop.
			if(r == 0.0)
				return ret;
			int n = l.m_data.Length;
			for(int i = 0; i < n; i++)
				ret.m_data[i] = l.m_data[i]*r;
			return ret;
		}

		/// <summary>
		/// Element-by-elemnt multiplication with a scalar value
		/// </summary>
		/// <param name="l">Left-hand operand</param>
		/// <param name="r">Right-hand operand</param>
		/// <returns>l with elements multiplied by r</returns>
		public static Matrix Multiply(Matrix l, double r)
		{
			return l*r;
		}

		/// <summary>
		/// Element-by-element multiplication of a matrix with a scalar
		/// applied as though a multiplication-baked *= was used
		/// </summary>
		/// <param name="r">Right-hand side</param>
		public void Mul(double r)
		{
			if (r == 1.0)
				return;
			else if(r == 0.0)
				Clear();
			// After Clear the loop still runs, multiplying zeros by zero; the result is all zeros
			// either way.
			int n = m_data.Length;
			for(int i = 0; i < n; i++)
				m_data[i] *= r;
		}

		/// <summary>
		/// Changes the sign of every element of the matrix
		/// </summary>
		public void Chs()
		{
			for(int i = 0; i < m_data.Length; i++)
			{
				m_data[i] = -m_data[i];
			}
		}

		/// <summary>
		/// Reduces all small numbers to 0. That is, within -d and +d, change everything to 0
		/// </summary>
		/// <param name="eps">Radius of interest</param>
		public void Clean(double eps)
		{
			int n = m_data.Length;
			for(int i = 0; i < n; i++)
			{
				double v = m_data[i];
				// Both bounds are inclusive, so a value exactly equal to ±eps is set to zero.
				if(-eps <= v && v <= eps)
					m_data[i] = 0.0;
			}
		}

		/// <summary>
		/// Determines the "nullness" of the matrix.
		/// A matrix is "null" if a number of criteria holds:
		/// 1. x[i] >-d && x[i] < d
		/// </summary>
		/// <param name="eps">Radius of interest</param>
		public bool IsNull(double eps)
		{
			int n = m_data.Length;
			for(int i = 0; i < n; i++)
			{
				double v = m_data[i];
				// Values exactly at ±eps still count as null.
				if(v < -eps || v > eps)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the upper diagonal as 0. After this method
		/// call, the matrix may not be the same, but there is no guarantee. 
		/// It should be equal if 0.0 and -0.0 compare true
		/// </summary>
		public void ToLower()
		{
			// Starts at column 1 and zeros the first min(nrows, col) entries of each column, which
			// are the cells above the diagonal.
			int i = 1;
			int j = m_nrows;
			for (; i < m_ncols; i++)
			{
				int c = Math.Min(m_nrows, i);
				for (int k = 0; k < c; k++)
				{
					m_data[j++] = 0.0;
				}
				// Skips the rest of the column, from the diagonal down, which is kept.
				j += (m_nrows - c);
			}
		}

		/// <summary>
		/// Sets the lower diagonal as 0. After this method
		/// the matrix may not be the same, but there is no guarantee.
		/// It should be equal if 0.0 and -0.0 compare true.
		/// Note that if a matrix has more columns than rows, the
		/// contents of the uppr-most triangle will be 0. This is not
		/// a problem - the diagonal is untouched and the effect
		/// is the as if a quadratric matrix had been processed.
		/// </summary>
		public void ToUpper()
		{
			// Each column up to min(nrows-1, ncols) has its entries below the diagonal zeroed; r
			// tracks the diagonal index and rm the end of the column.
			int n = Math.Min(m_nrows-1, m_ncols);
			int o = 0;
			int r = 0;
			int rm = m_nrows;
			while(o < n)
			{
				for(int i=r+1; i<rm; i++)
				{
					m_data[i] = 0.0;
				}
				o++;
				rm += m_nrows;
				r += (m_nrows+1);
			}
		}

		/// <summary>
		/// Transpositoin of a matrix - that is, the columns and rows are swapped
		/// </summary>
		/// <returns>Transposed matrix</returns>
		public Matrix Transpose()
		{
			// Reads the source in storage order and scatters each column into a row of the result,
			// stepping by the new row count m_ncols.
			Matrix ret = new Matrix(m_ncols, m_nrows);
			int n = m_data.Length;
			int j = 0;
			for(int i = 0; i < m_ncols; i++)
			{
				int ri = i;
				while(ri < n)
				{
					ret.m_data[ri] = m_data[j];
					ri += m_ncols;
					j++;
				}
			}
			return ret;
		}

		/// <summary>
		/// "Erases" the contents of the matrix
		/// </summary>
		public void Clear()
		{
			int n = m_data.Length;
			for (int i = 0; i < n; i++)
				m_data[i] = 0;
		}

		/// <summary>
		/// Copies the matrix entries to a buffer
		/// </summary>
		/// <param name="buffer">The destination</param>
		/// <param name="start">The start-offset into the buffer</param>
		public void CopyTo(double[] buffer, int start)
		{
			Array.Copy(m_data, 0, buffer, start, m_data.Length);
		}

		/// <summary>
		/// Retrieves a rectangular submatrix containing rows and columns [r0...r1) and [c0...c1)
		/// </summary>
		/// <param name="r0">first row</param>
		/// <param name="r1">last row +1</param>
		/// <param name="c0">first column</param>
		/// <param name="c1">last column +1</param>
		/// <returns>The requested SubMatrix</returns>
		public SubMatrix SubMatrix(int r0, int r1, int c0, int c1)
		{
			// Row stride is 1 and column stride is m_nrows; the view shares this matrix's storage.
			return new SubMatrix(m_data, r0+c0*m_nrows, r1-r0, c1-c0, 1, m_nrows);
		}

		/// <summary>
		/// Extracts a rectangular SubMatrix defined by a start point, number of rows and 
		/// columns, and row and column "increment" values (Matrix.Columns().SubMatrix(0, 1, 1, 3, 2) == Matrix.SubMatrix(0, 2, 1, 6, 1, 2))
		/// </summary>
		/// <param name="r0">The first row</param>
		/// <param name="c0">The first column</param>
		/// <param name="nr">The number of rows</param>
		/// <param name="nc">The opnmber of columns</param>
		/// <param name="rinc">Row increment factor</param>
		/// <param name="cinc">Column increment factor</param>
		/// <returns>The requested submatrix</returns>
		public SubMatrix SubMatrix(int r0, int c0, int nr, int nc, int rinc, int cinc)
		{
			// cinc is given in columns, so it is scaled by m_nrows to become a storage stride.
			return new SubMatrix(m_data, r0+c0*m_nrows, nr, nc, rinc, cinc*m_nrows);
		}

		/// <summary>
		/// Retrieves a SubMatrix spanning the entire matrix
		/// </summary>
		/// <returns>A SubMatrix covering the whole matrix</returns>
		public SubMatrix SubMatrix()
		{
			return new SubMatrix(m_data, 0, m_nrows, m_ncols, 1, m_nrows);
		}

		/// <summary>
		/// Retrieves one row of the matrix, as a vector representation
		/// </summary>
		/// <param name="row">The requested row</param>
		/// <returns>The requested row</returns>
		public RC Row(int row)
		{
			// A row is strided by m_nrows and ends one past its last column element.
			return new RC(m_data, row, row+m_ncols*m_nrows, m_nrows);
		}

		/// <summary>
		/// Retrieves one column of the matrix, as a vector representation
		/// </summary>
		/// <param name="col">The index of the requested column</param>
		/// <returns>The requested column</returns>
		public RC Column(int col)
		{
			int i = col*m_nrows;
			int n = i + m_nrows;
			return new RC(m_data, i, n, 1);
		}

		/// <summary>
		/// Get a vector representing the diagonal (i,i) of the matrix
		/// </summary>
		/// <returns>The diagonal</returns>
		public RC Diagonal()
		{
			int n = Math.Min(m_nrows,m_ncols);
			int inc = m_nrows+1;
			// The diagonal stride is nrows+1; for a non-square matrix only min(rows, cols) entries
			// are included.
			return new RC(m_data, 0, inc*n, inc);
		}

		/// <summary>
		/// Retrieves an iterator which iterates over all rows in the matrix
		/// </summary>
		/// <returns>A row iterator</returns>
		public RCIterator Rows()
		{
			return new RCIterator(m_data, 0, m_nrows, m_ncols, 1, m_nrows);
		}

		/// <summary>
		/// Retrieves an iterator which iterates over all columns in the matrix
		/// </summary>
		/// <returns>A column iterator</returns>
		public RCIterator Columns()
		{
			// Columns are contiguous runs of m_nrows, and each next column starts m_nrows further
			// on.
			return new RCIterator(m_data, 0, m_ncols, m_nrows, m_nrows, 1);
		}

		/// <summary>
		/// Randomizes the contents of the matrix
		/// </summary>
		public void Randomize()
		{
			int j = m_data.Length;
			// Uses the shared g_rnd, fixed at seed 0, so a run of calls gives the same numbers
			// from process start.
			for (int i = 0; i < j; ++i)
				m_data[i] = g_rnd.NextDouble();
		}
		
		/// <summary>
		/// CR <- X'X
		/// </summary>
		/// <param name="x">The vector containing X</param>
		public void CR(RC x)
		{
			int n = x.Length;

			// Replaces storage and shape, so earlier views of this matrix no longer see its data.
			m_data = new double[n*n];
			m_ncols = n;
			m_nrows = n;

			RCIterator it = Columns();
			do
			{
				// Column j becomes x scaled by x[j], which builds the outer product x x' (n by n),
				// not a scalar.
				it.Current.Product(x, x[it.Position]);
			} while(it.Next());
		}

		/// <summary>
		/// this = this + a*Y;
		/// </summary>
		/// <param name="a">The number</param>
		/// <param name="Y">The matrix</param>
		public void AddAY(double a, Matrix Y)
		{
			// Treats both matrices as flat vectors, so Y must have the same number of elements.
			RC x = new RC(m_data);
			RC y = new RC(Y.m_data);
			x.AddAY(a, y);
		}

		/************************************************************
		 * Private members
		 ************************************************************/
		//used internally. Does not copy data, etc.
		internal double[] m_data;
		internal int m_nrows;
		internal int m_ncols;
		
		/// <summary>
		/// Static and shared by all matrices; System.Random is not thread-safe.
		/// </summary>
		static System.Random g_rnd = new System.Random(0);
	}
}
