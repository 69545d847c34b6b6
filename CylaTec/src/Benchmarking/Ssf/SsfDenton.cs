/*
 * The measurement methods all use the same vector z = (0 at a block start, else 1; w(pos)), and
 * the transition methods all use the same matrix with rows (a00, a01) and (0, ro). Both depend on
 * the position only through pos % m_c and the weight. The filter and smoother calls must stay
 * consistent with one another, so a change to the block rules has to be made in every method.
 * SsfCholette reuses all of them and changes only ro and the initial conditions.
 */
using System;
using CylaTec.Maths.Matrices;
using CylaTec.Ssf;
using CylaTec.Data;

namespace CylaTec.Benchmarking.Ssf
{
    /// <summary>
    /// Two-state model of the Denton benchmarking with m_c high-frequency periods per
    /// low-frequency period: state 1 is a random walk r(t) (diffuse start), state 0 the
    /// cumulated sum of w(t) r(t) within the current period. The observation at the last period
    /// of a block is the sum of w(t) r(t) over the block; w(t) = 1 without weights.
    /// Smoothing the random walk under these constraints gives the Denton (first differences)
    /// solution.
    /// </summary>
    public class SsfDenton : BaseDisaggregation, ISsf, ICloneable
    {
        /// <summary>
        /// Weights are indexed by absolute position, so a non-null array must cover every position
        /// that is processed; null means a weight of 1 everywhere.
        /// </summary>
        protected double[] m_w;
        /// <summary>
        /// Coefficient of the second state (1 for the random walk)
        /// </summary>
        protected double m_ro = 1.0;

        public SsfDenton(int conv, double[] w)
            : base(conv)
        {
            m_w = w;
        }

        public SsfDenton(SsfDenton ssf)
            : base(ssf)
        {
            m_w = ssf.m_w;
            m_ro = ssf.m_ro;
        }

        public double[] Weights
        {
            get { return m_w; }
        }

        protected double Weight(int pos)
        {
            return m_w == null ? 1.0 : m_w[pos];
        }

        /// <summary>
        /// With m_c = 3, positions 0, 3 and 6 are starts and 2, 5 and 8 are ends; with m_c = 1
        /// every position is both a start and an end.
        /// </summary>
        private bool IsStart(int pos)
        {
            return pos % m_c == 0;
        }

        private bool IsEnd(int pos)
        {
            return (pos + 1) % m_c == 0;
        }

        #region Measurement
        public void Z(int pos, RC z)
        {
            // At a start the cumulator was reset to 0 by T at the previous end, so it is left out.
            // With m_c = 3 the observation is w0 r0, then w0 r0 + w1 r1, then the full block sum.
            z[0] = IsStart(pos) ? 0.0 : 1.0;
            z[1] = Weight(pos);
        }

        public double ZX(int pos, RC x)
        {
            double r = Weight(pos) * x[1];
            if (!IsStart(pos))
                r += x[0];
            return r;
        }

        public void ZM(int pos, SubMatrix m, RC x)
        {
            // x[j] = z0 M[0, j] + w M[1, j], so rows of M are combined instead of applying ZX to
            // each column.
            x.Copy(m.Row(1));
            x.Mul(Weight(pos));
            if (!IsStart(pos))
                x.Add(m.Row(0));
        }

        public double ZVZ(int pos, SubMatrix vm)
        {
            double w = Weight(pos);
            // z'Vz = w^2 v11 + v00 + 2 w v01 off a start; only the upper triangle of vm is read.
            double r = w * w * vm[1, 1];
            if (!IsStart(pos))
                r += vm[0, 0] + 2 * w * vm[0, 1];
            return r;
        }

        public void L(int pos, RC k, SubMatrix lm)
        {
            // L = T - k z' is built on top of T, so T must fill lm first.
            T(pos, lm);
            double z0 = IsStart(pos) ? 0.0 : 1.0;
            double z1 = Weight(pos);
            for (int i = 0; i < 2; ++i)
            {
                lm[i, 0] -= k[i] * z0;
                lm[i, 1] -= k[i] * z1;
            }
        }

        public void VpZdZ(int pos, SubMatrix vm, double d)
        {
            double z0 = IsStart(pos) ? 0.0 : 1.0;
            double z1 = Weight(pos);
            // Adds d z z'; both off-diagonal cells are updated so vm stays symmetric.
            vm.Add(0, 0, d * z0 * z0);
            vm.Add(0, 1, d * z0 * z1);
            vm.Add(1, 0, d * z0 * z1);
            vm.Add(1, 1, d * z1 * z1);
        }

        public void XpZd(int pos, RC x, double d)
        {
            x.Add(1, d * Weight(pos));
            if (!IsStart(pos))
                x.Add(0, d);
        }
        #endregion

