/*
 * State space form with a two-element state. Per T, state 0 adds state 1 to itself at each step,
 * and state 1 is multiplied by ro. The observation loads 1 on both states, so it is their sum, and
 * a single unit-variance shock enters state 1. By default state 0 starts diffuse and state 1
 * starts with its stationary variance. UseZeroInitialization makes neither diffuse and gives state
 * 1 a unit variance. The nested Mapper exposes ro as the one estimated parameter, bounded just
 * inside (-1, 1).
 */
using System;

#region using CylaTec namespaces
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
#endregion

namespace CylaTec.Ssf.Impl
{
    #region class RWAR1
    /// <summary>
    /// State space form of a random walk plus an AR(1) process.
    /// </summary>
    public class RWAR1 : ISsf, ISsfBase, ICloneable
    {
        #region Constructors
        public RWAR1()
        {
        }

        public RWAR1(double ro)
        {
            m_ro = ro;
        }

        /// <summary>
        /// Copies both fields, and Clone relies on it.
        /// </summary>
        public RWAR1(RWAR1 ssf)
        {
            m_ro = ssf.m_ro;
            m_zeroinit = ssf.m_zeroinit;
        }
        #endregion

        #region Properties (public)
        public bool UseZeroInitialization
        {
            get { return m_zeroinit; }
            set { m_zeroinit = value; }
        }

        public double Ro
        {
            get { return m_ro; }
            set { m_ro = value; }
        }
        #endregion

        #region Measurement equation
        public void Z(int pos, RC x)
        {
            x.Set(1.0);
        }

        /// <summary>
        /// With Z = [1, 1], Z·x is x0 + x1.
        /// </summary>
        public double ZX(int pos, RC x)
        {
            return x.Sum();
        }

        public void ZM(int pos, SubMatrix m, RC x)
        {
            x.Sum(m.Row(0), m.Row(1));
        }

        /// <summary>
        /// Z V Z' with Z = [1, 1] is the sum of all four entries of V.
        /// </summary>
        public double ZVZ(int pos, SubMatrix vm)
        {
            return vm.Sum();
        }

        /// <summary>
        /// Builds L = T - K Z. Row 0 of T is [1, 1] less k0·[1, 1], and row 1 is [0, ro] less
        /// k1·[1, 1].
        /// </summary>
        public void L(int pos, RC k, SubMatrix lm)
        {
            double k0 = k[0];
            double k1 = k[1];
            lm[0, 0] = 1.0 - k0;
            lm[0, 1] = 1.0 - k0;
            lm[1, 0] = -k1;
            lm[1, 1] = m_ro - k1;
        }

        public void VpZdZ(int pos, SubMatrix vm, double d)
        {
            // Adding d·Z'Z means adding d to every entry, since Z'Z is all ones.
            vm.Add(d);
        }

        public void XpZd(int pos, RC x, double d)
        {
            x.Add(d);
        }

        /// <summary>
        /// Left empty, consistent with HasW being false.
        /// </summary>
        public void W(int pos, SubMatrix wv)
        {
        }
        #endregion

        #region Transition equation
        public void T(int pos, SubMatrix tr)
        {
            tr[0, 0] = 1.0;
            tr[0, 1] = 1.0;
            tr[1, 0] = 0.0;
            tr[1, 1] = m_ro;
        }

        public void Q(int pos, SubMatrix qm)
        {
            // The single shock has variance 1. FullQ places it at state 1, and R maps it to state
            // index 1.
            qm[0, 0] = 1.0;
        }

        public void FullQ(int pos, SubMatrix qm)
        {
            qm.Set(0.0);
            qm[1, 1] = 1.0;
        }

        public void R(int pos, SubArray<int> rv)
        {
            rv[0] = 1;
        }

        public void TX(int pos, RC x)
        {
            // State 0 must be updated from the old state 1 before state 1 is scaled. For example,
            // x = (2, 3) with ro = 0.5 becomes (5, 1.5).
            x[0] = x.Sum();
            x.Mul(1, m_ro);
        }

        public void TVT(int pos, SubMatrix vm)
        {
            // The old entries are read first because vm is overwritten in place with T V T'.
            double v00 = vm[0, 0];
            double v01 = vm[0, 1];
            double v10 = vm[1, 0];
            double v11 = vm[1, 1];
            vm[0, 0] = v00 + v01 + v10 + v11;
            vm[0, 1] = m_ro * (v01 + v11);
            vm[1, 0] = m_ro * (v10 + v11);
            vm[1, 1] = m_ro * m_ro * v11;
        }

