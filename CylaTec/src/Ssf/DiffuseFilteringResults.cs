/*
 * Collects what a state-space filter run produces: a variance filter, the filtered states, and
 * prediction-error sums held in the inherited residual cumulator. PrepareDiffuse clears everything
 * and sizes the stores for the diffuse pass. Prepare then keeps that data while the variance
 * filter is still open, and starts afresh when it is closed. In the diffuse pass, observations
 * with a positive diffuse variance feed a separate determinant. Every other non-missing
 * observation, in any pass, adds its error and variance to the base cumulator.
 */
using System;
using CylaTec.Eco.Likelihood;

namespace CylaTec.Ssf
{
    public class DiffuseFilteringResults : ResidualsCumulator, IFastFilteringResults, IDiffuseFilteringResults
    {
        /// <summary>
        /// Accumulates only the positive diffuse variances fi, kept apart from the ordinary
        /// residuals in the base class.
        /// </summary>
        private Determinant m_ddet = new Determinant();
        
        private DiffuseVarianceFilter m_var;
        private FilteredData m_fdata;

        public DiffuseFilteringResults()
        {
            m_var = new DiffuseVarianceFilter();
            m_fdata = new FilteredData();
        }

        public DiffuseFilteringResults(bool hasC)
        {
            m_var = new DiffuseVarianceFilter(hasC);
            m_fdata = new FilteredData();
        }

        public override void Clear()
        {
            m_fdata.Clear();
            m_var.Clear();
            base.Clear();
            m_ddet.Clear();
        }
        
        #region IHasVarianceFilter Members

        public DiffuseVarianceFilter VarianceFilter
        {
            get { return m_var; }
        }

        #endregion

        #region IHasFilteredData Members

        public FilteredData FilteredData
        {
            get { return m_fdata; }
        }

        #endregion

        #region IFilteringResults Members

        public void Prepare(ISsf ssf, ISsfData data)
        {
            // An open variance filter means a pass is still in progress, so stored states are kept
            // and storage only grows to data.Count; otherwise all stores are reset for a fresh
            // run.
            if (m_var.IsOpen)
                m_fdata.CheckSize(data.Count);
            else
            {
                m_fdata.Init(ssf.StateDim, data.Count);
                m_ddet.Clear();
                base.Clear();
            }
            m_var.Prepare(ssf, data);
        }

        public void Close()
        {
            m_var.Close();
        }


        public void PrepareDiffuse(ISsf ssf, ISsfData data)
        {
            Clear();
            m_var.PrepareDiffuse(ssf, data);
            // Sized by NonStationaryDim, not by data.Count, because Save with a DiffuseState grows
            // it as needed.
            m_fdata.Init(ssf.StateDim, ssf.NonStationaryDim);
        }

        public void Save(int t, State state)
        {
            m_var.Save(t, state);
            m_fdata.Save(t, state);
            if (!state.IsMissing)
                this.Add(state.e, state.f);
        }

        #endregion

        #region IFastFilteringResults Members

        public void Save(int t, FastState state)
        {
            m_var.Save(t, state);
            m_fdata.Save(t, state);
            if (!state.IsMissing)
                this.Add(state.e, state.f);
        }

        #endregion

        #region IDiffuseFilteringResults Members

        public double DiffuseLogDeterminant
        {
            get
            {
                return m_ddet.LogDeterminant;
            }
        }

        public int DiffuseCount
        {
            get { return m_var.m_ndiffuse; }
        }

        public int EndDiffusePosition
        {
            get { return m_var.m_enddiffusepos;}
        }

        public void Save(int t, DiffuseState state)
        {
            m_var.Save(t, state);
            // Grows storage so that position t fits, since the diffuse pass may run past the
            // initial NonStationaryDim size.
            m_fdata.CheckSize(t + 1);
            m_fdata.Save(t, state);
            if (!state.IsMissing)
            {
                // A positive fi goes to the diffuse log-determinant; zero or negative fi counts as
                // an ordinary error e with variance f.
                if (state.fi > 0)
                    m_ddet.Add(state.fi);
                else
                    this.Add(state.e, state.f);
            }
        }

        public void CloseDiffuse()
        {
            m_var.CloseDiffuse();
        }


        #endregion
    }
}
