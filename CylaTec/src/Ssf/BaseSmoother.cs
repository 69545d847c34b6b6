/*
 * Runs the shared backward pass of a state-space smoother. It starts at the last observation,
 * reads the filter's prediction error, its variance and its gain at the current position, then
 * carries the residual vector Rf and, when variances are requested, the matrix Nf back through the
 * transition. Subclasses supply the filtered data and the variance filter. IterateR and IterateN
 * use the values that LoadInfo and LoadModelInfo leave in the fields, and they leave their results
 * in m_c and m_cvar. Setting Ssf clears the per-run buffers, so InitSmoother must run again before
 * any further steps.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    public abstract class BaseSmoother
    {
        internal ISsf m_ssf;
        internal ISsfData m_data;

        internal int m_pos;
        internal int m_r;

        internal RC m_Rf, m_Kf;
        internal double m_v, m_ff;
        internal Matrix m_Nf, m_L, m_T;

        internal bool m_bCalcVar;
        internal bool m_bMissing;

        internal double m_c, m_cvar;

        protected BaseSmoother()
        {
        }

        protected abstract FilteredData FilteredData
        {
            get;
        }

        protected abstract VarianceFilter VarianceFilter
        {
            get;
        }

        protected virtual void InitSmoother()
        {
            // The smoother runs backward, so the position starts at the last observation.
            m_pos = m_data.Count - 1;
            m_r = m_ssf.StateDim;

            // Rf is only needed when there are observations; otherwise it keeps the empty vector
            // that Clear left.
            if (m_data.HasData)
                m_Rf = new RC (m_r);

            m_Kf = new RC (m_r);

            // Nf, L and T are only allocated when variances are requested, and LoadModelInfo
            // relies on T staying null otherwise.
            if (m_bCalcVar)
            {
                m_Nf = new Matrix (m_r, m_r);
                m_L = new Matrix (m_r, m_r);
                m_T = new Matrix (m_r, m_r);
            }
        }

        public ISsf Ssf
        {
            get { return m_ssf; }
            set { m_ssf = value; Clear (); }
        }

        public bool CalcVar
        {
            get { return m_bCalcVar; }
            set { m_bCalcVar = value; }
        }


        protected virtual void IterateR ()
        {
            // rfmod( i ) = rf(i) / f(i) - t0( i ).dot( kf( i ) );
            // rf = rfmod * t0
            // rfmod = rf / f - t0.dot (kf)

            if (!m_bMissing)
            {
                // c is v/f - Rf·Kf; for example v = 2, f = 4 and Rf·Kf = 0.1 give c = 0.4, after
                // which Rf is passed through XT and gets c times Z added.
                m_c = m_v / m_ff - m_Rf.Dot (m_Kf);
                m_ssf.XT (m_pos, m_Rf); // R = T R
                m_ssf.XpZd (m_pos, m_Rf, m_c); // R + c Z
            }
            else
            {
                // A missing observation contributes nothing, so Rf is only propagated through the
                // transition.
                m_c = 0.0;
                m_ssf.XT (m_pos, m_Rf);
            }

        }

        protected virtual void IterateN()
        {
            // A near-zero f takes the same path as a missing value, which avoids dividing by it.
            if (!m_bMissing && Math.Abs (m_ff) > 1e-6)
            {
                double fi = 1.0 / m_ff;

                // N (i) = L' N (i+1) L + fi K (i) K'(i)
                // N (i) = T'( L' N (i+1) L + fi K (i) K'(i) )T

                double d = SymmetricMatrix.QuadraticForm (m_Nf, m_Kf);
                // m_cvar = Kf'Nf Kf + 1/f; it is later the weight of the Z'Z term added to Nf.
                m_cvar = d + fi;

                RCIterator i = m_Nf.Rows (); // iterates over rows that are modified
                RCIterator j = m_Nf.Columns (); // iterates over columns that are modified

                do
                {
                    m_ssf.XT (m_pos, i.Current);
                }
                while (i.Next ());

                i.Begin ();
                RC N0 = new RC (m_r);

                do
                {
                    // The dot products with Kf are taken after the row pass but before each column
                    // gets its own XT, so N0 holds Kf against the row-transformed columns.
                    N0[j.Position] = m_Kf.Dot(j.Current);
                    m_ssf.XT (m_pos, j.Current);
                }
                while (j.Next ());

                j.Begin ();

                do
                {
                    // Row i and column i both get -N0[i] times Z; the two iterators were rewound
                    // so that they walk in step.
                    double c = -N0[i.Position];
                    m_ssf.XpZd (m_pos, i.Current, c);
                    m_ssf.XpZd (m_pos, j.Current, c);
                }
                while (i.Next () && j.Next());

                m_ssf.VpZdZ (m_pos, m_Nf.SubMatrix (), m_cvar);
                // The separate row and column updates can leave rounding asymmetry, which this
                // removes.
                SymmetricMatrix.ReinforeSymmetry (m_Nf);
            }
            else
            {
                // Without a usable observation, Nf is only propagated through the transition on
                // both sides.
                RCIterator i = m_Nf.Rows ();
                RCIterator j = m_Nf.Columns ();
                do
                {
                    m_ssf.XT (m_pos, i.Current);
                }
                while (i.Next ());

                do
                {
                    m_ssf.XT (m_pos, j.Current);
                }
                while (j.Next ());

                SymmetricMatrix.ReinforeSymmetry (m_Nf);
            }
        }
        
        protected virtual void LoadInfo()
        {
            m_bMissing = VarianceFilter.IsMissing (m_pos);
            m_ff = VarianceFilter.F(m_pos);

            if (!m_bMissing)
            {
                m_v = FilteredData.E(m_pos);

                m_Kf.Copy(VarianceFilter.C(m_pos));
                m_Kf.Mul(1.0/m_ff);
            }
            else
                m_v = 0.0;
        }

        protected virtual void LoadModelInfo()
        {
            // T exists only when variances are computed.
            if (m_T != null)
                m_ssf.T(m_pos, m_T.SubMatrix());
        }

        protected virtual void Clear()
        {
            // All per-run buffers go back to empty vectors or null, so nothing from an earlier
            // model survives into the next run.
            m_data = null;
            m_Rf = new RC();
            m_Kf = new RC();
            m_Nf = null;
            m_L = null;
            m_T = null;
        }
    }
}
