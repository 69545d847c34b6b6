using System;

namespace CylaTec.Maths.Polynomials
{
    /// <summary>
    /// A rational function N(x)/D(x) and the coefficients of its power series expansion
    /// w(x) = w0 + w1 x + ..., computed from D(x) w(x) = N(x) and kept once computed.
    /// </summary>
    public class RationalFunction
    {
        private Polynomial m_num, m_denom;
        private double[] m_c;
        private int m_n;

        /// <summary>
        /// The constant function 1.
        /// </summary>
        public RationalFunction()
        {
            m_num = Polynomial.Promote(new double[] { 1 });
            m_denom = Polynomial.Promote(new double[] { 1 });
        }

        /// <summary>
        /// Creates the function from copies of the coefficients of its numerator and denominator.
        /// </summary>
        public RationalFunction(double[] num, double[] denom)
        {
            m_num = new Polynomial(num);
            m_denom = new Polynomial(denom);
        }

        private RationalFunction(Polynomial num, Polynomial denom)
        {
            m_num = num;
            m_denom = denom;
        }

        /// <summary>
        /// Creates the function on the given arrays, without copying them.
        /// </summary>
        public static RationalFunction Promote(double[] num, double[] denom)
        {
            return new RationalFunction(Polynomial.Promote(num), Polynomial.Promote(denom));
        }

        public Polynomial Numerator
        {
            get { return m_num; }
        }

        public Polynomial Denominator
        {
            get { return m_denom; }
        }

        /// <summary>
        /// True when the expansion is finite (constant denominator).
        /// </summary>
        public bool IsFinite
        {
            get { return m_denom.UsedDegree == 0; }
        }

        /// <summary>
        /// Computes (at least) the n first coefficients of the expansion.
        /// </summary>
        public void Prepare(int n)
        {
            if (n <= m_n)
                return;
            if (m_c == null || m_c.Length < n)
            {
                double[] c = new double[Math.Max(n, 2 * m_n)];
                if (m_c != null)
                    Array.Copy(m_c, c, m_n);
                m_c = c;
            }
            double[] num = m_num.Coefficients, den = m_denom.Coefficients;
            double d0 = den[0];
            int nd = den.Length - 1;
            for (int k = m_n; k < n; ++k)
            {
                double s = k < num.Length ? num[k] : 0;
                int jmax = Math.Min(k, nd);
                for (int j = 1; j <= jmax; ++j)
                    s -= den[j] * m_c[k - j];
                m_c[k] = s / d0;
            }
            m_n = n;
        }

        /// <summary>
        /// The coefficient of x^k in the expansion (0 for negative k).
        /// </summary>
        public double this[int k]
        {
            get
            {
                if (k < 0)
                    return 0;
                Prepare(k + 1);
                return m_c[k];
            }
        }

        /// <summary>
        /// The n first coefficients of the expansion.
        /// </summary>
        public double[] Coefficients(int n)
        {
            Prepare(n);
            double[] c = new double[n];
            Array.Copy(m_c, c, n);
            return c;
        }

        /// <summary>
        /// The rational function whose expansion is this one without its n first terms, divided
        /// by x^n: (N(x) - D(x)(w0 + ... + w(n-1) x^(n-1))) / x^n.
        /// </summary>
        public RationalFunction Drop(int n)
        {
            if (n <= 0)
                return new RationalFunction(new Polynomial(m_num), new Polynomial(m_denom));
            Prepare(n);
            double[] w = new double[n];
            Array.Copy(m_c, w, n);
            Polynomial t = m_num - m_denom * Polynomial.Promote(w);
            double[] tc = t.Coefficients;
            int len = Math.Max(1, tc.Length - n);
            double[] nc = new double[len];
            for (int i = 0; i < len && i + n < tc.Length; ++i)
                nc[i] = tc[i + n];
            Polynomial num = Polynomial.Promote(nc);
            num.AdjustDegree();
            return new RationalFunction(num, new Polynomial(m_denom));
        }
    }
}
