/*
 * Hosts the TRAMO-SEATS result browser: the node selected in the tree on the left picks the view
 * shown in rsltPanel. DisplayResult maps each node key to a Create* method. That method builds its
 * control once, keeps it in a field, refreshes it from the current TramoSeatsDocument and returns
 * it, and Show then brings it to the front. Costly intermediate objects (reprocessing, revision
 * history, sliding spans, moving processing, the UC model and its estimators) are cached in fields
 * too. Clear drops them whenever the document or its content changes, and SetPolicy drops the
 * history path. An exception thrown while a view is built is shown as an error message in the
 * shared RTF box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.Arima;
using CylaTec.SArima;
using CylaTec.UCArima;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.RTFDocuments;
using CylaTec.Stats;
using CylaTec.Maths.LinearFilters;
using TSGrid;
using Nevron.UI.WinForm.Controls;
using CylaTec.Fmt;
using PrileRix;
using NPrileRix;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using log4net;

namespace TSSAdvancedUI
{
    public partial class TramoSeatsUI : UserControl
    {
        /// <summary>
        /// Counted in years and multiplied by the series frequency. For a monthly series, revision
        /// history needs more than 5 × 12 = 60 observations in the estimation domain.
        /// </summary>
        private const int MINHISTORYLENGTH = 5;
        /// <summary>
        /// Counted in years as well. For a monthly series, stability analysis needs at least 8 × 12
        /// = 96 observations before a moving processing is even built.
        /// </summary>
        private const int MINSTABILITYLENGTH = 8;
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TramoSeatsUI));
        /// <summary>
        /// Node keys serve three purposes: they become TreeNode.Name, they drive the dispatch in
        /// DisplayResult, and they are matched against the disabled-items list. Changing a value
        /// changes which entries of that list match.
        /// </summary>
        private const string MAIN_SUMMARY = "mainSummary";
        private const string MAIN_TABLE = "mainTable";
        private const string MAIN_CHARTS = "mainCharts";
        private const string MAIN_SI = "siRatio";
        private const string PREPROCESS_SUMMARY = "preprocessingSummary";
        private const string PREPROCESSING_ADJUST = "adjustTable";
        private const string PREPROCESSING_ARIMA = "arimaView";
        private const string PREPROCESSING_REGS = "regressorsView";
        private const string PREPROCESS_RES = "resData";
        private const string PREPROCESS_RES_STATS = "resStats";
        private const string PREPROCESS_RES_DIST = "resDistribution";
        private const string DECOMP_SUMMARY = "decompSummary";
        private const string DECOMP_STOCH = "stochTable";
        private const string DECOMP_DIAGS = "decompDiags";
        private const string DECOMP_WK = "wkDecomposition";
        private const string DECOMP_CMPS = "decompComponents";
        private const string DECOMP_FINALS = "decompFinalEstimators";
        private const string DECOMP_PRELIMINARY = "decompPreliminaryEstimators";
        private const string DECOMP_ERRORS = "decompErrors";
        private const string DIAG_SUMMARY = "diagSummary";
        private const string DIAG_SEAS = "diagSeas";
        private const string DIAG_SLIDINGSPANS = "slidingSpans";
        private const string DIAG_SLIDINGSPANS_SEAS = "seasSliding";
        private const string DIAG_SLIDINGSPANS_TD = "tdSliding";
        private const string DIAG_SLIDINGSPANS_GSA = "gsaSliding";
        private const string DIAG_SPECTRAL = "spectralSummary";
        private const string DIAG_SPECTRAL_RES = "resSpectrum";
        private const string DIAG_SPECTRAL_IRR = "irrSpectrum";
        private const string DIAG_SPECTRAL_SA = "saSpectrum";
        private const string DIAG_HISTORY = "historySummary";
        private const string DIAG_HISTORY_SA = "saHistory";
        private const string DIAG_HISTORY_TREND = "trendHistory";
        private const string DIAG_HISTORY_TD = "tdHistory";
        private const string DIAG_HISTORY_GSA = "gsaHistory";
        private const string DIAG_STABILITY = "stabilitySummary";
        private const string DIAG_STABILITY_TD = "tdStability";
        private const string DIAG_STABILITY_EASTER = "easterStability";
        private const string DIAG_STABILITY_ARIMA = "arimaStability";
        private TSSpectrum m_spectrum;
        private RevisionHistoryView m_historyView;
        private SlidingSpanView m_slidingSpanView;
        private StabilityView m_stabilityView;
        /// <summary>
        /// Re-estimation of the whole series under m_policy. RevisionHistory and SlidingSpans both
        /// read it.
        /// </summary>
        private TramoSeatsProcessing m_processing;
        private RevisionHistory m_history;
        private SlidingSpans<ISeasonalAdjustment> m_slidingSpans;
        /// <summary>
        /// Moving-window re-estimation over the estimation domain, used only by the stability
        /// views. It always uses the Fixed policy, whatever m_policy says.
        /// </summary>
        private MovingProcessing m_mprocessing;

        /// <summary>
        /// Revision policy chosen from the history context menu. It affects only m_processing, and
        /// therefore history and sliding spans.
        /// </summary>
        private EstimationPolicyType m_policy = EstimationPolicyType.Fixed;

        private UCArimaComponents m_cwkVew;
        private UCArimaFinals m_fwkView;
        private UCArimaPreliminaries m_pwkView;
        private UCArimaErrors m_ewkView;
        /// <summary>
        /// Built together with m_ucm, and handed to every WK-analysis view next to the model or
        /// estimators.
        /// </summary>
        private CmpDesc[] m_cmpDescs;
        private UCModel m_ucm;
        private InfiniteWKEstimators m_wk;

        private TramoSeatsDocument m_document;
        /// <summary>
        /// Key of the history node that was selected when the revision-policy menu opened.
        /// SetPolicy redisplays it.
        /// </summary>
        private string m_cur;

        /// <summary>
        /// Builds m_processing once per document state. Monitor.Update derives a specification from
        /// the document specification and the estimated RegArima model. NewSpecification then
        /// applies m_policy, and the processing runs on the full series data.
        /// </summary>
        private void CreateProcessing()
        {
            TSData data = m_document.TS.TSData;
            if (m_processing == null)
            {
                Monitor monitor = new Monitor();
                Specification spec = monitor.Update(m_document.Specification, m_document.Results.PreProcessing.RegArima);
                spec = monitor.NewSpecification(m_document.Specification, spec, null, m_policy);
                m_processing = new TramoSeatsProcessing(data, spec);
            }
        }

        /// <summary>
        /// Unlike CreateProcessing, the data is first fitted to the estimation domain. There are
        /// two length checks. Example for a monthly domain of 90 observations: 90 &lt; 96 fails
        /// before anything is built.
        /// </summary>
        private void CreateMovingProcessing()
        {
            if (m_mprocessing == null)
            {
                TSDomain dom = m_document.EstimationDomain;
                TSData data = m_document.TS.TSData.FitToDomain(dom);
                if (dom.Length < MINSTABILITYLENGTH * dom.Frequency)
                {
                    throw new TSException("Not enough information to compute history");
                }
                Monitor monitor = new Monitor();
                Specification spec = monitor.Update(m_document.Specification, m_document.Results.PreProcessing.RegArima);
                spec = monitor.NewSpecification(m_document.Specification, spec, null, EstimationPolicyType.Fixed);
                m_mprocessing = new MovingProcessing(new TramoSeatsProcessing(data, spec), data.Domain);
                // The second check needs the window length of the constructed object. The field is
                // reset before throwing, so the next call tries again instead of reusing an
                // unusable instance.
                if (dom.Length < m_mprocessing.WindowLength)
                {
                    m_mprocessing = null;
                    throw new TSException("Not enough information to compute history");
                }
            }
        }

        /// <summary>
        /// The length test is strict: a monthly domain of 60 observations throws, and one of 61
        /// passes. Too little data is reported by exception; on success the method returns true.
        /// </summary>
        private bool CreateHistoryInformation()
        {
            TSData s = m_document.TS.TSData;
            TSDomain dom = m_document.EstimationDomain;
            if (dom.Length <= MINHISTORYLENGTH * dom.Frequency)
            {
                throw new TSException("Not enough information to compute history");
            }
            CreateProcessing();
            if (m_history == null)
            {
                // The history is tied to the m_processing of the moment. SetPolicy and Clear null
                // both fields so they are rebuilt together.
                m_history = new RevisionHistory(m_processing, dom);
            }
            return true;
        }

        /// <summary>
        /// info is the series name that the history view displays: DisplayResult passes "CSA", "CT"
        /// or "CAL".
        /// </summary>
        private Control CreateHistory(string info)
        {
            if (m_document.Results.Seats.SArima == null)
            {
                throw new TramoSeatsException("No decomposition");
            }
            if (m_historyView == null)
            {
                m_historyView = new RevisionHistoryView();
                rsltPanel.SuspendLayout();
                m_historyView = new RevisionHistoryView();
                m_historyView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_historyView);
                rsltPanel.ResumeLayout();
            }
            if (CreateHistoryInformation())
            {
                // An additive decomposition compares revisions as absolute differences, and any
                // other mode as relative differences.
                m_historyView.DiagInfo = m_document.Results.Mode == DecompositionMode.Additive 
                    ? DiagnosticsInfo.AbsoluteDifference
                    : DiagnosticsInfo.RelativeDifference;
                m_historyView.Information = info;
                m_historyView.SetHistory(m_history);
            }
            else
            {
                m_historyView.SetHistory(null);
            }
            return m_historyView;
        }

        /// <summary>
        /// Uses one TSSpectrum for the three spectral nodes. Each call reloads it with the series
        /// for the requested node.
        /// </summary>
        private Control CreateSpectrum(string info)
        {
            if (m_spectrum == null)
            {
                m_spectrum = new TSSpectrum();
                rsltPanel.SuspendLayout();
                m_spectrum.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_spectrum);
                rsltPanel.ResumeLayout();
            }
            // The limit line is drawn only for the pre-processing residuals.
            m_spectrum.ShowLimit = info == DIAG_SPECTRAL_RES;
            TSData s = null;
            if (info == DIAG_SPECTRAL_SA)
            {
                // The SA series is differenced at lag 1 to make it stationary. The order is the D
                // of the SArima specification plus one when the RegArima model has mean
                // correction. Example: D = 1 with mean correction gives d = 2 and s.Delta(1, 2); D
                // = 0 without mean correction leaves s unchanged.
                s = m_document.Results.Decomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                SArimaModel m = m_document.Results.Seats.SArima;
                if (m == null)
                {
                    throw new TramoSeatsException("No decomposition");
                }
                int d = m.Specification.D;
                if (m_document.Results.PreProcessing.RegArima.StochasticComponent.MeanCorrection)
                {
                    ++d;
                }
                if (d > 0)
                {
                    s = s.Delta(1, d);
                }
            }
            else if (info == DIAG_SPECTRAL_IRR)
            {
                s = m_document.Results.Decomposition.Series(ComponentType.Irregular, ComponentInformation.Value);
            }
            else if (info == DIAG_SPECTRAL_RES)
            {
                s = m_document.Results.PreProcessing.Residuals.TSValues;
            }
            // A key outside the three spectral nodes leaves s null and ends in "Not available".
            if (s != null)
            {
                m_spectrum.Set(s);
            }
            else
            {
                throw new TramoSeatsException("Not available");
            }
            return m_spectrum;
        }

        /// <summary>
        /// Built at most once per document state, from m_processing (so under m_policy) over the
        /// estimation domain. The spans object is assigned before its SpanCount is checked.
        /// </summary>
        private void CreateSlidingSpans()
        {
            if (m_slidingSpans != null)
            {
                return;
            }
            CreateProcessing();
            m_slidingSpans = new SlidingSpans<ISeasonalAdjustment>(m_processing, m_document.EstimationDomain);
            if (m_slidingSpans.SpanCount == 0)
            {
                throw new TSException("Not enough observations to make sliding spans analysis");
            }
        }

        /// <summary>
        /// Checks run before any heavy work: missing trading-day or Easter regressors, or an empty
        /// name list, throw before CreateMovingProcessing is called.
        /// </summary>
        private Control CreateStabilityView(string node)
        {
            if (node == DIAG_STABILITY_TD && m_document.Results.PreProcessing.RegArima.X.TDRegsCount == 0)
            {
                throw new TSException("No information on trading days");
            }
            if (node == DIAG_STABILITY_EASTER && m_document.Results.PreProcessing.RegArima.X.Count(typeof(EasterVariable)) == 0)
            {
                throw new TSException("No information on easter effects");
            }
            List<string> names = new List<string>();
            InitStabilityNames(node, names);
            if (names.Count == 0)
            {
                throw new TSException("No information");
            }
            CreateMovingProcessing();
            double[][] actual = new double[names.Count][];
            for (int i = 0; i < actual.Length; ++i)
            {
                // Each name is looked up as a key in the moving processing. A null result is
                // skipped when the view is filled.
                actual[i] = m_mprocessing.MovingInfo(names[i]);
            }
            if (m_stabilityView == null)
            {
                rsltPanel.SuspendLayout();
                m_stabilityView = new StabilityView();
                m_stabilityView.BorderStyle = BorderStyle.Fixed3D;
                m_stabilityView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_stabilityView);
                rsltPanel.ResumeLayout();
            }
            else
            {
                // A reused view is reset so that series from the previously shown stability node
                // do not remain.
                m_stabilityView.Reset();
            }
            for (int j = 0; j < actual.Length; ++j)
            {
                if (actual[j] != null)
                {
                    m_stabilityView.Add(names[j], actual[j], null, false);
                }
            }
            m_stabilityView.Display();
            return m_stabilityView;
        }

        /// <summary>
        /// Fills names with the keys to read from the moving processing for a stability node. Any
        /// other node adds nothing, which CreateStabilityView reports as "No information".
        /// </summary>
        private void InitStabilityNames(string node, List<string> names)
        {
            if (node == DIAG_STABILITY_TD)
            {
                RegressionModel<SArimaStochasticComponent> reg = m_document.Results.PreProcessing.RegArima;
                RegressionItemSelection<GregorianCalendarVariables> gcal = reg.X.Select<GregorianCalendarVariables>();
                if (gcal.ItemsCount > 0)
                {
                    // Only the first Gregorian calendar item is inspected. A dimension above 2
                    // yields the seven day names, a dimension of 1 or 2 yields "Week Days", and 0
                    // yields none.
                    if (gcal[0].Item.Dim > 2)
                    {
                        names.Add("Monday");
                        names.Add("Tuesday");
                        names.Add("Wednesday");
                        names.Add("Thursday");
                        names.Add("Friday");
                        names.Add("Saturday");
                        names.Add("Sunday");
                    }
                    else if (gcal[0].Item.Dim > 0)
                    {
                        names.Add("Week Days");
                    }
                }
            }
            else if (node == DIAG_STABILITY_ARIMA)
            {
                SArimaStochasticComponent sarima = m_document.Results.PreProcessing.RegArima.StochasticComponent;
                // P and Q of 1, 2 or 3 add that many Phi or Theta names, and any other order adds
                // none. Example: P = 2, Q = 1 gives Phi[1], Phi[2], Theta[1].
                int max = sarima.P;
                switch (max)
                {
                    case 1: names.Add("Phi[1]"); break;
                    case 2: names.Add("Phi[1]"); names.Add("Phi[2]"); break;
                    case 3: names.Add("Phi[1]"); names.Add("Phi[2]"); names.Add("Phi[3]"); break;
                }
                max = sarima.Q;
                switch (max)
                {
                    case 1: names.Add("Theta[1]"); break;
                    case 2: names.Add("Theta[1]"); names.Add("Theta[2]"); break;
                    case 3: names.Add("Theta[1]"); names.Add("Theta[2]"); names.Add("Theta[3]"); break;
                }
                // Seasonal parameters are listed only when BP or BQ is exactly 1.
                if (sarima.BP == 1)
                {
                    names.Add("BPhi[1]");
                }
                if (sarima.BQ == 1)
                {
                    names.Add("BTheta[1]");
                }
            }
            else if (node == DIAG_STABILITY_EASTER)
            {
                names.Add("Easter");
            }
        }

        /// <summary>
        /// Serves the three sliding-span sub-nodes, which share one m_slidingSpans and one view.
        /// Only the displayed information and the threshold differ.
        /// </summary>
        private Control CreateSlidingSpansView(string node)
        {
            if (node == DIAG_SLIDINGSPANS_TD && m_document.Results.PreProcessing.RegArima.X.TDRegsCount == 0)
            {
                throw new TSException("No information on trading days");
            }
            if (m_slidingSpanView == null)
            {
                rsltPanel.SuspendLayout();
                m_slidingSpanView = new SlidingSpanView();
                m_slidingSpanView.BorderStyle = BorderStyle.Fixed3D;
                m_slidingSpanView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_slidingSpanView);
                rsltPanel.ResumeLayout();
            }
            // The view is emptied first. If CreateSlidingSpans or the validity check throws, no
            // earlier results stay attached to it.
            m_slidingSpanView.SetSlidingSpans(null);
            CreateSlidingSpans();
            InitSlidingSpan(node);
            if (m_slidingSpans.IsValid)
            {
                m_slidingSpanView.SetSlidingSpans(m_slidingSpans);
            }
            else
            {
                throw new TSException("Not enough information to make sliding spans analiysis");
            }
            return m_slidingSpanView;
        }

        /// <summary>
        /// Configures the view for one sliding-span node. The threshold starts at 0.03, which is
        /// kept as is for multiplicative decompositions.
        /// </summary>
        private void InitSlidingSpan(string node)
        {
            double thr = 0.03;
            // The mode comes from the reference estimation of the spans, not from the document
            // results.
            DecompositionMode mode = m_slidingSpans.ReferenceInfo.Mode;
            bool tcmode = mode == DecompositionMode.Multiplicative;
            string name = null;
            if (node == DIAG_SLIDINGSPANS_SEAS)
            {
                name = "S";
            }
            else if (node == DIAG_SLIDINGSPANS_TD)
            {
                name = "TDE";
            }
            else if (node == DIAG_SLIDINGSPANS_GSA)
            {
                name = "CSA";
            }
            m_slidingSpanView.InfoName = name;
            // In the non-multiplicative case, the 0.03 is scaled by the root mean square of the
            // raw series values, sqrt(sum of squares / n). Example: a series of constant 200 gives
            // 0.03 × 200 = 6.
            if (!tcmode)
            {
                CylaTec.Data.DescriptiveStatistics stats = new CylaTec.Data.DescriptiveStatistics(m_document.TS.TSData.Values);
                thr *= Math.Sqrt(stats.SumSquare / stats.Data.Length);
            }
            m_slidingSpanView.Threshold = thr;
            // Seasonal and trading-day spans compare levels: relative differences in
            // multiplicative mode, absolute ones otherwise.
            if (node == DIAG_SLIDINGSPANS_SEAS)
            {
                m_slidingSpanView.InfoName = "S";
                if (tcmode)
                {
                    m_slidingSpanView.Info = DiagnosticsInfo.RelativeDifference;
                }
                else
                {
                    m_slidingSpanView.Info = DiagnosticsInfo.AbsoluteDifference;
                }
            }
            else if (node == DIAG_SLIDINGSPANS_TD)
            {
                m_slidingSpanView.InfoName = "TDE";
                if (tcmode)
                {
                    m_slidingSpanView.Info = DiagnosticsInfo.RelativeDifference;
                }
                else
                {
                    m_slidingSpanView.Info = DiagnosticsInfo.AbsoluteDifference;
                }
            }
            else if (node == DIAG_SLIDINGSPANS_GSA)
            {
                m_slidingSpanView.InfoName = "CSA";
                if (tcmode)
                {
                    m_slidingSpanView.Info = DiagnosticsInfo.PeriodToPeriodGrowthDifference;
                }
                else
                {
                    m_slidingSpanView.Info = DiagnosticsInfo.PeriodToPeriodDifference;
                }
            }
        }

        /// <summary>
        /// Assembles the unobserved-components model from the Seats results, once per document
        /// state. It throws when no SArima model was estimated.
        /// </summary>
        private void CreateStandardDecomposition()
        {
            if (m_ucm != null)
            {
                return;
            }
            SeatsResults r = m_document.Results.Seats;
            SArimaModel sarima = r.SArima;
            if (sarima == null)
            {
                throw new TramoSeatsException("No decomposition");
            }
            List<ArimaModel> models = new List<ArimaModel>();
            ArimaModel am;
            // The components are always added in the fixed order trend, seasonal, transitory,
            // irregular. A missing component is replaced by this shared empty ArimaModel so
            // positions never shift. Example: with no transitory entry, the list is trend,
            // seasonal, no, irregular.
            ArimaModel no = new ArimaModel(null, null, null, 0);
            if (r.Models.TryGetValue("trend", out am))
            {
                models.Add(am);
            }
            else
            {
                models.Add(no);
            }
            if (r.Models.TryGetValue("seasonal", out am))
            {
                models.Add(am);
            }
            else
            {
                models.Add(no);
            }
            if (r.Models.TryGetValue("transitory", out am))
            {
                models.Add(am);
            }
            else
            {
                models.Add(no);
            }
            if (r.Models.TryGetValue("irregular", out am))
            {
                models.Add(am);
            }
            else
            {
                models.Add(no);
            }
            m_ucm = new UCModel(sarima, models);
            // The component descriptions are derived from the model just built, so they always
            // match m_ucm.
            m_cmpDescs = CmpDesc.SADesc(m_ucm);
        }

        /// <summary>
        /// m_wk depends on m_ucm, so the standard decomposition is built first. The null check
        /// stops construction when no model resulted.
        /// </summary>
        private void CreateFinalEstimators()
        {
            if (m_wk != null)
            {
                return;
            }
            CreateStandardDecomposition();
            if (m_ucm == null)
            {
                return;
            }
            m_wk = new InfiniteWKEstimators(m_ucm);
        }

        /// <summary>
        /// The remaining WK views follow the same scheme. The model or estimators are ensured
        /// first, a null means there is nothing to show, the control is created once, and Set is
        /// called on every display so it reflects the current cache.
        /// </summary>
        private Control CreateCmpsView()
        {
            CreateStandardDecomposition();
            if (m_ucm == null)
            {
                return null;
            }
            if (m_cwkVew == null)
            {
                rsltPanel.SuspendLayout();
                m_cwkVew = new UCArimaComponents();
                m_cwkVew.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_cwkVew);
                rsltPanel.ResumeLayout();
            }
            m_cwkVew.Set(m_ucm, m_cmpDescs);
            return m_cwkVew;

        }

        /// <summary>
        /// Shows the final estimators held in m_wk.
        /// </summary>
        private Control CreateFinalsView()
        {
            CreateFinalEstimators();
            if (m_wk == null)
            {
                return null;
            }
            if (m_fwkView == null)
            {
                rsltPanel.SuspendLayout();
                m_fwkView = new UCArimaFinals();
                m_fwkView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_fwkView);
                rsltPanel.ResumeLayout();
            }
            m_fwkView.Set(m_wk, m_cmpDescs);
            return m_fwkView;

        }

        /// <summary>
        /// Shows the preliminary estimators, built from the same m_wk as the final view.
        /// </summary>
        private Control CreatePreliminariesView()
        {
            CreateFinalEstimators();
            if (m_wk == null)
            {
                return null;
            }
            if (m_pwkView == null)
            {
                rsltPanel.SuspendLayout();
                m_pwkView = new UCArimaPreliminaries();
                m_pwkView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_pwkView);
                rsltPanel.ResumeLayout();
            }
            m_pwkView.Set(m_wk, m_cmpDescs);
            return m_pwkView;

        }

        /// <summary>
        /// Shows the errors analysis, from the same m_wk.
        /// </summary>
        private Control CreateErrorsView()
        {
            CreateFinalEstimators();
            if (m_wk == null)
            {
                return null;
            }
            if (m_ewkView == null)
            {
                rsltPanel.SuspendLayout();
                m_ewkView = new UCArimaErrors();
                m_ewkView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_ewkView);
                rsltPanel.ResumeLayout();
            }
            m_ewkView.Set(m_wk, m_cmpDescs);
            return m_ewkView;
        }

        /// <summary>
        /// Names of tree nodes to hide. It starts empty, and the list constructor replaces it with
        /// the caller's list object.
        /// </summary>
        System.Collections.Generic.List<string> m_DisabledItems = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Disabled nodes are collected here during traversal and removed afterwards, because
        /// removing a node while its parent's Nodes collection is being enumerated would alter that
        /// collection mid-loop.
        /// </summary>
        List<TreeNode> NodesToRemove = new List<TreeNode>();
        /// <summary>
        /// InitializeComponent must run first because it creates the commands wired here. The two
        /// "Visible Nodes" commands, one per context menu, share a handler.
        /// </summary>
        public TramoSeatsUI(System.Collections.Generic.List<string> DisabledItems)
        {
            InitializeComponent();
            m_DisabledItems = DisabledItems;
            nCommandVisibleNodes.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            nCommandvisiblenodes2.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            this.BuildTree();
        }

        public TramoSeatsUI()
        {
            InitializeComponent();
            nCommandVisibleNodes.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            nCommandvisiblenodes2.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            this.BuildTree();
        }

        void nCommandVisibleNodes_Click(object sender, CommandEventArgs e)
        {
            this.ShowVisibleNodesDlg();
        }

        /// <summary>
        /// Opens the selection dialog on m_DisabledItems. After OK, BuildTree reads m_DisabledItems
        /// again to lay out the tree.
        /// </summary>
        public void ShowVisibleNodesDlg()
        {
            ResultTreeSelectionUI rts = new ResultTreeSelectionUI();
            rts.Init(SAMethod.TramoSeats, m_DisabledItems);
            if (rts.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                this.BuildTree();
            }
        }

        /// <summary>
        /// Creates a node whose Name is the dispatch key and whose Text is the caption, and
        /// attaches it under parent when one is given. Roots are added to the tree by the caller.
        /// </summary>
        private static TreeNode Node(TreeNode parent, string name, string text)
        {
            TreeNode node = new TreeNode();
            node.Name = name;
            node.Text = text;
            if (parent != null)
            {
                parent.Nodes.Add(node);
            }
            return node;
        }

        /// <summary>
        /// The builders are static so that the public static BuildTree can produce the same layout
        /// in another tree.
        /// </summary>
        private static void BuildSummaryItems(NTreeView rsltNavigator)
        {
            TreeNode msummary = Node(null, MAIN_SUMMARY, "Main results");
            TreeNode chart = Node(msummary, MAIN_CHARTS, "Charts");
            TreeNode table = Node(msummary, MAIN_TABLE, "Table");
            TreeNode si = Node(msummary, MAIN_SI, "S-I ratio");
            rsltNavigator.Nodes.Add(msummary);
        }

        /// <summary>
        /// Residual statistics and distribution hang under the "Residuals" node, one level below
        /// the pre-processing root.
        /// </summary>
        private static void BuildPreProcessingItems(NTreeView rsltNavigator)
        {
            TreeNode psummary = Node(null, PREPROCESS_SUMMARY, "Pre-processing (Tramo)");
            TreeNode adjts = Node(psummary, PREPROCESSING_ADJUST, "Pre-adjustment series");
            TreeNode arima = Node(psummary, PREPROCESSING_ARIMA, "Arima");
            TreeNode regs = Node(psummary, PREPROCESSING_REGS, "Regressors");
            // residuals
            TreeNode res = Node(psummary, PREPROCESS_RES, "Residuals");
            TreeNode stats = Node(res, PREPROCESS_RES_STATS, "Statistics");
            TreeNode dist = Node(res, PREPROCESS_RES_DIST, "Distribution");
            rsltNavigator.Nodes.Add(psummary);
        }

        private static void BuildDecompositionItems(NTreeView rsltNavigator)
        {
            TreeNode dsummary = Node(null, DECOMP_SUMMARY, "Decomposition (Seats)");
            TreeNode stochts = Node(dsummary, DECOMP_STOCH, "Stochastic series");
            TreeNode dmtest = Node(dsummary, DECOMP_DIAGS, "Model-based tests");
            TreeNode wkf = Node(dsummary, DECOMP_WK, "WK analysis");
            TreeNode wkfcmp = Node(wkf, DECOMP_CMPS, "Components");
            TreeNode fests = Node(wkf, DECOMP_FINALS, "Final estimators");
            TreeNode pests = Node(wkf, DECOMP_PRELIMINARY, "Preliminary estimators");
            TreeNode errs = Node(wkf, DECOMP_ERRORS, "Errors analysis");
            rsltNavigator.Nodes.Add(dsummary);
        }

        /// <summary>
        /// DIAG_HISTORY_GSA has a dispatch branch in DisplayResult, but no node is created for it
        /// here.
        /// </summary>
        private static void BuildDiagnosticsItems(NTreeView rsltNavigator)
        {
            TreeNode diag = Node(null, DIAG_SUMMARY, "Diagnostics");
            TreeNode diags = Node(diag, DIAG_SEAS, "Seasonality tests");
            TreeNode spectral = Node(diag, DIAG_SPECTRAL, "Spectral analysis");
            TreeNode resspec = Node(spectral, DIAG_SPECTRAL_RES, "Residuals");
            TreeNode irrspec = Node(spectral, DIAG_SPECTRAL_IRR, "Irregular");
            TreeNode saspec = Node(spectral, DIAG_SPECTRAL_SA, "SA series (stationary)");
            TreeNode hist = Node(diag, DIAG_HISTORY, "Revisions history");
            TreeNode hsa = Node(hist, DIAG_HISTORY_SA, "SA series");
            TreeNode ht = Node(hist, DIAG_HISTORY_TREND, "Trend");
            TreeNode sspans = Node(diag, DIAG_SLIDINGSPANS, "Sliding spans");
            TreeNode ss = Node(sspans, DIAG_SLIDINGSPANS_SEAS, "Seasonal");
            TreeNode std = Node(sspans, DIAG_SLIDINGSPANS_TD, "Trading days");
            TreeNode sg = Node(sspans, DIAG_SLIDINGSPANS_GSA, "SA series (changes)");
            TreeNode stb = Node(diag, DIAG_STABILITY, "Model stability");
            TreeNode stb1 = Node(stb, DIAG_STABILITY_TD, "Trading days");
            TreeNode stb2 = Node(stb, DIAG_STABILITY_EASTER, "Easter");
            TreeNode stb3 = Node(stb, DIAG_STABILITY_ARIMA, "Arima");
            rsltNavigator.Nodes.Add(diag);
        }

        /// <summary>
        /// Post-order walk: children are visited before their parent. A disabled parent is removed
        /// together with all of its children, even ones not listed.
        /// </summary>
        void RemoveDisabledNodes(TreeNode node)
        {
            foreach (TreeNode n in node.Nodes)
                RemoveDisabledNodes(n);

            if (m_DisabledItems.Contains(node.Name))
                this.NodesToRemove.Add(node);
        }

        /// <summary>
        /// The tree is cleared and rebuilt from scratch, then removals are applied after the walk
        /// over every root.
        /// </summary>
        private void BuildTree()
        {
            rsltNavigator.Nodes.Clear();
            BuildSummaryItems(rsltNavigator);
            BuildPreProcessingItems(rsltNavigator);
            BuildDecompositionItems(rsltNavigator);
            BuildDiagnosticsItems(rsltNavigator);

            foreach (TreeNode n in rsltNavigator.Nodes)
                RemoveDisabledNodes(n);

            foreach (TreeNode node in NodesToRemove)
                node.Remove();
        }

        /// <summary>
        /// Builds the same layout into a caller's tree without clearing it first. Instead of
        /// removing disabled nodes, it marks them through check boxes.
        /// </summary>
        public static void BuildTree(NTreeView rsltNavigator, List<string> DisabledItems)
        {
            BuildSummaryItems(rsltNavigator);
            BuildPreProcessingItems(rsltNavigator);
            BuildDecompositionItems(rsltNavigator);
            BuildDiagnosticsItems(rsltNavigator);
            foreach (TreeNode n in rsltNavigator.Nodes)
                UncheckDisabledNodes(n, DisabledItems);
        }

        /// <summary>
        /// Each node's check state depends only on its own name: a child stays checked under an
        /// unchecked parent unless it is listed itself.
        /// </summary>
        static void UncheckDisabledNodes(TreeNode node, List<string> DisabledItems)
        {
            foreach (TreeNode n in node.Nodes)
                UncheckDisabledNodes(n, DisabledItems);

            if (DisabledItems.Contains(node.Name))
                node.Checked = false;
            else
                node.Checked = true;
        }

        /// <summary>
        /// Gets or sets the seats results 
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public TramoSeatsDocument Document
        {
            get
            {
                return m_document;
            }
            // The order matters. The old document is detached and the caches are cleared, the new
            // one is stored and subscribed, the header controls are updated, and then the selected
            // node is redisplayed.
            set
            {
                RemoveDocument();
                m_document = value;
                SetDocument();
                if (m_document != null)
                {
                    tsMonikerView.TS = m_document.TS;
                    if (m_document.Specification != null)
                    {
                        nSpec.Text = m_document.Specification.ToString();
                    }
                }
                if (m_summary != null)
                {
                    m_summary.Document = value;
                }
                DisplayResult();
            }
        }

        /// <summary>
        /// Unsubscribes from the current document and clears cached results. Dispose calls it too,
        /// so the document's Changed event no longer points at this control.
        /// </summary>
        private void RemoveDocument()
        {
            if (m_document == null)
            {
                return;
            }
            m_document.Changed -= Changed;
            Clear();
        }

        private void SetDocument()
        {
            if (m_document == null)
            {
                return;
            }
            m_document.Changed += Changed;
        }

        /// <summary>
        /// Ignores events from any other document and TSDocumentEvent.None. For every other event,
        /// cached results are dropped and the current node is rebuilt; a Spec event also refreshes
        /// the specification label.
        /// </summary>
        private void Changed(ITSDocument doc, TSDocumentEvent ev, object spec)
        {
            if (doc != m_document || ev == TSDocumentEvent.None)
            {
                return;
            }
            if (m_document != null && m_document.TS != null)
            {
                tsMonikerView.TS = m_document.TS;
            }
            if (ev == TSDocumentEvent.Spec)
            {
                nSpec.Text = m_document.Specification.ToString();
            }
            Clear();
            DisplayResult();
        }

        /// <summary>
        /// Drops only computed data. The views, m_policy and m_cur survive and are refilled on the
        /// next display.
        /// </summary>
        private void Clear()
        {
            m_history = null;
            m_processing = null;
            m_mprocessing = null;
            m_slidingSpans = null;
            m_stats = null;
            m_cmpDescs = null;
            m_ucm = null;
            m_wk = null;
        }

        /// <summary>
        /// Returns the control for a node key, or null. A null return makes Show hide every view;
        /// group nodes such as DIAG_SPECTRAL, DIAG_HISTORY, DIAG_STABILITY and DECOMP_WK have no
        /// branch and land there.
        /// </summary>
        private Control DisplayResult(string node)
        {
            // Without a parent form there is no cursor to switch, so nothing is displayed until
            // the control is hosted.
            if (ParentForm == null || m_document == null || m_document.TS == null) // design mode
            {
                return null;
            }
            if (m_document.Results == null)
            {
                return CreateMessage("Invalid processing");
            }
            // The previous cursor is saved so that the finally block restores it after every
            // return or exception.
            Cursor ct = ParentForm.Cursor;
            try
            {
                ParentForm.Cursor = AdvancedCursors.WaitCursor;
                if (node == MAIN_SUMMARY)
                {
                    return CreateSummary();
                }
                if (node == MAIN_CHARTS)
                {
                    return CreateMainCharts();
                }
                if (node == MAIN_TABLE || node == DECOMP_STOCH || node == PREPROCESSING_ADJUST || node == PREPROCESSING_REGS)
                {
                    return CreateTable(node);
                }
                if (node == DIAG_HISTORY_SA)
                {
                    return CreateHistory("CSA");
                }
                if (node == DIAG_HISTORY_TREND)
                {
                    return CreateHistory("CT");
                }
                if (node == DIAG_HISTORY_GSA)
                {
                    return CreateHistory("CAL");
                }
                if (node == PREPROCESS_SUMMARY || node == DECOMP_SUMMARY || node == DIAG_SLIDINGSPANS
                        || node == PREPROCESS_RES_STATS
                        || node == DIAG_SEAS || node == DIAG_SUMMARY || node == DECOMP_DIAGS
                    )
                {
                    return CreateRTFDocument(node);
                }
                if (node == PREPROCESSING_ARIMA)
                {
                    return CreateArima();
                }
                if (node == MAIN_SI)
                {
                    return CreateSI();
                }
                if (node == PREPROCESS_RES)
                {
                    return CreateResView();
                }
                if (node == PREPROCESS_RES_DIST)
                {
                    return CreateResDistributionView();
                }
                if (node == DIAG_SPECTRAL_IRR || node == DIAG_SPECTRAL_RES || node == DIAG_SPECTRAL_SA)
                {
                    return CreateSpectrum(node);
                }
                if (node == DIAG_SLIDINGSPANS_TD || node == DIAG_SLIDINGSPANS_SEAS || node == DIAG_SLIDINGSPANS_GSA
                    )
                {
                    return CreateSlidingSpansView(node);
                }
                if (node == DIAG_STABILITY_TD || node == DIAG_STABILITY_EASTER
                        || node == DIAG_STABILITY_ARIMA
                    )
                {
                    return CreateStabilityView(node);
                }
                if (node == DECOMP_CMPS)
                {
                    return CreateCmpsView();
                }
                if (node == DECOMP_FINALS)
                {
                    return CreateFinalsView();
                }
                if (node == DECOMP_PRELIMINARY)
                {
                    return CreatePreliminariesView();
                }
                if (node == DECOMP_ERRORS)
                {
                    return CreateErrorsView();
                }
                return null;
            }
            catch (Exception exc)
            {
                return CreateMessage(exc.Message);
            }
            finally
            {
                ParentForm.Cursor = ct;
            }

        }

        /// <summary>
        /// Makes sure the RTF box exists, then fills it with an ErrorMessage document built from
        /// msg.
        /// </summary>
        private Control CreateMessage(string msg)
        {
            CreateRTFDocument(null);
            ErrorMessage v = new ErrorMessage(msg, null);
            Document doc = new Document();
            StringWriter w = new StringWriter();
            v.Document.Write(w);
            m_rtfView.Rtf = w.ToString();
            return m_rtfView;
        }

        /// <summary>
        /// Re-renders whatever node is selected; the document setter and Changed use it. Nothing
        /// happens when no node is selected.
        /// </summary>
        private void DisplayResult()
        {
            TreeNode node = rsltNavigator.SelectedNode;
            if (node != null)
            {
                Control v = DisplayResult(node.Name);
                Show(v);
            }
        }

        private void rsltNavigator_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Control v = DisplayResult(e.Node.Name);
            Show(v);
        }

        /// <summary>
        /// Every view is docked Fill in rsltPanel, so the one brought to front covers the others. A
        /// null hides all of them, leaving an empty panel.
        /// </summary>
        private void Show(Control ctrl)
        {
            if (ctrl == null)
            {
                foreach (Control cc in rsltPanel.Controls)
                {
                    cc.Visible = false;
                }
            }
            else
            {
                ctrl.Visible = true;
                ctrl.BringToFront();
            }
        }

        /// <summary>
        /// Selecting the first root raises AfterSelect, which displays it.
        /// </summary>
        private void TramoSeatsUI_Load(object sender, EventArgs e)
        {
            rsltNavigator.SelectedNode = rsltNavigator.Nodes[0];
        }

        /// <summary>
        /// Pushes the series picked in the moniker view into the document.
        /// </summary>
        private void tsMonikerView_Changed(TSEvent ev, object sender)
        {
            if (m_document != null)
            {
                m_document.TS = tsMonikerView.TS;
            }
        }

        /// <summary>
        /// Check marks follow m_policy: Parameters means Fixed, Outliers means FreeParameters,
        /// Complete means Complete.
        /// </summary>
        private void nTramoMenu_Showing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            nRParameters.Checked = m_policy == EstimationPolicyType.Fixed;
            nROutliers.Checked = m_policy == EstimationPolicyType.FreeParameters;
            nRComplete.Checked = m_policy == EstimationPolicyType.Complete;
        }

        private void nRComplete_Click(object sender, CommandEventArgs e)
        {
            SetPolicy(EstimationPolicyType.Complete);
        }

        private void nROutliers_Click(object sender, CommandEventArgs e)
        {
            SetPolicy(EstimationPolicyType.FreeParameters);
        }

        private void nRParameters_Click(object sender, CommandEventArgs e)
        {
            SetPolicy(EstimationPolicyType.Fixed);
        }

        /// <summary>
        /// A repeated choice is ignored. Otherwise the processing and history are dropped so they
        /// are rebuilt under the new policy.
        /// </summary>
        private void SetPolicy(EstimationPolicyType type)
        {
            if (m_policy == type)
            {
                return;
            }
            m_policy = type;
            m_processing = null;
            m_history = null;
            if (m_historyView != null)
            {
                // The history view is removed from the panel and recreated. When one existed and a
                // history node was remembered, that node is redisplayed at once.
                rsltPanel.Controls.Remove(m_historyView);
                m_historyView = null;
                if (m_cur != null)
                {
                    Control v = DisplayResult(m_cur);
                    Show(v);
                }
            }
        }

        /// <summary>
        /// Acts only on right-clicks, and uses the currently selected node, not the node under the
        /// pointer. The history group and its children get the revision-policy menu, and every
        /// other node gets the tree options menu.
        /// </summary>
        private void rsltNavigator_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            TreeNode n = rsltNavigator.SelectedNode;
            if (n != null && (n.Name == DIAG_HISTORY || (n.Parent != null && n.Parent.Name == DIAG_HISTORY)))
            {
                m_cur = n.Name;
                nTramoMenu.Show(Control.MousePosition);
            }
            else
            {
                nTreeOptionMenu.Show(Control.MousePosition);
            }
        }

        /// <summary>
        /// Tries the dropped data in priority order. First comes a single SA processing item whose
        /// estimation specification is a TRAMO-SEATS Specification: it is processed at once, and
        /// its series, specification and results are set together. Then a bare specification, then
        /// a series. Data matching none of these is ignored.
        /// </summary>
        private void rsltNavigator_DragDrop(object sender, DragEventArgs e)
        {
            IDataObject iData = e.Data;
            SAProcessing proc = SAProcessingDataObject.Decode(iData);
            if (proc != null && proc.Count == 1)
            {
                Specification sp = proc[0].EstimationSpecification as Specification;
                if (sp != null)
                {
                    m_document.Set(proc[0].Series, sp, proc[0].Process() as TramoSeatsResults);
                    return;
                }
            }
            Specification spec = SASpecificationDataObject.Decode(iData) as Specification;
            if (spec != null)
            {
                m_document.Specification = spec;
                return;
            }
            CylaTec.TimeSeries.SimpleTS.Series.TS ts = CylaTec.Fmt.TSCollectionFormatters.Instance.CreateTS(iData);
            if (ts != null)
            {
                m_document.TS = ts;
                return;
            }
        }

        /// <summary>
        /// Copy is offered for a specification whose runtime type is exactly Specification, so
        /// subclasses are excluded. It is also offered for data that formats into a series;
        /// anything else gets None.
        /// </summary>
        private void rsltNavigator_DragEnter(object sender, DragEventArgs e)
        {
            ISASpecification spec = SASpecificationDataObject.Decode(e.Data);
            if (spec != null && spec.GetType() == typeof(Specification))
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }
            CylaTec.TimeSeries.SimpleTS.Series.TS ts = CylaTec.Fmt.TSCollectionFormatters.Instance.CreateTS(e.Data);
            if (ts != null)
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }
            e.Effect = DragDropEffects.None;
        }


    }

}
