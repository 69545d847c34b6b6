/*
 * Runs the Kalman recursion position by position over one series, after the initializer has
 * handled the diffuse part. Process calls Initialize to get the starting state and position, then
 * InitQ to size and load the noise matrices, then for each position calls Pred, saves the
 * predicted state, and calls Next. Pred and Next share m_state: Next uses the e, f and C that Pred
 * left at the same position, so they must run in that order. The noise covariance is cached in m_Q
 * and m_WQW and is reloaded only when the transition equation varies with time.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// Ordinary Kalman filter. The diffuse part (if any) is handled by the initializer
    /// (DKInitializer by default); the filter starts at the first position after it.
    /// For each position t it computes e = y - Z a, f = Z P Z', C = T P Z' (the results see
    /// this predicted state), then a = T a + C e/f and P = T P T' - C C'/f + Q.
    /// </summary>
    /// <typeparam name="F">Type of state space form</typeparam>
    public class Filter<F> where F : ISsf
    {
        #region class data
        /// <summary>
        /// Current position; it starts at the diffuse count returned by the initializer, not at
        /// zero.
        /// </summary>
        private int m_pos;
        private int m_end;
        private int m_dim;
        private int m_ndiffuse;
        private State m_state;
        private ISsfInitializer<F> m_initializer;
        private F m_ssf;
        private ISsfData m_data;
        private IFilteringResults m_rslts;

        /// <summary>
        /// Set once the covariance has been loaded for a time-invariant transition equation, so
        /// that GetModelInfo skips reloading it.
        /// </summary>
        private bool m_qinit;
        private int[] m_idxR;
        /// <summary>
        /// m_WQW is the covariance added to P and is the same object as m_Q when the model has no
        /// W; m_idxR lists the state rows hit by the residuals when the model has R.
        /// </summary>
        private Matrix m_Q, m_WQW, m_W;
        #endregion

        public Filter()
        {
        }

        public Filter(F ssf, ISsfInitializer<F> initializer)
        {
            m_ssf = ssf;
            m_initializer = initializer;
        }

        /// <summary>
        /// Initializer. When null, the diffuse initialization of Durbin-Koopman is used.
        /// </summary>
        public ISsfInitializer<F> Initializer
        {
            get { return m_initializer; }
            set { m_initializer = value; }
        }

        public F Ssf
        {
            get { return m_ssf; }
            set { m_ssf = value; }
        }

        /// <summary>
        /// Filtering state (predicted state at the current position)
        /// </summary>
        public State State
        {
            get { return m_state; }
        }

        /// <summary>
        /// Number of positions handled by the initializer
        /// </summary>
        public int DiffuseCount
        {
            get { return m_ndiffuse; }
        }

        public bool Process(ISsfData data, IFilteringResults rslts)
        {
            if (m_ssf == null)
                return false;

            m_data = data;
            m_rslts = rslts;
            m_dim = m_ssf.StateDim;
            m_pos = 0;
            m_end = m_data.Count;

            // Must come before InitQ, because Initialize moves m_pos past the diffuse positions
            // and InitQ loads the model at that position.
            if (!Initialize())
                return false;
            if (m_rslts != null)
                m_rslts.Prepare(m_ssf, m_data);

            InitQ();

            while (m_pos < m_end)
            {
                // Time-invariant models keep the matrices that InitQ loaded once.
                if (!m_ssf.IsTimeInvariant)
                    GetModelInfo(m_pos);
                Pred();
                if (m_rslts != null)
                    m_rslts.Save(m_pos, m_state);
                Next();
                ++m_pos;
            }

            if (m_rslts != null)
                m_rslts.Close();
            return true;
        }

        private bool Initialize()
        {
            m_state = new State(m_dim, m_data.HasData);
            if (m_initializer != null)
                m_ndiffuse = m_initializer.Initialize(m_ssf, m_data, m_state, m_rslts);
            else
            {
                DKInitializer dk = new DKInitializer();
                m_ndiffuse = dk.Initialize(m_ssf, m_data, m_state, m_rslts);
            }
            // A negative count means the initializer failed; otherwise filtering resumes right
            // after the diffuse positions, so 2 diffuse positions start the loop at t = 2.
            if (m_ndiffuse < 0)
                return false;
            m_pos = m_ndiffuse;
            return true;
        }

        /// <summary>
        /// Prediction error and its variance
        /// </summary>
        private void Pred()
        {
            m_state.f = m_ssf.ZVZ(m_pos, m_state.P.SubMatrix());
            // With data, a NaN observation counts as missing; without data, only the missing flags
            // are checked and e is set to 0.
            if (m_data.HasData)
            {
                double y = m_data[m_pos];
                if (Double.IsNaN(y))
                {
                    m_state.e = Double.NaN;
                    // Returning here skips the computation of C for this position.
                    return;
                }
                m_state.e = y - m_ssf.ZX(m_pos, m_state.A);
            }
            else if (m_data.IsMissing(m_pos))
            {
                m_state.e = Double.NaN;
                return;
            }
            else
                m_state.e = 0;
            // C is first set to Z P, which equals P Z' since P is symmetric, and then T is applied
            // to give T P Z'.
            m_ssf.ZM(m_pos, m_state.P.SubMatrix(), m_state.C);
            m_ssf.TX(m_pos, m_state.C);
        }

        /// <summary>
        /// Next predicted state
        /// </summary>
        private void Next()
        {
            // P becomes T P T' before the gain term is removed, which matches C = T P Z' built
            // from the earlier P.
            m_ssf.TVT(m_pos, m_state.P.SubMatrix());
            if (!m_state.IsMissing && m_state.f != 0)
            {
                // Column i gets -C[i]/f times C, so the loop subtracts C C'/f from P; it is
                // skipped when f is 0 to avoid dividing by zero.
                RCIterator i = m_state.P.Columns();
                do
                {
                    double k = -m_state.C[i.Position] / m_state.f;
                    i.Current.AddAY(k, m_state.C);
                }
                while (i.Next());
            }
            AddQ(m_pos, m_state.P);
            // The mean is updated only when the state holds one.
            if (m_state.A.Length > 0)
            {
                m_ssf.TX(m_pos, m_state.A);
                if (!m_state.IsMissing && m_state.f != 0)
                    m_state.A.AddAY(m_state.e / m_state.f, m_state.C);
            }
        }

        private void AddQ(int pos, Matrix P)
        {
            // Nothing is added when the model has no transition residuals at all, or none at pos.
            if (m_WQW == null || !m_ssf.HasTransitionRes(pos))
                return;
            if (!m_ssf.HasR)
                P.Add(m_WQW);
            else
            {
                // With R, m_WQW is indexed by residual, and each entry is scattered to the state
                // rows and columns in m_idxR; with idxR = {0, 2}, m_WQW[1,0] is added to P[2,0]
                // and P[0,2]. Only the lower triangle is read.
                int n = m_idxR.Length;
                for (int i = 0; i < n; i++)
                    for (int j = 0; j <= i; j++)
                    {
                        double x = m_WQW[i, j];
                        P.Add(m_idxR[i], m_idxR[j], x);
                        if (i != j)
                            P.Add(m_idxR[j], m_idxR[i], x);
                    }
            }
        }

        private void InitQ()
        {
            int m = m_ssf.TransitionResCount;
            int md = m_ssf.TransitionResDim;
            m_qinit = false;
            m_Q = m_W = m_WQW = null;
            m_idxR = null;
            if (m != 0)
            {
                m_Q = new Matrix(md, md);
                if (m_ssf.HasR)
                    m_idxR = new int[m];
                if (m_ssf.HasW)
                {
                    m_W = new Matrix(m, md);
                    m_WQW = new Matrix(m, m);
                }
                else
                    m_WQW = m_Q;
            }
            // Loads the matrices at the first filtered position, or at 0 when the diffuse part
            // covers the whole series.
            GetModelInfo(m_pos < m_end ? m_pos : 0);
        }

        private void GetModelInfo(int pos)
        {
            // Skips the load when there is no noise, no residual at pos, or the covariance is
            // already cached for a time-invariant transition.
            if (m_Q == null || !m_ssf.HasTransitionRes(pos) || (m_qinit && m_ssf.IsTransitionEquationTimeInvariant))
                return;
            if (m_idxR != null)
                m_ssf.R(pos, new SubArray<int>(m_idxR));
            // Q is cleared so that entries the model does not write stay zero.
            m_Q.Clear();
            m_ssf.Q(pos, m_Q.SubMatrix());
            if (m_W != null)
            {
                m_ssf.W(pos, m_W.SubMatrix());
                // m_WQW is rebuilt from Q and W, so it stays current whenever they are reloaded.
                SymmetricMatrix.QuadraticFormT(m_Q.SubMatrix(), m_W.SubMatrix(), m_WQW.SubMatrix());
            }
            if (m_ssf.IsTransitionEquationTimeInvariant)
                m_qinit = true;
        }
    }
}
