/*
 * Describes a two-element state-space model that cumulates a random walk over blocks of m_c
 * high-frequency periods. Element 1 is the random walk; it carries the single unit-variance
 * disturbance and has a diffuse start. Element 0 holds the running sum of earlier element-1 values
 * in the current block and is reset at the block's last position. The measurement has no noise.
 * TX, TVT, XT and L apply the position-dependent transition directly instead of building its
 * matrix.
 */
using System;
using CylaTec.Maths.Matrices;
using CylaTec.Ssf;
using CylaTec.Data;        



namespace CylaTec.Benchmarking.Ssf
{
    public class SsfFernandez : BaseDisaggregation, ISsf, ICloneable
    {
        public SsfFernandez()
        {
        }

        public SsfFernandez(int conv)
        :base(conv)
        {
        }

        public SsfFernandez(SsfFernandez expander)
        :base(expander)
        {
        }
       
        #region Ssf members
        #region Equations
        #region Measurement
        /// <summary>
        /// A position with pos % m_c == 0 opens a block, so the loading there is (0, 1); elsewhere
        /// it is (1, 1).
        /// </summary>
        public void Z(int pos, RC z)
        {
            z[1] = 1.0;
            if (pos % m_c == 0)
                z[0] = 0.0;
            else
                z[0] = 1.0;
        }
        public double ZX(int pos, RC x)
        {
            if (pos % m_c == 0)
                return x[1];
            else
                return x[0] + x[1];
        }
        public void ZM(int pos, SubMatrix m, RC x)
        {
            x.Copy(m.Row(1));
            if (pos % m_c != 0)
                x.Add(m.Row(0));
        }
        public double ZVZ(int pos, SubMatrix vm)
        {
            if (pos % m_c == 0)
                return vm[1, 1];
            else
                return vm[0, 0] + vm[1, 1] + 2 * vm[0, 1];
        }
        #endregion
        #region Transition
        /// <summary>
        /// Fills T − k·Z' for the position. T's first row is zero at a block end, (0, 1) at a block
        /// start and (1, 1) elsewhere. The loading is (0, 1) at a block start and (1, 1) otherwise.
        /// </summary>
        public void L(int pos, RC k, SubMatrix lm)
        {
            if ((pos + 1) % m_c == 0)
            {
                lm[0, 0] = -k[0];
                lm[0, 1] = -k[0];
                lm[1, 0] = -k[1];
                lm[1, 1] = 1 - k[1];
            }
            else if (pos % m_c == 0)
            {
                lm[0, 0] = 0;
                lm[0, 1] = 1 - k[0];
                lm[1, 0] = 0;
                lm[1, 1] = 1 - k[1];
            }
            else
            {
                lm[0, 0] = 1 - k[0];
                lm[0, 1] = 1 - k[0];
                lm[1, 0] = -k[1];
                lm[1, 1] = 1 - k[1];
            }
        }
        /// <summary>
        /// Adds d·ZZ': only entry (1, 1) changes at a block start, and every entry changes
        /// elsewhere because ZZ' is all ones.
        /// </summary>
        public void VpZdZ(int pos, SubMatrix vm, double d)
        {
            if (pos % m_c == 0)
                vm.Add(1, 1, d);
            else
                vm.Add(d);
        }

        public void XpZd(int pos, RC x, double d)
        {
            x.Add(1, d);
            if (pos % m_c != 0)
                x.Add(0, d);
        }
        #endregion
        #region Transition Noise
        /// <summary>
        /// With m_c = 3, position 0 copies element 1 into element 0, position 1 adds element 1 to
        /// it and position 2 resets it to 0. The reading at position 2 is therefore the sum of
        /// three random-walk values, and element 1 carries over unchanged.
        /// </summary>
        public void T(int pos, SubMatrix tr)
        {
            tr.Set(0.0);
            tr[1, 1] = 1.0;
            if ((pos + 1) % m_c != 0)
            {
                tr[0, 1] = 1.0;
                if (pos % m_c != 0)
                    tr[0, 0] = 1.0;
            }
        }

