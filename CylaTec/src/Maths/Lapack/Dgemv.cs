namespace CylaTec.Maths.Lapack
{
    #region Dgemv

    /// <summary>
    /// Matrix-vector product: y = alpha*op(A)*x + beta*y, where A is an m x n matrix stored
    /// column-major from ia with leading dimension lda, and op(A) is A (OP.None) or A'
    /// (OP.Transpose, OP.Conjugate). x has n elements (m when transposed), y has m elements (n
    /// when transposed); ix and iy are the start offsets, incx and incy the strides (a negative
    /// stride walks backward from the start offset).
    /// </summary>
    public sealed class Dgemv : DLapack
    {
        public static void fn(OP trans, int m, int n, double alpha,
            double[] a, int ia, int lda,
            double[] x, int ix, int incx,
            double beta,
            double[] y, int iy, int incy)
        {
            int res = 0;
            if (m < 0) res = 2;
            else if (n < 0) res = 3;
            else if (lda < System.Math.Max(1, m)) res = 6;
            else if (incx == 0) res = 9;
            else if (incy == 0) res = 12;
            if (res != 0) throw new Xerbla("Dgemv", res);

            // Quick return if possible.
            if (m == 0 || n == 0 || (alpha == ZERO && beta == ONE))
                return;

            int leny = trans == OP.None ? m : n;
            int lenx = trans == OP.None ? n : m;

            // y = beta*y
            if (beta != ONE)
            {
                for (int i = 0, jy = iy; i < leny; i++, jy += incy)
                {
                    if (beta == ZERO)
                        y[jy] = ZERO;
                    else
                        y[jy] *= beta;
                }
            }
            if (alpha == ZERO)
                return;

            if (trans == OP.None)
            {
                // y += alpha*A*x, column by column
                for (int j = 0, jx = ix, ja = ia; j < n; j++, jx += incx, ja += lda)
                {
                    double temp = x[jx];
                    if (temp != ZERO)
                    {
                        temp *= alpha;
                        for (int i = 0, jy = iy; i < m; i++, jy += incy)
                            y[jy] += temp * a[ja + i];
                    }
                }
            }
            else
            {
                // y += alpha*A'*x, each element is a dot product with a column of A
                for (int j = 0, jy = iy, ja = ia; j < n; j++, jy += incy, ja += lda)
                {
                    double temp = ZERO;
                    for (int i = 0, jx = ix; i < lenx; i++, jx += incx)
                        temp += a[ja + i] * x[jx];
                    y[jy] += alpha * temp;
                }
            }
        }
    }

    #endregion
}
