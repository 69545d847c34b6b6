/*
 * Runs a backward smoothing pass over state-space filtering results that have a diffuse initial
 * part. The overload taking only data first runs a forward Filter that keeps its variances, and
 * its states when there is data. Both overloads then walk positions from the last back to 0. At
 * each position the filtered P, the Pi inside the diffuse part and the filtered state are loaded,
 * then the R and N recursions run, and the smoothed state and variance are saved into the results.
 */
using System;

using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf
{
    public class Smoother : BaseDiffuseSmoother
    {
        #region ISsfSmoother<ISsf> Members

        public virtual bool Process(ISsfData data, SmoothingResults rslts)
        {
            if (m_ssf == null)
                return false;

            DiffuseFilteringResults filterRslts = new DiffuseFilteringResults(true);

            // LoadInfo reads P at every position, so the filter must keep it; states are kept only
            // when there is data to smooth.
            filterRslts.VarianceFilter.IsSavingP = true;
            filterRslts.FilteredData.IsSavingA = data.HasData;

            var filter = new Filter<ISsf> { Ssf = m_ssf };

            if (!filter.Process(data, filterRslts))
                return false;

            return Process(data, filterRslts, rslts);
        }
        public virtual bool Process(ISsfData data, DiffuseFilteringResults frslts, SmoothingResults rslts)
        {
            Clear();

            if (m_ssf == null)
                return false;

            m_data = data;
            m_frslts = frslts;
            m_srslts = rslts;

            // Variances are saved only when m_bCalcVar is set.
            m_srslts.SaveP = m_bCalcVar;

            InitSmoother();

            // A time-invariant model loads its matrices once here and again only at the last
            // diffuse position; other models reload at every step.
            if (m_ssf.IsTimeInvariant)
                LoadModelInfo();

            while (m_pos >= 0)
            {
                if (!m_ssf.IsTimeInvariant || (m_pos == m_enddiffuse - 1))
                    LoadModelInfo();

                LoadInfo();

                IterateSmoother();

                // Results are saved before m_pos decreases, so positions are written from last to
                // first.
                m_srslts.Save(m_pos, m_a, m_V, m_c, m_cvar);
                m_pos--;
            }
            return true;
        }

        #endregion

        #region Utility

        protected override void InitSmoother()
        {
            base.InitSmoother();

            // m_a gets length m_r only when there is data. Otherwise it stays the empty RC set by
            // Clear, and the m_a.Length checks skip every state update.
            m_srslts.Prepare(m_data.Count, m_r);

            if (m_data.HasData)
                m_a = new RC(m_r);

            if (m_bCalcVar)
            {
                m_Vtmp0 = new Matrix(m_r, m_r);
                m_Vtmp1 = new Matrix(m_r, m_r);
            }
        }
        protected virtual void IterateSmoother()
        {
            // Outside the diffuse part the state adds Pf·Rf, and V is built from the quadratic
            // form of Nf with Pf, passed through Chs, and then has Pf added. Inside it the state
            // also adds Pi·Ri, and V also takes in Pi·N2·Pi and XpXt of Pf·N1·Pi before the same
            // steps.
            if (m_pos >= m_enddiffuse)
            {
                if (m_a.Length > 0)
                {
                    IterateR();

                    m_tmp0.Product(m_Rf, m_Pf.Columns());

                    m_a.Add(m_tmp0);
                }
                if (m_bCalcVar)
                {
                    IterateN();

                    SymmetricMatrix.QuadraticForm(m_Nf.SubMatrix(), m_Pf, m_V.SubMatrix());

                    m_V.Chs();

                    m_V.SubMatrix().Add(m_Pf);
                }
            }
            else
            {
                if (m_a.Length > 0)
                {
                    IterateInitialR();

                    m_tmp0.Product(m_Rf, m_Pf.Columns());

                    m_a.Add(m_tmp0);

                    m_tmp0.Product(m_Ri, m_Pi.Columns());

                    m_a.Add(m_tmp0);
                }
                if (m_bCalcVar)
                {
                    IterateInitialN();

                    SymmetricMatrix.QuadraticForm(m_Nf.SubMatrix(), m_Pf, m_V.SubMatrix());

                    SymmetricMatrix.QuadraticForm(m_N2.SubMatrix(), m_Pi, m_Vtmp0.SubMatrix());

                    m_V.Add(m_Vtmp0);

                    m_Vtmp0.SubMatrix().Product(m_Pf, m_N1.SubMatrix());

                    m_Vtmp1.SubMatrix().Product(m_Vtmp0.SubMatrix(), m_Pi);

                    m_V.Add(SymmetricMatrix.XpXt(m_Vtmp1));

                    m_V.Chs();

                    m_V.SubMatrix().Add(m_Pf);
                }
            }
        }

        protected override void LoadInfo()
        {
            base.LoadInfo();

            m_Pf = m_frslts.VarianceFilter.P(m_pos);

            // Pi is read only at diffuse positions.
            if (m_pos < m_enddiffuse)
                m_Pi = m_frslts.VarianceFilter.Pi(m_pos);

            if (m_a.Length != 0)
                m_a.Copy(m_frslts.FilteredData.A(m_pos));
        }
        protected override void Clear()
        {
            base.Clear();

            // m_a stays empty until InitSmoother sizes it, and results from an earlier run are
            // released.
            m_a = new RC();
            m_Pf = null;
            m_Pi = null;
            m_Vtmp0 = null;
            m_Vtmp1 = null;
            m_srslts = null;
        }

        #endregion

        #region Members

        private RC m_a;

        private SubMatrix m_Pf;
        private SubMatrix m_Pi;
        private Matrix m_Vtmp0;
        private Matrix m_Vtmp1;
        
        private SmoothingResults m_srslts;

        #endregion
    }
}
