/*
 * Gives ARIMA models a state-space form with state dimension m_dim. Z picks the first state
 * element; T shifts the state up one place and fills its last row from the AR-type coefficients in
 * m_phi, skipping m_phi[0]; the one-dimensional noise enters through the column m_psi scaled by
 * the model's innovation variance. The same transition is offered as an explicit matrix (T) and as
 * in-place products on vectors and matrices (TX, TVT, XT), which avoid building T. This class
 * reads m_dim, m_phi, m_psi and m_Phi but sets them only in the copy constructor.
 */
using CylaTec.Arima;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf.Impl
{
    /// <summary>
    /// Base class for state space presentation of arima models.
    /// 
    /// State space presentation is obtained using triple (T,Z,Q).
    /// The form of matrices with dim=3:
    /// 
    /// T = 
    /// |   0,    1,    0   |
    /// |   0,    0,    1   |
    /// | -n4z, -n3z, -n2z  |, where n2z,n3z,n4z - is coefficients MA(q) of ARMA(p,q) model.
    /// 
    /// Z = ( 1, 0, 0 )
    /// 
    /// Q = x'*x, where x = ( x0, x1, x2 ), xi - ARMA implying model coefficients. 
    /// 
    /// </summary>
    public abstract class SsfBaseArima : ISsf, ISsfBase, System.ICloneable
    {
        internal IArimaModel m_model;
        internal int m_dim;
        internal double[] m_phi;
        internal double[] m_psi;
        internal double[] m_tmp;
        internal RC m_Phi;

        #region Properties
        public abstract IArimaModel Model  { get; set; }
        #endregion
        public abstract object Clone();

        /// <summary>
        /// Класс может изменять параметры модели, поэтому ему надо сбрасывать производные параметы
        /// </summary>
        protected abstract void InitModel();

        public abstract void Pf0(SubMatrix pm);
        public abstract void Pi0(SubMatrix pm);
        public abstract void DiffuseConstraints(SubMatrix pm);
        public abstract bool IsDiffuse { get; }
        public abstract int NonStationaryDim { get; }
        
        #region Impl
        public SsfBaseArima() { }

        /// <summary>
        /// ssf_arima approach
        /// </summary>
        public SsfBaseArima(IArimaModel arima)
        {
            // The model is cloned, so later changes to the caller's model do not reach this
            // object.
            m_model = (IArimaModel)arima.Clone();
        }

        public SsfBaseArima(SsfBaseArima ssf)
        {
            m_model = (IArimaModel)ssf.m_model.Clone();
            m_dim = ssf.m_dim;
            // The coefficient arrays and m_Phi are shared with the source by reference, while
            // m_tmp gets a fresh array because TVT writes into it.
            m_phi = ssf.m_phi;
            m_psi = ssf.m_psi;
            m_tmp = new double[m_dim];
            m_Phi = ssf.m_Phi;
        }
        #endregion
        
        #region ssf_apply
        /// <summary>
        /// OFFSET 0, DIM=DIM
        /// </summary>
        public void TX(RC x)
        {
            // The last state element becomes minus the dot product of m_Phi with the reversed
            // state, matching the last row of T, while BShift moves the other elements up one
            // place.
            double f = m_Phi.Dot(x.Reverse());

            x.BShift(RC.ShiftOption.None);
            x[m_dim - 1] = -f;
        }
        #endregion
        
        #region ssf_calc

        /// <summary>
        /// OFFSET 0, DIM=DIM
        /// </summary>
        public double ZX(int pos, double[] vX)
        {
            return vX[0];
        }
        /// <summary>
        /// OFFSET 0, DIM=DIM
        /// </summary>
        public double ZX(RC x)
        {
            return x[0];
        }

        /// <summary>
        /// 
        /// OFFSET m_dim          
        /// DIM=m_dim x m_dim     
        /// 
        /// T = 
        /// |   0,    1,    0   |
        /// |   0,    0,    1   |
        /// | -f4, -f3, -f2  |
        /// 
        /// </summary>
        /// <param name="tr"></param>
        public void T(SubMatrix tr)
        {
            // For m_dim = 3 and m_phi = {1, a1, a2}, this gives ones at (0,1) and (1,2) and a last
            // row of (0, -a2, -a1). Coefficients beyond m_phi.Length leave zeros.
            tr.Set(0.0);

            for (int i = 1; i < m_dim; i++)
            {
                tr[i - 1, i] = 1.0;
            }

            for (int i = 1; i < m_phi.Length; i++)
            {
                tr[m_dim - 1, m_dim - i] = -m_phi[i];
            }
        }

        /// <summary>
        /// Q = x'x
        /// 
        /// OFFSET m_dim*m_dim
        /// Q = r^2 (x.x')
        /// irow drow=m_dim
        /// icol dcol=m_dim
        /// </summary>
        public void Q(SubMatrix qm)
        {
            // Only the (0,0) entry is set because the noise is one-dimensional (TransitionResDim
            // is 1); the full state covariance comes from FullQ.
            qm[0, 0] = m_model.InnovationVariance;
        }

        public void FullQ(SubMatrix qm)
        {
            double sx = m_model.InnovationVariance;

            for (int i = 0; i < m_dim; ++i)
            {
                for (int j = 0; j <= i; ++j)
                {
                    // Only the lower triangle psi[i]*psi[j]*variance is filled; FromLower then
                    // mirrors it into the upper half.
                    qm[i, j] = m_psi[i] * m_psi[j] * sx;
                }
            }
            SymmetricMatrix.FromLower(qm);
        }

        public bool IsTimeInvariant { get { return true; } }
        public bool IsTransitionEquationTimeInvariant { get { return true; } }
        public bool IsTransitionResidualTimeInvariant { get { return true; } }
        public bool IsMeasurementEquationTimeInvariant { get { return true; } }
        public bool HasR { get { return false; } }
        public bool HasW { get { return true; } }
        public int StateDim { get { return m_dim; } }
        public int TransitionResCount { get { return m_dim; } }
        public int TransitionResDim { get { return 1; } }
        public bool IsValid { get { return m_model != null; } }
        #endregion

        #region ssf_wrap

        void ISsf.Z(int pos, RC x)
        {
            x.Set(0.0);
            // Z is the unit vector on the first state element, which is why ZX, ZM and ZVZ read
            // only element 0, row 0 or entry (0,0).
            x[0] = 1.0;
        }

        double ISsf.ZX(int pos, RC x)
        {
            return x[0];
        }
        void ISsf.ZM(int pos, SubMatrix m, RC x)
        {
            x.Copy(m.Row(0));
        }
        double ISsf.ZVZ(int pos, SubMatrix vm)
        {
            return vm[0, 0];
        }

        /// <summary>
        /// T-k*Z
        /// k''=k'
        /// </summary>
        void ISsf.L(int pos, RC k, SubMatrix lm)
        {
            T(lm);
            // Since Z touches only the first state element, k·Z is nonzero only in column 0, so
            // subtracting k there gives T minus k·Z.
            lm.Column(0).Sub(k);
        }
        void ISsf.VpZdZ(int pos, SubMatrix vm, double d)
        {
            // Z'·d·Z is nonzero only at (0,0), so only that entry changes.
            vm.Add(0, 0, d);
        }
        void ISsf.XpZd(int pos, RC x, double d)
        {
            x.Add(0, d);
        }

        void ISsfBase.T(int pos, SubMatrix tr) { T(tr); }
        void ISsfBase.Q(int pos, SubMatrix qm) { Q(qm); }
        void ISsfBase.FullQ(int pos, SubMatrix qm) { FullQ(qm); }
        void ISsfBase.R(int pos, SubArray<int> rv) { /* unused */ }
        void ISsfBase.W(int pos, SubMatrix wv)
        {
            // The noise loading matrix is a single column equal to m_psi.
            RC w = new RC(m_psi);
            wv.Column(0).Copy(w);
        }

        bool ISsfBase.HasTransitionRes(int pos)
        {
            return true;
        }

        #endregion
        #region ssf_fnstm

        void ISsfBase.TX(int pos, RC x)
        {
            double f = m_Phi.DotReverse(x);
            x.BShift(RC.ShiftOption.None);
            x[m_dim - 1] = -f;
        }

        // TVT'
        void ISsfBase.TVT(int pos, SubMatrix vm)
        {
            // vx accumulates V times the last row of T, walking the columns from the last one
            // backwards with weights -m_phi[1], -m_phi[2], and so on.
            RC vx = new RC(m_tmp);
            vx.Set(0);
            RCIterator xit = vm.Columns();
            xit.End();
            for (int i = 1; i < m_phi.Length; ++i)
            {
                vx.AddAY(-m_phi[i], xit.Current);
                xit.Previous();
            }

            // t is the last row of T applied to vx, i.e. the bottom-right entry of T·V·T'.
            // Shifting vm by -1 supplies the remaining block, and vx shifted up gives the other
            // entries of the last column.
            double t = -m_Phi.DotReverse(vx);
            vm.Shift(-1);
            vx.BShift(RC.ShiftOption.None);

            // The last entry is written through m_tmp, the array vx was built from, before vx is
            // copied into both the last column and the last row.
            m_tmp[m_dim - 1] = t;
            RC c = vm.Column(m_dim - 1); c.Copy(vx);
            RC r = vm.Row(m_dim - 1); r.Copy(vx);
        }

        // XT'
        void ISsfBase.XT(int pos, RC x)
        {
            // The state moves forward one place with a zero at the front, and minus the old last
            // element times m_phi[i] is added at position m_dim - i. The loop is skipped when that
            // element is zero, and zero coefficients are skipped inside it.
            double t2 = -x[m_dim - 1];
            x.FShift(RC.ShiftOption.None);
            x[0] = 0.0;
            if (t2 != 0.0)
            {
                for (int i = 1; i < m_phi.Length; i++)
                {
                    if (m_phi[i] != 0.0)
                    {
                        x.Add(m_dim - i, t2 * m_phi[i]);
                    }
                }
            }
        }

        #endregion
    }
}
