using System;


namespace CylaTec.Maths.Lapack {
    #region Dpotf2

    /// <summary>
    /// R : Compute the unscaled Cholesky factorization of a real symmetric, positive definite matrix A<br/>
    /// input/output parameter is A
    /// </summary>
    public sealed class Dpotf2 : DLapack {
        /// <summary>
        /// Returns 0 on success, or j+1 when the leading minor of order j+1 is not positive
        /// definite. In that case the non-positive pivot is left in a(j,j). Argument errors throw
        /// Xerbla with the argument position.
        /// </summary>
        public static int fn(UPLO uplo, int n, double[] a, int ia, int lda) {
            int res = 0;
            if (n < 0) res = -2;
            if (lda < Math.Max(1, n)) res = -4;

            if (res != 0) throw new Xerbla("Dpotf2", -res);

            if (n == 0)
                return 0;

            if (uplo == UPLO.Upper)
                return dpotf2_upper(n, a, ia, lda);
            else
                return dpotf2_lower(n, a, ia, lda);
        }

        /// <summary>
        /// Computes U with A = U'U, column by column, using the upper triangle only. j0 points at
        /// a(j,j) and j1 at the top of column j in column-major storage.
        /// </summary>
        private static int dpotf2_upper(int n, double[] a, int ia, int lda) {
            int j = 0;
            int j0 = ia; // a(j,j)
            int j1 = ia; //a(1, j)
            while (j < n) {
                // The pivot is a(j,j) minus the squared norm of the j entries above it in column
                // j. A pivot that is not positive stops the factorization.
                double l_ajj = a[j0] - Ddot.fn(j, a, j1, 1, a, j1, 1);
                if (l_ajj <= 0.0 || double.IsNaN(l_ajj)) {
                    a[j0] = l_ajj;
                    return j + 1;
                }

                l_ajj = Math.Sqrt(l_ajj);
                a[j0] = l_ajj;
                if (j < n - 1) {
                    // Updates row j to the right of the diagonal. Each entry loses the dot product
                    // of its column above row j with column j above row j.
                    Dgemv.fn(
                        OP.Transpose, j, n - j - 1, -1.0,
                        a, j1 + lda, lda, a, j1, 1, 1.0, a, j0 + lda, lda);

                    Dscal.fn(n - j - 1, 1.0 / l_ajj, a, j0 + lda, lda);
                }

                j = j + 1;
                j1 += lda;
                // Moves one column right and one row down to the next diagonal entry.
                j0 += lda + 1;
            }

            return 0;
        }

        /// <summary>
        /// Computes L with A = LL', row by row, using the lower triangle only. j1 points at the
        /// start of row j, which is stride lda apart.
        /// </summary>
        private static int dpotf2_lower(int n, double[] a, int ia, int lda) {
            int j = 0;
            int j0 = ia; //a(j,j)
            int j1 = ia; //a(j,1)

            while (j < n) {
                double l_ajj = a[j0] - Ddot.fn(j, a, j1, lda, a, j1, lda);
                if (l_ajj <= 0.0 || double.IsNaN(l_ajj)) {
                    a[j0] = l_ajj;
                    return j + 1;
                }

                l_ajj = Math.Sqrt(l_ajj);
                a[j0] = l_ajj;
                if (j < n - 1) {
                    // Updates column j below the diagonal using the rows already factored, to the
                    // left of column j.
                    Dgemv.fn(OP.None,
                        n - j - 1, j, -1.0,
                        a, j1 + 1, lda, a, j1, lda, 1.0, a, j0 + 1, 1);

                    Dscal.fn(n - j - 1, 1.0 / l_ajj, a, j0 + 1, 1);
                }

                j += 1;
                j0 += lda + 1;
                j1++;
            }

            return 0;
        }
    }

    #endregion
}
