/*
 * Stores a symmetric Toeplitz matrix as its first row r, where entry (i,j) is r[|i-j|], and works
 * with it without forming the full matrix. Two static Durbin-Levinson solvers grow their solution
 * one order at a time. Inverse builds the explicit inverse from the Durbin solution using
 * persymmetry. Mul forms the matrix-vector product by embedding the matrix in a circulant and
 * multiplying with FFTs.
 */
using System;

using CylaTec.Data;

namespace CylaTec.Maths.Matrices
{
    /// <summary>
    /// Rudimentary operations with symmetric positive definite Toeplitz matrices.  Typically the 
    /// matrices in question will be covariance matrices of stationary time series.
    /// </summary>
    public sealed class SPDToeplitz
    {
        /// <summary>
        /// First row of the matrix, and its length is the dimension; the constructors copy the
        /// array, so later changes to the caller's array do not alter the matrix.
        /// </summary>
        private double[] m_r;

        private SPDToeplitz()
        {
        }

        public SPDToeplitz(double[] r)
        {
            m_r = (double[])r.Clone();
        }

        public SPDToeplitz(SPDToeplitz t)
        {
            m_r = (double[])t.m_r.Clone();
        }

        /// <summary>
        /// Solves T y = -(r[1..order]), where T is the order-by-order Toeplitz matrix built from
        /// r[0..order-1], and returns y; r needs at least two entries. Each pass extends the
        /// solution by one order: E is the prediction error of the current order and alpha the new
        /// reflection coefficient.
        /// </summary>
        public static double[] SolveDurbinSystem(double[] r)
        {
            int order = r.Length - 1;
            double[] c = new double[order];
            double alpha = -r[1] / r[0];
            double E = r[0];
            c[0] = alpha;

            for(int t = 0; t < order - 1; t++)
            {
                E *= (1 - alpha * alpha);
                double Ts = 0.0;
                int i;
                for(i = t; i >= 0; i--)
                    Ts += r[t - i + 1] * c[i];

                alpha = -(r[t + 2] + Ts) / E;

                // c[0..t] becomes c + alpha*reverse(c) in place, so the pairs (i, t-i) are updated
                // together. When t is even the middle element c[t/2] pairs with itself and becomes
                // c*(1+alpha); for example, at t=0 there are no pairs and c[0] *= 1+alpha.
                int nUpper = (1 + t) / 2;
                for(i = 0; i < nUpper; i++)
                {
                    double c_i = c[i];
                    c[i] += alpha * c[t - i];
                    c[t - i] += alpha * c_i;
                }
                if(t % 2 == 0)
                {
                    c[nUpper] *= 1 + alpha;
                }

                c[t + 1] = alpha;
            }

            return c;
        }

        /// <summary>
        /// Solves T x = b for x with r.Length-1 unknowns and runs the Durbin recursion for c
        /// alongside, because each new order of x needs c of the previous order; r needs at least
        /// three entries.
        /// </summary>
        public static double[] SolveLevinsonSystem(double[] r, double[] b)
        {
            int order = r.Length - 1;
            double[] c = new double[order - 1];
            double[] x = new double[order];

            double alpha = -r[1] / r[0];
            double E = r[0];
            c[0] = alpha;
            x[0] = b[0] / r[0];

            for(int t = 0; t < order - 1; t++)
            {
                E *= (1 - alpha * alpha);
                double Ts = 0.0;
                int i;
                for(i = t; i >= 0; i--)
                    Ts += r[t - i + 1] * x[i];

                // beta is the new last component of x, chosen so that row t+1 of the system holds;
                // adding beta times reversed c keeps the earlier rows satisfied.
                double beta = (b[t + 1] - Ts) / E;

                for(i = 0; i <= t; i++)
                    x[i] += beta * c[t - i];

                x[t + 1] = beta;

                // On the last pass c is not needed again, so its update is skipped.
                if(t < order - 2)
                {
                    Ts = 0.0;
                    for(i = t; i >= 0; i--)
                        Ts += r[t - i + 1] * c[i];

                    alpha = -(r[t + 2] + Ts) / E;

                    int nUpper = (1 + t) / 2;
                    for(i = 0; i < nUpper; i++)
                    {
                        double c_i = c[i];
                        c[i] += alpha * c[t - i];
                        c[t - i] += alpha * c_i;
                    }
                    if(t % 2 == 0)
                    {
                        c[nUpper] *= 1 + alpha;
                    }

                c[t + 1] = alpha;
                }
            }

            return x;
        }