        #region Transition
        /// <summary>
        /// Row 0: zero at a period end; w(t) on state 1, plus the cumulator itself off period
        /// starts. Row 1: ro on state 1.
        /// </summary>
        public void T(int pos, SubMatrix tr)
        {
            // Only the nonzero cells are assigned. At an end, row 0 stays zero, which resets the
            // cumulator for the next block.
            tr.Set(0.0);
            tr[1, 1] = m_ro;
            if (!IsEnd(pos))
            {
                tr[0, 1] = Weight(pos);
                if (!IsStart(pos))
                    tr[0, 0] = 1.0;
            }
        }

        public void TX(int pos, RC x)
        {
            // Old x[1] is used for the cumulator, so x[1] is scaled by ro only afterwards.
            if (IsEnd(pos))
                x[0] = 0;
            else if (IsStart(pos))
                x[0] = Weight(pos) * x[1];
            else
                x[0] += Weight(pos) * x[1];
            x[1] *= m_ro;
        }

        public void TVT(int pos, SubMatrix vm)
        {
            double a00 = 0, a01 = 0;
            if (!IsEnd(pos))
            {
                a01 = Weight(pos);
                if (!IsStart(pos))
                    a00 = 1;
            }
            // The cells are read before any is overwritten. vm[1, 0] is never read, so vm is
            // assumed symmetric.
            double v00 = vm[0, 0], v01 = vm[0, 1], v11 = vm[1, 1];
            vm[0, 0] = a00 * a00 * v00 + 2 * a00 * a01 * v01 + a01 * a01 * v11;
            double c = m_ro * (a00 * v01 + a01 * v11);
            vm[0, 1] = c;
            vm[1, 0] = c;
            vm[1, 1] = m_ro * m_ro * v11;
        }

        public void XT(int pos, RC x)
        {
            double a00 = 0, a01 = 0;
            if (!IsEnd(pos))
            {
                a01 = Weight(pos);
                if (!IsStart(pos))
                    a00 = 1;
            }
            // x0 is saved because both new entries of x' T depend on the old x[0].
            double x0 = x[0];
            x[0] = x0 * a00;
            x[1] = x0 * a01 + x[1] * m_ro;
        }

        public void Q(int pos, SubMatrix qm)
        {
            // A single innovation of unit variance; R maps it onto state 1 only, so the cumulator
            // has no noise of its own.
            qm[0, 0] = 1.0;
        }

        public void FullQ(int pos, SubMatrix qm)
        {
            qm[0, 0] = 0.0;
            qm[0, 1] = 0.0;
            qm[1, 0] = 0.0;
            qm[1, 1] = 1.0;
        }

        public void R(int pos, SubArray<int> rv)
        {
            rv[0] = 1;
        }

        public void W(int pos, SubMatrix wv)
        {
        }
        #endregion

        #region Initial conditions
        /// <summary>
        /// The cumulator starts at zero; the random walk is diffuse.
        /// </summary>
        public virtual void Pf0(SubMatrix pf0)
        {
            // The cumulator starts with no uncertainty; with Pi0 the random walk has only a
            // diffuse part.
            pf0.Set(0.0);
        }

        public virtual void Pi0(SubMatrix pi0)
        {
            pi0.Set(0.0);
            pi0[1, 1] = 1.0;
        }

        public virtual void DiffuseConstraints(SubMatrix b)
        {
            // The diffuse direction is state 1 alone, matching NonStationaryDim = 1.
            b[0, 0] = 0.0;
            b[1, 0] = 1.0;
        }

        public virtual int NonStationaryDim
        {
            get { return 1; }
        }

        public virtual bool IsDiffuse
        {
            get { return true; }
        }
        #endregion

        #region Descriptors
        public bool IsTimeInvariant
        {
            // Z and T vary with pos % m_c and the weights, while Q and R do not depend on the
            // position.
            get { return false; }
        }

        public bool IsTransitionEquationTimeInvariant
        {
            get { return false; }
        }

        public bool IsTransitionResidualTimeInvariant
        {
            get { return true; }
        }

        public bool IsMeasurementEquationTimeInvariant
        {
            get { return false; }
        }

        public bool HasR
        {
            get { return true; }
        }

        public bool HasW
        {
            get { return false; }
        }

        public int StateDim
        {
            get { return 2; }
        }

        public int TransitionResCount
        {
            get { return 1; }
        }

        public int TransitionResDim
        {
            get { return 1; }
        }

        public bool HasTransitionRes(int pos)
        {
            return true;
        }

        public bool IsValid
        {
            get { return true; }
        }
        #endregion

        public virtual object Clone()
        {
            // The copy shares the weights array with this instance.
            return new SsfDenton(this);
        }
    }
}
