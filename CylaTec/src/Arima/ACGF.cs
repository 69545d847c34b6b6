using System;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Arima
{
    /// <summary>
    /// Autocovariances of an ARMA process given MA and AR coefficient arrays (index 0 included) and
    /// innovation variance. Values are computed lazily and cached in m_c, which only grows.
    /// </summary>
    public class ACGF
    {
        private double[] m_ar;
        private double[] m_ma;
        private double[] m_c;
        private double m_var;

        private ACGF() { }

        /// <summary>
        /// Clones both arrays, so later changes by the caller do not affect the cached
        /// autocovariances.
        /// </summary>
        public ACGF(double[] ma, double[] ar, double var)
        {
            m_ma = (double[])ma.Clone();
            m_ar = (double[])ar.Clone();
            m_var = var;
        }

        /// <summary>
        /// Keeps the caller's arrays without copying, so changing them after creation makes the
        /// cache inconsistent.
        /// </summary>
        public static ACGF Promote(double[] ma, double[] ar, double var)
        {
            ACGF g = new ACGF();
            g.m_ma = ma;
            g.m_ar = ar;
            g.m_var = var;
            return g;
        }

        public void Prepare(int rank)
        {
            // The cache already holds index rank, so nothing is recomputed.
            if (m_c != null && m_c.Length > rank) return;
            int p = m_ar.Length - 1;
            int q = m_ma.Length - 1;
            // The linear system needs at least max(p, q) + 1 unknowns. With p = 2 and q = 1, lags
            // 0 to 2 are solved directly.
            int max = Math.Max(p + 1, q + 1);
            if (rank < max)
                rank = max;
            int k = max;
            if (m_c == null)
            {
                // 1. Calcul de S(1/B;X) for I = Q
                try
                {
                    // Filled locally and stored in m_c only once the solve has succeeded.
                    double[] cache = new double[rank + 1];

                    RationalFunction fun = new RationalFunction(m_ma, m_ar);
                    // expanding with series we obtain the first Q coefficients
                    double[] c1 = fun.Coefficients(q + 1);
                    double[] rsq = new double[max];
                    // 2. R(1/B), R(B)
                    int i;
                    double ri;
                    int j;
                    for (i = 0; i <= q; i++)
                    {
                        ri = 0;
                        for (j = i; j <= q; j++)
                            ri += m_ma[j] * c1[j - i];
                        rsq[i] = ri;
                    }
                    // 3. Computing the matrix of the system of linear equations with AR
                    Matrix mat = new Matrix(max, max);
                    int ii, jj;

                    // Calculating this matrix (only using the right side) is equivalent
                    // to f(-x) = f(x)
                    for (ii = 0; ii < max; ii++)
                        for (jj = 0; jj <= p; jj++)
                            if (m_ar[jj] != 0)
                                mat.Add(ii, ii < jj ? jj - ii : ii - jj, m_ar[jj]);

                    // 4. Solving the linear equations
                    Householder h = new Householder(false);
                    // The very small tolerance lets nearly singular systems still be solved. A
                    // true failure surfaces as ArimaException.
                    h.Epsilon = 1e-30;
                    h.Decompose(mat);
                    double[] sols = h.Solve(rsq);

                    // 5. Result
                    for (int r = 0; r < max; r++)
                        cache[r] = sols[r] * m_var;
                    m_c = cache;
                }
                catch (MatrixException)
                {
                    throw new ArimaException("acgf_err_st");
                }
            }
            else
            {
                // Transforming c to the new size
                double[] newc = new double[rank + 1];
                // Extension starts just past the cached lags, and the recursion below fills the
                // new slots.
                k = m_c.Length;
                for (int i = 0; i < k; i++)
                    newc[i] = m_c[i];
                m_c = newc;
            }

            // 6. Result from rank q until rank
            for (int i = k; i <= rank; i++)
            {
                double sum = 0;
                for (int j = 1; j <= p; j++)
                    sum += m_ar[j] * m_c[i - j];
                m_c[i] = -sum;
            }
        }

        public double this[int k]
        {
            get
            {
                Prepare(k);
                return m_c[k];
            }
        }

        /// <summary>
        /// With a pure MA model (AR array of length 1), autocovariances are zero from lag Bound
        /// onward.
        /// </summary>
        public bool HasBound { get { return m_ar.Length == 1; } }
        public int Bound { get { return m_ma.Length; } }

        /// <summary>
        /// Gets the first n coefficients of the ACGF.
        /// </summary>
        /// <param name="n">The number of coefficients wanted.</param>
        /// <returns></returns>
        public double[] Coefficients(int n)
        {
            // Returns exactly n values. Prepare(n) makes the cache length at least n + 1, so every
            // requested value is present.
            Prepare(n);
            double[] c = new double[n];
            int nc = Math.Min(n, m_c.Length);
            Array.Copy(m_c, c, nc);
            return c;
        }
    }
}
