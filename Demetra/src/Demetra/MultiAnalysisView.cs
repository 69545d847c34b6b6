/*
 * Hosts a batch seasonal-adjustment run and shows its results in three tabs: the embedded
 * processing control, per-frequency summary reports, and a matrix view. When the run finishes,
 * results are grouped into RegArima reports keyed by frequency, one dictionary per method, and
 * each item's result is expanded into an InformationSet keyed by item key. Two trees built from
 * the report dictionaries have frequency leaves; picking one renders an RTF report or refills five
 * ListViews, one row per series, with the item key kept in the row Tag. Batch and item change
 * events clear or patch these caches, and are first moved onto the UI thread through Invoke when
 * needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;


using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.SAProcessing;
using System.Globalization;
using TSSAdvancedUI;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Regression;


namespace Demetra
{
    /// <summary>
    /// Most public members forward to processingUI. The rest build and display reports and matrices
    /// from the three dictionaries declared below.
    /// </summary>
    public class MultiAnalysisView : UserControl
    {
        /// <summary>
        /// Raised with WKState.Processed after a finished run, and with WKState.Modified after any
        /// batch operation other than Refresh. It is null when nobody subscribes, so every raise
        /// checks it first.
        /// </summary>
        internal event StateChanged Changed;

        /// <summary>
        /// Header text for the t-statistic column that follows each coefficient column in the ARMA
        /// and calendar tables.
        /// </summary>
        private const string T = "t-stat";

        #region X12 constants

        // main int result indexes
        private const int MAIN_INT = 8,

            // main double result indexes
            MAXBIAS = 1,
            SKEWNESS = 2, KURTOSIS = 3,
            LB = 4, LBS = 5, LB2 = 6,
            TD_PEAK = 7, S_PEAK = 8,
            TD_VPEAK = 9, S_VPEAK = 10, S_VAR = 11, I_VAR = 12, SI_CORR = 13,

            M_START = 11;
        #endregion

        /// <summary>
        /// Tramo-Seats ARMA headers: three regular AR, three regular MA, one seasonal AR and one
        /// seasonal MA name, each followed by a t column, giving 16 entries. UpdateArma writes its
        /// cells in this same order, and the same names are the keys it reads from the "arima"
        /// subset.
        /// </summary>
        private static string[] ARMA_COL_TS = new string[] { 
                RegArimaDetails.I_PHI[0], T,
                RegArimaDetails.I_PHI[1], T,
                RegArimaDetails.I_PHI[2], T,
                RegArimaDetails.I_TH[0], T,
                RegArimaDetails.I_TH[1], T,
                RegArimaDetails.I_TH[2], T,
                RegArimaDetails.I_BPHI[0], T,
                RegArimaDetails.I_BTH[0], T
        };
        /// <summary>
        /// X12 variant with four regular AR and four regular MA terms, giving 20 entries. It must
        /// stay in step with the loop counts in UpdateArma.
        /// </summary>
        private static string[] ARMA_COL_X12 = new string[] { 
                RegArimaDetails.I_PHI[0], T,
                RegArimaDetails.I_PHI[1], T,
                RegArimaDetails.I_PHI[2], T,
                RegArimaDetails.I_PHI[3], T,
                RegArimaDetails.I_TH[0], T,
                RegArimaDetails.I_TH[1], T,
                RegArimaDetails.I_TH[2], T,
                RegArimaDetails.I_TH[3], T,
                RegArimaDetails.I_BPHI[0], T,
                RegArimaDetails.I_BTH[0], T
        };
        /// <summary>
        /// Only its length is read. UpdateMain pads each row to Length + 2 subitems (indexes 0 to
        /// 12), which matches the thirteen designer columns of nresMatrix.
        /// </summary>
        private static string[] MAIN_INFO = new string[] { 
                "log", "mu", "P", "D", "Q", "BP", "BD", "BQ", "SE (res)", "Q-val", "BIC" };

        /// <summary>
        /// Calendar headers for Tramo-Seats: seven trading-day coefficient/t pairs, then easter and
        /// its t (16 entries). Rows are padded to Length + 1 subitems because column 0 holds the
        /// series name.
        /// </summary>
        private static string[] CAL_INFO_TS = new string[] {
                RegArimaDetails.I_TD_LIST[0], T,
                RegArimaDetails.I_TD_LIST[1], T,
                RegArimaDetails.I_TD_LIST[2], T,
                RegArimaDetails.I_TD_LIST[3], T,
                RegArimaDetails.I_TD_LIST[4], T,
                RegArimaDetails.I_TD_LIST[5], T,
                RegArimaDetails.I_TD_LIST[6], T,
                "easter", T
        };
        /// <summary>
        /// X12 calendar headers add "lpadjust" in front and "easterduration" at the end (18
        /// entries). That leading column is why UpdateCalendar starts writing at column 2 for X12.
        /// </summary>
        private static string[] CAL_INFO_X12 = new string[] { 
                "lpadjust", 
                RegArimaDetails.I_TD_LIST[0], T,
                RegArimaDetails.I_TD_LIST[1], T,
                RegArimaDetails.I_TD_LIST[2], T,
                RegArimaDetails.I_TD_LIST[3], T,
                RegArimaDetails.I_TD_LIST[4], T,
                RegArimaDetails.I_TD_LIST[5], T,
                RegArimaDetails.I_TD_LIST[6], T,
                "easter", T,
                "easterduration"
        };

        /// <summary>
        /// Frequencies offered in the trees, in display order. A report for a frequency missing
        /// from this array never gets a tree node.
        /// </summary>
        private readonly static int[] FREQ = new int[] { 2, 3, 4, 6, 12 };
        /// <summary>
        /// Labels parallel to FREQ; index i labels FREQ[i], so both arrays must keep the same
        /// length and order.
        /// </summary>
        private readonly static string[] SFREQ = new string[] { "Half-Year", "Quadri-monthly", "Quarterly", "Bi-montlhy", "Monthly" };

        /// <summary>
        /// TRS and X12 are used as tree node text, and the AfterSelect handlers compare the parent
        /// node's text against them. Changing one changes both the display and the dispatch. OK is
        /// the marker written into the visual-peak test cells.
        /// </summary>
        private const string TRS = "Tramo-Seats",
            X12 = "X12",
            X13 = "X13",
            REPORTS = "Reports", ANALYSIS = "Analysis", OK = "x";

        /// <summary>
        /// Tramo-Seats test headers. Header i lands in subitem i + 1, so "max bias" is MAXBIAS (1),
        /// and so on up to "s-i corr" at SI_CORR (13).
        /// </summary>
        private static string[] TESTS_TS = new[]{

                "max bias",

                "skewness", "kurtosis", "ljung-box", "lb on seas.", "lb on sq.",
                "td peak", "seas peak", "visual td peak", "visual s. peak",
                "s_var", "i var", "s-i corr"};

        /// <summary>
        /// X12 test headers. The first ten match the Tramo-Seats ones; m1 onward start at M_START
        /// (11). With 23 entries, rows are padded to subitem index 23.
        /// </summary>
        private static string[] TESTS_X12 = new[]{

                "max bias", 

                "skewness", "kurtosis", "ljung-box", "lb on seas.", "lb on sq.",
                "td peak", "seas peak", "visual td peak", "visual s. peak",

                "m1", "m2", "m3", "m4", "m5", "m6", "m7", "m8", "m9", "m10", "m11", "q", "q-m2"};

        /// <summary>
        /// One RegArimaReport per frequency, aggregating every Tramo-Seats result of that
        /// frequency. Filled by MakeReports and emptied by ClearReports.
        /// </summary>
        private Dictionary<int, RegArimaReport> m_tsreports = new Dictionary<int, RegArimaReport>();
        /// <summary>
        /// Same as above for X12 results, but only those that have a PreProcessing part.
        /// </summary>
        private Dictionary<int, RegArimaReport> m_x12reports = new Dictionary<int, RegArimaReport>();
        /// <summary>
        /// Per-item result details keyed by SAItem.Key. An item without a result still gets an
        /// entry, holding an empty set.
        /// </summary>
        private Dictionary<int, InformationSet> m_details = new Dictionary<int, InformationSet>();

        public MultiAnalysisView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards new items to the embedded batch control.
        /// </summary>
        public void Add(IList<SAItem> items)
        {
            processingUI.Add(items, true);
        }
        #region operations

        public bool IsRunning
        {
            get { return processingUI.IsRunning; }
        }

        /// <summary>
        /// Drag-and-drop is delegated entirely to the embedded batch control; the base UserControl
        /// value is never touched.
        /// </summary>
        public override bool AllowDrop
        {
            get
            {
                return processingUI.AllowDrop;
            }
            set
            {
                processingUI.AllowDrop = value;
            }
        }

        /// <summary>
        /// Clears every cached report and matrix first, so results from an earlier run cannot be
        /// shown while the new one runs. processingUI_Finished rebuilds them.
        /// </summary>
        public bool Start()
        {
            ClearReports(true);
            // switch to processing view
            nTabs.SelectedTab = procPage;

            // Returns whatever the batch control reports for starting.
            return processingUI.Start();
        }
        public void Stop()
        {
            processingUI.Stop();
        }
        public void CloseProcessingMonitor()
        {
            processingUI.CloseProcessingMonitor();
        }
        public void SetOrder(SAItemComparer.Criterion criterion)
        {
            processingUI.Sort(criterion, true);
        }
        public void CloseEditors()
        {
            processingUI.CloseDetails();
        }
        public void RefreshInfo()
        {
            processingUI.RefreshInfo();
        }
        /// <summary>
        /// Re-estimates with the given policy, then discards all caches and restarts processing;
        /// the Finished handler rebuilds the views afterwards.
        /// </summary>
        public void Refresh(EstimationPolicyType policy, bool all)
        {
            // switch to processing view
            nTabs.SelectedTab = procPage;

            // When all is false, only the items currently selected in the batch control are
            // re-estimated.
            if (all)
                processingUI.Processing.Refresh(policy);
            else
                processingUI.Processing.Refresh(processingUI.Selection, policy);
            // Clearing comes after the refresh call, so any change event it raises in between
            // cannot leave stale matrices.
            ClearReports(true);
            RedrawAll();
            processingUI.Start();
        }
        /// <summary>
        /// Applies the priority definition to every item, or only to the current selection.
        /// </summary>
        public void SetPriority(bool all, SAItemPriorityDefinition def)
        {
            IList<SAItem> sel = all ? processingUI.Processing.Items() : processingUI.Selection;
            processingUI.SetPriority(sel, def);
        }

        /// <summary>
        /// Hidden from editor IntelliSense, but it reads and replaces the batch control's
        /// processing object directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public SAProcessing Processing
        {
            get {return this.processingUI.Processing;}
            set { this.processingUI.Processing = value; }
        }


        #endregion
        #region drawing
        public bool HasSelection
        {
            get { return processingUI.HasSelection; }
        }
        /// <summary>
        /// Redraws the batch control's grid and then refreshes its info display.
        /// </summary>
        public void RedrawAll()
        {
            processingUI.RedrawAll();
            processingUI.RefreshInfo();
        }
        /// <summary>
        /// The summary and matrix trees have the same shape, because both are built only from the
        /// report dictionaries.
        /// </summary>
        public void DisplaySummaries()
        {
            DisplayTree(analysisTree);
        }
        /// <summary>
        /// The matrix tree therefore lists only frequencies that have a report, even when m_details
        /// holds items of other frequencies.
        /// </summary>
        public void DisplayMatrices()
        {
            DisplayTree(matrixTree);
        }
        /// <summary>
        /// Builds Reports &gt; method &gt; frequency. Only frequency leaves get a Tag (the int
        /// frequency), which is how the AfterSelect handlers tell leaves from inner nodes.
        /// </summary>
        private void DisplayTree(TreeView tv)
        {
            tv.Nodes.Clear();
            // The root is always added, so an empty run still shows a lone "Reports" node.
            TreeNode report = new TreeNode(REPORTS);
            // A method node is created only when that method has at least one report.
            if (m_tsreports.Count > 0)
            {
                TreeNode tramoseats = new TreeNode(TRS);
                for (int i = 0; i < FREQ.Length; ++i)
                {
                    if (m_tsreports.ContainsKey(FREQ[i]))
                    {
                        TreeNode freq = new TreeNode(SFREQ[i]);
                        // AfterSelect unboxes this Tag back to int, so it must stay an int.
                        freq.Tag = FREQ[i];
                        tramoseats.Nodes.Add(freq);
                    }
                }
                report.Nodes.Add(tramoseats);
            }
            if (m_x12reports.Count > 0)
            {
                TreeNode x12 = new TreeNode(X12);
                for (int i = 0; i < FREQ.Length; ++i)
                {
                    if (m_x12reports.ContainsKey(FREQ[i]))
                    {
                        TreeNode freq = new TreeNode(SFREQ[i]);
                        freq.Tag = FREQ[i];
                        x12.Nodes.Add(freq);
                    }
                }
                report.Nodes.Add(x12);
            }
            // Clearing at the top keeps repeated calls from duplicating nodes.
            tv.Nodes.Add(report);
        }

        /// <summary>
        /// Groups every processed item's result by method and frequency. It does not clear the
        /// dictionaries: callers empty them first, otherwise an item's result would be added to its
        /// report a second time.
        /// </summary>
        public void MakeReports()
        {
            foreach (SAItem item in Processing.Items())
            {
                // Ignore invalid items
                ISeasonalAdjustment result = SAManager.Instance.Result(item);
                // Items with no result, for example ones not yet processed, are left out of every
                // report.
                if (result == null) continue;

                int f = item.Series.TSData.Frequency;
                TramoSeatsResults tramo = result as TramoSeatsResults;
                if (tramo != null)
                {
                    RegArimaReport report;
                    // Creates the frequency's report on first use. For example, three monthly
                    // Tramo-Seats items give one report at key 12 holding three results.
                    if (!m_tsreports.TryGetValue(f, out report))
                    {
                        report = new RegArimaReport(f);
                        m_tsreports.Add(f, report);
                    }
                    report.Add(tramo);
                }
                else
                {
                    X12Results x12 = result as X12Results;
                    // X12 results without PreProcessing are not added. A frequency whose only X12
                    // items lack it gets no X12 node in either tree.
                    if (x12 != null && x12.PreProcessing != null)
                    {
                        RegArimaReport report;
                        if (!m_x12reports.TryGetValue(f, out report))
                        {
                            report = new RegArimaReport(f);
                            m_x12reports.Add(f, report);
                        }
                        report.Add(x12);
                    }
                }
            }
        }

        /// <summary>
        /// Only frequency leaves carry a Tag. The parent's text picks the report dictionary, and
        /// the report is written as RTF into a StringWriter and then loaded into reportTB.
        /// </summary>
        private void analysisTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                // Leaves always have a method node as parent, so Parent is set whenever Tag is.
                if (e.Node.Parent.Text == TRS)
                {
                    int freq = (int)e.Node.Tag;
                    StringWriter writer = new StringWriter();
                    // Any path that clears the dictionaries also clears analysisTree, so a
                    // selectable leaf always has its report.
                    new RegArimaReportDocument(TRS, m_tsreports[freq]).Document.Write(writer);
                    reportTB.Rtf = writer.ToString();

                }
                else if (e.Node.Parent.Text == X12)
                {
                    int freq = (int)e.Node.Tag;

                    StringWriter writer = new StringWriter();
                    new RegArimaReportDocument(X12, m_x12reports[(int)e.Node.Tag]).Document.Write(writer);
                    reportTB.Rtf = writer.ToString();
                }
            }
        }

        /// <summary>
        /// Order matters: caches are emptied, then reports and details are built, and only then the
        /// trees, since DisplayTree reads the report dictionaries.
        /// </summary>
        private void processingUI_Finished(SAProcessing processing)
        {
            // Clearing with true also drops m_details; MakeDetails would throw on a key that is
            // still present.
            ClearReports(true);
            MakeReports();
            MakeDetails();
            DisplaySummaries();
            DisplayMatrices();
            // The summary and matrix pages are made visible only once there is something to show.
            summaryPage.Visible = true;
            matrixPage.Visible = true;
            // Listeners learn that the workspace now holds processed results.
            if (Changed != null)
                Changed(WKState.Processed);
        }
        #endregion

        /// <summary>
        /// The batch control may raise this from another thread. Invoke runs the handler
        /// synchronously on the UI thread because it touches controls.
        /// </summary>
        private void processingUI_Changed(SABatchOperation op)
        {
            // InvokeRequired is true off the UI thread; without the marshal, clearing tree nodes
            // there would cross threads.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<SABatchOperation>(SafeProcessingUI_Changed),
                        new object[] { op });
                // The return keeps the handler from running a second time on the calling thread.
                return;
            }
            SafeProcessingUI_Changed(op);

        }

        /// <summary>
        /// A Refresh operation is ignored here because Refresh(policy, all) already clears and
        /// restarts.
        /// </summary>
        private void SafeProcessingUI_Changed(SABatchOperation op)
        {
            // Any other batch operation invalidates the summary reports and marks the workspace as
            // modified.
            if (op != SABatchOperation.Refresh)
            {
                // A Modify keeps details and matrices, which ItemChanged patches row by row; every
                // other operation clears them as well.
                ClearReports(op != SABatchOperation.Modify);
                if (Changed != null)
                    Changed(WKState.Modified);
            }
        }

        /// <summary>
        /// Rebuilds whatever cache is empty. With a batch holding only Tramo-Seats items,
        /// m_x12reports stays empty, so every call rebuilds both report sets.
        /// </summary>
        private void CheckReports()
        {
            // Either dictionary being empty triggers a full rebuild of both.
            if (m_tsreports.Count == 0 || m_x12reports.Count == 0)
            {
                m_tsreports.Clear();
                m_x12reports.Clear();
                MakeReports();
                DisplaySummaries();
            }

            // Details are rebuilt only when the cache is empty. A partly patched cache is kept as
            // it is, and the matrix tree is redrawn with it.
            if (m_details.Count == 0)
            {
                MakeDetails();
                DisplayMatrices();
            }
        }

        #region details

        /// <summary>
        /// Fills m_details with one InformationSet per item from its result. Dictionary.Add throws
        /// on a duplicate key, so the cache must be empty beforehand; every caller clears it first.
        /// </summary>
        public void MakeDetails()
        {
            foreach (SAItem item in Processing.Items())
            {
                InformationSet details = new InformationSet();
                ISeasonalAdjustment result = SAManager.Instance.Result(item);
                // Items without a result still get an empty set, so their matrix rows are created
                // but show no values.
                if (result != null)
                    result.Fill(details);
                // Keyed by SAItem.Key, which is also the Tag of every matrix row built from this
                // entry.
                m_details.Add(item.Key, details);
            }
        }

        /// <summary>
        /// Same marshalling as processingUI_Changed, since this can also be raised off the UI
        /// thread.
        /// </summary>
        private void processingUI_ItemChanged(SAItem newitem, SAItem olditem)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<SAItem, SAItem>(SafeProcessingUI_ItemChanged),
                        new object[] { newitem, olditem });
                return;
            }
            SafeProcessingUI_ItemChanged(newitem, olditem);
        }

        /// <summary>
        /// One item was replaced, for example after model review. The per-frequency summary reports
        /// are discarded, while only this item's details and matrix rows are replaced, so the
        /// matrix view stays in place.
        /// </summary>
        private void SafeProcessingUI_ItemChanged(SAItem newitem, SAItem olditem)
        {
            // Clear reports
            m_tsreports.Clear();
            m_x12reports.Clear();
            analysisTree.Nodes.Clear();

            // The old and new items can have different keys; the shown rows still carry the old
            // one.
            int oldkey = olditem.Key;
            int newkey = newitem.Key;

            // There's nothing to do if the data are not initialyzed
            if (!m_details.ContainsKey(oldkey)) return;

            // Removed before the new entry is added, so an unchanged key does not collide in Add.
            m_details.Remove(oldkey);
            // If the new item has no result, its rows keep their old values and old key Tag while
            // m_details holds neither key.
            ISeasonalAdjustment result = SAManager.Instance.Result(newitem);
            if (result != null)
            {
                InformationSet details = new InformationSet();
                result.Fill(details);
                m_details.Add(newkey, details);
                // Rows are found by the old key and are re-tagged with the new key inside
                // UpdateMatrices.
                UpdateMatrices(oldkey, newitem, details);
            }
        }
        #endregion

        #region matrixview
        /// <summary>
        /// Refills all five matrices for the chosen method and frequency.
        /// </summary>
        private void matrixTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                if (e.Node.Parent.Text == TRS)
                {
                    DisplayTRSMatrix((int)e.Node.Tag);
                }
                else if (e.Node.Parent.Text == X12)
                {
                    DisplayX12Matrix((int)e.Node.Tag);
                }
            }
        }

        /// <summary>
        /// Patches, in place, the rows that show the old item in each of the five lists. Only lists
        /// whose current method and frequency include the item have such a row; other lists pick up
        /// the new details the next time a leaf is selected.
        /// </summary>
        private void UpdateMatrices(int okey, SAItem newitem, InformationSet details)
        {

            // The method decides the calendar, tests and ARMA column layouts used by the Update
            // methods below.
            SAMethod method = details.Get<SAMethod>("method").Value;
            // find old main result in view
            ListViewItem c = Search(nresMatrix, okey);
            // Re-tagging keeps double-click details and later patches pointing at the new item.
            if (c != null)
            {
                c.Tag = newitem.Key;
                UpdateMain(c, details);
            }
            // find old calendar results in view
            c = Search(ncalMatrix, okey);
            if (c != null)
            {
                c.Tag = newitem.Key;
                UpdateCalendar(c, method, details);
            }
            // find old outlier results in view
            c = Search(noutMatrix, okey);
            if (c != null)
            {
                c.Tag = newitem.Key;
                UpdateOutliers(c, details);
            }
            // find old tests results in view
            c = Search(ntestsMatrix, okey);
            if (c != null)
            {
                c.Tag = newitem.Key;
                UpdateTests(c, newitem, method, details);
            }

            // find old arma results in view

            c = Search(narmaMatrix, okey);
            // Both specification types lead to the same call. A row whose new item has another
            // specification type gets the new key but keeps its old values.
            if (c != null)
            {
                c.Tag = newitem.Key;
                CylaTec.SeasonalAdjustment.TramoSeats.Specification ts = newitem.PointSpecification as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
                if (ts != null)
                {
                    UpdateArma(c, method, details);
                }
                else
                {
                    CylaTec.SeasonalAdjustment.X12.Specification x12 = newitem.PointSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
                    if (x12 != null)
                    {
                        UpdateArma(c, method, details);
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan for the first row whose Tag equals the key. Rows built without details have
        /// a null Tag and are skipped; all other Tags are boxed ints.
        /// </summary>
        private ListViewItem Search(ListView lv, int key)
        {
            foreach (ListViewItem item in lv.Items)
            {
                object tag = item.Tag;
                if (tag != null)
                {
                    int val = (int)tag;
                    if (val == key) return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The main, calendar, outlier and tests lists filter items by EstimationMethod, while the
        /// ARMA list filters by specification type.
        /// </summary>
        private void DisplayX12Matrix(int p)
        {
            DisplayMainMatrix(SAMethod.X12, p);
            DisplayCalendarMatrix(SAMethod.X12, p);
            DisplayX12ArmaMatrix(p);
            DisplayOutliers(SAMethod.X12, p);
            DisplayTestsMatrix(SAMethod.X12, p);
        }

        /// <summary>
        /// Same five lists as the X12 version, but with Tramo-Seats layouts.
        /// </summary>
        private void DisplayTRSMatrix(int p)
        {
            DisplayMainMatrix(SAMethod.TramoSeats, p);
            DisplayCalendarMatrix(SAMethod.TramoSeats, p);
            DisplayTRSArmaMatrix(p);
            DisplayOutliers(SAMethod.TramoSeats, p);
            DisplayTestsMatrix(SAMethod.TramoSeats, p);
        }

        /// <summary>
        /// One row per item of method m whose data frequency is p. Rows without details keep a null
        /// Tag, so double-clicking them opens nothing.
        /// </summary>
        private void DisplayOutliers(SAMethod m, int p)
        {
            noutMatrix.Items.Clear();
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (SAItem item in Processing.Items())
            {
                if (item.EstimationMethod == m && item.TSData != null && item.TSData.Frequency == p)
                {
                    ListViewItem lvi = new ListViewItem(item.Series.Moniker.Name);
                    // Adds the outlier cell up front so UpdateOutliers can write subitem 1
                    // directly.
                    lvi.SubItems.Add(string.Empty);

                    InformationSet cur;
                    // The Tag is set only when details exist, which is what Search and ShowDetails
                    // rely on.
                    if (m_details.TryGetValue(item.Key, out cur))
                    {
                        lvi.Tag = item.Key;
                        UpdateOutliers(lvi, cur);
                    }

                    items.Add(lvi);
                }
            }
            if (items.Count > 0)
                noutMatrix.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Concatenates the ToString of every RegItem in the "outliers" subset, each followed by
        /// three spaces. A missing subset yields an empty cell.
        /// </summary>
        private void UpdateOutliers(ListViewItem cur, InformationSet details)
        {
            StringBuilder builder = new StringBuilder();

            // The whole subset is listed, so the cell grows with the number of outliers; the
            // designer makes this column 1200 wide.
            InformationSet outliers = details.GetSubSet("outliers");
            if (outliers != null)
            {
                foreach (Information<RegItem> o in outliers.Select<RegItem>())
                {
                    builder.Append(o.Value.ToString()).Append("   ");
                }
            }
            // Overwrites the previous text, so patching an existing row replaces its list.
            cur.SubItems[1].Text = builder.ToString();
        }

        /// <summary>
        /// Uses the designer's fixed columns; unlike the calendar, ARMA and tests lists, no header
        /// rebuild happens here.
        /// </summary>
        private void DisplayMainMatrix(SAMethod m, int p)
        {
            // Clear		
            nresMatrix.Items.Clear();
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (SAItem item in Processing.Items())
            {
                if (item.EstimationMethod == m && item.TSData != null && item.TSData.Frequency == p)
                {
                    ListViewItem lvi = new ListViewItem(item.Series.Moniker.Name);
                    InformationSet cur;
                    if (m_details.TryGetValue(item.Key, out cur))
                    {
                        lvi.Tag = item.Key;
                        UpdateMain(lvi, cur);
                    }
                    items.Add(lvi);
                }
            }
            if (items.Count > 0)
                nresMatrix.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Calendar columns differ between methods, so headers are rebuilt before rows are added.
        /// </summary>
        private void DisplayCalendarMatrix(SAMethod m, int p)
        {
            // Clear		
            ncalMatrix.Items.Clear();
            // PrepareCalMatrix replaces the designer columns with ones driven by the constant
            // arrays.
            PrepareCalMatrix(m == SAMethod.X12);
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (SAItem item in Processing.Items())
            {
                if (item.EstimationMethod == m && item.TSData != null && item.TSData.Frequency == p)
                {
                    ListViewItem lvi = new ListViewItem(item.Series.Moniker.Name);
                    InformationSet cur;
                    if (m_details.TryGetValue(item.Key, out cur))
                    {
                        lvi.Tag = item.Key;
                        UpdateCalendar(lvi, m, cur);
                    }
                    items.Add(lvi);
                }
            }
            if (items.Count > 0)
                ncalMatrix.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Writes trading-day, easter and (for X12) leap-year and easter-duration cells. Padding
        /// comes first so every indexed write is in range, even when the method returns early.
        /// </summary>
        private void UpdateCalendar(ListViewItem cur, SAMethod m, InformationSet details)
        {
            // add all subitems			
            int n = (m == SAMethod.X12) ? CAL_INFO_X12.Length : CAL_INFO_TS.Length;
            // Padding adds cells but never clears them. On an existing row, an early return below
            // leaves its earlier values in place.
            for (int i = cur.SubItems.Count; i <= n; ++i)
                cur.SubItems.Add(string.Empty);

            // Without a calendar subset only padding happens.
            InformationSet calendar = details.GetSubSet("calendar");
            if (calendar == null)
                return;

            // X12 and leap year
            int ci = 1;
            // X12 uses column 1 for lpadjust, so the trading-day columns begin at 2 instead of 1.
            if (m == SAMethod.X12)
            {
                // lpadjust is read from the top-level details, not from the calendar subset. A
                // false or missing value leaves the cell empty.
                Information<bool> lpadjust = details.Get<bool>("lpadjust");
                if (lpadjust != null && lpadjust.Value)
                    cur.SubItems[ci].Text = "Yes";
                ++ci;
            }

            // Takes the entries matched by "td*". At most seven are shown: coefficient at ci + 2i
            // and t at ci + 1 + 2i, so for X12 the seventh pair (i = 6) lands in columns 14 and
            // 15.
            IList<Information<RegItem>> tdlist = calendar.Select<RegItem>("td*");
            for (int i = 0; i < Math.Min(7, tdlist.Count); ++i)
            {
                RegItem td = tdlist[i].Value;
                double tdc = td.Coefficient;
                // Coefficients are shown with three decimals whatever the standard error.
                cur.SubItems[ci + 2 * i].Text = tdc.ToString("f3");
                // A zero standard error leaves the t cell empty instead of dividing by zero.
                if (td.StdError != 0)
                {
                    double tdt = 0;
                    if (td.StdError != 0)
                    {
                        tdt = td.Coefficient / td.StdError;
                    }
                    cur.SubItems[ci + 1 + 2 * i].Text = tdt.ToString("f3");
                }
                else
                {
                    cur.SubItems[ci + 1 + 2 * i].Text = string.Empty;
                }
            }

            // No easter regressor means the easter cells are left as they were.
            Information<RegItem> eastertd = calendar.Get<RegItem>("easter");
            if (eastertd == null)
                return;

            RegItem easrtertditem = eastertd.Value;
            double easval = easrtertditem.Coefficient;
            double t = 0;
            if (easrtertditem.StdError != 0)
            {
                t = easrtertditem.Coefficient / easrtertditem.StdError;
            }
            // Easter sits right after the seven pairs: columns 15 and 16 for Tramo-Seats, 16 and
            // 17 for X12.
            cur.SubItems[ci + 14].Text = easval.ToString("f3");
            // A t of zero, whether from a zero standard error or a zero coefficient, is shown as
            // an empty cell.
            if (t != 0)
            {

                cur.SubItems[ci + 15].Text = t.ToString("f3");
            }
            else
            {
                cur.SubItems[ci + 15].Text = string.Empty;
            }

            // The X12 easter duration is cut out of the regressor Description.
            if (m == SAMethod.X12)
            {
                // easduration
                string s = easrtertditem.Description;
                // Skips the first seven characters (the length of "easter" plus one). The
                // substring then drops the last character, so a 10-character description yields
                // the characters at indexes 7 and 8.
                int pos = "easter".Length + 1;

                // This requires a Description of at least eight characters; a shorter one makes
                // Substring throw.
                cur.SubItems[ci + 16].Text = s.Substring(pos, s.Length - pos - 1);
            }
        }

        /// <summary>
        /// Fills the main row column by column with a running counter ci. The order N, log, mu, P,
        /// D, Q, BP, BD, BQ, SE, Q-val, BIC must match the designer headers of nresMatrix.
        /// </summary>
        private void UpdateMain(ListViewItem cur, InformationSet details)
        {
            // n is 12, so the loop pads the row to 13 subitems (indexes 0 to 12).
            int n = MAIN_INFO.Length + 1;
            for (int i = cur.SubItems.Count; i <= n; ++i)
                cur.SubItems.Add(string.Empty);

            // Column 0 holds the series name, so values start at 1.
            int ci = 1;
            // The observation count comes from the "span" subset; an empty cell means it was
            // missing.
            Information<int> nobs = details.SubSet("span").Get<int>("n");
            cur.SubItems[ci++].Text = nobs == null ? string.Empty : nobs.Value.ToString();

            Information<bool> log = details.Get<bool>("log");
            // Flags are shown as "1" or "0", and a missing flag counts as "0".
            cur.SubItems[ci++].Text = (log != null && log.Value) ? "1" : "0";

            InformationSet arima = details.SubSet("arima");

            // Without an "arima" subset the row stops after the log column; the later cells keep
            // whatever they held.
            if (arima == null)
                return;

            Information<bool> mean = arima.Get<bool>("mean");
            cur.SubItems[ci++].Text = (mean != null && mean.Value) ? "1" : "0";

            Information<int> p = arima.Get<int>("p");
            // Missing ARIMA orders are shown as "0", not left empty.
            cur.SubItems[ci++].Text = (p == null) ? "0" : p.Value.ToString();

            Information<int> d = arima.Get<int>("d");
            cur.SubItems[ci++].Text = (d == null) ? "0" : d.Value.ToString();

            Information<int> q = arima.Get<int>("q");
            cur.SubItems[ci++].Text = (q == null) ? "0" : q.Value.ToString();

            Information<int> bp = arima.Get<int>("bp");
            cur.SubItems[ci++].Text = (bp == null) ? "0" : bp.Value.ToString();

            Information<int> bd = arima.Get<int>("bd");
            cur.SubItems[ci++].Text = (bd == null) ? "0" : bd.Value.ToString();

            Information<int> bq = arima.Get<int>("bq");
            cur.SubItems[ci++].Text = (bq == null) ? "0" : bq.Value.ToString();

            InformationSet residuals = details.GetSubSet("residuals");
            // If residuals exist, SE goes to column 10 and Q-val to column 11.
            if (residuals != null)
            {
                Information<double> se = residuals.Get<double>("stderr");
                cur.SubItems[ci++].Text =
                    (se == null) ? "0" : se.Value.ToString("f3");

                Information<StatisticalTest> qtest = residuals.Get<StatisticalTest>("lb");
                // Q-val shows the Ljung-Box statistic value, whereas the tests matrix shows its
                // p-value.
                cur.SubItems[ci++].Text = (qtest != null) ? qtest.Value.Value.ToString("f3") : "0";
            }
            else
                ci += 2;

            // The else above skips two columns, so BIC still lands in column 12 when residuals are
            // missing.
            InformationSet qs = details.GetSubSet("likelihood");
            if (qs == null)
                return;

            Information<double> bic = qs.Get<double>("bic");
            // A missing "likelihood" subset returns early and leaves BIC untouched.
            cur.SubItems[ci++].Text = (bic == null) ? "0" : bic.Value.ToString("f3");
        }

        /// <summary>
        /// Selects rows by Tramo-Seats specification type rather than EstimationMethod, then fills
        /// them through UpdateArma.
        /// </summary>
        private void DisplayTRSArmaMatrix(int p)
        {
            // Clear		
            narmaMatrix.Items.Clear();
            narmaMatrix.Columns.Clear();
            // Headers are rebuilt for the three-term layout before any row is added, so the column
            // count matches the row subitems.
            PrepareArmaMatrix(false);
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (SAItem item in Processing.Items())
            {

                // Items with another specification, or without data, are skipped.
                CylaTec.SeasonalAdjustment.TramoSeats.Specification spec = item.PointSpecification as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
                if (spec != null && item.TSData != null && item.TSData.Frequency == p)
                {
                    ListViewItem lvi = new ListViewItem(item.Series.Moniker.Name);
                    InformationSet cur;
                    if (m_details.TryGetValue(item.Key, out cur))
                    {
                        lvi.Tag = item.Key;
                        UpdateArma(lvi, SAMethod.TramoSeats, cur);
                    }
                    items.Add(lvi);
                }
            }
            if (items.Count > 0)
                narmaMatrix.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// X12 counterpart using the four-term header layout.
        /// </summary>
        private void DisplayX12ArmaMatrix(int p)
        {
            // Clear		
            narmaMatrix.Items.Clear();
            narmaMatrix.Columns.Clear();
            PrepareArmaMatrix(true);
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (SAItem item in Processing.Items())
            {
                // Rows come only from items whose point specification is an X12 one.
                CylaTec.SeasonalAdjustment.X12.Specification spec = item.PointSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
                if (spec != null && item.TSData != null && item.TSData.Frequency == p)
                {
                    ListViewItem lvi = new ListViewItem(item.Series.Moniker.Name);
                    InformationSet cur;
                    if (m_details.TryGetValue(item.Key, out cur))
                    {
                        lvi.Tag = item.Key;
                        UpdateArma(lvi, SAMethod.X12, cur);
                    }
                    items.Add(lvi);
                }

            }
            if (items.Count > 0)
                narmaMatrix.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Writes four groups in a fixed order: regular AR, regular MA, seasonal AR, seasonal MA.
        /// Each parameter takes two cells, the coefficient and t = value / stde (0 when stde is 0).
        /// For Tramo-Seats that gives AR in 1–6, MA in 7–12, seasonal AR in 13–14 and seasonal MA
        /// in 15–16.
        /// </summary>
        private void UpdateArma(ListViewItem cur, SAMethod method, InformationSet details)
        {
            // Pads to 17 subitems for Tramo-Seats or 21 for X12, one more than the header count
            // because column 0 is the series.
            int n = method == SAMethod.TramoSeats ? ARMA_COL_TS.Length : ARMA_COL_X12.Length;
            for (int i = cur.SubItems.Count; i <= n; ++i)
                cur.SubItems.Add(string.Empty);

            // Without an "arima" subset the cells stay as padded or as they were.
            InformationSet arima = details.GetSubSet("arima");
            if (arima == null)
                return;
            // A missing parameter still advances ci by two, so later parameters stay under their
            // own headers.
            int ci = 1;
            // narp bounds both the regular AR and regular MA loops: three each for Tramo-Seats,
            // four each for X12, matching the header arrays.
            int narp = method == SAMethod.TramoSeats ? 3 : 4;
            int narq = 1;
            // Unlike the calendar cells, a zero t is written out as "0.000" rather than left
            // empty.
            for (int i = 0; i < narp; ++i)
            {
                Information<Parameter> par = arima.Get<Parameter>(RegArimaDetails.I_PHI[i]);
                if (par != null)
                {
                    Parameter val = par.Value;
                    double r = val.Value;
                    double t = 0;
                    if (val.Stde != 0)
                    {
                        t = (val.Value) / val.Stde;
                    }
                    cur.SubItems[ci++].Text = r.ToString("f3");
                    cur.SubItems[ci++].Text = t.ToString("f3");
                }
                else
                {
                    ci += 2;
                }
            }

            // Regular MA terms use the names in RegArimaDetails.I_TH.
            for (int i = 0; i < narp; ++i)
            {
                Information<Parameter> par = arima.Get<Parameter>(RegArimaDetails.I_TH[i]);
                if (par != null)
                {
                    Parameter val = par.Value;
                    double r = val.Value;
                    double t = 0;
                    if (val.Stde != 0)
                    {
                        t = (val.Value) / val.Stde;
                    }
                    cur.SubItems[ci++].Text = r.ToString("f3");
                    cur.SubItems[ci++].Text = t.ToString("f3");
                }
                else
                {
                    ci += 2;
                }
            }
            // Only the first seasonal AR and seasonal MA term are shown (narq = 1).
            for (int i = 0; i < narq; ++i)
            {
                Information<Parameter> par = arima.Get<Parameter>(RegArimaDetails.I_BPHI[i]);
                if (par != null)
                {
                    Parameter val = par.Value;
                    double r = val.Value;
                    double t = 0;
                    if (val.Stde != 0)
                    {
                        t = (val.Value) / val.Stde;
                    }
                    cur.SubItems[ci++].Text = r.ToString("f3");
                    cur.SubItems[ci++].Text = t.ToString("f3");
                }
                else
                {
                    ci += 2;
                }
            }
            // The seasonal MA pair fills the last two columns.
            for (int i = 0; i < narq; ++i)
            {
                Information<Parameter> par = arima.Get<Parameter>(RegArimaDetails.I_BTH[i]);
                if (par != null)
                {
                    Parameter val = par.Value;
                    double r = val.Value;
                    double t = 0;
                    if (val.Stde != 0)
                    {
                        t = (val.Value) / val.Stde;
                    }
                    cur.SubItems[ci++].Text = r.ToString("f3");
                    cur.SubItems[ci++].Text = t.ToString("f3");
                }
                else
                {
                    ci += 2;
                }
            }
        }

        /// <summary>
        /// Replaces the ARMA headers with "Series" (width 90) followed by one 50-wide column per
        /// array entry.
        /// </summary>
        private void PrepareArmaMatrix(bool x12)
        {
            narmaMatrix.Columns.Clear();
            List<ColumnHeader> cols = new List<ColumnHeader>();

            ColumnHeader series = new ColumnHeader();
            series.Text = "Series";
            series.Width = 90;
            cols.Add(series);

            // The flag picks the four-term X12 set over the three-term Tramo-Seats set.
            if (x12)
            {
                for (int i = 0; i < ARMA_COL_X12.Length; ++i)
                {
                    ColumnHeader coef = new ColumnHeader();
                    coef.Text = ARMA_COL_X12[i];
                    coef.Width = 50;
                    cols.Add(coef);
                }
            }
            else
            {
                for (int i = 0; i < ARMA_COL_TS.Length; ++i)
                {
                    ColumnHeader coef = new ColumnHeader();
                    coef.Text = ARMA_COL_TS[i];
                    coef.Width = 50;
                    cols.Add(coef);
                }
            }
            // Columns are added in one call after all headers are built.
            narmaMatrix.Columns.AddRange(cols.ToArray());
        }

        /// <summary>
        /// Same rebuild for calendar columns. The designer set always includes "EE dur.", which the
        /// Tramo-Seats layout drops.
        /// </summary>
        private void PrepareCalMatrix(bool x12)
        {
            ncalMatrix.Columns.Clear();
            List<ColumnHeader> cols = new List<ColumnHeader>();

            ColumnHeader series = new ColumnHeader();
            series.Text = "Series";
            series.Width = 90;
            cols.Add(series);

            if (x12)
            {
                for (int i = 0; i < CAL_INFO_X12.Length; ++i)
                {
                    ColumnHeader v = new ColumnHeader();
                    v.Text = CAL_INFO_X12[i];
                    v.Width = 50;
                    cols.Add(v);
                }
            }
            else
            {
                for (int i = 0; i < CAL_INFO_TS.Length; ++i)
                {
                    ColumnHeader v = new ColumnHeader();
                    v.Text = CAL_INFO_TS[i];
                    v.Width = 50;
                    cols.Add(v);
                }
            }
            // Adding all columns at once replaces the designer columns that Clear removed above.
            ncalMatrix.Columns.AddRange(cols.ToArray());

        }

        /// <summary>
        /// Fills the tests row. Residual p-values come from the details, while bias, spectral peaks
        /// and Seats variances come from item.Diagnostics. Cell positions are the MAXBIAS…SI_CORR
        /// and M_START constants, matching the header arrays offset by one.
        /// </summary>
        private void UpdateTests(ListViewItem cur, SAItem item, SAMethod m, InformationSet details)
        {
            int n = m == SAMethod.X12 ? TESTS_X12.Length : TESTS_TS.Length;
            for (int i = cur.SubItems.Count; i <= n; ++i)
                cur.SubItems.Add(string.Empty);

            // When the "residuals" subset is missing, columns 2 to 6 keep their current text.
            InformationSet residuals = details.GetSubSet("residuals");

            // Values are formatted with the current culture, so the decimal separator follows user
            // settings.
            CultureInfo ci = CultureInfo.CurrentCulture;
            if (residuals != null)
            {
                // skewness
                Information<StatisticalTest> test =
                residuals.Get<StatisticalTest>("skewness");
                if (test != null)
                {
                    cur.SubItems[SKEWNESS].Text = test.Value.PValue.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[SKEWNESS].Text = string.Empty;
                }
                // kurtosis
                test = residuals.Get<StatisticalTest>("kurtosis");
                if (test != null)
                {
                    cur.SubItems[KURTOSIS].Text = test.Value.PValue.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[KURTOSIS].Text = string.Empty;
                }
                // lb
                test = residuals.Get<StatisticalTest>("lb");
                if (test != null)
                {
                    cur.SubItems[LB].Text = test.Value.PValue.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[LB].Text = string.Empty;
                }
                // lbs
                test = residuals.Get<StatisticalTest>("seaslb");
                if (test != null)
                {
                    cur.SubItems[LBS].Text = test.Value.PValue.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[LBS].Text = string.Empty;
                }
                // lb2
                test = residuals.Get<StatisticalTest>("lb2");
                if (test != null)
                {
                    cur.SubItems[LB2].Text = test.Value.PValue.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[LB2].Text = string.Empty;
                }
            }

            // Diagnostics belong to the SAItem itself, not to the cached details, so they reflect
            // the item as it is when the row is drawn.
            InformationSet diagnostics = item.Diagnostics;
            if (diagnostics != null)
            {
                // maxbias, td_peak, seas_peak
                Information<SADiagnostic> o = diagnostics.Search<SADiagnostic>(new[] { "Basic checks", "Annual totals" });
                // Search takes a two-level path: a group name, then a diagnostic name.
                if (o != null)
                {
                    cur.SubItems[MAXBIAS].Text = o.Value.Value.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[MAXBIAS].Text = string.Empty;
                }

                o = diagnostics.Search<SADiagnostic>(new[] { "Regarima residuals", "Spectral td peaks" });
                if (o != null)
                {
                    cur.SubItems[TD_PEAK].Text = o.Value.Value.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[TD_PEAK].Text = string.Empty;
                }

                o = diagnostics.Search<SADiagnostic>(new[] { "Regarima residuals", "Spectral seas peaks" });
                if (o != null)
                {
                    cur.SubItems[S_PEAK].Text = o.Value.Value.ToString("f3", ci);
                }
                else
                {
                    cur.SubItems[S_PEAK].Text = string.Empty;
                }

                o = diagnostics.Search<SADiagnostic>(new[] { "Visual spectral analysis", "Spectral td peaks" });
                if (o != null)
                {
                    // The visual peak cells show only the "x" marker when the diagnostic's quality
                    // is defined; the numeric value is not shown.
                    cur.SubItems[TD_VPEAK].Text = o.Value.Quality == SAQuality.Undefined ? string.Empty : OK;
                }
                else
                {
                    cur.SubItems[TD_VPEAK].Text = string.Empty;
                }

                o = diagnostics.Search<SADiagnostic>(new[] { "Visual spectral analysis", "Spectral seas peaks" });
                if (o != null)
                {
                    cur.SubItems[S_VPEAK].Text = o.Value.Quality == SAQuality.Undefined ? string.Empty : OK;
                }
                else
                {
                    cur.SubItems[S_VPEAK].Text = string.Empty;
                }
            }
            else
            {
                // Without diagnostics, columns 1 to 10 are blanked. That range also covers
                // SKEWNESS to LB2, so the residual p-values written above are cleared too.
                for (int i = MAXBIAS; i <= S_VPEAK; ++i)
                {
                    cur.SubItems[i].Text = string.Empty;
                }
            }

            // tramo var stats : seats, irr	
            if (m == SAMethod.TramoSeats)
            {
                // Tramo-Seats rows put the Seats variance and cross-correlation diagnostics in
                // columns 11 to 13.
                if (diagnostics != null)
                {
                    Information<SADiagnostic> o = diagnostics.Search<SADiagnostic>(new[] { "Seats", "Seas variance" });
                    if (o != null)
                    {
                        cur.SubItems[S_VAR].Text = o.Value.Value.ToString("f3");
                    }
                    else
                    {
                        cur.SubItems[S_VAR].Text = string.Empty;
                    }

                    o = diagnostics.Search<SADiagnostic>(new[] { "Seats", "Irregular variance" });
                    if (o != null)
                    {
                        cur.SubItems[I_VAR].Text = o.Value.Value.ToString("f3");
                    }
                    else
                    {
                        cur.SubItems[I_VAR].Text = string.Empty;
                    }

                    o = diagnostics.Search<SADiagnostic>(new[] { "Seats", "Seas/irr cross-correlation" });
                    if (o != null)
                    {
                        cur.SubItems[SI_CORR].Text = o.Value.Value.ToString("f3");
                    }
                    else
                    {
                        cur.SubItems[SI_CORR].Text = string.Empty;
                    }
                }
                else
                {
                    for (int i = S_VAR; i <= SI_CORR; ++i)
                        cur.SubItems[i].Text = string.Empty;
                }
            }
            else
            {
                // X12 M stats
                InformationSet mstat = details.SubSet("mstatistics");

                // X12 rows put one M statistic per name in X12Results.I_M from column 11 on. The
                // row is padded to index 23, so I_M can hold at most 13 names for these writes to
                // stay in range.
                string[] mic = X12Results.I_M;

                // A missing "mstatistics" subset blanks every M cell instead of leaving old text.
                if (mstat != null)
                {
                    for (int i = 0; i < mic.Length; ++i)
                    {
                        Information<double> info = mstat.Get<double>(mic[i]);
                        if (info != null)
                        {
                            // A name missing from the subset gives an empty cell, and the
                            // remaining names keep their own columns.
                            cur.SubItems[M_START + i].Text = info.Value.ToString("f3", ci);
                        }
                        else
                        {
                            cur.SubItems[M_START + i].Text = string.Empty;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < mic.Length; ++i)
                    {
                        cur.SubItems[M_START + i].Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Same item filter as the main, calendar and outlier lists, with the method-specific
        /// header set.
        /// </summary>
        private void DisplayTestsMatrix(SAMethod m, int p)
        {
            // Clear		
            ntestsMatrix.Items.Clear();
            // Headers must be rebuilt before rows are added: X12 has 23 test columns against 13
            // for Tramo-Seats.
            PrepareTestsMatrix(m == SAMethod.X12);
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (SAItem item in Processing.Items())
            {
                if (item.EstimationMethod == m
                    && item.TSData != null
                    && item.TSData.Frequency == p)
                {
                    ListViewItem lvi = new ListViewItem(item.Series.Moniker.Name);
                    InformationSet cur;
                    if (m_details.TryGetValue(item.Key, out cur))
                    {
                        lvi.Tag = item.Key;
                        UpdateTests(lvi, item, m, cur);
                    }
                    items.Add(lvi);
                }
            }
            if (items.Count > 0)
                ntestsMatrix.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Replaces the designer's eleven test columns with "Series" followed by 60-wide columns
        /// from the header array.
        /// </summary>
        private void PrepareTestsMatrix(bool x12)
        {
            ntestsMatrix.Columns.Clear();
            List<ColumnHeader> cols = new List<ColumnHeader>();

            ColumnHeader series = new ColumnHeader();
            series.Text = "Series";
            series.Width = 90;
            cols.Add(series);

            if (x12)
            {
                for (int i = 0; i < TESTS_X12.Length; ++i)
                {
                    ColumnHeader v = new ColumnHeader();
                    v.Text = TESTS_X12[i];
                    v.Width = 60;
                    cols.Add(v);
                }
            }
            else
            {
                for (int i = 0; i < TESTS_TS.Length; ++i)
                {
                    ColumnHeader v = new ColumnHeader();
                    v.Text = TESTS_TS[i];
                    v.Width = 60;
                    cols.Add(v);
                }
            }
            ntestsMatrix.Columns.AddRange(cols.ToArray());
        }

        /// <summary>
        /// Opens the batch control's detail view for the row under the selection.
        /// </summary>
        private void ntestsMatrix_DoubleClick(object sender, EventArgs e)
        {
            ShowDetails(ntestsMatrix);
        }

        /// <summary>
        /// Writes the list as tab-separated text: a header line, then one line per row, with no
        /// newline after the last row. With columns Series and Outliers and rows A and B, the
        /// result is "Series\tOutliers\nA\t…\nB\t…".
        /// </summary>
        private void Copy(ListView lv, TextWriter writer)
        {
            // Header fields come from the column texts, so the copy reflects the current method's
            // layout.
            int n = lv.Columns.Count;
            for (int j = 0; j < n; ++j)
            {
                writer.Write(lv.Columns[j].Text);
                if (j < n - 1)
                    writer.Write('\t');
                else
                    writer.WriteLine();
            }
            // items
            int ni = lv.Items.Count, ci = 0;
            // ci counts rows so the newline can be left off the final row.
            foreach (ListViewItem item in lv.Items)
            {
                ++ci;
                // Each row uses its own subitem count. A row with fewer cells than headers
                // produces fewer fields, since nothing pads it.
                n = item.SubItems.Count;
                for (int j = 0; j < n; ++j)
                {
                    writer.Write(item.SubItems[j].Text);
                    // For an empty list only the header line, ending in a newline, is written.
                    if (j < n - 1)
                        writer.Write('\t');
                    else if (ci != ni)
                        writer.WriteLine();
                }
            }
        }
        #endregion

        #region details
        private void nresMatrix_DoubleClick(object sender, EventArgs e)
        {
            ShowDetails(nresMatrix);
        }

        private void ncalMatrix_DoubleClick(object sender, EventArgs e)
        {
            ShowDetails(ncalMatrix);
        }

        private void noutMatrix_DoubleClick(object sender, EventArgs e)
        {
            ShowDetails(noutMatrix);
        }

        private void narmaMatrix_DoubleClick(object sender, EventArgs e)
        {
            ShowDetails(narmaMatrix);
        }

        /// <summary>
        /// Opens details only for a single selected row that has a key Tag. Rows built without
        /// details have a null Tag and are ignored.
        /// </summary>
        private void ShowDetails(ListView lv)
        {
            // only show details if only one item is selected
            int key = -1;
            // The designer sets MultiSelect to false on every matrix, so this count is 0 or 1.
            if (lv.SelectedItems.Count == 1)
            {
                object tag = lv.SelectedItems[0].Tag;
                if (tag != null)
                    key = (int)tag;
            }
            // -1 is the "no key" marker here; item keys taken from tags are passed through
            // unchanged.
            if (key != -1)
                processingUI.ShowDetails(key);
        }

        /// <summary>
        /// The parameter can be any matrix, despite its name. The whole list, not only the
        /// selection, is placed on the clipboard as plain text.
        /// </summary>
        private void Copy(ListView nresMatrix)
        {
            StringWriter v = new StringWriter();
            Copy(nresMatrix, v);
            v.Flush();
            // Replaces whatever the clipboard held before.
            Clipboard.SetData(DataFormats.Text, v.ToString());
        }

        /// <summary>
        /// Ctrl+C copies the entire list.
        /// </summary>
        private void nresMatrix_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.C:
                    // A plain C without Control does nothing here and is not marked handled.
                    if (e.Control)
                    {
                        Copy(nresMatrix);
                        // Marking the key handled keeps the list from processing Ctrl+C itself.
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void ncalMatrix_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.C:
                    if (e.Control)
                    {
                        Copy(ncalMatrix);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void noutMatrix_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.C:
                    if (e.Control)
                    {
                        Copy(noutMatrix);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void narmaMatrix_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.C:
                    if (e.Control)
                    {
                        Copy(narmaMatrix);
                        e.Handled = true;
                    }
                    break;
            }

        }

        /// <summary>
        /// Copy, cut and delete act on the batch control's item selection, not on matrix rows.
        /// </summary>
        public void CopySelection()
        {
            processingUI.CopySelection();
        }

        /// <summary>
        /// Pastes clipboard contents into the batch as new items.
        /// </summary>
        public void Paste()
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            // An empty clipboard is silently ignored.
            if (dataObject == null) return;

            // The batch control returns false when it cannot use the data; the user is then told
            // with a message box.
            if (!processingUI.Add(dataObject))
                MessageBox.Show("Unabled to paste data");
        }

        public void CutSelection()
        {
            processingUI.CutSelection();
        }

        public void DeleteSelection()
        {
            processingUI.DeleteSelection();
        }

        /// <summary>
        /// Always drops the summary reports, the summary tree and the report text. With all set, it
        /// also drops the details cache, the matrix tree and the matrix rows; the columns stay.
        /// </summary>
        private void ClearReports(bool all)
        {
            m_tsreports.Clear();
            m_x12reports.Clear();
            analysisTree.Nodes.Clear();
            reportTB.Text = "";
            // Passing false keeps m_details and the matrices, so an item-level change does not
            // throw away every row.
            if (all)
            {
                matrixTree.Nodes.Clear();
                m_details.Clear();
                nresMatrix.Items.Clear();
                noutMatrix.Items.Clear();
                ncalMatrix.Items.Clear();
                narmaMatrix.Items.Clear();
                ntestsMatrix.Items.Clear();
            }
        }

        /// <summary>
        /// The model review can change working days and outliers. 
        /// As these information are used within the reports we should clear them and re-generade all.
        /// Even if only one item has changed.
        /// </summary>
        public void RefreshReports()
        {
            // Only caches found empty are rebuilt; see CheckReports for the cases that trigger a
            // full rebuild.
            CheckReports();
        }
        #endregion
        #region menu

        /// <summary>
        /// A right-click on any matrix opens the shared context menu at the cursor. Its Copy
        /// command acts on whichever list is active.
        /// </summary>
        private void noutMatrix_MouseUp(object sender, MouseEventArgs e)
        {
            // Also raises this view's own MouseUp, passing on the list's event arguments
            // unchanged.
            base.OnMouseUp(e);
            // Other buttons only raise the event above.
            if (e.Button == MouseButtons.Right)
            {
                contextMenu.Show(Control.MousePosition);
            }
        }

        private void nresMatrix_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                contextMenu.Show(Control.MousePosition);
            }
        }

        private void ncalMatrix_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                contextMenu.Show(Control.MousePosition);
            }
        }

        private void narmaMatrix_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                contextMenu.Show(Control.MousePosition);
            }
        }

        private void ntestsMatrix_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.C:
                    if (e.Control)
                    {
                        Copy(ntestsMatrix);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void ntestsMatrix_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                contextMenu.Show(Control.MousePosition);
            }
        }

        /// <summary>
        /// Copies the whole list that is the active control of the matrix tab control.
        /// </summary>
        private void ncopyCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // If the active control is not a ListView, for example before any list got focus,
            // nothing is copied.
            ListView lv = ntsMatrices.ActiveControl as ListView;
            if (lv != null)
            {
                Copy(lv);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer container released in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Nevron.UI.WinForm.Controls.NTabControl nTabs;
        private Nevron.UI.WinForm.Controls.NTabPage procPage;
        private Nevron.UI.WinForm.Controls.NTabPage summaryPage;
        private TSSAdvancedUI.SABatchUI processingUI;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Nevron.UI.WinForm.Controls.NTreeView analysisTree;
        private System.Windows.Forms.RichTextBox reportTB;
        private Nevron.UI.WinForm.Controls.NTabPage matrixPage;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Nevron.UI.WinForm.Controls.NTreeView matrixTree;
        private Nevron.UI.WinForm.Controls.NTabControl ntsMatrices;
        private Nevron.UI.WinForm.Controls.NTabPage nResPage;
        private Nevron.UI.WinForm.Controls.NTabPage nCalPage;
        private Nevron.UI.WinForm.Controls.NTabPage nOutPage;
        private Nevron.UI.WinForm.Controls.NTabPage nArmaPage;
        /// <summary>
        /// The Main list keeps its designer columns, which UpdateMain's column order must match.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NListView nresMatrix;
        private System.Windows.Forms.ColumnHeader nHeader;
        private System.Windows.Forms.ColumnHeader logHeader;
        private System.Windows.Forms.ColumnHeader meanHeader;
        private System.Windows.Forms.ColumnHeader pHeader;
        private System.Windows.Forms.ColumnHeader dHeader;
        private System.Windows.Forms.ColumnHeader qHeader;
        private System.Windows.Forms.ColumnHeader bpHeader;
        private System.Windows.Forms.ColumnHeader bdHeader;
        private System.Windows.Forms.ColumnHeader bqHeader;
        private System.Windows.Forms.ColumnHeader seHeader;
        private System.Windows.Forms.ColumnHeader qvalHeader;
        private System.Windows.Forms.ColumnHeader bicHeader;
        private System.Windows.Forms.ColumnHeader saitemHeader;
        private Nevron.UI.WinForm.Controls.NListView narmaMatrix;
        /// <summary>
        /// The designer columns of the calendar list are replaced by PrepareCalMatrix each time a
        /// leaf is displayed.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NListView ncalMatrix;
        private Nevron.UI.WinForm.Controls.NListView noutMatrix;
        private System.Windows.Forms.ColumnHeader calSeries;
        private System.Windows.Forms.ColumnHeader td1Header;
        private System.Windows.Forms.ColumnHeader tTD1;
        private System.Windows.Forms.ColumnHeader td2Header;
        private System.Windows.Forms.ColumnHeader tTD2;
        private System.Windows.Forms.ColumnHeader td3Header;
        private System.Windows.Forms.ColumnHeader tTD3;
        private System.Windows.Forms.ColumnHeader td4Header;
        private System.Windows.Forms.ColumnHeader tTD4;
        private System.Windows.Forms.ColumnHeader td5Header;
        private System.Windows.Forms.ColumnHeader tTD5;
        private System.Windows.Forms.ColumnHeader td6Header;
        private System.Windows.Forms.ColumnHeader tTD6;
        private System.Windows.Forms.ColumnHeader td7Header;
        private System.Windows.Forms.ColumnHeader tTD7;
        private System.Windows.Forms.ColumnHeader eeHeader;
        private System.Windows.Forms.ColumnHeader tEE;
        private System.Windows.Forms.ColumnHeader eelenHeader;
        private System.Windows.Forms.ColumnHeader noutSeries;
        private System.Windows.Forms.ColumnHeader outHeader;
        private Nevron.UI.WinForm.Controls.NTabPage nTestsPage;
        /// <summary>
        /// The designer columns of the tests list are likewise replaced by PrepareTestsMatrix on
        /// each display.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NListView ntestsMatrix;
        private System.Windows.Forms.ColumnHeader skewnessHeader;
        private System.Windows.Forms.ColumnHeader kurtHeader;
        private System.Windows.Forms.ColumnHeader lbHeader;
        private System.Windows.Forms.ColumnHeader lb2Header;
        private System.Windows.Forms.ColumnHeader lbsHeader;
        private System.Windows.Forms.ColumnHeader tdHeader;
        private System.Windows.Forms.ColumnHeader spHeader;
        private System.Windows.Forms.ColumnHeader siHeader;
        private System.Windows.Forms.ColumnHeader tdiPeak;
        private System.Windows.Forms.ColumnHeader ntestSeries;
        private System.Windows.Forms.ColumnHeader biasHeader;
        /// <summary>
        /// One menu shared by all five matrices; its single Copy command resolves the target list
        /// when clicked.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NContextMenu contextMenu;
        private Nevron.UI.WinForm.Controls.NCommand ncopyCmd;

        /// <summary>
        /// Standard disposal: designer components first, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three-tab layout and the five matrix pages. It wires the batch control's
        /// Finished, ItemChanged and Changed events and each list's DoubleClick, MouseUp and
        /// KeyDown handlers. The batch control starts with an empty processing object whose moniker
        /// name is null.
        /// </summary>
        private void InitializeComponent()
        {
            CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing saProcessing1 = new CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing();
            CylaTec.TimeSeries.SimpleTS.Series.TSMoniker tsMoniker1 = new CylaTec.TimeSeries.SimpleTS.Series.TSMoniker();
            this.nTabs = new Nevron.UI.WinForm.Controls.NTabControl();
            this.procPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.processingUI = new TSSAdvancedUI.SABatchUI();
            this.summaryPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.analysisTree = new Nevron.UI.WinForm.Controls.NTreeView();
            this.reportTB = new System.Windows.Forms.RichTextBox();
            this.matrixPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.matrixTree = new Nevron.UI.WinForm.Controls.NTreeView();
            this.ntsMatrices = new Nevron.UI.WinForm.Controls.NTabControl();
            this.nResPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.nresMatrix = new Nevron.UI.WinForm.Controls.NListView();
            this.saitemHeader = new System.Windows.Forms.ColumnHeader();
            this.nHeader = new System.Windows.Forms.ColumnHeader();
            this.logHeader = new System.Windows.Forms.ColumnHeader();
            this.meanHeader = new System.Windows.Forms.ColumnHeader();
            this.pHeader = new System.Windows.Forms.ColumnHeader();
            this.dHeader = new System.Windows.Forms.ColumnHeader();
            this.qHeader = new System.Windows.Forms.ColumnHeader();
            this.bpHeader = new System.Windows.Forms.ColumnHeader();
            this.bdHeader = new System.Windows.Forms.ColumnHeader();
            this.bqHeader = new System.Windows.Forms.ColumnHeader();
            this.seHeader = new System.Windows.Forms.ColumnHeader();
            this.qvalHeader = new System.Windows.Forms.ColumnHeader();
            this.bicHeader = new System.Windows.Forms.ColumnHeader();
            this.nCalPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.ncalMatrix = new Nevron.UI.WinForm.Controls.NListView();
            this.calSeries = new System.Windows.Forms.ColumnHeader();
            this.td1Header = new System.Windows.Forms.ColumnHeader();
            this.tTD1 = new System.Windows.Forms.ColumnHeader();
            this.td2Header = new System.Windows.Forms.ColumnHeader();
            this.tTD2 = new System.Windows.Forms.ColumnHeader();
            this.td3Header = new System.Windows.Forms.ColumnHeader();
            this.tTD3 = new System.Windows.Forms.ColumnHeader();
            this.td4Header = new System.Windows.Forms.ColumnHeader();
            this.tTD4 = new System.Windows.Forms.ColumnHeader();
            this.td5Header = new System.Windows.Forms.ColumnHeader();
            this.tTD5 = new System.Windows.Forms.ColumnHeader();
            this.td6Header = new System.Windows.Forms.ColumnHeader();
            this.tTD6 = new System.Windows.Forms.ColumnHeader();
            this.td7Header = new System.Windows.Forms.ColumnHeader();
            this.tTD7 = new System.Windows.Forms.ColumnHeader();
            this.eeHeader = new System.Windows.Forms.ColumnHeader();
            this.tEE = new System.Windows.Forms.ColumnHeader();
            this.eelenHeader = new System.Windows.Forms.ColumnHeader();
            this.nOutPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.noutMatrix = new Nevron.UI.WinForm.Controls.NListView();
            this.noutSeries = new System.Windows.Forms.ColumnHeader();
            this.outHeader = new System.Windows.Forms.ColumnHeader();
            this.nArmaPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.narmaMatrix = new Nevron.UI.WinForm.Controls.NListView();
            this.nTestsPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.ntestsMatrix = new Nevron.UI.WinForm.Controls.NListView();
            this.ntestSeries = new System.Windows.Forms.ColumnHeader();
            this.biasHeader = new System.Windows.Forms.ColumnHeader();
            this.skewnessHeader = new System.Windows.Forms.ColumnHeader();
            this.kurtHeader = new System.Windows.Forms.ColumnHeader();
            this.lbHeader = new System.Windows.Forms.ColumnHeader();
            this.lbsHeader = new System.Windows.Forms.ColumnHeader();
            this.lb2Header = new System.Windows.Forms.ColumnHeader();
            this.tdHeader = new System.Windows.Forms.ColumnHeader();
            this.spHeader = new System.Windows.Forms.ColumnHeader();
            this.tdiPeak = new System.Windows.Forms.ColumnHeader();
            this.siHeader = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.ncopyCmd = new Nevron.UI.WinForm.Controls.NCommand();
            this.nTabs.SuspendLayout();
            this.procPage.SuspendLayout();
            this.summaryPage.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.matrixPage.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.ntsMatrices.SuspendLayout();
            this.nResPage.SuspendLayout();
            this.nCalPage.SuspendLayout();
            this.nOutPage.SuspendLayout();
            this.nArmaPage.SuspendLayout();
            this.nTestsPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // nTabs
            // 
            this.nTabs.Controls.Add(this.procPage);
            this.nTabs.Controls.Add(this.summaryPage);
            this.nTabs.Controls.Add(this.matrixPage);
            this.nTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTabs.Location = new System.Drawing.Point(0, 0);
            this.nTabs.Name = "nTabs";
            this.nTabs.Padding = new System.Windows.Forms.Padding(4, 29, 4, 4);
            this.nTabs.Selectable = true;
            this.nTabs.SelectedIndex = 0;
            this.nTabs.Size = new System.Drawing.Size(588, 336);
            this.nTabs.TabIndex = 0;
            // 
            // procPage
            // 
            this.procPage.Controls.Add(this.processingUI);
            this.procPage.Location = new System.Drawing.Point(4, 29);
            this.procPage.Name = "procPage";
            this.procPage.Size = new System.Drawing.Size(580, 303);
            this.procPage.TabIndex = 2;
            this.procPage.Text = "Processing";
            // 
            // processingUI
            // 
            this.processingUI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.processingUI.Location = new System.Drawing.Point(0, 0);
            this.processingUI.Name = "processingUI";
            tsMoniker1.Name = null;
            saProcessing1.Moniker = tsMoniker1;
            this.processingUI.Processing = saProcessing1;
            this.processingUI.Size = new System.Drawing.Size(580, 303);
            this.processingUI.TabIndex = 1;
            this.processingUI.Finished += new CylaTec.SeasonalAdjustment.SAProcessing.SAProcessingEvent(this.processingUI_Finished);
            this.processingUI.ItemChanged += new TSSAdvancedUI.SAItemChangedEvent(this.processingUI_ItemChanged);
            this.processingUI.Changed += new TSSAdvancedUI.SABatchEvent(this.processingUI_Changed);
            // 
            // summaryPage
            // 
            this.summaryPage.Controls.Add(this.splitContainer1);
            this.summaryPage.Location = new System.Drawing.Point(4, 29);
            this.summaryPage.Name = "summaryPage";
            this.summaryPage.Size = new System.Drawing.Size(580, 303);
            this.summaryPage.TabIndex = 3;
            this.summaryPage.Text = "Summary";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.analysisTree);
            this.splitContainer1.Panel2.Controls.Add(this.reportTB);
            this.splitContainer1.Size = new System.Drawing.Size(580, 303);
            this.splitContainer1.SplitterDistance = 108;
            this.splitContainer1.TabIndex = 0;
            // 
            // analysisTree
            // 
            this.analysisTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.analysisTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.analysisTree.HideSelection = false;
            this.analysisTree.LineColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.analysisTree.Location = new System.Drawing.Point(0, 0);
            this.analysisTree.Name = "analysisTree";
            this.analysisTree.Size = new System.Drawing.Size(108, 303);
            this.analysisTree.TabIndex = 0;
            this.analysisTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.analysisTree_AfterSelect);
            // 
            // reportTB
            // 
            this.reportTB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportTB.Location = new System.Drawing.Point(0, 0);
            this.reportTB.Name = "reportTB";
            this.reportTB.Size = new System.Drawing.Size(468, 303);
            this.reportTB.TabIndex = 0;
            this.reportTB.Text = "";
            // 
            // matrixPage
            // 
            this.matrixPage.Controls.Add(this.splitContainer2);
            this.matrixPage.Location = new System.Drawing.Point(4, 29);
            this.matrixPage.Name = "matrixPage";
            this.matrixPage.Size = new System.Drawing.Size(580, 303);
            this.matrixPage.TabIndex = 4;
            this.matrixPage.Text = "Matrix view";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.matrixTree);
            this.splitContainer2.Panel2.Controls.Add(this.ntsMatrices);
            this.splitContainer2.Size = new System.Drawing.Size(580, 303);
            this.splitContainer2.SplitterDistance = 106;
            this.splitContainer2.TabIndex = 1;
            // 
            // matrixTree
            // 
            this.matrixTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.matrixTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.matrixTree.HideSelection = false;
            this.matrixTree.LineColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.matrixTree.Location = new System.Drawing.Point(0, 0);
            this.matrixTree.Name = "matrixTree";
            this.matrixTree.Size = new System.Drawing.Size(106, 303);
            this.matrixTree.TabIndex = 0;
            this.matrixTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.matrixTree_AfterSelect);
            // 
            // ntsMatrices
            // 
            this.ntsMatrices.Controls.Add(this.nResPage);
            this.ntsMatrices.Controls.Add(this.nCalPage);
            this.ntsMatrices.Controls.Add(this.nOutPage);
            this.ntsMatrices.Controls.Add(this.nArmaPage);
            this.ntsMatrices.Controls.Add(this.nTestsPage);
            this.ntsMatrices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ntsMatrices.Location = new System.Drawing.Point(0, 0);
            this.ntsMatrices.Name = "ntsMatrices";
            this.ntsMatrices.Padding = new System.Windows.Forms.Padding(4, 4, 29, 4);
            this.ntsMatrices.Selectable = true;
            this.ntsMatrices.SelectedIndex = 0;
            this.ntsMatrices.Size = new System.Drawing.Size(470, 303);
            this.ntsMatrices.TabAlign = Nevron.UI.WinForm.Controls.TabAlign.Right;
            this.ntsMatrices.TabIndex = 0;
            // 
            // nResPage
            // 
            this.nResPage.Controls.Add(this.nresMatrix);
            this.nResPage.Location = new System.Drawing.Point(4, 4);
            this.nResPage.Name = "nResPage";
            this.nResPage.Size = new System.Drawing.Size(437, 295);
            this.nResPage.TabIndex = 1;
            this.nResPage.Text = "Main";
            // 
            // nresMatrix
            // 
            this.nresMatrix.AlternateRowColorBackColor = System.Drawing.Color.Azure;
            this.nresMatrix.AlternateRows = true;
            this.nresMatrix.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.nresMatrix.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.saitemHeader,
            this.nHeader,
            this.logHeader,
            this.meanHeader,
            this.pHeader,
            this.dHeader,
            this.qHeader,
            this.bpHeader,
            this.bdHeader,
            this.bqHeader,
            this.seHeader,
            this.qvalHeader,
            this.bicHeader});
            this.nresMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nresMatrix.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.nresMatrix.HideSelection = false;
            this.nresMatrix.Location = new System.Drawing.Point(0, 0);
            this.nresMatrix.MultiSelect = false;
            this.nresMatrix.Name = "nresMatrix";
            this.nresMatrix.Size = new System.Drawing.Size(437, 295);
            this.nresMatrix.TabIndex = 1;
            this.nresMatrix.UseCompatibleStateImageBehavior = false;
            this.nresMatrix.View = System.Windows.Forms.View.Details;
            this.nresMatrix.DoubleClick += new System.EventHandler(this.nresMatrix_DoubleClick);
            this.nresMatrix.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nresMatrix_MouseUp);
            this.nresMatrix.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nresMatrix_KeyDown);
            // 
            // saitemHeader
            // 
            this.saitemHeader.Text = "Series";
            this.saitemHeader.Width = 90;
            // 
            // nHeader
            // 
            this.nHeader.Text = "N";
            this.nHeader.Width = 30;
            // 
            // logHeader
            // 
            this.logHeader.Text = "log";
            this.logHeader.Width = 30;
            // 
            // meanHeader
            // 
            this.meanHeader.Text = "mu";
            this.meanHeader.Width = 30;
            // 
            // pHeader
            // 
            this.pHeader.Text = "P";
            this.pHeader.Width = 30;
            // 
            // dHeader
            // 
            this.dHeader.Text = "D";
            this.dHeader.Width = 30;
            // 
            // qHeader
            // 
            this.qHeader.Text = "Q";
            this.qHeader.Width = 30;
            // 
            // bpHeader
            // 
            this.bpHeader.Text = "BP";
            this.bpHeader.Width = 30;
            // 
            // bdHeader
            // 
            this.bdHeader.Text = "BD";
            this.bdHeader.Width = 30;
            // 
            // bqHeader
            // 
            this.bqHeader.Text = "BQ";
            this.bqHeader.Width = 30;
            // 
            // seHeader
            // 
            this.seHeader.Text = "SE(res)";
            this.seHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // qvalHeader
            // 
            this.qvalHeader.Text = "Q-val";
            this.qvalHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // bicHeader
            // 
            this.bicHeader.Text = "BIC";
            // 
            // nCalPage
            // 
            this.nCalPage.Controls.Add(this.ncalMatrix);
            this.nCalPage.Location = new System.Drawing.Point(4, 4);
            this.nCalPage.Name = "nCalPage";
            this.nCalPage.Size = new System.Drawing.Size(437, 295);
            this.nCalPage.TabIndex = 2;
            this.nCalPage.Text = "Calendar";
            // 
            // ncalMatrix
            // 
            this.ncalMatrix.AlternateRowColorBackColor = System.Drawing.Color.Azure;
            this.ncalMatrix.AlternateRows = true;
            this.ncalMatrix.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.ncalMatrix.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.calSeries,
            this.td1Header,
            this.tTD1,
            this.td2Header,
            this.tTD2,
            this.td3Header,
            this.tTD3,
            this.td4Header,
            this.tTD4,
            this.td5Header,
            this.tTD5,
            this.td6Header,
            this.tTD6,
            this.td7Header,
            this.tTD7,
            this.eeHeader,
            this.tEE,
            this.eelenHeader});
            this.ncalMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ncalMatrix.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.ncalMatrix.HideSelection = false;
            this.ncalMatrix.Location = new System.Drawing.Point(0, 0);
            this.ncalMatrix.MultiSelect = false;
            this.ncalMatrix.Name = "ncalMatrix";
            this.ncalMatrix.Size = new System.Drawing.Size(437, 295);
            this.ncalMatrix.TabIndex = 1;
            this.ncalMatrix.UseCompatibleStateImageBehavior = false;
            this.ncalMatrix.View = System.Windows.Forms.View.Details;
            this.ncalMatrix.DoubleClick += new System.EventHandler(this.ncalMatrix_DoubleClick);
            this.ncalMatrix.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ncalMatrix_MouseUp);
            this.ncalMatrix.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ncalMatrix_KeyDown);
            // 
            // calSeries
            // 
            this.calSeries.Text = "Series";
            this.calSeries.Width = 90;
            // 
            // td1Header
            // 
            this.td1Header.Text = "TD1";
            this.td1Header.Width = 50;
            // 
            // tTD1
            // 
            this.tTD1.Text = "T";
            this.tTD1.Width = 50;
            // 
            // td2Header
            // 
            this.td2Header.Text = "TD2";
            this.td2Header.Width = 50;
            // 
            // tTD2
            // 
            this.tTD2.Text = "T";
            this.tTD2.Width = 50;
            // 
            // td3Header
            // 
            this.td3Header.Text = "TD3";
            this.td3Header.Width = 50;
            // 
            // tTD3
            // 
            this.tTD3.Text = "T";
            this.tTD3.Width = 50;
            // 
            // td4Header
            // 
            this.td4Header.Text = "TD4";
            this.td4Header.Width = 50;
            // 
            // tTD4
            // 
            this.tTD4.Text = "T";
            this.tTD4.Width = 50;
            // 
            // td5Header
            // 
            this.td5Header.Text = "TD5";
            this.td5Header.Width = 50;
            // 
            // tTD5
            // 
            this.tTD5.Text = "T";
            this.tTD5.Width = 50;
            // 
            // td6Header
            // 
            this.td6Header.Text = "TD6";
            this.td6Header.Width = 50;
            // 
            // tTD6
            // 
            this.tTD6.Text = "T";
            this.tTD6.Width = 50;
            // 
            // td7Header
            // 
            this.td7Header.Text = "TD7";
            this.td7Header.Width = 50;
            // 
            // tTD7
            // 
            this.tTD7.Text = "T";
            this.tTD7.Width = 50;
            // 
            // eeHeader
            // 
            this.eeHeader.Text = "EE";
            this.eeHeader.Width = 50;
            // 
            // tEE
            // 
            this.tEE.Text = "T";
            this.tEE.Width = 50;
            // 
            // eelenHeader
            // 
            this.eelenHeader.Text = "EE dur.";
            this.eelenHeader.Width = 50;
            // 
            // nOutPage
            // 
            this.nOutPage.Controls.Add(this.noutMatrix);
            this.nOutPage.Location = new System.Drawing.Point(4, 4);
            this.nOutPage.Name = "nOutPage";
            this.nOutPage.Size = new System.Drawing.Size(437, 295);
            this.nOutPage.TabIndex = 3;
            this.nOutPage.Text = "Outliers";
            // 
            // noutMatrix
            // 
            this.noutMatrix.AlternateRowColorBackColor = System.Drawing.Color.Azure;
            this.noutMatrix.AlternateRows = true;
            this.noutMatrix.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.noutMatrix.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.noutSeries,
            this.outHeader});
            this.noutMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.noutMatrix.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.noutMatrix.HideSelection = false;
            this.noutMatrix.Location = new System.Drawing.Point(0, 0);
            this.noutMatrix.MultiSelect = false;
            this.noutMatrix.Name = "noutMatrix";
            this.noutMatrix.Size = new System.Drawing.Size(437, 295);
            this.noutMatrix.TabIndex = 1;
            this.noutMatrix.UseCompatibleStateImageBehavior = false;
            this.noutMatrix.View = System.Windows.Forms.View.Details;
            this.noutMatrix.DoubleClick += new System.EventHandler(this.noutMatrix_DoubleClick);
            this.noutMatrix.MouseUp += new System.Windows.Forms.MouseEventHandler(this.noutMatrix_MouseUp);
            this.noutMatrix.KeyDown += new System.Windows.Forms.KeyEventHandler(this.noutMatrix_KeyDown);
            // 
            // noutSeries
            // 
            this.noutSeries.Text = "Series";
            this.noutSeries.Width = 90;
            // 
            // outHeader
            // 
            this.outHeader.Text = "Outliers";
            this.outHeader.Width = 1200;
            // 
            // nArmaPage
            // 
            this.nArmaPage.Controls.Add(this.narmaMatrix);
            this.nArmaPage.Location = new System.Drawing.Point(4, 4);
            this.nArmaPage.Name = "nArmaPage";
            this.nArmaPage.Size = new System.Drawing.Size(437, 295);
            this.nArmaPage.TabIndex = 4;
            this.nArmaPage.Text = "Arma";
            // 
            // narmaMatrix
            // 
            this.narmaMatrix.AlternateRowColorBackColor = System.Drawing.Color.Azure;
            this.narmaMatrix.AlternateRows = true;
            this.narmaMatrix.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.narmaMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.narmaMatrix.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.narmaMatrix.HideSelection = false;
            this.narmaMatrix.Location = new System.Drawing.Point(0, 0);
            this.narmaMatrix.MultiSelect = false;
            this.narmaMatrix.Name = "narmaMatrix";
            this.narmaMatrix.Size = new System.Drawing.Size(437, 295);
            this.narmaMatrix.TabIndex = 0;
            this.narmaMatrix.UseCompatibleStateImageBehavior = false;
            this.narmaMatrix.View = System.Windows.Forms.View.Details;
            this.narmaMatrix.DoubleClick += new System.EventHandler(this.narmaMatrix_DoubleClick);
            this.narmaMatrix.MouseUp += new System.Windows.Forms.MouseEventHandler(this.narmaMatrix_MouseUp);
            this.narmaMatrix.KeyDown += new System.Windows.Forms.KeyEventHandler(this.narmaMatrix_KeyDown);
            // 
            // nTestsPage
            // 
            this.nTestsPage.Controls.Add(this.ntestsMatrix);
            this.nTestsPage.Location = new System.Drawing.Point(4, 4);
            this.nTestsPage.Name = "nTestsPage";
            this.nTestsPage.Size = new System.Drawing.Size(437, 295);
            this.nTestsPage.TabIndex = 5;
            this.nTestsPage.Text = "Tests";
            // 
            // ntestsMatrix
            // 
            this.ntestsMatrix.AlternateRowColorBackColor = System.Drawing.Color.Azure;
            this.ntestsMatrix.AlternateRows = true;
            this.ntestsMatrix.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.ntestsMatrix.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ntestSeries,
            this.biasHeader,
            this.skewnessHeader,
            this.kurtHeader,
            this.lbHeader,
            this.lbsHeader,
            this.lb2Header,
            this.tdHeader,
            this.spHeader,
            this.tdiPeak,
            this.siHeader});
            this.ntestsMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ntestsMatrix.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.ntestsMatrix.HideSelection = false;
            this.ntestsMatrix.Location = new System.Drawing.Point(0, 0);
            this.ntestsMatrix.MultiSelect = false;
            this.ntestsMatrix.Name = "ntestsMatrix";
            this.ntestsMatrix.Size = new System.Drawing.Size(437, 295);
            this.ntestsMatrix.TabIndex = 1;
            this.ntestsMatrix.UseCompatibleStateImageBehavior = false;
            this.ntestsMatrix.View = System.Windows.Forms.View.Details;
            this.ntestsMatrix.DoubleClick += new System.EventHandler(this.ntestsMatrix_DoubleClick);
            this.ntestsMatrix.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ntestsMatrix_MouseUp);
            this.ntestsMatrix.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntestsMatrix_KeyDown);
            // 
            // ntestSeries
            // 
            this.ntestSeries.Text = "Series";
            this.ntestSeries.Width = 90;
            // 
            // biasHeader
            // 
            this.biasHeader.Text = "Max bias";
            // 
            // skewnessHeader
            // 
            this.skewnessHeader.Text = "Skewness";
            this.skewnessHeader.Width = 70;
            // 
            // kurtHeader
            // 
            this.kurtHeader.Text = "Kurtosis";
            this.kurtHeader.Width = 70;
            // 
            // lbHeader
            // 
            this.lbHeader.Text = "LjungBox";
            this.lbHeader.Width = 70;
            // 
            // lbsHeader
            // 
            this.lbsHeader.Text = "lb on seas";
            this.lbsHeader.Width = 70;
            // 
            // lb2Header
            // 
            this.lb2Header.Text = "lb on sq.";
            this.lb2Header.Width = 70;
            // 
            // tdHeader
            // 
            this.tdHeader.Text = "td peak";
            this.tdHeader.Width = 70;
            // 
            // spHeader
            // 
            this.spHeader.Text = "seas peak";
            this.spHeader.Width = 70;
            // 
            // tdiPeak
            // 
            this.tdiPeak.Text = "visual td peak";
            this.tdiPeak.Width = 90;
            // 
            // siHeader
            // 
            this.siHeader.Text = "visual S. peak";
            this.siHeader.Width = 90;
            // 
            // contextMenu
            // 
            this.contextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ncopyCmd});
            // 
            // ncopyCmd
            // 
            this.ncopyCmd.Properties.Text = "Copy";
            this.ncopyCmd.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ncopyCmd_Click);
            // 
            // MultiAnalysisView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nTabs);
            this.Name = "MultiAnalysisView";
            this.Size = new System.Drawing.Size(588, 336);
            this.nTabs.ResumeLayout(false);
            this.procPage.ResumeLayout(false);
            this.summaryPage.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.matrixPage.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ntsMatrices.ResumeLayout(false);
            this.nResPage.ResumeLayout(false);
            this.nCalPage.ResumeLayout(false);
            this.nOutPage.ResumeLayout(false);
            this.nArmaPage.ResumeLayout(false);
            this.nTestsPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
