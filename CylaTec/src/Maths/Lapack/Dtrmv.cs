/*
 * Overwrites x with A*x, or with the transpose of A times x, where A is an n-by-n triangular
 * matrix stored column by column in a from offset ia with leading dimension lda, and x is read
 * from offset ix in steps of incx. fn checks the sizes, throws Xerbla with a code for the first
 * bad one, then hands off to one of four kernels chosen by trans and uplo. Each kernel has a
 * unit-step loop and a general-step loop that do the same arithmetic. When diag is Unit the
 * diagonal of a is never read and is taken as 1.
 */
using System;

namespace CylaTec.Maths.Lapack
{
	public sealed class Dtrmv : DLapack
	{
		public static void fn(UPLO uplo, CylaTec.Maths.Lapack.OP trans, DIAG diag, int n, double[] a, int ia, int lda, double[] x, int ix, int incx)
		{
			var info = 0;
			// The else-if chain keeps only the first failing check, so n < 0 wins over a bad lda
			// or incx.
			if (n < 0) info = 4;
			else if (lda < System.Math.Max(1, n)) info = 6;
			else if (incx == 0) info = 8;
			
			if (info != 0) throw new Xerbla("Dtrmv", info);

			// Quick return if possible.
			
			if (n == 0) return;

			// Any trans value other than OP.None takes the transpose path, and any uplo other than
			// Upper is treated as lower.
			if (trans == CylaTec.Maths.Lapack.OP.None)
			{
				if (uplo == UPLO.Upper)
					dtrmv_notrans_upper(diag, n, a, ia, lda, x, ix, incx);
				else
					dtrmv_notrans_lower(diag, n, a, ia, lda, x, ix, incx);
			}
			else
			{
				if (uplo == UPLO.Upper)
					dtrmv_trans_upper(diag, n, a, ia, lda, x, ix, incx);
				else
					dtrmv_trans_lower(diag, n, a, ia, lda, x, ix, incx);
			}
		}

        /// <summary>
        /// Column i adds x[i]*A(j,i) to each earlier x[j], then scales x[i] by the diagonal; going
        /// upward in i matters because x[i] is only touched at its own step, so it still holds its
        /// input value when read.
        /// </summary>
        private static void dtrmv_notrans_upper(DIAG diag, int n, double[] a, int ia, int lda, double[] x, int ix, int incx)
        {
            int i;
            double temp;
            int j;

            // *        Form  x := A*x.

            if (incx == 1)
            {
                for (i = 0; i < n; i++) {
                    // A zero entry adds nothing to any other entry and scales to zero, so skipping
                    // it leaves the result unchanged.
                    if (x[ix + i] != 0.0) {
                        temp = x[ix + i];
                        for (j = 0; j < i; j++) {
                            // Element (j,i) sits at j + i*lda past ia; with lda = 3, (1,2) is at
                            // offset 7.
                            x[ix + j] = x[ix + j] + temp * a[ia + j + i * lda];
                        }
                        if (diag != DIAG.Unit) { x[ix + i] = x[ix + i] * a[ia + i + i * lda]; }
                    }
                }
            }
            else
            {
                int kx = ix;
                for (i = 0; i < n; i++) {
                    if (x[kx] != 0.0) {
                        temp = x[kx];
                        int ix2 = ix;
                        for (j = 0; j < i; j++) {
                            x[ix2] += temp * a[ia + j + i * lda];
                            ix2 += incx;
                        }
                        if (diag != DIAG.Unit) { x[kx] *= a[ia + i + i * lda]; }
                    }
                    kx += incx;
                }
            }
        }

