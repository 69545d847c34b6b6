/*
 * Estimates first and second derivatives of a real function at a given point by finite
 * differences. The constructor takes a step per parameter from the domain and passes it to
 * checkepsilon, which shrinks or flips it so the shifted point stays within the domain boundaries.
 * It then evaluates f at p + eps, and also at p - eps when sym is true. Gradient, D1 and D2 reuse
 * these cached values and fill in the p - eps values when they are missing, but mixed second
 * derivatives need four new evaluations per pair on every call. All evaluations go through the
 * shared scratch set m_pcur, which newval resets from m_pt each time.
 */
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions
{
    public class NumericalDerivatives : IRealFunctionDerivatives
    {
        /// <summary>
        /// Number of halvings checkepsilon tries in each direction; because of the loop order, only
        /// eps/2 and eps/4 can actually be accepted.
        /// </summary>
        static int g_nsteps = 2;

        double[] m_eps; //epoilon for derivative
        double[] m_fp; //f(m_p+eps);
        double[] m_fm; //f(m_p-eps); -if null not required
        double[] m_grad; //-if null not required
        Matrix m_h; // -if null not required;

        IRealFunction m_fn;

        ParametersSet m_pcur;
        IRParametersSet m_pt;
        double m_fcur; // f(point.Parameters)

        public NumericalDerivatives(IRealFunction fn, IRealFunctionInstance point, bool sym)
        {
            m_fn = fn;
            m_fcur = point.Value;
            m_pt = point.Parameters;
            m_pcur = new ParametersSet(m_pt);
            int n = m_pcur.Count;
            m_fp = new double[n];
            m_eps = new double[n];
            if (sym)
            {
                m_fm = new double[n];
                for (int i = 0; i < n; i++)
                {
                    m_eps[i] = m_fn.Domain.Epsilon(m_pt, i);
                    checkepsilon(i);
                    m_fp[i] = newval(i, m_eps[i]);
                    m_fm[i] = newval(i, -m_eps[i]);
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    m_eps[i] = m_fn.Domain.Epsilon(m_pt, i);
                    checkepsilon(i);
                    m_fp[i] = newval(i, m_eps[i]);
                }
            }

        }

        /// <summary>
        /// Uses forward differences while m_fm is still null and central differences once it
        /// exists. Calling D1, D2 or Hessian before the first Gradient read therefore switches it
        /// to central differences. A component whose forward value equals f(p) is set to 0.
        /// </summary>
        public double[] Gradient
        {
            get
            {
                if (m_grad == null) calcgrad();
                return m_grad;
            }
        }

        public Matrix Hessian
        {
            get
            {
                if (m_h == null) calch();
                return m_h;
            }
        }

        /// <summary>
        /// Central second difference: for f(x) = x² at x = 3 with eps = 0.01, (9.0601 - 18 +
        /// 8.9401) / 0.0001 gives 2. A zero difference returns 0 at once, which avoids dividing by
        /// a zero step when the shifted values equal f(p).
        /// </summary>
        public double D2(int iparam)
        {
            calcpm();
            double diff = m_fp[iparam] - 2.0 * m_fcur + m_fm[iparam];
            if (diff == 0.0) return 0.0;

            return diff / (m_eps[iparam] * m_eps[iparam]);
        }

        /// <summary>
        /// Mixed difference from four evaluations at (±eps_i, ±eps_j); nothing is cached, so each
        /// call costs four function evaluations.
        /// </summary>
        public double D2(int iparam, int jparam)
        {
            if (iparam == jparam)
                return D2(jparam);

            double ieps = m_eps[iparam];
            double jeps = m_eps[jparam];
            double diff = newval(iparam, jparam, ieps, jeps)
                + newval(iparam, jparam, -ieps, -jeps)
                - newval(iparam, jparam, ieps, -jeps)
                - newval(iparam, jparam, -ieps, jeps);

            if (diff == 0.0) return 0.0;
            return diff / (4.0 * ieps * jeps);
        }

        /// <summary>
        /// Central first difference: for f(x) = x² at x = 3 with eps = 0.01, (9.0601 - 8.9401) /
        /// 0.02 gives 6.
        /// </summary>
        public double D1(int iparam)
        {
            calcpm();
            double diff = m_fp[iparam] - m_fm[iparam];
            if (diff == 0.0)
                return 0.0;
            return diff / (2.0 * m_eps[iparam]);
        }

        private void calcgrad()
        {
            int n = m_fn.Domain.Dim;
            m_grad = new double[n];
            for (int i = 0; i < n; i++)
            {
                if (m_fp[i] == m_fcur)
                    m_grad[i] = 0.0;
                else if (m_fm == null)
                    m_grad[i] = (m_fp[i] - m_fcur) / m_eps[i];
                else
                    m_grad[i] = (m_fp[i] - m_fm[i]) / (2 * m_eps[i]);
            }
        }

        private void calcpm()
        {
            int n = m_fn.Domain.Dim;
            if (m_fm == null)
            {
                m_fm = new double[n];
                for (int i = 0; i < n; i++)
                {
                    m_fm[i] = newval(i, -m_eps[i]);
                }
            }
        }

        /// <summary>
        /// The diagonal uses the cached p ± eps values. Each pair below the diagonal costs four
        /// evaluations, n(n-1)/2 pairs in all, and an entry stays 0 when its difference or a step
        /// is 0.
        /// </summary>
        private void calch()
        {
            int n = m_fn.Domain.Dim;
            if (m_fm == null)
            {
                m_fm = new double[n];
                for (int i = 0; i < n; i++)
                {
                    m_fm[i] = newval(i, -m_eps[i]);
                }
            }

            m_h = new Matrix(n, n);

            RC diag = m_h.Diagonal();
            for (int i = 0; i < n; i++)
            {
                double diff = m_fp[i] - 2.0 * m_fcur + m_fm[i];
                if (diff != 0.0 && m_eps[i] != 0)
                    diag[i] = diff / (m_eps[i] * m_eps[i]);
            }

            for (int i = 0; i < n; i++)
                for (int j = 0; j < i; j++)
                {
                    double xi = m_eps[i];
                    double xj = m_eps[j];
                    double diff = newval(i, j, xi, xj)
                        + newval(i, j, -xi, -xj)
                        - newval(i, j, xi, -xj)
                        - newval(i, j, -xi, xj);

                    if (diff != 0.0 && xi != 0 && xj != 0)
                        m_h[i, j] = diff / (4.0 * xi * xj);
                }

            // Only the diagonal and the lower triangle have been written when FromLower is applied
            // to m_h.
            SymmetricMatrix.FromLower(m_h);
        }

        /// <summary>
        /// Starts from a fresh copy of the point each time, so shifts left in the shared m_pcur by
        /// earlier calls never carry over.
        /// </summary>
        private double newval(int i, double dx)
        {
            m_pcur.Copy(m_pt);
            m_pcur[i] += dx;
            IRealFunctionInstance inst = m_fn.Evaluate(m_pcur);
            return inst.Value;
        }

        private double newval(int i, int j, double dxi, double dxj)
        {
            m_pcur.Copy(m_pt);
            m_pcur[i] += dxi;
            m_pcur[j] += dxj;
            IRealFunctionInstance inst = m_fn.Evaluate(m_pcur);
            return inst.Value;
        }

        /// <summary>
        /// Adjusts m_eps[i] so the shifted point is representable and inside the domain. First the
        /// step is rounded to nval - val, the distance actually reached in floating point. If val +
        /// eps fails CheckBoundaries, eps/2 and eps/4 are tried, then -eps, -eps/2 and -eps/4; if
        /// none passes, the step becomes 0.
        /// </summary>
        private void checkepsilon(int i)
        {
            double eps = m_eps[i];
            if (eps == 0) return;

            m_pcur.Copy(m_pt);
            double val = m_pcur[i];
            double nval = val + eps;

            eps = nval - val;

            m_eps[i] = eps;

            m_pcur[i] += eps; // revested rounding error
            if (m_fn.Domain.CheckBoundaries(m_pcur))
                return;

            int n = 0; //++try smaller evalution distance
            do
            {
                eps /= 2.0;
                nval = val + eps;
                eps = nval - val;
                m_pcur[i] = val + eps;
                ++n;
            }
            while (n <= g_nsteps && !m_fn.Domain.CheckBoundaries(m_pcur));

            // n reaches 3 only when the tries ran out, so n <= 2 means the last halving passed the
            // boundary check.
            if (n <= g_nsteps)
            {
                m_eps[i] = eps;
                return;
            }

            //---not yet -try other direction

            eps = -m_eps[i];
            m_pcur[i] = val + eps;
            if (m_fn.Domain.CheckBoundaries(m_pcur)) // got it no need to change eval distance
            {
                m_eps[i] = eps;
                return;
            }

            //---not yet -try smaller evalution distance
            n = 0;
            do
            {
                eps /= 2.0;
                nval = val + eps;
                eps = nval - val;
                m_pcur[i] = val + eps;
                ++n;
            }
            while (n <= g_nsteps && !m_fn.Domain.CheckBoundaries(m_pcur));

            if (n <= g_nsteps)
            {
                m_eps[i] = eps;
                return;
            }

            m_eps[i] = 0;
            return;
        }
    }
}
