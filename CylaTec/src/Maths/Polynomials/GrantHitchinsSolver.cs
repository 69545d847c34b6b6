/*
 * Finds all real and complex roots of a real polynomial by Newton iteration on complex estimates,
 * peeling off one real root or one conjugate pair at a time. Factorize reverses the coefficients
 * so a[0] is the leading one, then solve drives repeated rounds of scaling, root search and
 * deflation until a linear or quadratic remains, which is solved in closed form. The instance
 * fields are shared working state between these private methods: the current estimate, the
 * evaluation results, the forward and backward quotient arrays and the cumulative variable scale
 * m_fac. Roots are stored from the highest index downward as the degree shrinks.
 */
using System;

namespace CylaTec.Maths.Polynomials {
    public class GrantHitchinsSolver : IRootsSearcher
    {
        private const double TWO = 2;
        private const double ONE = 1;
        private const double ZERO = 0;
        private readonly static double g_eps = X02AJF();
        /// <summary>
        /// Looser convergence tolerance used only by the second, re-entry pass of solve.
        /// </summary>
        private readonly static double g_eps2 = g_eps * 10000;
        /// <summary>
        /// Cap written into backward quotient entries once one of them grows past this magnitude,
        /// keeping later entries finite.
        /// </summary>
        private readonly static double g_cmax = Math.Sqrt(double.MaxValue);
        private const double TEN = 10;
        private const double P8 = 0.8;
        private const double A8 = 8.0;
        private const double A1P5 = 1.5;
        private const double P4Z1 = 1e-05;
        private const double P5 = 0.5;
        private const double P2Z1 = 0.001;
        private const double P1 = 0.1;
        private const double P3Z2 = 0.0002;
        private const double FOUR = 4.0;
        /// <summary>
        /// Iteration budget for both the outer Newton loop and the inner step-halving loop in
        /// search.
        /// </summary>
        private const int g_max = 100;
        // level at which a trailing value is considered to be zero.
        private const double g_small = 1e-15;

        /// <summary>
        /// Current root estimate (real and imaginary part) in the scaled variable; roots are
        /// multiplied by m_fac when stored.
        /// </summary>
        private double m_x;
        private double m_y;
        /// <summary>
        /// Real and imaginary parts of the value from C02AEZ; deflatecomplexroot overwrites them
        /// with the coefficients of the quadratic factor.
        /// </summary>
        private double m_r;
        private double m_j;
        /// <summary>
        /// Real and imaginary parts of the derivative from C02AEZ, used as the Newton denominator.
        /// </summary>
        private double m_rx;
        private double m_jx;

        private double m_tol;

        /// <summary>
        /// Forward (m_b) and backward (m_c) quotients of a deflation; step1 also uses them as
        /// scratch.
        /// </summary>
        private double[] m_b;
        private double[] m_c;
        /// <summary>
        /// Cumulative power-of-two scale of the variable set by step1; a root y of the scaled
        /// polynomial is the root y*m_fac of the input.
        /// </summary>
        private double m_fac;

        private Polynomial m_remainder;
        private Complex[] m_roots;

        #region Constructors
        public GrantHitchinsSolver() {
            m_tol = g_eps;
        }
        #endregion


        #region Private Methods


