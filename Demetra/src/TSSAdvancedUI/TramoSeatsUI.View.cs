/*
 * Builds the views for the main-results and pre-processing nodes of the result tree. Each method
 * creates its control once, docks it into rsltPanel, and then refills it from m_document on every
 * call. DisplayResult picks the method from the node key, and Show brings the returned control to
 * the front. Views are never removed here, so earlier ones stay in the panel behind the current
 * one. The summary differs because it takes the document itself rather than series read from it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.UCArima;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SArima;
using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.Arima;
using TSGrid;
using PrileRix;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells;

namespace TSSAdvancedUI
{
    public partial class TramoSeatsUI : UserControl
    {
        /// <summary>
        /// Each view stays null until its node is first shown and is then kept. Clear drops the
        /// cached computations but leaves these fields in place.
        /// </summary>
        private DecompositionView m_mainCharts;
        private TSGridView m_table;
        private RichTextBox m_rtfView;
        private SIView m_siView;
        private SArimaView m_arimaView;
        private TramoSeatsSummary m_summary;

        /// <summary>
        /// Initialize the Main Summary view
        /// </summary>
        private Control CreateSummary()
        {
            // The summary is created once and bound to the current document. Later document
            // changes reach it through the Document setter.
            if (m_summary == null)
            {
                // Layout is suspended while the docked control is added, so the panel lays out
                // only once.
                rsltPanel.SuspendLayout();
                m_summary = new TramoSeatsSummary();
                m_summary.BorderStyle = BorderStyle.Fixed3D;
                m_summary.Dock = DockStyle.Fill;
                m_summary.Document = m_document;
                rsltPanel.Controls.Add(m_summary);
                rsltPanel.ResumeLayout();
            }
            // Unlike the other views, nothing is refilled here when the summary already exists.
            return m_summary;
        }

        /// <summary>
        /// The first chart list holds the original series, the C forecast, SA, the SA forecast and
        /// the irregular, each only when present. The second list holds the calendar effect, its
        /// forecast and the outlier effect.
        /// </summary>
        private Control CreateMainCharts()
        {
            // On later calls the existing chart is reused, and only its data are replaced by Set
            // below.
            if (m_mainCharts == null)
            {
                rsltPanel.SuspendLayout();
                m_mainCharts = new DecompositionView();
                m_mainCharts.BorderStyle = BorderStyle.Fixed3D;
                m_mainCharts.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_mainCharts);
                rsltPanel.ResumeLayout();
            }

            // The first list always gets at least one series, because the document series stands
            // in for a missing original.
            List<TS> data = new List<TS>();
            // Falls back to the document series when the final results have no original series.
            TS s = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.Y).ToString());
            if (s != null)
            {
                data.Add(s);
            }
            else
            {
                data.Add(m_document.TS);
            }

            // Forecasts are searched under the same component with ComponentInformation.Forecast.
            // Each one is added only when the final series contain it.
            TS s1 = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.Y, ComponentInformation.Forecast).ToString());
            if (s1 != null)
            {
                data.Add(s1);
            }
            
            s = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.CSA).ToString());
            if (s != null)
            {
                data.Add(s);
            }

            s1 = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.CSA, ComponentInformation.Forecast).ToString());
            if (s1 != null)
            {
                data.Add(s1);
            }

            s = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.CI).ToString());
            if (s != null)
            {
                data.Add(s);
            }

            // The second list can stay empty when none of its three series is found in the final
            // series.
            List<TS> data2 = new List<TS>();
            s = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.CAL).ToString());
            if (s != null)
            {
                data2.Add(s);
            }
            s = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.CAL, ComponentInformation.Forecast).ToString());
            if (s != null)
            {
                data2.Add(s);
            }
            s = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.OTOT).ToString());
            if (s != null)
            {
                data2.Add(s);
            }

            m_mainCharts.Set(data, data2);
            return m_mainCharts;
        }

        /// <summary>
        /// DisplayResult passes only the four keys tested below. Any other key would leave the grid
        /// showing its previous collection.
        /// </summary>
        private Control CreateTable(string node)
        {
            if (m_table == null)
            {
                rsltPanel.SuspendLayout();
                m_table = new TSGridView();
                m_table.BorderStyle = BorderStyle.Fixed3D;
                m_table.Dock = DockStyle.Fill;
                m_table.RenderStyle = TSGrid.Renderer.RenderingStyle.Fancy;
                // "G6" is the standard .NET general numeric format with six significant digits.
                m_table.TSDataFormatter = new TableDataFormatter("G6");
                rsltPanel.Controls.Add(m_table);
                rsltPanel.ResumeLayout();
            }
            // Clean receives the neutral value of the decomposition: 0 for additive and 1
            // otherwise.
            double f = m_document.Results.Mode == DecompositionMode.Additive
                ? 0
                : 1;
            // For example, an additive decomposition calls Clean(0, false) on the chosen
            // collection, and a multiplicative one calls Clean(1, false).
            if (node == MAIN_TABLE)
            {
                m_table.TSCollection = m_document.FinalSeries.Clean(f, false);
            }
            else if (node == PREPROCESSING_ADJUST)
            {
                m_table.TSCollection = m_document.PreadjustmentSeries.Clean(f, false);
            }
            else if (node == DECOMP_STOCH)
            {
                m_table.TSCollection = m_document.StochasticSeries.Clean(f, false);
            }
            else if (node == PREPROCESSING_REGS)
            {
                // Regressors are shown as they are, without cleaning.
                m_table.TSCollection = m_document.Regressors;
            }

            // The same grid serves all four table nodes, so choosing another node replaces its
            // collection.
            return m_table;
        }

        private Control CreateSI()
        {
            if (m_siView == null)
            {
                rsltPanel.SuspendLayout();
                m_siView = new SIView();
                m_siView.BorderStyle = BorderStyle.Fixed3D;
                m_siView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_siView);
                rsltPanel.ResumeLayout();
            }
            // Both components are read as plain values from the Seats decomposition. The mode that
            // sets the log flag comes from Results.Decomposition.
            TSData s = m_document.Results.Seats.Decomposition.Series(ComponentType.Seasonal, ComponentInformation.Value);
            TSData i = m_document.Results.Seats.Decomposition.Series(ComponentType.Irregular, ComponentInformation.Value);
            // Multiplicative decompositions are passed to the S-I view in log form.
            bool log = m_document.Results.Decomposition.Mode == DecompositionMode.Multiplicative;
            m_siView.SetData(s, i, log);

            return m_siView;
        }

        private Control CreateArima()
        {
            if (m_arimaView == null)
            {
                rsltPanel.SuspendLayout();
                m_arimaView = new SArimaView();
                m_arimaView.BorderStyle = BorderStyle.Fixed3D;
                m_arimaView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_arimaView);
                rsltPanel.ResumeLayout();
            }
            // The view is reused, so clearing it first stops models from an earlier call from
            // piling up.
            m_arimaView.Clear();
            // The Tramo model is the ARIMA of the pre-processing stochastic component, and it is
            // always listed first.
            SArimaModel sm = m_document.Results.PreProcessing.RegArima.StochasticComponent.Arima;
            m_arimaView.Add("Tramo model", sm);
            SArimaModel sm2 = m_document.Results.Seats.SArima;
            // Without a Seats model, only the Tramo model is listed.
            if (sm2 != null)
            {
                // The Seats model is added only when it differs from the Tramo model by more than
                // 1e-5.
                if (!ArimaModel.Same(sm, sm2, 1e-5))
                {
                    m_arimaView.Add("Seats model", sm2);
                }
            }
            // The RTF is rendered once, after every model has been added.
            m_arimaView.DisplayRtf();

            return m_arimaView;
        }
    }
}
