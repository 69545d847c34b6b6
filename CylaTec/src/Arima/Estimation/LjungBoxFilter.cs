/*
 * Prepares an ARMA series for likelihood evaluation. Initialize builds two matrices from the AR
 * and MA coefficients, factors both by Cholesky and keeps their log-determinants. The first is a
 * (p+q)-square matrix of starting-value covariances; the second, m_X, is V1'·G·V1 plus the inverse
 * of the first. Filter then turns an observed series into a corrected series plus p+q
 * starting-value terms. Initialize must run before Filter, because Filter reuses the factored m_L
 * and m_X, the coefficient arrays and m_n. Filter leaves its solved starting-value vector in m_u,
 * and calcv reads it during the same call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CylaTec.Data;

using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.Arima.Estimation
{
    /// <summary>
    /// Implementation of ARMA Filter à la Ljung, Box, 1979, Biometrika
    /// </summary>
    public class LjungBoxFilter : IArmaFilter
    {
        /// <summary>
        /// Returns n + p + q, which is the length Filter writes into wl when w has n entries: p+q
        /// starting-value terms followed by one entry per observation.
        /// </summary>
        public int Initialize(IArimaModel arima, int n)
        {
            m_ar = arima.AR.Coefficients;
            m_ma = arima.MA.Coefficients;

            m_n = n;

            m_p = m_ar.Length - 1;
            m_q = m_ma.Length - 1;

            int r = Math.Max(m_p, m_q);

            // m_L starts as the identity. The AR block gets autocovariances, the AR-MA block gets
            // cross terms, and the MA block keeps its unit diagonal.
            m_L = new Matrix(m_p + m_q, m_p + m_q);

            m_L.Diagonal().Set(1);

            m_V1 = new Matrix(r, m_p + m_q);

            if (m_p > 0)
            {
                // Autocovariances of the AR part up to lag p-1 fill the main diagonal and the
                // sub-diagonals of the upper-left p×p block, giving a Toeplitz block.
                double[] ag = arima.ACGF.Coefficients(m_p);

                SubMatrix sm = m_L.SubMatrix(0, m_p, 0, m_p);

                RC d = sm.Diagonal();

                d.Set(ag[0]);

                for (int i = 1; i < m_p; ++i)
                {
                    RC dd = sm.SubDiagonal(i);
                    dd.Set(ag[i]);
                }

                #region Initialize V1

                // V1 has r = max(p,q) rows. Its AR columns hold -phi_p on the diagonal and
                // -phi_(p-i) on sub-diagonal i; for example, p=2 gives rows [-phi2, 0] and [-phi1,
                // -phi2].
                SubMatrix subm1 = m_V1.SubMatrix(0, m_p, 0, m_p);

                RC d1 = subm1.Diagonal();
                d1.Set(-m_ar[m_p]);

                for (int i = 1; i < m_p; ++i)
                {
                    RC d2 = subm1.SubDiagonal(i);
                    d2.Set(-m_ar[m_p - i]);
                }

                #endregion
            }
            if (m_q > 0)
            {
                #region Initialize V1

                // The MA columns start at column p and hold +theta coefficients in the same
                // pattern.
                SubMatrix subm1 = m_V1.SubMatrix(0, m_q, m_p, m_p + m_q);

                RC d1 = subm1.Diagonal();
                d1.Set(m_ma[m_q]);

                for (int i = 1; i < m_q; ++i)
                {
                    RC d2 = subm1.SubDiagonal(i);
                    d2.Set(m_ma[m_q - i]);
                }

                #endregion
            }

            if (m_q > 0 && m_p > 0)
            {
                // Cross terms are the first q coefficients of the MA/AR rational function; cov[i]
                // goes on the diagonal offset q-p-i of the p×q upper-right block.
                double[] cov = RationalFunction.Promote(m_ma, m_ar).Coefficients(m_q);

                SubMatrix sm = m_L.SubMatrix(0, m_p, m_p, m_p + m_q);

                int df = m_q - m_p;

                for (int i = 0; i < m_q; ++i)
                {
                    RC diag = sm.SubDiagonal(df - i);

                    diag.Set(cov[i]);
                }
            }

            // Only the upper triangle was filled, so it is mirrored before any product or
            // factoring.
            SymmetricMatrix.FromUpper(m_L);

            // m_G must exist before the quadratic form on the next line.
            calcg(r);

            m_X = SymmetricMatrix.QuadraticForm(m_G, m_V1);

            // The lower Cholesky factor overwrites m_L, and the log-determinant is twice the sum
            // of the logs of its diagonal.
            SymmetricMatrix.LCholesky(m_L);

            m_s = 2.0 * m_L.Diagonal().SumLog(out _);

            Matrix v1 = new Matrix(m_p + m_q, m_p + m_q);

            v1.Diagonal().Set(1.0);

            // Solving with the factor and then with its transpose against each identity column
            // leaves in v1 the inverse of the matrix factored above.
            var rcs = v1.Columns();

            do
            {
                LowerTriangularMatrix.RSolve(m_L, rcs.Current);
            }
            while (rcs.Next());

            rcs.Begin();

            do
            {
                LowerTriangularMatrix.LSolve(m_L, rcs.Current);
            }
            while (rcs.Next());

            // m_X is replaced by its own Cholesky factor; m_t is its log-determinant.
            m_X.Add(v1);

            SymmetricMatrix.LCholesky(m_X);

            m_t = 2.0 * m_X.Diagonal().SumLog(out _);

            return n + (m_p + m_q);
        }
        /// <summary>
        /// Meaningful only after Initialize, since both terms are set there.
        /// </summary>
        public double LogDeterminant
        {
            get { return m_s + m_t; }
        }
        public void Filter(RC w, RC wl)
        {
            double[] a0 = calca0(w);

            double[] g = calcg(a0);

            m_u = calch(g);

            // m_X holds a Cholesky factor, so the two triangular solves apply the inverse of the
            // matrix factored in Initialize.
            LowerTriangularMatrix.RSolve(m_X, m_u);
            LowerTriangularMatrix.LSolve(m_X, m_u);

            double[] v = new double[w.Length];

            calcv(v);

            // Removes from the transformed series the effect v of the solved starting values.
            for (int i = 0; i < a0.Length; ++i)
                a0[i] -= v[i];

            // Entries from position p+q on receive the corrected series; the first p+q receive u,
            // followed by a triangular solve with the factor of m_L.
            wl.Drop(m_u.Length, 0).Copy(new RC(a0));

            RC r2 = wl.Range(0, m_u.Length);
            r2.Copy(new RC(m_u));

            LowerTriangularMatrix.RSolve(m_L, r2);
        }

        #region Filter

        /// <summary>
        /// Builds v from u with the coefficient pattern of V1 (AR terms subtracted, MA terms added)
        /// on the first p and q positions, then runs it through the same inverse-MA recursion as
        /// the data.
        /// </summary>
        private void calcv(double[] v)
        {
            for (int t = 0; t < m_p; ++t)
                for (int i = t; i < m_p; ++i)
                    v[t] -= m_ar[m_p + t - i] * m_u[i];
            for (int t = 0; t < m_q; ++t)
                for (int i = t; i < m_q; ++i)
                    v[t] += m_ma[m_q + t - i] * m_u[m_p + i];
            rma(v);
        }

        /// <summary>
        /// a = H' w
        /// </summary>
        private double[] calca0(RC w)
        {
            double[] a = new double[w.Length];

            w.CopyTo(a, 0);

            ar(a);
            rma(a);

            return a;
        }
        /// <summary>
        /// Applies the AR polynomial, taking values before the start as zero. It runs backwards so
        /// each a[t-i] it reads is still an input value; for example, p=1 and a = [x0,x1,x2] give
        /// [x0, x1+phi1·x0, x2+phi1·x1].
        /// </summary>
        private void ar(double[] a)
        {
            if (m_p > 0)
            {
                for (int t = a.Length - 1; t >= m_p; --t)
                {
                    double d = 0.0;

                    for (int i = 1; i <= m_p; ++i)
                        d += m_ar[i] * a[t - i];

                    a[t] += d;
                }
                for (int t = m_p - 1; t > 0; --t)
                {
                    double d = 0.0;

                    for (int i = 1; i <= t; ++i)
                        d += m_ar[i] * a[t - i];

                    a[t] += d;
                }
            }
        }
        /// <summary>
        /// Runs forwards and reads values already updated, so it divides by the MA polynomial; for
        /// example, q=1 gives a1 = x1-theta1·x0 and a2 = x2-theta1·a1. The first loop uses shorter
        /// sums for t&lt;q so indices stay non-negative.
        /// </summary>
        private void rma(double[] a)
        {
            if (m_q > 0)
            {
                for (int t = 1; t < m_q; ++t)
                {
                    double d = 0.0;

                    for (int i = 1; i <= t; ++i)
                        d += m_ma[i] * a[t - i];

                    a[t] -= d;
                }

                for (int t = m_q, n = a.Length; t < n; ++t)
                {
                    double d = 0.0;

                    for (int i = 1; i <= m_q; ++i)
                        d += m_ma[i] * a[t - i];

                    a[t] -= d;
                }
            }
        }
        /// <summary>
        /// Backward counterpart of rma over the first m_n entries: each g[t] subtracts MA-weighted
        /// later values that are already updated. It starts at m_n-2 because g[m_n-1] has no later
        /// term, and it needs a0 to hold at least m_n entries.
        /// </summary>
        private double[] calcg(double[] a0)
        {
            double[] g = (double[])a0.Clone();

            if (m_q > 0)
            {
                for (int t = m_n - 2; t >= 0; --t)
                {
                    double d = 0.0;

                    for (int i = 1, j = t + 1; i <= m_q && j < m_n; ++i, ++j)
                        d += m_ma[i] * g[j];

                    g[t] -= d;
                }
            }

            return g;
        }
        /// <summary>
        /// Forms the p+q vector from the first max(p,q) entries of g with the V1 coefficient
        /// pattern, so g needs at least that many entries.
        /// </summary>
        private double[] calch(double[] g)
        {
            double[] ret = new double[m_p + m_q];

            for (int t = 0; t < m_p; ++t)
                for (int i = 0; i <= t; ++i)
                    ret[t] -= m_ar[m_p - t + i] * g[i];

            for (int t = 0; t < m_q; ++t)
                for (int i = 0; i <= t; ++i)
                    ret[t + m_p] += m_ma[m_q - t + i] * g[i];

            return ret;
        }

        #endregion

        #region Utility

        /// <summary>
        /// Fills m_G as an m×m matrix from the first m_n coefficients of 1/MA. Column 0 holds sums
        /// of lagged products of those coefficients, and each later column is the previous one
        /// shifted down a row minus a product of tail coefficients. Only the lower triangle is
        /// computed before mirroring.
        /// </summary>
        private void calcg(int m)
        {
            RationalFunction rf = RationalFunction.Promote(new double[] { 1 }, m_ma);

            double[] coef = rf.Coefficients(m_n);

            Matrix mv = new Matrix(m, m);

            for (int i = 0; i < m; ++i)
            {
                double d = 0.0;

                for (int t = i; t < m_n; ++t)
                    d += coef[t] * coef[t - i];

                mv[i, 0] = d;
            }

            for (int i = 1; i < m; ++i)
            {
                RC r1 = mv.Column(i);
                RC r0 = mv.Column(i - 1);

                for (int t = i; t < m; ++t)
                    r1[t] = r0[t - 1] - coef[m_n - t] * coef[m_n - i];
            }

            SymmetricMatrix.FromLower(mv);

            m_G = mv;
        }

        #endregion

        #region Members

        private int m_n;
        private int m_p;
        private int m_q;

        private double[] m_ar;
        private double[] m_ma;
        /// <summary>
        /// Starting-value vector solved in the last Filter call.
        /// </summary>
        private double[] m_u;

        private Matrix m_G;
        /// <summary>
        /// After Initialize, m_X and m_L hold lower Cholesky factors, not the original matrices.
        /// </summary>
        private Matrix m_X;
        private Matrix m_V1;
        private Matrix m_L;

        /// <summary>
        /// Log-determinants of the two factored matrices; their sum is LogDeterminant.
        /// </summary>
        private double m_s;
        private double m_t;
        
        #endregion
    }
}
