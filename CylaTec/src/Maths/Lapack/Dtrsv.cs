/*
 * Solves a triangular linear system in place using a column-major layout: on return, x holds
 * inv(A)*b or inv(A')*b, where b is the x given on entry. Element (i, j) of A is read at a[ia + i
 * + j*lda] and element k of x at x[ix + k*incx], so ia and ix let a caller work on blocks inside
 * larger arrays. The arguments are checked first, then one of eight loops runs, chosen by
 * transposition, triangle and whether x is contiguous. The unit-diagonal flag only decides whether
 * each step divides by A(j, j).
 */
using System;
using System.Linq;

namespace CylaTec.Maths.Lapack {
    /// <summary>
    /// Solving triangular matrix problems.
    /// </summary>
    /// <remarks>
    /// This class is the translation of the FORTRAN function <c>dtrsv</c> supplied by the BLAS library.
    /// <c>dtrsv</c> solves one of the following systems of equations:
    /// <list type="table">
    /// <item>A*x = b</item>
    /// <item>A'*x = b</item>
    /// </list>
    /// where A is an <c>n</c> by <c>n</c> unit, or non-unit, upper or lower triangular matrix, and x and b are n element
    /// vectors.
    /// <para>
    /// No test for singularity is included in this function.
    /// </para>
    /// </remarks>
    public sealed class Dtrsv : DLapack {

        /// <summary>
        /// FORTRAN-like entry for the DTRSV function.
        /// </summary>
        public static void fn(UPLO uplo, OP trans, DIAG diag, int n, double[] a, int ia, int lda, double[] x, int ix, int incx) {
            // The error codes are the positions of N, LDA and INCX in the FORTRAN dtrsv argument
            // list, which has no ia or ix offsets. Only the first failing check is reported.
            int info = 0;
            if (n < 0)
                info = 4;
            else if (lda < Math.Max( 1, n ))
                info = 6;
            else if (incx == 0)
                info = 8;

            if (info != 0) throw new Xerbla( "dtrsv", info );

            // Validation runs before this early return, so n = 0 with incx = 0 still throws.
            if (n == 0)
                return;

            int i, j, jx, kx;
            double temp;
            // For a real matrix the conjugate transpose is the transpose, so only None is the
            // untransposed system.
            if (trans == OP.None) {
                //           Form  x := inv( A )*x.
                if (uplo == UPLO.Upper) {
                    // Column-oriented back substitution: once x(j) is final, its multiple of
                    // column j above the diagonal is taken from the earlier entries. Example with
                    // n = 2, A = [2 1; 0 4] and x = (3, 8): j = 1 gives x1 = 8/4 = 2 and x0 = 3 -
                    // 2*1 = 1; then j = 0 gives x0 = 1/2 = 0.5.
                    if (incx == 1) {
                        for (j = n - 1; j >= 0; --j) {
                            // A zero x(j) would subtract nothing, so the whole column update is
                            // skipped.
                            if (x[ix + j] != 0.0E+0) {
                                if (diag != DIAG.Unit)
                                    x[ix + j] = x[ix + j] / a[ia + j * lda + j];
                                temp = x[ix + j];
                                for (i = j - 1; i >= 0; --i)
                                    x[ix + i] -= temp * a[ia + i + j * lda];
                            }
                        }
                    }
                    else {
                        // Strided form of the loop above: jx tracks x(j), and kx walks x(i)
                        // downward from x(j-1) in steps of incx.
                        jx = ix + (n - 1) * incx;
                        for (j = n - 1; j >= 0; --j) {
                            if (x[jx] != 0.0E+0) {
                                if (diag != DIAG.Unit)
                                    x[jx] = x[jx] / a[ia + j * lda + j];
                                temp = x[jx];
                                kx = jx - incx;
                                for (i = j - 1; i >= 0; --i) {
                                    x[kx] -= temp * a[ia + i + j * lda];
                                    kx = kx - incx;
                                }
                            }
                            jx = jx - incx;
                        }
                    }
                }
                else {
                    // Lower triangle: forward substitution that starts at the first column and
                    // pushes each solved x(j) into the entries below it.
                    if (incx == 1) {
                        for (j = 0; j < n; ++j) {
                            if (x[ix + j] != 0.0E+0) {
                                if (diag != DIAG.Unit)
                                    x[ix + j] = x[ix + j] / a[ia + j * lda + j];
                                temp = x[ix + j];
                                for (i = j + 1; i < n; ++i)
                                    x[ix + i] -= temp * a[ia + i + j * lda];
                            }
                        }
                    }
                    else {
                        jx = ix;
                        for (j = 0; j < n; j++) {
                            if (x[jx] != 0.0E+0) {
                                if (diag != DIAG.Unit)
                                    x[jx] = x[jx] / a[ia + j * lda + j];
                                temp = x[jx];
                                kx = jx + incx;
                                for (i = j + 1; i < n; ++i) {
                                    x[kx] -= temp * a[ia + i + j * lda];
                                    kx = kx + incx;
                                }
                            }
                            jx = jx + incx;
                        }
                    }
                }
            }
            else {
                //           Form  x := inv( A')*x.
                if (uplo == UPLO.Upper) {
                    // A' of an upper A is lower, so this loop runs forward but row by row. x(j) is
                    // b(j) minus the dot product of column j above the diagonal with the already
                    // solved entries, then divided by the diagonal. There is no zero skip, because
                    // every x(j) needs the full sum.
                    if (incx == 1) {
                        for (j = 0; j < n; ++j) {
                            temp = x[ix + j];
                            for (i = 0; i < j; ++i)
                                temp -= x[ix + i] * a[ia + i + j * lda];
                            if (diag != DIAG.Unit)
                                temp = temp / a[ia + j + j * lda];
                            x[ix + j] = temp;
                        }
                    }
                    else {
                        // kx restarts at x(0) for each j because the dot product always begins at
                        // the first entry.
                        jx = ix;
                        for (j = 0; j < n; ++j) {
                            temp = x[jx];
                            kx = ix;
                            for (i = 0; i < j; ++i) {
                                temp -= x[kx] * a[ia + i + j * lda];
                                kx += incx;
                            }
                            if (diag != DIAG.Unit)
                                temp = temp / a[ia + j + j * lda];

                            x[jx] = temp;
                            jx += incx;

                        }
                    }
                }
                else {
                    // Transposed lower: solves backward, taking for each x(j) the dot product of
                    // column j below the diagonal with the later entries, which are already final.
                    if (incx == 1) {
                        for (j = (n - 1); j >= 0; --j) {
                            temp = x[ix + j];
                            for (i = n - 1; i != j; --i)
                                temp -= x[ix + i] * a[ia + i + j * lda];

                            if (diag != DIAG.Unit)
                                temp = temp / a[ia + j + j * lda];

                            x[ix + j] = temp;
                        }
                    }
                    else {
                        jx = ix + (n - 1) * incx;
                        for (j = (n - 1); j >= 0; --j) {
                            temp = x[jx];
                            kx = ix + (n - 1) * incx;
                            for (i = (n - 1); i > j; --i) {
                                temp -= x[kx] * a[ia + i + j * lda];
                                kx -= incx;
                            }
                            if (diag != DIAG.Unit)
                                temp = temp / a[ia + j + j * lda];

                            x[jx] = temp;
                            jx -= incx;
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Creates a new instance of <see cref="Dtrsv"/>.
		/// </summary>
        public Dtrsv() { }
    }
}
