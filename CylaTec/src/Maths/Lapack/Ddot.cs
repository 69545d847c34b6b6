using System;


namespace CylaTec.Maths.Lapack
{
    /// <summary>
    /// Inner Product
    /// </summary>
    /// <remarks>
    ///	Double precision dot product.
    ///		uses unrolled loop for increments equal to one.
    ///	Returns the inner product of dx and dy.
    /// </remarks>
    public sealed class Ddot : DLapack
    {
        /// <summary>
        /// ix and iy are the start offsets and incx and incy the strides. The arrays must hold
        /// every element visited, because no bounds are checked beyond the runtime's.
        /// </summary>
        public static double fn(int n,
            double[] dx, int ix, int incx,
            double[] dy, int iy, int incy)
        {
            // A non-positive count gives 0 and reads nothing.
            if (n <= 0)
                return 0.0e0;

            double dtemp = 0.0e0;

            // Strided path. A negative increment walks backward from the start offset, so the
            // start must be the highest index used.
            if (incx != 1 || incy != 1)
            {
                for (int i = 0; i < n; i++)
                {
                    dtemp += dx[ix] * dy[iy];
                    ix += incx;
                    iy += incy;
                }

                return dtemp;
            }

            // Unit stride in both arrays: one loop bound serves both indexes.
            int end = ix + n;

            while (ix < end)
            {
                dtemp += dx[ix] * dy[iy];
                ++ix;
                ++iy;
            }

            return dtemp;
        }
    }
}
