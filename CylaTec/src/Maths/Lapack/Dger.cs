/*
 * Adds alpha times the outer product of x and y to an m-by-n column-major matrix held in a from
 * offset ia with leading dimension lda, stepping through x and y by incx and incy. A negative m or
 * n, a zero incx or an lda below max(1, m) raises Xerbla with a position code.
 */
using System;

namespace CylaTec.Maths.Lapack
{
	public sealed class Dger : DLapack
	{

		public static void fn(int m, int n, double alpha, double[] x, int ix, int incx, double[] y, int iy, int incy, double[] a, int ia, int lda)
		{
			int info = 0;
			if (m < 0)
				info = 1;
			else if (n < 0)
				info = 2;
			else if (incx == 0)
				info = 5;
			else if (incx == 0)
				info = 7;
			else if (lda < Math.Max(1, m))
				info = 9;
			if (info != 0)
				throw new Xerbla("Dger", info);
				
			// An empty matrix or a zero alpha leaves a unchanged.
			if (m == 0 || n == 0 || alpha == 0)
				return;
				
			if (incx == 1)
			{
				// Element (ii, jj) of the matrix sits at ia + ii + jj*lda; a column whose y entry
				// is zero gets nothing added, so it is skipped.
				for (int jj = 0, jjy = iy; jj < n; ++jj, jjy += incy)
				{
					if (y[jjy] != 0)
					{
						double temp = alpha*y[jjy];
						for (int ii = 0; ii < m; ++ii)
							a[ia + ii + jj*lda] += x[ix + ii]*temp;
					} 
				}
			}
			else
			{
				for (int jj = 0, jjy = iy; jj < n; ++jj, jjy += incy)
				{
					if (y[jjy] != 0)
					{
						double temp = alpha*y[jjy];
						for (int ii = 0, iix = ix; ii < m; ++ii, iix += incx)
							a[ia + ii + jj*lda] += x[iix]*temp;
					} 
				}
			}
		}
	}
}
