/*
 * Computes and shows diagnostics on the Tramo residuals. CreateNIID builds an NIIDTest once and
 * keeps it in m_stats until Clear drops it. The two view methods create their control on the first
 * call, dock it into rsltPanel, and refill it from the current residuals on every call.
 */
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Stats;
using CylaTec.UCArima;
using CylaTec.SArima;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.Windows.Forms;

namespace TSSAdvancedUI
{
    public partial class TramoSeatsUI
    {
        #region Results
        private NIIDTest m_stats;
        private ResDataView m_resView;
        private ResDistribution m_resDistributionView;

        /// <summary>
        /// Initialize the “Niid” document
        /// </summary>
        public bool CreateNIID()
        {
            // A test built by an earlier call is reused. Clear sets m_stats to null when the
            // document changes, so the next call recomputes it.
            if (m_stats != null)
            {
                return true;
            }
            TSData residuals = m_document.Results.PreProcessing.Residuals.TSValues;
            // The residual values and frequency are passed together with the parameter count of
            // the estimated Tramo ARIMA specification.
            m_stats = new NIIDTest(residuals.Values, residuals.Frequency
                , m_document.Results.PreProcessing.RegArima.StochasticComponent.Arima.Specification.ParametersCount, true);

            return true;
        }
        #endregion

        private Control CreateResView()
        {
            if (m_resView == null)
            {
                rsltPanel.SuspendLayout();
                m_resView = new ResDataView();
                m_resView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_resView);
                rsltPanel.ResumeLayout();
            }
            m_resView.SetData("Full residuals", m_document.Results.PreProcessing.Residuals.TSValues);
            return m_resView;
        }

        private Control CreateResDistributionView()
        {
            if (m_resDistributionView == null)
            {
                rsltPanel.SuspendLayout();
                m_resDistributionView = new ResDistribution();
                m_resDistributionView.BorderStyle = BorderStyle.Fixed3D;
                m_resDistributionView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_resDistributionView);
                rsltPanel.ResumeLayout();
            }
            var res = m_document.Results.PreProcessing.Residuals.TSValues;
            // Unlike the residual data view, this view receives the frequency and the raw values
            // as separate arguments.
            m_resDistributionView.SetData("Full residuals", res.Frequency, res.Values);
            return m_resDistributionView;
        }

    }
}