        /// <summary>
        /// Uses Zohar's algorithm to compute the inverse of this matrix
        /// </summary>
        public Matrix Inverse()
        {
            int dim = m_r.Length;
            int order = dim - 1;
            Matrix M = new Matrix(dim, dim);

            double[] alpha = SolveDurbinSystem(m_r);
            // E = r[0] + r[1..order]·alpha is the full-order prediction error, and 1/E is the
            // value of both corner entries of the inverse.
            double E = m_r[0];
            int i;
            for(i = 0; i < order; i++)
                E += m_r[i + 1] * alpha[i];
            double invE = 1.0 / E;

            M[0, 0] = invE;
            M[order, order] = invE;

            // The first row of the inverse is (1, alpha)/E, and the last column holds the same
            // values in reverse order because the inverse of a symmetric Toeplitz matrix is
            // persymmetric.
            for(i = 0; i < order; i++)
            {
                alpha[i] *= invE;
                M[0, i + 1] = alpha[i];
                M[order - i - 1, order] = alpha[i];
            }

            Array.Reverse(alpha);

            int mid = (dim + 1) / 2;
            for(int j = 1; j < mid; j++)
            {
                for(int l = j; l < dim - j; l++)
                {
                    // Each entry is its upper-left neighbour plus a difference of products of the
                    // reversed scaled coefficients. Those values were divided by E, so dividing
                    // the product by invE gives a_u*a_v/E. Pass j fills row j from column j to
                    // dim-1-j together with its persymmetric mirror, which covers the rest of the
                    // upper triangle.
                    double m = M[j - 1, l - 1] + (alpha[order - j] * alpha[order - l] - alpha[j - 1] * alpha[l - 1]) / invE;
                    M[j, l] = m;
                    M[order - l, order - j] = m;
                }
            }

            // Only entries on or above the diagonal were set before this call.
            SymmetricMatrix.FromUpper(M);
            return M;
        }

        public void Mul(RC x)
        {
            int n = m_r.Length;
            if(n == 1)
            {
                x.Mul(0, m_r[0]);
                return;
            }

            // The circulant needs size at least 2n-2 so that wrapped terms do not overlap, and N
            // is the next power of two, at least 2; for example, n=4 gives L=6 and N=8.
            int L = 2 * n - 2;
            int N = 2;
            while(N < L)
                N <<= 1;

            Complex[] X = new Complex[N];
            Complex[] R = new Complex[N];
            int i;
            for(i = 0; i < n; i++)
            {
                X[i] = x[i];
                R[i] = m_r[i];
            }
        
            // The tail of R holds r[n-1] down to r[1], so R is the first column of a circulant
            // whose top-left n-by-n block is T, and X is zero past n. Example n=3, N=4: R = r0,
            // r1, r2, r1, and the first output is r0x0 + r1x1 + r2x2.
            int loc = n - 1;
            i = N - n + 1;
            while(loc > 0)
                R[i++] = m_r[loc--];

            FFT t = new FFT();
            t.Transform(X);
            t.Transform(R);
            for(i = 0; i < N; i++)
            {
                X[i] *= R[i];
            }
            t.BackTransform(X);

            for(i = 0; i < n; i++)
                x[i] = X[i].Re;
        }
    }
}
