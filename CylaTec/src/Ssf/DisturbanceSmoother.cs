using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// Disturbance smoother (Koopman): a diffuse filter that keeps only the gains, a backward
    /// pass that keeps the smoothing vectors r (and the diffuse r1 in the diffuse period),
    /// then the smoothed states are rebuilt forward:
    /// a(0) = a0 + Pf0 r(-1) + Pi0 r1(-1), a(t+1) = T a(t) + R Q R' r(t).
    /// </summary>
    public class DisturbanceSmoother : BaseDiffuseSmoother
    {
        private RCStorage m_rs;      // r(t-1), saved at position t
        private RC m_r0i;            // r1(-1)
        private double[] m_u;        // smoothations

        public DisturbanceSmoother()
        {
        }

        /// <summary>
        /// Runs the filter and the backward recursion; false if no model is set or the filter fails.
        /// </summary>
        public virtual bool Process(ISsfData data)
        {
            Clear();
            if (m_ssf == null)
                return false;
            DiffuseFilteringResults frslts = new DiffuseFilteringResults(true);
            frslts.FilteredData.IsSavingA = false;
            Filter<ISsf> filter = new Filter<ISsf>();
            filter.Ssf = m_ssf;
            if (!filter.Process(data, frslts))
                return false;
            return Process(data, frslts);
        }

        public virtual bool Process(ISsfData data, DiffuseFilteringResults frslts)
        {
            Clear();
            if (m_ssf == null || !data.HasData)
                return false;
            m_data = data;
            m_frslts = frslts;
            m_bCalcVar = false;

            InitSmoother();
            m_rs = new RCStorage(m_r, m_data.Count);
            m_u = new double[m_data.Count];

            while (m_pos >= 0)
            {
                LoadModelInfo();
                LoadInfo();
                if (m_pos >= m_enddiffuse)
                    IterateR();
                else
                    IterateInitialR();
                m_u[m_pos] = m_c;
                m_rs.Save(m_pos, m_Rf);
                m_pos--;
            }
            if (m_enddiffuse > 0)
                m_r0i = m_Ri.DeepClone();
            return true;
        }

        /// <summary>
        /// Smoothed states, computed from the smoothed disturbances.
        /// </summary>
        public SmoothingResults CalcSmoothedStates()
        {
            if (m_rs == null)
                return null;
            int n = m_data.Count;
            SmoothingResults sr = new SmoothingResults(true, false);
            sr.Prepare(n, m_r);

            RC a = new RC(m_r);
            double[] a0 = m_data.InitialState;
            if (a0 != null)
                a.Copy(new RC(a0));
            Matrix P0 = new Matrix(m_r, m_r);
            m_ssf.Pf0(P0.SubMatrix());
            a.Add(Product(P0, m_rs.RC(0)));
            if (m_enddiffuse > 0 && m_r0i.Length > 0)
            {
                Matrix Pi0 = new Matrix(m_r, m_r);
                m_ssf.Pi0(Pi0.SubMatrix());
                a.Add(Product(Pi0, m_r0i));
            }

            Matrix V = new Matrix(m_r, m_r);
            for (int t = 0; t < n; ++t)
            {
                sr.Save(t, a, null, m_u[t], 0);
                if (t == n - 1)
                    break;
                m_ssf.TX(t, a);
                if (m_ssf.HasTransitionRes(t))
                {
                    V.Clear();
                    m_ssf.FullQ(t, V.SubMatrix());
                    a.Add(Product(V, m_rs.RC(t + 1)));
                }
            }
            return sr;
        }

        /// <summary>
        /// Smoothed observation errors (smoothations)
        /// </summary>
        public double[] Smoothations
        {
            get { return m_u; }
        }

        private RC Product(Matrix m, RC x)
        {
            RC y = new RC(m_r);
            for (int i = 0; i < m_r; ++i)
                y[i] = m.Row(i).Dot(x);
            return y;
        }

        protected override void Clear()
        {
            base.Clear();
            m_rs = null;
            m_u = null;
            m_r0i = new RC();
        }
    }
}
