namespace CylaTec.Maths.Lapack
{
	/// <summary>
	/// Summary description for dcopy.
	/// </summary>
	public sealed class Dcopy : DLapack
	{
		public static void fn (int n, double [] dx, int ix, int incx, double [] dy, int iy, int incy)
		{
			//     copies a vector, x, to a vector, y.
			//     uses unrolled loops for increments equal to one.

			int     
				ix1, i, m ;

			// A count of zero or less copies nothing.
			if (n <= 0)
				return ;
			if (incx != 1 || incy != 1)
			{
				//         code for unequal increments or equal increments
				//           not equal to 1

				for (i = 0; i < n; i++)
				{
					// With general strides, ix and iy advance by incx and incy, which are used as
					// given.
					dy [iy] = dx [ix] ;
					ix += incx ;
					iy += incy ;
				}
			}
			else
			{
				//         code for both increments equal to 1

				//         clean-up loop

				m = n % 7 ;
				// The first n % 7 elements are copied first, so the unrolled loop after this
				// always copies whole groups of seven; for n = 16 that is 2 copied singly and then
				// two groups of 7.
				if (m != 0)
				{
					for (ix1 = 0; ix1 < m; ix1++)
					{
						dy [iy++] = dx [ix++] ;
					}
				}
				if (n >= 7) 
				{
					for (ix1 = m; ix1 < n; ix1+=7)
					{
						dy [iy++] = dx [ix++] ;
						dy [iy++] = dx [ix++] ;
						dy [iy++] = dx [ix++] ;
						dy [iy++] = dx [ix++] ;
						dy [iy++] = dx [ix++] ;
						dy [iy++] = dx [ix++] ;
						dy [iy++] = dx [ix++] ;
					}
				}
			}
		}
	}
}