        /// <summary>
        /// Runs one pass with the configured tolerance, and if more than one coefficient is left, a
        /// second pass that restarts near the last root found with the looser g_eps2. Success means
        /// the remaining count dropped to one or fewer.
        /// </summary>
        private bool solve(double[] a, int n, double[] rez, double[] imz)
        {
            n = solve(a, n, rez, imz, false, m_tol);
            if(n != 1)
            {
                n = solve(a, n, rez, imz, true, g_eps2);
            }
            if (n <= 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Here n counts coefficients, so the degree is n-1; the return value is the count still
        /// unsolved, and returning n unchanged from solven signals a failed search.
        /// </summary>
        private int solve(double[] a, int n, double[] rez, double[] imz, bool reentry, double eps) {
            if (n < 2)
            {
                return n;
            }
            // A near-zero leading coefficient throws, which Factorize turns into a false result.
            if (Math.Abs(a[0]) <= g_small)
            {
                throw new PolynomialException("invalid polynomial");
            }
            m_fac = 1.0;
            // A zero constant term means a root at zero; it is stored in the last free slot and
            // the polynomial is shortened by one. For example {1, 2, 0} becomes {1, 2} with rez[1]
            // = 0.
            while (a[n - 1] == 0.0)
            {
                n--;
                rez[n - 1] = 0.0;
                imz[n - 1] = 0.0;
            }
            // Each solven call removes one or two roots; two or three coefficients are finished
            // directly.
            while (n > 1)
            {
                if(n == 2)
                {
                    solve1(a, rez, imz);
                    return 1;
                }
                if(n == 3)
                {
                    solve2(a, rez, imz);
                    return 1;
                }
                int nrez = solven(a, n, rez, imz, reentry, eps);
                if(nrez == n)
                {
                    return n;
                }
                n = nrez;
            }
            return 1;
        }
        private int solven(double[] a, int n, double[] rez, double[] imz, bool reentry, double eps) {
            scale_a(a, n);

            m_b = (double[])a.Clone();
            m_c = new double[n];

            // step1 may rescale a and double m_fac before the search starts.
            step1(a, n);


            // The first pass starts from the point (0.001, 0.1); it lies off the real axis, so
            // both real roots and conjugate pairs can be approached.
            if (!reentry)
            {
                m_x = 0.001;
                m_y = 0.1;
            }
            else
            {
                // On re-entry the start is the root at index min(n, rez.Length)-1, shifted off the
                // real axis by 2*eps.
                int last = Math.Min(n, rez.Length) - 1;
                m_x = rez[last];
                m_y = imz[last] + 2.0 * eps;
                reentry = false;
            }
            // On failure the scaling is undone so the caller sees a in its unscaled form.
            if (!search(a, n, eps))
            {
                rescale_a(a, n);
                return n;
            }
            return deflate(a, n, rez, imz, eps);
        }

        /// <summary>
        /// Damped Newton search: each step is the correction −f/f′ with f = m_r + i·m_j and f′ =
        /// m_rx + i·m_jx, capped to length one and halved until |f|² drops enough.
        /// </summary>
        private bool search(double[] a, int n, double tol) {
            bool converged = C02AEZ(a, n, tol);
            double prev = m_r * m_r + m_j * m_j;

            int k = 0;
            // The search gives up when |f′|² falls below |f|² times m_tol^1.5, since the step
            // would be huge.
            double p6 = Math.Pow(m_tol, 1.5);
            while (++k < g_max)
            {
                double z1 = m_rx * m_rx + m_jx * m_jx;
                if (z1 < prev * p6)
                {
                    return false;
                }
                // These two lines expand −f·conj(f′)/|f′|² into real and imaginary parts.
                double r = -(m_r * m_rx + m_j * m_jx) / z1;
                double s = (m_r * m_jx - m_j * m_rx) / z1;
                double p = P3Z2;
                double z2 = Math.Sqrt(r * r + s * s);
                // Steps longer than one are normalised to unit length, and the required decrease
                // fraction p is scaled down with them.
                if (z2 > 1.0)
                {
                    r /= z2;
                    s /= z2;
                    p /= z2;
                }
                m_x += r;
                m_y += s;
                double rc = 0.0;
                int l = 0;
                while (++l < g_max)
                {
                    converged = C02AEZ(a, n, tol);
                    if (converged)
                    {
                        return true;
                    }
                    rc = m_r * m_r + m_j * m_j;
                    // A step is accepted when |f|² falls by at least the fraction p of its
                    // previous value.
                    if (prev - rc >= p * prev)
                    {
                        break;
                    }
                    // After halving, the estimate moves back by the halved step, so it ends
                    // halfway along the previous trial step.
                    r *= 0.5;
                    s *= 0.5;
                    if (Math.Abs(r) <= g_eps * Math.Abs(m_x) && Math.Abs(s) <= g_eps * Math.Abs(m_y))
                    {
                        return false;
                    }
                    z2 *= 0.5;
                    p *= 0.5;
                    m_x -= r;
                    m_y -= s;
                }
                if(l == g_max)
                {
                    throw new PolynomialException("Infinite loop in GrantHitchinsSolver");
                }
                prev = rc;
            }
            if(k == g_max)
            {
                throw new PolynomialException("Infinite loop in GrantHitchinsSolver");
            }
            return true;
        }
        /// <summary>
        /// Chooses a real or conjugate-pair deflation, then merges the forward and backward
        /// quotients into a.
        /// </summary>
        private int deflate(double[] a, int n, double[] rez, double[] imz, double eps) {
            if(isrealroot(a,n,eps))
            {
                n = deflaterealroot(a, n, rez, imz);
            }
            else
            {
                n = deflatecomplexroot(a, n, rez, imz);
            }
            compositedeflation(a, n, rez, imz);
            return n;
        }
        /// <summary>
        /// For each index with |b|+|c| above m_tol, measures the relative gap |b−c|/(|b|+|c|) and
        /// takes the index s with the smallest gap. The new a uses the forward quotient before s,
        /// the backward one after s, and their mean at s.
        /// </summary>
        private void compositedeflation(double[] a, int n, double[] rez, double[] imz) {
            double z1 = Math.Pow(m_tol, 1.5);
            double z2 = 1.0 / z1;
            int s = -1;
            for(int i = 0; i < n; i++)
            {
                double z3 = Math.Abs(m_b[i]) + Math.Abs(m_c[i]);
                if(z3 > m_tol)
                {
                    z3 = Math.Abs(m_b[i] - m_c[i]) / z3;
                    if(z3 < z2)
                    {
                        z2 = z3;
                        s = i;
                    }
                }
            }
            for(int j = 0; j < s; j++)
            {
                a[j] = m_b[j];
            }
            a[s] = 0.5 * (m_b[s] + m_c[s]);
            for(int k=s+1; k < n; k++)
            {
                a[k] = m_c[k];
            }
        }
        /// <summary>
        /// Divides by (z − x): m_b by synthetic division from the leading end, m_c from the
        /// constant end by dividing by x, with the real root stored at rez[n−1].
        /// </summary>
        private int deflaterealroot(double[] a, int n, double[] rez, double[] imz) {
            n--;
            rez[n - 1] = m_x * m_fac;
            imz[n - 1] = 0.0;
            m_b[0] = a[0];
            // The new constant term of the quotient is −a[n]/x, since a[n] is the old constant
            // term after n was decremented.
            m_c[n - 1] = -a[n] / m_x;
            bool p7 = false;
            for (int i=1; i < n; i++)
            {
                m_b[i] = a[i] + m_x * m_b[i - 1];
                int j = n - i;
                if(!p7)
                {
                    m_c[j] = (m_c[j + 1] - a[j + 1]) / m_x;
                    // Once an entry exceeds g_cmax, it and every lower index are set to g_cmax.
                    if (Math.Abs(m_c[j]) <= g_cmax)
                    {
                        continue;
                    }
                    p7 = true;
                }
                m_c[j] = g_cmax;
            }
            return n;
        }
        /// <summary>
        /// Divides by z² − 2x·z + (x² + y²), whose roots are x ± iy, storing the pair at rez[n−1]
        /// and rez[n] with opposite imaginary parts.
        /// </summary>
        private int deflatecomplexroot(double[] a, int n, double[] rez, double[] imz) {
            n -= 2;
            rez[n] = m_x * m_fac;
            rez[n - 1] = m_x * m_fac;
            imz[n] = m_y * m_fac;
            imz[n - 1] = -imz[n];
            // m_r and m_j now hold the factor coefficients 2x and −(x²+y²) for the recurrences
            // below.
            m_r = TWO * m_x;
            m_j = -(m_x * m_x + m_y * m_y);
            m_b[0] = a[0];
            m_b[1] = a[1] + m_r * m_b[0];
            m_c[n - 1] = -a[n + 1] / m_j;
            m_c[n - 2] = -(a[n] + m_r * m_c[n - 1]) / m_j;
            bool p7 = false;
            for(int i = 2; i < n; i++)
            {
                m_b[i] = a[i] + m_r * m_b[i - 1] + m_j * m_b[i - 2];
                int j = n - i;
                if(!p7)
                {
                    m_c[j] = -(a[j + 2] - m_c[j + 2] + m_r * m_c[j + 1]) / m_j;
                    if (Math.Abs(m_c[j]) <= g_cmax)
                    {
                        continue;
                    }
                    p7 = true;// perform overflow checks
                }
                m_c[j] = g_cmax;
            }
            return n;
        }
        /// <summary>
        /// Tests convergence with the imaginary part set to zero, then restores m_y so a failed
        /// test leaves the estimate unchanged.
        /// </summary>
        private bool isrealroot(double[] a, int n, double tol) {
            double z = m_y;
            m_y = 0.0;
            bool converged = C02AEZ(a, n, tol);
            m_y = z;
            return converged;
        }
        /// <summary>
        /// Repeats a reduction on m_b while every ratio m_b[0]/m_b[i] stays below one in magnitude,
        /// each time doubling the variable scale. It stops at the first zero entry or ratio of
        /// magnitude one or more.
        /// </summary>
        private void step1(double[] a, int n) {
            while (true)
            {
                for (int i = n - 1; i > 0; i--)
                {
                    if (m_b[i] == 0)
                    {
                        return;
                    }
                    double z = m_b[0] / m_b[i];
                    if (Math.Abs(z) >= ONE)
                    {
                        return;
                    }
                    for (int j = 1; j <= i; j++)
                    {
                        m_c[j - 1] = m_b[j] - z * m_b[i - j];
                    }
                    for (int j = 0; j < i; j++)
                    {
                        m_b[j] = m_c[j];
                    }
                }
                // Scaling a[i] by 2^(n−1−i) turns p(z) into p(2w), so roots halve and m_fac
                // doubles to map them back.
                m_fac = 2.0 * m_fac;
                double q = 1.0;
                for (int i = n - 2; i >= 0; i--)
                {
                    q = TWO * q;
                    a[i] = q * a[i];
                    m_b[i] = a[i];
                }
            }
        }
        /// <summary>
        /// Solves a0·z² + a1·z + a2 = 0, with the discriminant kept in m_r; a zero discriminant
        /// goes to the complex branch with zero imaginary parts.
        /// </summary>
        private void solve2(double[] a, double[] rez, double[] imz) {
            m_r = a[1] * a[1] - FOUR * a[0] * a[2];
            if (m_r > 0.0)
            {
                imz[0] = 0.0;
                imz[1] = 0.0;
                // The sign is chosen to match −a1 so the root with the larger magnitude is formed
                // without cancellation.
                if (a[1] < 0.0)
                {
                    rez[0] = 0.5 * (-a[1] + Math.Sqrt(m_r)) / a[0] * m_fac;
                }
                else if (a[1] == 0.0)
                {
                    rez[0] = -0.5 * Math.Sqrt(m_r) / a[0] * m_fac;
                }
                else
                {
                    rez[0] = 0.5 * (-a[1] - Math.Sqrt(m_r)) / a[0] * m_fac;
                }
                // The second root comes from the product of roots a2/a0. For a = {1, −3, 2} and
                // m_fac = 1: the discriminant is 1, rez[0] = 2 and rez[1] = 2/(2·1) = 1. The
                // m_fac² factor cancels the m_fac already in rez[0].
                rez[1] = a[2] / (rez[0] * a[0]) * m_fac * m_fac;
                return;
            }

            rez[1] = -0.5 * a[1] / a[0] * m_fac;
            rez[0] = rez[1];
            imz[1] = 0.5 * Math.Sqrt(-m_r) / a[0] * m_fac;
            imz[0] = -imz[1];
        }
        /// <summary>
        /// Root of the linear a0·z + a1, mapped back by m_fac.
        /// </summary>
        private void solve1(double[] a, double[] rez, double[] imz) {
            rez[0] = -a[1] / a[0] * m_fac;
            imz[0] = 0;
        }
        /// <summary>
        /// Divides a[i] by m_fac^(n−1−i), undoing the substitutions made by step1.
        /// </summary>
        private void rescale_a(double[] a, int n) {
            double z = 1.0;
            int i = n - 1;
            while(--i >= 0)
            {
                z *= m_fac;
                a[i] /= z;
            }
        }
        /// <summary>
        /// Divides all coefficients by the power of two nearest their geometric mean, ignoring
        /// magnitudes below 1e-5; this leaves the roots unchanged. For {8, 8, 8} the log sum is
        /// 9·ln2, z2 = 3, and a becomes {1, 1, 1}.
        /// </summary>
        private void scale_a(double[] a, int n) {
            double z = ZERO;
            for (int i = 0; i < n; i++)
            {
                double z1 = Math.Abs(a[i]);
                if(z1 >= P4Z1)
                {
                    z += Math.Log(z1);
                }
            }
            int z2 = (int)(z / (n * Math.Log(TWO)) + 0.5);
            z = Math.Pow(TWO, -z2);
            for (int i = 0; i < n; i++)
            {
                a[i] *= z;
            }
        }
        private bool C02AEZ(double[] a, int n, double tol) {
            // Translation of NAG C02AEZ
            // Performs a single iteration of a quadratic iteration style method using Horner's algorithm to find a quadratic factor of a given  real polynomial.
            double u = -TWO * m_x;
            // u and v are the coefficients of z² + u·z + v, whose roots are m_x ± i·m_y; the
            // recurrence divides by this quadratic.
            double v = m_x * m_x + m_y * m_y;
            double vs = Math.Sqrt(v);
            double q = ZERO;
            double y1 = ZERO;
            double x = a[0];
            double y2 = x;
            double er = Math.Abs(y2) * P8;
            // The loop runs over the middle coefficients only; n is restored to its value before
            // the last two are used.
            n = n -= 2;
            int i;
            for (i = 1; i < n; i++)
            {
                double q1 = q;
                q = y2;
                y2 = a[i] - u * q - v * q1;
                er = vs * er + Math.Abs(y2);
                double y11 = y1;
                y1 = x;
                x = y2 - u * y1 - v * y11;
            }
            n = n += 2;
            double q2 = q;
            q = y2;
            y2 = a[n - 2] - u * q - v * q2;
            m_r = a[n - 1] + m_x * y2 - v * q;
            m_j = y2 * m_y;
            m_rx = y2 - TWO * y1 * m_y * m_y;
            m_jx = TWO * m_y * (x - m_x * y1);
            er = vs * (vs * er + Math.Abs(y2)) + Math.Abs(m_r);
            double e = (TEN * er - A8 * (Math.Abs(m_r) + Math.Abs(y2) * vs) + TWO * Math.Abs(m_x * y2)) * tol;
            // Converged when |f| is below the running rounding-error estimate er, weighted and
            // scaled by tol.
            return Math.Sqrt(m_r * m_r + m_j * m_j) < e;
        }
        #endregion
        public static double X02AJF() {
            // Translation of NAG X02AJF
            // Returns the maximum relative representation error which can be attained on the machine;
            // in other words, X02AJFreturns the smallest positive model number, EPS,  such  that 1.0+EPS > 1.0 on the computer in use.
            return 1.1102230246251565e-16;
        }
        #region Public properties
        /// <summary>
        /// Assigns polynomial tolerance. It is internal parameter that is used to control the computation accuracy, normally it is <see cref="X02AJF"/>.
        /// </summary>
        public double Tolerance
        {
            get { return m_tol; }
            set
            {
                // Values below g_eps throw; m_tol sets the first-pass convergence test and the
                // thresholds in search and compositedeflation.
                if(value < g_eps)
                {
                    throw new PolynomialException("tol is too small");
                }
                m_tol = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Finds all roots of a given polynomial.
        /// </summary>
        /// <param name="p"></param>
        /// <returns>true if the roots were allocated, otherwise false;</returns>
        public bool Factorize(Polynomial p)
        {
            // Leading zero coefficients are skipped; a constant polynomial gives false and leaves
            // earlier results in place.
            int n = p.Degree;
            while (n > 0 && p[n] == 0.0)
            {
                n--;
            }
            if (n == 0)
            {
                return false;
            }
            // a holds the coefficients from the highest power down, so a[0] = p[n] and a[n] =
            // p[0].
            double[] a = new double[n + 1];
            for (int i = 0; i <= n; i++)
            {
                a[i] = p[n - i];
            }
            double[] rez = new double[n];
            double[] imz = new double[n];
            try
            {
                // On a false result or a PolynomialException the previous m_roots and m_remainder
                // are left as they were.
                if (solve(a, a.Length, rez, imz))
                {
                    m_roots = new Complex[n];
                    for (int i = 0; i < n; i++)
                    {
                        m_roots[i] = Complex.Cart(rez[i], imz[i]);
                    }
                    // The remainder holds only the leading nonzero coefficient p[n] as a constant;
                    // the roots and this value together describe p.
                    m_remainder = new Polynomial(0);
                    m_remainder[0] = p[n];
                    return true;
                }
                return false;
            }
            catch (PolynomialException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the roots of performed factorization.
        /// </summary>
        /// <returns></returns>
        public Complex[] Roots()
        {
            // Returns the stored array itself, or null before a successful Factorize or after
            // Clear.
            return m_roots;
        }
        /// <summary>
        /// Returns the remainder of the polynomial.
        /// </summary>
        /// <returns></returns>
        public Polynomial Remainder()
        {
            return m_remainder;
        }
        /// <summary>
        /// Clears the last factorization.
        /// </summary>
        public void Clear()
        {
            m_remainder = null;
            m_roots = null;
        }
        #endregion
    }
}
