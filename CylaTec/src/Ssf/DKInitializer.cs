/*
 * Runs the diffuse start-up phase of a Kalman filter. It builds an initial state with separate
 * finite (P) and diffuse (Pi) covariances, then for each observation predicts, optionally saves
 * the step into diffuse-aware results, and updates both covariances. The loop stops once Pi is
 * null within EPS or the data ends. The finite state is then copied into the caller's State, and
 * the number of positions processed is returned so that ordinary filtering can resume there.
 * Transition noise is loaded through GetModelInfo into Q, W, the R index list and the combined
 * WQW, which AddQ adds to P at each step.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// DK Initializer
    /// </summary>
    public class DKInitializer : ISsfInitializer<ISsf>
    {
        /// <summary>
        /// This tolerance is used both to snap a tiny fi to zero and to decide when Pi has
        /// vanished.
        /// </summary>
        public const double EPS = 1e-6;
        IDiffuseFilteringResults m_frslts;

        /// <summary>
        /// Set once the noise of a time-invariant transition has been loaded, so that GetModelInfo
        /// skips reloading it.
        /// </summary>
        bool m_qinit;

        ISsf m_ssf;
        int m_r;

        /// <summary>
        /// These are the state indices into which WQW is scattered when the model has R.
        /// </summary>
        internal int[] m_idxR;
        internal Matrix m_Q, m_WQW, m_W;

        /// <summary>
        /// Scratch matrix for the corrections to P in NextDiffuse1; every column is overwritten on
        /// each step.
        /// </summary>
        Matrix m_dP;

        public DKInitializer()
        {
        }

        public int Initialize(ISsf ssf, ISsfData data, State state, IFilteringResults rslts)
        {
            m_ssf = ssf;
            m_r = ssf.StateDim;
            m_dP = new Matrix (m_r, m_r);
            // Results that are not diffuse-aware are still accepted; in that case no step is
            // saved.
            m_frslts = rslts as IDiffuseFilteringResults;

            // Loads the noise for position 0, which is all that a time-invariant model ever reads.
            Initialize();

            int pos = 0;

            int n = data.Count;
            DiffuseState state0 = new DiffuseState(m_ssf.StateDim, data.HasData);

            InitState(data, state0);

            if (m_frslts != null)
                m_frslts.PrepareDiffuse(m_ssf, data);

            // A model that is not diffuse skips the loop, returns 0 and hands back the initial
            // state.
            if (m_ssf.IsDiffuse)
            {
                do
                {
                    if (!m_ssf.IsTimeInvariant)
                    {
                        if (!GetModelInfo (pos))
                            throw new SsfException ("dinit_err");
                    }

                    EPredDiffuse(pos, data, state0);

                    if (m_frslts != null)
                        m_frslts.Save(pos, state0);

                    NextDiffuse(pos, data, state0);
                    // pos is advanced before the test, so the returned count includes the step on
                    // which Pi vanished; for example, a Pi that is null after step 0 gives 1.
                    pos++;
                    if (IsNull (state0.Pi))
                        break;
                }
                while (pos < n);
            }

            if (m_frslts != null)
                m_frslts.CloseDiffuse();

            // Only the finite quantities are handed on; Pi and the diffuse gain stay behind.
            state.P = state0.P;
            state.C = state0.C;
            state.A = state0.A;
            state.e = state0.e;
            state.f = state0.f;

            return pos;
        }

        private void InitState (ISsfData data, DiffuseState state)
        {
            double [] initial = data.InitialState;
            // Without an initial state, the mean keeps whatever DiffuseState starts with.
            if (initial != null)
                state.A.Copy (new RC (initial));
            m_ssf.Pf0 (state.P.SubMatrix());
            m_ssf.Pi0 (state.Pi.SubMatrix());
        }

        private bool IsNull(Matrix P)
        {
            return P.IsNull (EPS);
        }

        private void NextDiffuse(int pos, ISsfData data, DiffuseState state)
        {
            if (state.IsMissing)
                NextMissingDiffuse (pos, data, state);
            else
            {
                // An fi below EPS means the observation carries no diffuse information, so the
                // ordinary update applies to P.
                if (Math.Abs (state.fi) < EPS)
                    NextDiffuse0 (pos, data, state);
                else
                    NextDiffuse1 (pos, data, state);
            }
        }

        private void NextMissingDiffuse (int pos, ISsfData data, DiffuseState state)
        {
            // For a missing value, both covariances and the mean are only propagated, and noise is
            // added to P.
            m_ssf.TVT (pos, state.P.SubMatrix());
            m_ssf.TVT (pos, state.Pi.SubMatrix());
            AddQ (pos, state.P);
            m_ssf.TX (pos, state.A);
        }

        private void NextDiffuse0(int pos, ISsfData data, DiffuseState state)
        {
            m_ssf.TVT (pos, state.P.SubMatrix());
            m_ssf.TVT (pos, state.Pi.SubMatrix());

            // C already holds T P Z' from EPredDiffuse, so after P becomes T P T', subtracting C
            // C'/f column by column gives the usual update; for example, C = (2, 1) and f = 4
            // lower P[0,0] by 1 and P[1,0] by 0.5.
            RCIterator i = state.P.Columns (); // iterates over columns that are modified
            do
            {
                double k = -state.C [i.Position] / state.f;
                i.Current.AddAY (k, state.C);
            }
            while (i.Next ());
            AddQ (pos, state.P);

            if (data.HasData)
            {
                m_ssf.TX(pos, state.A);
                state.A.AddAY(state.e / state.f, state.C);
            }
        }

        private void NextDiffuse1(int pos, ISsfData data, DiffuseState state)
        {
            double invfi = 1.0 / state.fi;

            // Pi becomes T Pi T' - Ci Ci'/fi.
            m_ssf.TVT (pos, state.Pi.SubMatrix());

            // modify Pi
            RCIterator i = state.Pi.Columns ();
            double k;
            do
            {
                k = -invfi * state.Ci[i.Position];
                RC Pci = i.Current;
                Pci.AddAY(k, state.Ci);
            }
            while (i.Next ());

            double M;

            m_ssf.TVT (pos, state.P.SubMatrix());

            // modify finally P
            i = m_dP.Columns();
            // Column i of dP becomes (f/fi² Ci[i] - C[i]/fi) Ci - (Ci[i]/fi) C, so dP = f/fi² Ci
            // Ci' - (Ci C' + C Ci')/fi, which is symmetric and is added on top of T P T' plus
            // noise.
            do
            {
                M = invfi * ((state.f * invfi) * state.Ci[i.Position]  - state.C [i.Position]);
                RC dPi = i.Current;
                dPi.SetAY(M, state.Ci);
                k = -invfi * state.Ci[i.Position];
                RC Pci = i.Current;
                Pci.AddAY(k, state.C);
            }
            while (i.Next ());

            AddQ(pos, state.P);
            state.P.Add (m_dP);

            if (data.HasData)
            {
                // With a diffuse observation, the mean is corrected by Ci e/fi rather than through
                // C and f.
                m_ssf.TX(pos, state.A);
                double c = invfi * state.e;
                state.A.AddAY(c, state.Ci);
            }
        }


        /// <summary>
        /// One-step-ahead predictions
        /// </summary>
        protected virtual void EPredDiffuse(int pos, ISsfData data, DiffuseState state)
        {
            // A tiny diffuse variance is snapped to zero so that later tests on fi agree with the
            // EPS cutoff.
            state.fi = m_ssf.ZVZ(pos, state.Pi.SubMatrix());
            if (Math.Abs(state.fi) < EPS)
                state.fi = 0.0;

            state.f = m_ssf.ZVZ(pos, state.P.SubMatrix());

            if (data.HasData)
            {
                double value = data[pos];
                if (double.IsNaN(value))
                {
                    // For a missing value, e is NaN and C and Ci keep their previous contents.
                    state.e = double.NaN;
                    return;
                }
                else
                {
                    state.e = value - m_ssf.ZX(pos, state.A);
                }
            }

            // C = T (P Z') is the gain already multiplied by the transition, which is the form
            // NextDiffuse0 and NextDiffuse1 read.
            m_ssf.ZM(pos, state.P.SubMatrix(), state.C);
            m_ssf.TX(pos, state.C);

            if (Math.Abs(state.fi) > EPS)
            {
                // Ci is only refreshed when fi is nonzero; NextDiffuse0 does not read it.
                m_ssf.ZM(pos, state.Pi.SubMatrix(), state.Ci);
                m_ssf.TX(pos, state.Ci);
            }
        }

        /// <summary>
        /// Adds Q(W) to P
        /// </summary>
        private void AddQ(int pos, Matrix P)
        {
            if (!m_ssf.HasTransitionRes (pos))
                return;

            if (m_WQW != null)
            {
                // Without R, the noise covers the whole state and is added as it is.
                if (!m_ssf.HasR)
                    P.Add (m_WQW);
                else
                {
                    int n = m_idxR.Length;

                    // Only the lower triangle of WQW is read and then mirrored; for example, idxR
                    // = {0, 2} sends WQW[1,0] to both P[2,0] and P[0,2].
                    for (int i = 0; i < n; i++)
                        for (int j = 0; j <= i; j++)
                        {
                            double x = m_WQW[i, j];
                            P.Add (m_idxR[i], m_idxR[j], x);
                            if (i != j)
                                P.Add (m_idxR[j], m_idxR[i], x);
                        }
                }
            }
        }

        /// <summary>
        /// Gets transition model information
        /// </summary>
        private bool GetModelInfo (int pos)
        {
            try
            {
                // Nothing is read when there is no noise at pos, or when the noise of a
                // time-invariant transition is already loaded.
                if (!m_ssf.HasTransitionRes (pos) || (m_qinit && m_ssf.IsTransitionEquationTimeInvariant))
                    return true;

                if (m_idxR != null && m_ssf.HasR)
                    m_ssf.R (pos, new SubArray<int>(m_idxR));

                if (m_Q != null)
                    m_ssf.Q (pos, m_Q.SubMatrix ());

                if (m_W != null && m_ssf.HasW)
                {
                    m_ssf.W (pos, m_W.SubMatrix ());
                    // WQW is formed from W (m by md) and Q (md by md) into an m by m matrix.
                    SymmetricMatrix.QuadraticFormT (m_Q.SubMatrix (), m_W.SubMatrix (), m_WQW.SubMatrix ());
                }

                if (m_ssf.IsTransitionEquationTimeInvariant)
                    m_qinit = true;

                return true;
            }
            catch (Exception)
            {
                // Any failure while reading the model comes back as false; the loop turns that
                // into an SsfException, while Initialize ignores it for position 0.
                return false;
            }
        }

        /// <summary>
        /// Initializes Q, R, W and WQW
        /// </summary>
        private void Initialize()
        {
            int m = m_ssf.TransitionResCount;
            int md = m_ssf.TransitionResDim;
            m_qinit = false;

            if (m != 0)
            {
                m_Q = new Matrix (md, md);

                if (m_ssf.HasR)
                    m_idxR = new int [m];
                else
                    m_idxR = null;

                if (m_ssf.HasW)
                    m_W = new Matrix (m, md);
                else
                    m_W = null;

                // Without W, WQW is the same object as Q, so reloading Q updates it too.
                if (m_W == null)
                    m_WQW = m_Q;
                else
                    m_WQW = new Matrix (m, m);
            }

            GetModelInfo(0);
        }
    }
}
