/*
 * Builds the exact-likelihood filter for a pure moving-average model whose order q is the MA
 * polynomial length minus one. Initialize must run first: it stores the coefficients and length,
 * forms the q×q matrix X from m_G and m_V1 plus the identity, Cholesky-factors X in place and
 * keeps its log-determinant. Filter then runs the forward recursion rma and the backward recursion
 * calcg, and solves against the factored X for q initial residuals. It writes those residuals,
 * followed by the filtered series corrected for them. The two calcg overloads do unrelated work.
 */
using System;
using CylaTec.Arima;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Arima.Estimation
{
	/// <summary>
	/// Implements the Verbeek-LJung and Gomez-Maravall backward/innovations filter for MA
	/// </summary>
	/// <remarks>
	/// Do not confuse this filter with the implementation of the "exact likelihood" estimation calculation.
	/// That calculation is implemented in the LjungBoxFilter class
	/// </remarks>
	internal class MALjungBoxFilter : IArmaFilter
	{
		private int m_n;
		private int m_q;
		private double [] m_ma;
		private double [] m_u;
		private Matrix m_G;
		private Matrix m_X;
		private Matrix m_V1;
		private double m_t;


        /// <summary>
        /// Returns n + q, the length Filter writes into wl: q initial residuals followed by n
        /// filtered values.
        /// </summary>
        public int Initialize(IArimaModel arima, int n)
        {
            m_ma = arima.MA.Coefficients;
            m_n = n;
            m_q = m_ma.Length - 1;

            m_V1 = new Matrix(m_q, m_q);
            // m_V1 is lower-triangular Toeplitz, with ma[q] on the diagonal and ma[q-i] on the
            // i-th subdiagonal; for q = 2 it is [[ma2, 0], [ma1, ma2]].
            if (m_q > 0)
            {
                SubMatrix v1 = m_V1.SubMatrix();
                RC d = v1.Diagonal(); 
                d.Set(m_ma[m_q]);
                for (int i = 1; i < m_q; i++)
                {
                    RC a = v1.SubDiagonal(i);
                    a.Set(m_ma[m_q - i]);
                }
            }

            calcg(m_q);
            m_X = SymmetricMatrix.QuadraticForm(m_G, m_V1);
            //Add 1 to the diagonal
            RC w = m_X.Diagonal();
            w.Add(1);
            SymmetricMatrix.LCholesky(m_X);
            bool nonpositive;
            // The diagonal of the Cholesky factor holds square roots of the pivots, so twice the
            // sum of their logs is log det X.
            m_t = 2 * m_X.Diagonal().SumLog(out nonpositive);
            return n + m_q;
        }

        public double LogDeterminant
        {
            get {return m_t;}
        }

        public void Filter(RC w, RC wl)
        {
            double[] p1 = calca0(w);
            double[] p2 = calcg(p1);
            m_u = calch(p2);
            // The two triangular solves against the Cholesky factor of X turn h into the q initial
            // residuals.
            LowerTriangularMatrix.RSolve(m_X,m_u);
            LowerTriangularMatrix.LSolve(m_X,m_u);                
            double[] p3 = new double[w.Length];
            // p3 must start at zero because calcv accumulates into it; it carries the initial
            // residuals through the MA recursion, and subtracting it from p1 gives the filtered
            // values.
            calcv(p3);
            
            RC wl1 = wl.Range(0,m_q);
            
            wl1.Copy(new RC(m_u));
            
            RC wl2  = wl.Drop(m_q,0);
            wl2.Difference(new RC(p1), new RC(p3));
        }

        public RC InitialResiduals
        {
            get { return new RC(m_u); }
        }

        //---------
        private void calcv(double[] v)
        {
            for (int i = 0; i < m_q; i++)
                for (int j = i; j < m_q; j++)
                    v[i] += m_ma[m_q + i - j] * m_u[j];
            rma(v);
        }

        private double[] calca0(RC w)
        {
            double[] a = new double[w.Length];
            w.CopyTo(a,0);
            rma(a);
            return a;
        }

        /// <summary>
        /// Works in place, subtracting from each value the ma[1..q]-weighted earlier results and
        /// treating values before the start as zero. The first q-1 values use only the lags
        /// available. Example: q = 1, ma[1] = 0.5, input [1, 1] becomes [1, 0.5].
        /// </summary>
        private void rma(double[] a)
        {
            if (m_q > 0)
            {
                for (int i = 1; i < m_q; i++)
                {
                    double r = 0.0;
                    for (int j = 1; j <= i; j++)
                        r += m_ma[j] * a[i - j];
                    a[i] -= r;
                }

                for (int i = m_q; i < a.Length; i++)
                {
                    double r = 0.0;
                    for (int j = 1; j <= m_q; j++)
                        r += m_ma[j] * a[i - j];
                    a[i] -= r;
                }
            }
        }

        /// <summary>
        /// Backward recursion on a copy: from the second-to-last element down to the first, each
        /// value loses the ma-weighted sum of up to q later values, never reading past m_n; the
        /// last element is unchanged.
        /// </summary>
        private double[] calcg(double[] a0)
        {
            double[] a = (double[])a0.Clone();
            if (m_q > 0)
            {
                for (int i=m_n-2; i>=0; i--)
                {
                    double sum = 0.0;
                    for (int j=1,k=i+1; j<=m_q && k<m_n; j++, k++)
                        sum += m_ma[j]*a[k];
                    a[i] -= sum;
                }
            }
            return a;
        }

        /// <summary>
        /// h is m_V1 times the first q values of g, with the Toeplitz entries written out as
        /// ma[q-i+j].
        /// </summary>
        private double[] calch(double[] g)
        {
            double []h = new double[m_q];
            for (int i=0; i<m_q; i++)
            {
                for (int j=0; j<=i; j++)
                    h[i] += m_ma[m_q - i + j] * g[j];
            }

            return h;
        }

        /// <summary>
        /// v holds the first m_n coefficients of the rational function with numerator 1 over the MA
        /// polynomial. Column 0 gets the lag sums Σ v[i]v[i-n] for i from n. Each later column is
        /// the previous column shifted down one row, minus the product of the two tail terms that
        /// leave the window, so no entry needs a fresh O(m_n) sum. Only the lower triangle is
        /// computed; it is then mirrored.
        /// </summary>
        private void calcg(int m)
        {
            RationalFunction rf = RationalFunction.Promote(new double[] { 1.0 }, m_ma);
            double[] v = rf.Coefficients(m_n);

            Matrix w = new Matrix(m, m);
            for (int n = 0; n < m; n++)
            {
                double s = 0;
                for (int i = n; i < m_n; i++)
                    s += v[i] * v[i - n];

                w[n, 0] = s;
            }

            for (int n = 1; n < m; n++)
            {
                RC gn = w.Column(n);
                RC gn_1 = w.Column(n - 1);
                for (int k = n; k < m; k++)
                    gn[k] = gn_1[k - 1] - v[m_n - k] * v[m_n - n];
            }
            SymmetricMatrix.FromLower(w);
            m_G = w;
        }

    }
}