        /// <summary>
        /// The single disturbance has unit variance, and R places it on state element 1, matching
        /// FullQ.
        /// </summary>
        public void Q(int pos, SubMatrix qm)
        {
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
        #endregion
        #region Measurement Noise
        public void W(int pos, SubMatrix wv)
        {
        }
        #endregion
        #region Initial Conditions
        /// <summary>
        /// Only element 1 has a nonzero initial variance and forms the diffuse part, matching
        /// NonStationaryDim of 1 and the constraint column (0, 1).
        /// </summary>
        public void Pf0(SubMatrix pf0)
        {
            pf0[0, 0] = 0.0;
            pf0[0, 1] = 0.0;
            pf0[1, 0] = 0.0;
            pf0[1, 1] = 1.0;
        }
        public void Pi0(SubMatrix pi0)
        {
            pi0[0, 0] = 0.0;
            pi0[0, 1] = 0.0;
            pi0[1, 0] = 0.0;
            pi0[1, 1] = 1.0;
        }
        public void DiffuseConstraints(SubMatrix b)
        {
            b[0, 0] = 0.0;
            b[1, 0] = 1.0;
        }
        #endregion
        #endregion
        #region Descriptors
        #region Components
        /// <summary>
        /// Transitions and loadings change with the position in the block, while the disturbance is
        /// the same at every step.
        /// </summary>
        public bool IsTimeInvariant
        {
            get 
            {
                return false;   
            }
        }

        public bool IsTransitionEquationTimeInvariant
        {
            get
            {
                return false;
            }
        }

        public bool IsTransitionResidualTimeInvariant
        {
            get
            {
                return true;
            }
        }

        public bool IsMeasurementEquationTimeInvariant
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region Features
        public bool HasR
        {
            get
            {
                return true;
            }
        }

        public bool HasW
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region Dimension
        public int StateDim
        {
            get
            {
                return 2;
            }
        }

        public int NonStationaryDim
        {
            get
            {
                return 1;
            }
        }

        public int TransitionResCount
        {
            get
            {
                return 1;
            }
        }

        public int TransitionResDim
        {
            get
            {
                return 1;
            }
        }

        public bool HasTransitionRes(int pos)
        {
            return true;
        }
        #endregion
        #endregion
        #region Initialization
        public bool IsValid
        {
            get
            {
                return true;
            }
        }
        public bool IsDiffuse
        {
            get
            {
                return true;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Applies T to x in place. When m_c is 1, every position takes the first branch, so
        /// element 0 is zeroed at each step.
        /// </summary>
        public void TX(int pos, RC x)
        {
            if ((pos + 1) % m_c == 0)
                x[0] = 0;
            else if (pos % m_c == 0)
                x[0] = x[1];
            else
                x.Add(0, x[1]);
        }

        /// <summary>
        /// Replaces vm by T·vm·T' in place. Inside a block, (0, 0) becomes v00 + 2·v01 + v11 and
        /// the off-diagonal becomes v01 + v11; entry (1, 1) never changes.
        /// </summary>
        public void TVT(int pos, SubMatrix vm)
        {
            if ((pos + 1) % m_c == 0)
            {
                vm[0, 0] = 0.0; vm[0, 1] = 0.0;
                vm[1, 0] = 0.0;
            }
            else if (pos % m_c == 0)
            {
                double temp = vm[1, 1];
                vm[0, 0] = temp;
                vm[0, 1] = temp;
                vm[1, 0] = temp;
            }
            else
            {
                double temp = vm[1, 1];
                vm.Add(0, 0, 2 * vm[0, 1] + temp);
                vm.Add(0, 1, temp);
                vm.Add(1, 0, temp);
            }
        }

        /// <summary>
        /// Computes the row vector x·T in place. Element 1 absorbs element 0 except at a block end,
        /// and element 0 ends at zero at a block start and a block end.
        /// </summary>
        public void XT(int pos, RC x)
        {
            if ((pos + 1) % m_c == 0)
                x[0] = 0;
            else if (pos % m_c == 0)
            {
                x.Add(1, x[0]);
                x[0] = 0.0;
            }
            else
                x.Add(1, x[0]);
        }

        #region ICloneable Members

        /// <summary>
        /// Copies through the base-class copy constructor.
        /// </summary>
        public object Clone()
        {
            return new SsfFernandez(this);
        }

        #endregion
    }
}
