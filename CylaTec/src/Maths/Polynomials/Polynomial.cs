using System;
using System.Collections.Generic;
using System.Text;

namespace CylaTec.Maths.Polynomials
{
    /// <summary>
    /// A real polynomial p(x) = c[0] + c[1]*x + ... + c[n]*x^n; Coefficients[i] is the coefficient
    /// of x^i. The degree is the size of the storage less one; the top coefficients may be zero
    /// (see UsedDegree and AdjustDegree).
    /// </summary>
    public class Polynomial : ICloneable, IEquatable<Polynomial>
    {
        /// <summary>
        /// Tolerance under which a coefficient is taken as zero (Smooth, tests of unit roots).
        /// </summary>
        public static readonly double Epsilon = 1e-9;

        /// <summary>
        /// Relative tolerance under which the remainder of a division is taken as null.
        /// </summary>
        private const double g_divepsilon = 1e-6;

        private static IRootsSearcher g_defsearcher;

        private double[] m_c;

        private Polynomial()
        {
        }

        /// <summary>
        /// Creates the polynomial of degree n equal to 1 (c[0] = 1, the other coefficients 0).
        /// </summary>
        public Polynomial(int n)
        {
            m_c = new double[n + 1];
            m_c[0] = 1;
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        public Polynomial(Polynomial p)
        {
            m_c = (double[])p.m_c.Clone();
        }

        /// <summary>
        /// Creates a polynomial from a copy of the coefficients (c[i] for x^i).
        /// </summary>
        public Polynomial(double[] c)
        {
            m_c = (double[])c.Clone();
        }

        /// <summary>
        /// Creates the monic polynomial (x - r0)(x - r1)...(x - rn) from its roots. Complex roots
        /// should come with their conjugates; the imaginary parts of the product are dropped.
        /// </summary>
        public Polynomial(Complex[] roots)
        {
            int n = roots.Length;
            double[] re = new double[n + 1], im = new double[n + 1];
            re[0] = 1;
            for (int k = 0; k < n; ++k)
            {
                double rr = roots[k].Re, ri = roots[k].Im;
                // multiplication by (x - r), from the top
                for (int i = k + 1; i > 0; --i)
                {
                    double nre = re[i - 1] - (rr * re[i] - ri * im[i]);
                    double nim = im[i - 1] - (rr * im[i] + ri * re[i]);
                    re[i] = nre;
                    im[i] = nim;
                }
                double r0 = -(rr * re[0] - ri * im[0]);
                double i0 = -(rr * im[0] + ri * re[0]);
                re[0] = r0;
                im[0] = i0;
            }
            m_c = re;
        }

        /// <summary>
        /// Wraps the array without copying it.
        /// </summary>
        public static Polynomial Promote(double[] c)
        {
            Polynomial p = new Polynomial();
            p.m_c = c;
            return p;
        }

        /// <summary>
        /// The null polynomial: degree 0, coefficient 0.
        /// </summary>
        public static Polynomial NullPolynomial()
        {
            return Promote(new double[1]);
        }

        /// <summary>
        /// The roots searcher used by Roots().
        /// </summary>
        public static IRootsSearcher DefRootsSearcher
        {
            get
            {
                if (g_defsearcher == null)
                    g_defsearcher = new ChainedRootsSearcher();
                return g_defsearcher;
            }
            set { g_defsearcher = value; }
        }

        public object Clone()
        {
            return new Polynomial(this);
        }

        /// <summary>
        /// The degree of the polynomial (storage size less one). Setting it keeps the lower
        /// coefficients and pads with zeros.
        /// </summary>
        public int Degree
        {
            get { return m_c.Length - 1; }
            set
            {
                if (value == m_c.Length - 1)
                    return;
                double[] c = new double[value + 1];
                Array.Copy(m_c, c, Math.Min(c.Length, m_c.Length));
                m_c = c;
            }
        }

        /// <summary>
        /// The index of the highest non-zero coefficient (0 for a constant).
        /// </summary>
        public int UsedDegree
        {
            get
            {
                int n = m_c.Length - 1;
                while (n > 0 && m_c[n] == 0)
                    --n;
                return n;
            }
        }

        /// <summary>
        /// The coefficients (the internal array, not a copy).
        /// </summary>
        public double[] Coefficients
        {
            get { return m_c; }
        }

        /// <summary>
        /// Coefficient of x^i; 0 outside [0, Degree] when read.
        /// </summary>
        public double this[int i]
        {
            get
            {
                if (i < 0 || i >= m_c.Length)
                    return 0;
                return m_c[i];
            }
            set { m_c[i] = value; }
        }

        /// <summary>
        /// True when all the coefficients are 0.
        /// </summary>
        public bool IsNull
        {
            get
            {
                for (int i = 0; i < m_c.Length; ++i)
                    if (m_c[i] != 0)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Multiplies in place all the coefficients by d.
        /// </summary>
        public void Mul(double d)
        {
            for (int i = 0; i < m_c.Length; ++i)
                m_c[i] *= d;
        }

        /// <summary>
        /// Changes the sign of all the coefficients, in place.
        /// </summary>
        public void Chs()
        {
            for (int i = 0; i < m_c.Length; ++i)
                m_c[i] = -m_c[i];
        }

        /// <summary>
        /// Removes the top zero coefficients.
        /// </summary>
        public void AdjustDegree()
        {
            int n = UsedDegree;
            if (n != m_c.Length - 1)
                Degree = n;
        }

        /// <summary>
        /// Sets to 0 the coefficients smaller than Epsilon in absolute value.
        /// </summary>
        public void Smooth()
        {
            for (int i = 0; i < m_c.Length; ++i)
                if (Math.Abs(m_c[i]) < Epsilon)
                    m_c[i] = 0;
        }

        /// <summary>
        /// Horner evaluation.
        /// </summary>
        public double EvaluateAt(double x)
        {
            int n = m_c.Length - 1;
            double f = m_c[n];
            for (int i = n - 1; i >= 0; --i)
                f = f * x + m_c[i];
            return f;
        }

        /// <summary>
        /// The derivative polynomial.
        /// </summary>
        public Polynomial Derivate()
        {
            int n = m_c.Length - 1;
            if (n == 0)
                return NullPolynomial();
            double[] d = new double[n];
            for (int i = 1; i <= n; ++i)
                d[i - 1] = i * m_c[i];
            return Promote(d);
        }

        /// <summary>
        /// The polynomial x^n p(1/x): the coefficients in reverse order. Its roots are the inverses
        /// of the roots of p.
        /// </summary>
        public Polynomial Mirror()
        {
            double[] c = (double[])m_c.Clone();
            Array.Reverse(c);
            return Promote(c);
        }

        /// <summary>
        /// The roots, computed with the default searcher; null when there are none or when the
        /// search fails.
        /// </summary>
        public Complex[] Roots()
        {
            return Roots(DefRootsSearcher);
        }

        public Complex[] Roots(IRootsSearcher searcher)
        {
            if (!searcher.Factorize(this))
                return null;
            return searcher.Roots();
        }

        public bool Equals(Polynomial p)
        {
            if ((object)p == null)
                return false;
            int n = UsedDegree;
            if (n != p.UsedDegree)
                return false;
            for (int i = 0; i <= n; ++i)
                if (m_c[i] != p.m_c[i])
                    return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Polynomial);
        }

        public override int GetHashCode()
        {
            int h = 0;
            int n = UsedDegree;
            for (int i = 0; i <= n; ++i)
                h = h * 31 + m_c[i].GetHashCode();
            return h;
        }

        public override string ToString()
        {
            return ToString('X', true);
        }

        /// <summary>
        /// Writes the polynomial with the variable var, from the constant up; with smooth, the
        /// coefficients smaller than 1e-6 are left out.
        /// </summary>
        public string ToString(char var, bool smooth)
        {
            StringBuilder buff = new StringBuilder(512);
            int n = m_c.Length - 1;
            bool first = true;
            for (int i = 0; i <= n; ++i)
            {
                double v = m_c[i];
                double d = Math.Abs(v);
                if (d == 0 || (smooth && d < 1e-6))
                    continue;
                if (v < 0)
                    buff.Append(first ? "-" : " - ");
                else if (!first)
                    buff.Append(" + ");
                if (d != 1 || i == 0)
                    buff.Append(Math.Round(d, 4).ToString());
                if (i > 0)
                {
                    if (d != 1)
                        buff.Append(' ');
                    buff.Append(var);
                    if (i > 1)
                        buff.Append('^').Append(i);
                }
                first = false;
            }
            if (first)
                return "0";
            return buff.ToString();
        }

        #region Operators

        public static Polynomial operator *(Polynomial l, Polynomial r)
        {
            double[] a = l.m_c, b = r.m_c;
            double[] c = new double[a.Length + b.Length - 1];
            for (int i = 0; i < a.Length; ++i)
            {
                double ai = a[i];
                if (ai == 0)
                    continue;
                for (int j = 0; j < b.Length; ++j)
                    c[i + j] += ai * b[j];
            }
            return Promote(c);
        }

        public static Polynomial operator +(Polynomial l, Polynomial r)
        {
            double[] a = l.m_c, b = r.m_c;
            double[] c = new double[Math.Max(a.Length, b.Length)];
            for (int i = 0; i < a.Length; ++i)
                c[i] = a[i];
            for (int i = 0; i < b.Length; ++i)
                c[i] += b[i];
            return Promote(c);
        }

        public static Polynomial operator -(Polynomial l, Polynomial r)
        {
            double[] a = l.m_c, b = r.m_c;
            double[] c = new double[Math.Max(a.Length, b.Length)];
            for (int i = 0; i < a.Length; ++i)
                c[i] = a[i];
            for (int i = 0; i < b.Length; ++i)
                c[i] -= b[i];
            return Promote(c);
        }

        public static Polynomial operator -(Polynomial p)
        {
            Polynomial q = new Polynomial(p);
            q.Chs();
            return q;
        }

        public static Polynomial operator *(Polynomial p, double d)
        {
            Polynomial q = new Polynomial(p);
            q.Mul(d);
            return q;
        }

        public static Polynomial operator *(double d, Polynomial p)
        {
            return p * d;
        }

        public static Polynomial operator +(Polynomial p, double d)
        {
            Polynomial q = new Polynomial(p);
            q.m_c[0] += d;
            return q;
        }

        public static Polynomial operator +(double d, Polynomial p)
        {
            return p + d;
        }

        public static Polynomial operator -(Polynomial p, double d)
        {
            Polynomial q = new Polynomial(p);
            q.m_c[0] -= d;
            return q;
        }

        public static Polynomial operator -(double d, Polynomial p)
        {
            Polynomial q = -p;
            q.m_c[0] += d;
            return q;
        }

        /// <summary>
        /// The quotient of the division of l by r (the remainder is dropped).
        /// </summary>
        public static Polynomial operator /(Polynomial l, Polynomial r)
        {
            Division div = new Division();
            div.Divide(l, r);
            return div.Quotient;
        }

        #endregion

        #region Division
        /// <summary>
        /// Euclidean division: num = quotient * denom + remainder, deg(remainder) &lt; deg(denom).
        /// </summary>
        public class Division
        {
            private Polynomial m_q, m_r;

            public Division()
            {
            }

            public void Divide(Polynomial num, Polynomial denom)
            {
                int nd = denom.UsedDegree;
                double[] d = denom.m_c;
                double[] r = (double[])num.m_c.Clone();
                int nn = r.Length - 1;
                double scale = 0;
                for (int i = 0; i <= nn; ++i)
                    scale = Math.Max(scale, Math.Abs(r[i]));
                if (nn < nd)
                {
                    m_q = NullPolynomial();
                    m_r = Promote(r);
                }
                else
                {
                    double[] q = new double[nn - nd + 1];
                    double lead = d[nd];
                    for (int k = nn - nd; k >= 0; --k)
                    {
                        double c = r[k + nd] / lead;
                        q[k] = c;
                        r[k + nd] = 0;
                        for (int j = 0; j < nd; ++j)
                            r[k + j] -= c * d[j];
                    }
                    m_q = Promote(q);
                    double[] rr = new double[Math.Max(nd, 1)];
                    Array.Copy(r, rr, nd);
                    m_r = Promote(rr);
                }
                // what remains of the rounding errors is dropped
                double eps = g_divepsilon * Math.Max(1, scale);
                double[] rc = m_r.m_c;
                for (int i = 0; i < rc.Length; ++i)
                    if (Math.Abs(rc[i]) < eps)
                        rc[i] = 0;
            }

            public Polynomial Quotient
            {
                get { return m_q; }
            }

            public Polynomial Remainder
            {
                get { return m_r; }
            }

            /// <summary>
            /// True when the remainder is null.
            /// </summary>
            public bool IsExact
            {
                get { return m_r != null && m_r.IsNull; }
            }
        }
        #endregion

        #region SimplifyingTool
        /// <summary>
        /// Finds the common roots of two polynomials: Common is the monic product of the common
        /// factors, Left and Right the quotients of the two polynomials by Common.
        /// </summary>
        public class SimplifyingTool : Simplifying<Polynomial>
        {
            private const double g_eps = 1e-5;

            public SimplifyingTool()
            {
            }

            public override bool Simplify(Polynomial left, Polynomial right)
            {
                clear();
                if (left.UsedDegree == 0 || right.UsedDegree == 0)
                    return false;
                Complex[] lr = left.Roots(), rr = right.Roots();
                if (lr == null || rr == null)
                    return false;
                bool[] used = new bool[rr.Length];
                List<Complex> common = new List<Complex>();
                for (int i = 0; i < lr.Length; ++i)
                {
                    double eps = g_eps * Math.Max(1, lr[i].Abs());
                    int jbest = -1;
                    double dbest = eps;
                    for (int j = 0; j < rr.Length; ++j)
                    {
                        if (used[j])
                            continue;
                        double dist = (lr[i] - rr[j]).Abs();
                        if (dist <= dbest)
                        {
                            dbest = dist;
                            jbest = j;
                        }
                    }
                    if (jbest >= 0)
                    {
                        used[jbest] = true;
                        common.Add(lr[i]);
                    }
                }
                if (common.Count == 0)
                    return false;
                Complex[] croots = common.ToArray();
                Complex.LejaOrder(croots);
                Polynomial c = new Polynomial(croots);
                Division div = new Division();
                div.Divide(left, c);
                m_left = div.Quotient;
                div.Divide(right, c);
                m_right = div.Quotient;
                m_common = c;
                return true;
            }
        }
        #endregion
    }
}