        public void XT(int pos, RC x)
        {
            // Computes x·T as a row vector. State 0 is unchanged and state 1 becomes x0 + ro·x1.
            x[1] = x[0] + m_ro * x[1];
        }
        #endregion

        #region Initialization
        public void Pf0(SubMatrix pf0)
        {
            pf0.Set(0.0);
            // The stationary variance of the AR state is 1 / (1 - ro²), so ro = 0.5 gives about
            // 1.333. Zero initialization uses 1 instead.
            if (m_zeroinit)
                pf0[1, 1] = 1.0;
            else
                pf0[1, 1] = 1.0 / (1.0 - m_ro * m_ro);
        }

        public void Pi0(SubMatrix pi0)
        {
            pi0.Set(0.0);
            // Only the state-0 level is diffuse, matching NonStationaryDim and IsDiffuse.
            if (!m_zeroinit)
                pi0[0, 0] = 1.0;
        }

        public void DiffuseConstraints(SubMatrix b)
        {
            Pi0(b);
        }
        #endregion

        #region Properties (readonly)
        public bool IsTimeInvariant
        {
            get { return true; }
        }

        public bool IsTransitionEquationTimeInvariant
        {
            get { return true; }
        }

        public bool IsTransitionResidualTimeInvariant
        {
            get { return true; }
        }

        public bool IsMeasurementEquationTimeInvariant
        {
            get { return true; }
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

        public int NonStationaryDim
        {
            get { return m_zeroinit ? 0 : 1; }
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
            // |ro| < 1 also keeps 1 - ro² positive in Pf0.
            get { return Math.Abs(m_ro) < 1.0; }
        }

        public bool IsDiffuse
        {
            get { return !m_zeroinit; }
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            return new RWAR1(this);
        }
        #endregion

        #region class Mapper
        /// <summary>
        /// Maps the autoregressive coefficient to a single parameter.
        /// </summary>
        public class Mapper : IParametricMapper<RWAR1>, IParametersDomain
        {
            /// <summary>
            /// BOUND keeps ro just inside (-1, 1). Validate clamps an out-of-range value such as
            /// 1.2 to 0.999999 and reports Changed, while CheckBoundaries excludes the bounds
            /// themselves.
            /// </summary>
            public const double BOUND = 0.999999;
            public const double EPS = 5e-07;

            public Mapper()
            {
            }

            IRParametersSet IParametricMapper<RWAR1>.Map(RWAR1 t)
            {
                return new SingleParameter(t.Ro);
            }

            bool IParametricMapper<RWAR1>.Map(IRParametersSet p, RWAR1 t)
            {
                // A set with any count other than one is rejected and t is left unchanged.
                if (p.Count != 1) return false;
                t.Ro = p[0];
                return true;
            }

            ParamValidation IParametersDomain.Validate(IRWParametersSet ioparams)
            {
                double ro = ioparams[0];
                ParamValidation rslt = ParamValidation.Valid;
                if (ro <= -BOUND)
                {
                    ro = -BOUND;
                    ioparams[0] = ro;
                    rslt = ParamValidation.Changed;
                }
                else if (ro >= BOUND)
                {
                    ro = BOUND;
                    ioparams[0] = ro;
                    rslt = ParamValidation.Changed;
                }
                return rslt;
            }

            bool IParametersDomain.CheckBoundaries(IRParametersSet inparams)
            {
                double ro = inparams[0];
                return ro > -BOUND && ro < BOUND;
            }

            double IParametersDomain.Epsilon(IRParametersSet inparams, int idx)
            {
                // Returns the same value for every parameter and point.
                return EPS;
            }

            int IParametersDomain.Dim
            {
                get { return 1; }
            }

            double IParametersDomain.LBound(int idx)
            {
                return -BOUND;
            }

            double IParametersDomain.UBound(int idx)
            {
                return BOUND;
            }
        }
        #endregion

        #region Members (private)
        private bool m_zeroinit;
        /// <summary>
        /// By default ro is 0.2 and initialization is diffuse.
        /// </summary>
        private double m_ro = 0.2;
        #endregion
    }
    #endregion
}
