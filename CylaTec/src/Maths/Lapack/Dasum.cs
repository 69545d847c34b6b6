using System;

namespace CylaTec.Maths.Lapack
{
	/// <summary>
	///     <para>
	///      DASUM takes the sum of the absolute values.
	///    </para>
	/// </summary>
	public sealed class Dasum : DLapack
	{
		/// <summary>
		/// Takes the sum of the absolute values.
		/// </summary>
		/// <param name="n">number of elements in input vector</param>
		/// <param name="dx">double array, dimension at least;
		///       ix + ( n - 1 )*abs( incx ) )
		///              Before entry, the incremented array dx must contain the n
		///              element vector x.</param>
		/// <param name="ix"> On entry, ix specifies the first element of x to be used.</param>
		/// <param name="incx">         INCX - INTEGER.
		///              On entry, incx specifies the increment for the elements of
		///              dx. incx must not be zero.</param>
		/// <returns></returns>
		public static double fn(int n, double[] dx, int ix, int incx)
		{
			double ret_val = 0.0;

			/* Local variables */
			int i = 0, m, m1;

			// A non-positive count or stride returns 0, so negative strides are never supported
			// here, unlike the reference routine.
			if (n <= 0 || incx <= 0) {
				return 0.0;
			}
			// With stride 3, n = 2 and ix = 1 the loop reads dx[1] and dx[4] and stops at 7.
			if (incx != 1) {
				/*        code for increment not equal to 1 */

				for (i = ix, m1 = ix+n*incx; i < m1; i += incx) {
					ret_val += System.Math.Abs(dx[i]);
				}
				return ret_val;
			}

			/*        code for increment equal to 1 */

			m = n % 6;
			// The n % 6 leftover is summed first so that the unrolled loop below always takes
			// whole blocks of six; for n = 14 that is 2 single elements, then blocks at ix+2 and
			// ix+8.
			if (m != 0) {
				for (i = ix; i < ix+m; ++i) {
					ret_val += System.Math.Abs(dx[i]);
				}
			}
			if (n >= 6) {
				for (i = ix+m; i < ix+n; i += 6) {
					ret_val = ret_val + System.Math.Abs(dx[i]) + System.Math.Abs(dx[i + 1]) + System.Math.Abs(dx[i + 2]) + System.Math.Abs(dx[i + 3]) + System.Math.Abs(dx[i + 4]) + System.Math.Abs(dx[i + 5]);
				}
			}
			return ret_val;
		} /* fn */

    } // class Dasum
}