        /// <summary>
        /// Mirror of the upper case, running i downward because the only entries changed before
        /// step i are those below it.
        /// </summary>
        private static void dtrmv_notrans_lower(DIAG diag, int n, double[] a, int ia, int lda, double[] x, int ix, int incx)
        {
            int i;
            double temp;
            int j;

            // *        Form  x := A*x.

            if (incx == 1)
            {
                for (i = n - 1; i >= 0; i--) {
                    if (x[ix + i] != 0.0) {
                        temp = x[ix + i];
                        for (j = n - 1; j > i; j--) {
                            x[ix + j] = x[ix + j] + temp * a[ia + j + i * lda];
                        }
                        if (diag != DIAG.Unit) { x[ix + i] = x[ix + i] * a[ia + i + i * lda]; }
                    }
                }
            }
            else
            {
                // kx and ix2 start at the last entry, (n-1)*incx past ix, and step back toward the
                // front.
                int kx = ix + (n - 1) * incx;
                for (i = n - 1; i >= 0; i--) {
                    if (x[kx] != 0.0) {
                        temp = x[kx];
                        int ix2 = ix + (n - 1) * incx;
                        for (j = n - 1; j > i; j--) {
                            x[ix2] = x[ix2] + temp * a[ia + j + i * lda];
                            ix2 -= incx;
                        }
                        if (diag != DIAG.Unit) { x[kx] = x[kx] * a[ia + i + i * lda]; }
                    }
                    kx -= incx;
                }
            }
        }

		/// <summary>
		/// Each x[i] becomes its own diagonal term plus the dot product of column i above the
		/// diagonal with x[0..i-1]; going downward keeps those earlier entries unchanged until
		/// used. For n = 2: x1 = a11*x1 + a01*x0, then x0 = a00*x0.
		/// </summary>
		private static void dtrmv_trans_upper(DIAG diag, int n, double[] a, int ia, int lda, double[] x, int ix, int incx)
        {
            int i;
            double temp;
            int j;

            //            *        Form  x := A'*x.

            if (incx == 1)
            {
                for (i = n - 1; i >= 0; i--) {
                    temp = x[ix + i];
                    if (diag != DIAG.Unit) { temp *= a[ia + i + i * lda]; }
                    for (j = i - 1; j >= 0; j--) {
                        temp = temp + a[ia + j + i * lda] * x[ix + j];
                    }
                    x[ix + i] = temp;
                }
            }
            else
            {
                int jx = ix + (n - 1) * incx;
                for (i = n - 1; i >= 0; i--) {
                    temp = x[jx];
                    if (diag != DIAG.Unit) { temp *= a[ia + i + i * lda]; }
                    // ix2 starts one step before jx, at the entry for row i-1.
                    int ix2 = jx - incx;
                    for (j = i - 1; j >= 0; j--) {
                        temp += a[ia + j + i * lda] * x[ix2];
                        ix2 -= incx;
                    }
                    x[jx] = temp;
                    jx -= incx;
                }
            }
        }

		/// <summary>
		/// Same as the upper case with column i below the diagonal, so i runs upward and reads
		/// x[i+1..n-1] before they change.
		/// </summary>
		private static void dtrmv_trans_lower(DIAG diag, int n, double[] a, int ia, int lda, double[] x, int ix, int incx)
        {
            int i;
            double temp;
            int j;

            // *        Form  x := A'*x.

            if (incx == 1)
            {
                for (i = 0; i < n; i++) {
                    temp = x[ix + i];
                    if (diag != DIAG.Unit) { temp *= a[ia + i + i * lda]; }
                    for (j = i + 1; j < n; j++) {
                        temp = temp + a[ia + j + i * lda] * x[ix + j];
                    }
                    x[ix + i] = temp;
                }
            }
            else
            {
                int jx = ix;
                for (i = 0; i < n; i++) {
                    temp = x[jx];
                    if (diag != DIAG.Unit) { temp *= a[ia + i + i * lda]; }
                    // ix2 starts one step after jx, at the entry for row i+1.
                    int ix2 = jx + incx;
                    for (j = i + 1; j < n; j++) {
                        temp += a[ia + j + i * lda] * x[ix2];
                        ix2 += incx;
                    }
                    x[jx] = temp;
                    jx += incx;
                }
            }
        }
	}
}
