/*
 * Scales n entries of dx in place by da, starting at ix and stepping incx; a non-positive n or
 * incx leaves dx untouched.
 */
namespace CylaTec.Maths.Lapack {
    #region Dscal

    public sealed class Dscal : DLapack {
        public static void fn(int n, double da, double[] dx, int ix, int incx) {
            if (n <= 0 || incx <= 0)
                return;

            if (incx != 1) {
                for (int i = ix + n * incx, j = ix; j < i; j += incx)
                    dx[j] *= da;
                return;
            }
            /////////////////////////////////////////
            // use loop unrolling if incx == 1    ///
            /////////////////////////////////////////
            int m = n % 5;
            if (m != 0)
                for (int i = 0; i < m; i++)
                    dx[ix++] *= da;

            if (n < 5) return;

            for (int i = m; i < n; i += 5) {
                dx[ix++] *= da;
                dx[ix++] *= da;
                dx[ix++] *= da;
                dx[ix++] *= da;
                dx[ix++] *= da;
            }
        }

    }
    #endregion

}
