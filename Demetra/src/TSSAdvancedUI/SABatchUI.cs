using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment;
using CylaTec.RTFDocuments.Implementation;
using System.IO;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.RTFDocuments;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Fmt;
using Nevron.UI.WinForm.Controls;
using TramoSeats = CylaTec.SeasonalAdjustment.TramoSeats;
using X13 = CylaTec.SeasonalAdjustment.X13;
using X12 = CylaTec.SeasonalAdjustment.X12;

namespace TSSAdvancedUI
{
#if false // declared in SAItemChangedEvent.cs, SABatchEvent.cs and SABatchOperation.cs, which the handlers fit
    public delegate bool SAItemChangedEvent(SAItem item, SAItem oldItem);
    public delegate void SABatchEvent(SABatchOperation op);

    /// <summary>
    /// The values are distinct bits so operations can be combined.
    /// </summary>
    [Flags]
    public enum SABatchOperation
    {
        Add = 0x1,
        Remove = 0x2,
        Modify = 0x4,
        New = 0x8,
        Open = 0x10,
        SPCImported = 0x20,
        Refresh = 0x40
    }

#endif
    public partial class SABatchUI : UserControl
    {
        /// <summary>
        /// Column indices must match the order of headers added to rsltList in InitializeComponent.
        /// NCOLS is the number of sub-items each row is padded to.
        /// </summary>
        private const int NCOLS = 8;
        private const int SERIES = 0;
        private const int METHOD = 1;
        private const int ESTIMATION = 2;
        private const int STATUS = 3;
        private const int PRIORITY = 4;
        private const int QUALITY = 5;
        private const int WARNINGS = 6;
        private const int COMPUTED = 7;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SABatchUI"/> class.
        /// </summary>
        public SABatchUI()
        {
            InitializeComponent();

            m_monitor.Processed += new SAItemEvent(Monitor_Processed);
            m_monitor.Completed += new SAProcessingEvent(Monitor_Completed);

            InitMethods(); // initialize all the methods
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                m_monitor.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.defPage = new NTabPage();
            this.analysisPage = new NTabPage();
            this.statusStrip1 = new StatusStrip();
            this.toolStripProgressBar1 = new ToolStripProgressBar();
            this.timestampLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.modelLabel = new ToolStripStatusLabel();
            this.rsltList = new NListView();
            this.seriesHeader = new ColumnHeader();
            this.methodHeader = new ColumnHeader();
            this.estimationHeader = new ColumnHeader();
            this.processingHeader = new ColumnHeader();
            this.priorityHeader = new ColumnHeader();
            this.diagHeader = new ColumnHeader();
            this.wHeader = new ColumnHeader();
            this.wComputed = new ColumnHeader();
            this.nSplitter2 = new NSplitter();
            this.rsltTB = new RichTextBox();
            this.nSplitter1 = new NSplitter();
            this.nContextMenu1 = new NContextMenu();
            this.nPaste = new NCommand();
            this.nCut = new NCommand();
            this.nCopy = new NCommand();
            this.nDelete = new NCommand();
            this.nPriority = new NCommand();
            this.npLog = new NCommand();
            this.npLevel = new NCommand();
            this.npManual = new NCommand();
            this.np0 = new NCommand();
            this.np1 = new NCommand();
            this.np2 = new NCommand();
            this.np3 = new NCommand();
            this.np4 = new NCommand();
            this.np5 = new NCommand();
            this.np6 = new NCommand();
            this.np7 = new NCommand();
            this.np8 = new NCommand();
            this.np9 = new NCommand();
            this.np10 = new NCommand();
            this.nMethod = new NCommand();
            this.nRun = new NCommand();
            this.nRefresh = new NCommand();
            this.nCurrent = new NCommand();
            this.nPartialConcurrent = new NCommand();
            this.nParameters = new NCommand();
            this.nLastOutliers = new NCommand();
            this.nOutliers = new NCommand();
            this.nArima = new NCommand();
            this.nComplete = new NCommand();
            this.nAccept = new NCommand();
            this.tsChart = new NPrileRix.TSChart();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // defPage
            // 
            this.defPage.Location = new System.Drawing.Point(0, 0);
            this.defPage.Name = "defPage";
            this.defPage.Size = new System.Drawing.Size(200, 100);
            this.defPage.TabIndex = 0;
            this.defPage.Text = "NTabPage";
            // 
            // analysisPage
            // 
            this.analysisPage.Location = new System.Drawing.Point(4, 29);
            this.analysisPage.Name = "analysisPage";
            this.analysisPage.Size = new System.Drawing.Size(515, 270);
            this.analysisPage.TabIndex = 2;
            this.analysisPage.Text = "NTabPage";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripProgressBar1,
            this.timestampLabel,
            this.toolStripStatusLabel2,
            this.modelLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 339);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(658, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // timestampLabel
            // 
            this.timestampLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.timestampLabel.BorderStyle = Border3DStyle.SunkenOuter;
            this.timestampLabel.ForeColor = System.Drawing.Color.DarkBlue;
            this.timestampLabel.Name = "timestampLabel";
            this.timestampLabel.Size = new System.Drawing.Size(4, 17);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel2.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(4, 17);
            // 
            // modelLabel
            // 
            this.modelLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.modelLabel.BorderStyle = Border3DStyle.SunkenInner;
            this.modelLabel.Name = "modelLabel";
            this.modelLabel.Size = new System.Drawing.Size(4, 17);
            // 
            // rsltList
            // 
            this.rsltList.AllowDrop = true;
            this.rsltList.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.rsltList.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.rsltList.Columns.AddRange(new ColumnHeader[] {
            this.seriesHeader,
            this.methodHeader,
            this.estimationHeader,
            this.processingHeader,
            this.priorityHeader,
            this.diagHeader,
            this.wHeader,
            this.wComputed});
            this.rsltList.Dock = DockStyle.Left;
            this.rsltList.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.rsltList.HideSelection = false;
            this.rsltList.Location = new System.Drawing.Point(0, 0);
            this.rsltList.Name = "rsltList";
            this.rsltList.ShowItemToolTips = true;
            this.rsltList.Size = new System.Drawing.Size(518, 227);
            this.rsltList.TabIndex = 7;
            this.rsltList.UseCompatibleStateImageBehavior = false;
            this.rsltList.View = System.Windows.Forms.View.Details;
            this.rsltList.SelectedIndexChanged += new EventHandler(this.rsltList_SelectedIndexChanged);
            this.rsltList.DoubleClick += new EventHandler(this.rsltList_DoubleClick);
            this.rsltList.DragDrop += new DragEventHandler(this.rsltList_DragDrop);
            this.rsltList.ColumnClick += new ColumnClickEventHandler(this.rsltList_ColumnClick);
            this.rsltList.MouseDown += new MouseEventHandler(this.rsltList_MouseDown);
            this.rsltList.DragEnter += new DragEventHandler(this.rsltList_DragEnter);
            this.rsltList.KeyDown += new KeyEventHandler(this.rsltList_KeyDown);
            this.rsltList.ItemDrag += new ItemDragEventHandler(this.rsltList_ItemDrag);
            // 
            // seriesHeader
            // 
            this.seriesHeader.Text = "Series";
            this.seriesHeader.Width = 142;
            // 
            // methodHeader
            // 
            this.methodHeader.Text = "Method";
            // 
            // estimationHeader
            // 
            this.estimationHeader.Text = "Estimation";
            this.estimationHeader.Width = 65;
            // 
            // processingHeader
            // 
            this.processingHeader.Text = "Processing";
            this.processingHeader.Width = 67;
            // 
            // priorityHeader
            // 
            this.priorityHeader.Text = "Priority";
            this.priorityHeader.Width = 50;
            // 
            // diagHeader
            // 
            this.diagHeader.Text = "Quality";
            this.diagHeader.Width = 52;
            // 
            // wHeader
            // 
            this.wHeader.Text = "Warnings";
            this.wHeader.Width = 65;
            // 
            // wComputed
            // 
            this.wComputed.Text = "Computed";
            this.wComputed.Width = 70;
            // 
            // nSplitter2
            // 
            this.nSplitter2.Location = new System.Drawing.Point(518, 0);
            this.nSplitter2.MinimumSize = new System.Drawing.Size(5, 34);
            this.nSplitter2.Name = "nSplitter2";
            this.nSplitter2.Size = new System.Drawing.Size(5, 227);
            this.nSplitter2.TabIndex = 10;
            this.nSplitter2.TabStop = false;
            this.nSplitter2.SplitterMoved += new SplitterEventHandler(this.nSplitter2_SplitterMoved);
            // 
            // rsltTB
            // 
            this.rsltTB.Dock = DockStyle.Fill;
            this.rsltTB.Location = new System.Drawing.Point(523, 0);
            this.rsltTB.Name = "rsltTB";
            this.rsltTB.Size = new System.Drawing.Size(135, 227);
            this.rsltTB.TabIndex = 11;
            this.rsltTB.Text = "";
            // 
            // nSplitter1
            // 
            this.nSplitter1.Dock = DockStyle.Bottom;
            this.nSplitter1.Location = new System.Drawing.Point(0, 227);
            this.nSplitter1.MinimumSize = new System.Drawing.Size(34, 5);
            this.nSplitter1.Name = "nSplitter1";
            this.nSplitter1.Size = new System.Drawing.Size(658, 5);
            this.nSplitter1.TabIndex = 8;
            this.nSplitter1.TabStop = false;
            this.nSplitter1.SplitterMoved += new SplitterEventHandler(this.nSplitter1_SplitterMoved);
            // 
            // nContextMenu1
            // 
            this.nContextMenu1.Commands.AddRange(new NCommand[] {
            this.nPaste,
            this.nCut,
            this.nCopy,
            this.nDelete,
            this.nPriority,
            this.nMethod,
            this.nRun,
            this.nRefresh,
            this.nAccept});
            this.nContextMenu1.Showing += new System.ComponentModel.CancelEventHandler(this.nContextMenu1_Showing);
            // 
            // nPaste
            // 
            this.nPaste.Properties.Text = "Paste";
            this.nPaste.Click += new CommandEventHandler(this.nPaste_Click);
            // 
            // nCut
            // 
            this.nCut.Properties.Text = "Cut";
            this.nCut.Click += new CommandEventHandler(this.nCut_Click);
            // 
            // nCopy
            // 
            this.nCopy.Properties.Text = "Copy";
            this.nCopy.Click += new CommandEventHandler(this.nCopy_Click);
            // 
            // nDelete
            // 
            this.nDelete.Properties.Text = "Delete";
            this.nDelete.Click += new CommandEventHandler(this.nDelete_Click);
            // 
            // nPriority
            // 
            this.nPriority.Commands.AddRange(new NCommand[] {
            this.npLog,
            this.npLevel,
            this.npManual});
            this.nPriority.Properties.BeginGroup = true;
            this.nPriority.Properties.Text = "Priority";
            // 
            // npLog
            // 
            this.npLog.Properties.Text = "Log-based";
            this.npLog.Click += new CommandEventHandler(this.npLog_Click);
            // 
            // npLevel
            // 
            this.npLevel.Properties.Text = "Level-based";
            this.npLevel.Click += new CommandEventHandler(this.npLevel_Click);
            // 
            // npManual
            // 
            this.npManual.Commands.AddRange(new NCommand[] {
            this.np0,
            this.np1,
            this.np2,
            this.np3,
            this.np4,
            this.np5,
            this.np6,
            this.np7,
            this.np8,
            this.np9,
            this.np10});
            this.npManual.Properties.Text = "Manual";
            // 
            // np0
            // 
            this.np0.Properties.Text = "0";
            this.np0.Click += new CommandEventHandler(this.np0_Click);
            // 
            // np1
            // 
            this.np1.Properties.Text = "1";
            this.np1.Click += new CommandEventHandler(this.np1_Click);
            // 
            // np2
            // 
            this.np2.Properties.Text = "2";
            this.np2.Click += new CommandEventHandler(this.np2_Click);
            // 
            // np3
            // 
            this.np3.Properties.Text = "3";
            this.np3.Click += new CommandEventHandler(this.np3_Click);
            // 
            // np4
            // 
            this.np4.Properties.Text = "4";
            this.np4.Click += new CommandEventHandler(this.np4_Click);
            // 
            // np5
            // 
            this.np5.Properties.Text = "5";
            this.np5.Click += new CommandEventHandler(this.np5_Click);
            // 
            // np6
            // 
            this.np6.Properties.Text = "6";
            this.np6.Click += new CommandEventHandler(this.np6_Click);
            // 
            // np7
            // 
            this.np7.Properties.Text = "7";
            this.np7.Click += new CommandEventHandler(this.np7_Click);
            // 
            // np8
            // 
            this.np8.Properties.Text = "8";
            this.np8.Click += new CommandEventHandler(this.np8_Click);
            // 
            // np9
            // 
            this.np9.Properties.Text = "9";
            this.np9.Click += new CommandEventHandler(this.np9_Click);
            // 
            // np10
            // 
            this.np10.Properties.Text = "10";
            this.np10.Click += new CommandEventHandler(this.np10_Click);
            // 
            // nMethod
            // 
            this.nMethod.Properties.Text = "Method";
            // 
            // nRun
            // 
            this.nRun.Properties.BeginGroup = true;
            this.nRun.Properties.Text = "Run";
            this.nRun.Click += new CommandEventHandler(this.nRun_Click);
            // 
            // nRefresh
            // 
            this.nRefresh.Commands.AddRange(new NCommand[] {
            this.nCurrent,
            this.nPartialConcurrent,
            this.nComplete});
            this.nRefresh.Properties.Text = "Refresh";
            // 
            // nCurrent
            // 
            this.nCurrent.Properties.Text = "Current &adjustment (partial)";
            this.nCurrent.Click += new CommandEventHandler(this.nCurrent_Click);
            // 
            // nPartialConcurrent
            // 
            this.nPartialConcurrent.Commands.AddRange(new NCommand[] {
            this.nParameters,
            this.nLastOutliers,
            this.nOutliers,
            this.nArima});
            this.nPartialConcurrent.Properties.Text = "&Partial concurrent adjustment";
            // 
            // nParameters
            // 
            this.nParameters.Properties.Text = "&Parameters";
            this.nParameters.Click += new CommandEventHandler(this.nFree_Click);
            // 
            // nLastOutliers
            // 
            this.nLastOutliers.Properties.Text = "&Last outliers (+params)";
            this.nLastOutliers.Click += new CommandEventHandler(this.nLastOutliers_Click);
            // 
            // nOutliers
            // 
            this.nOutliers.Properties.Text = "All &outliers (+params)";
            this.nOutliers.Click += new CommandEventHandler(this.nOutliers_Click);
            // 
            // nArima
            // 
            this.nArima.Properties.Text = "&Arima and outliers (+params)";
            this.nArima.Click += new CommandEventHandler(this.nArima_Click);
            // 
            // nComplete
            // 
            this.nComplete.Properties.Text = "&Concurrent adjustment";
            this.nComplete.Click += new CommandEventHandler(this.nComplete_Click);
            // 
            // nAccept
            // 
            this.nAccept.Properties.BeginGroup = true;
            this.nAccept.Properties.Text = "Accept";
            this.nAccept.Click += new CommandEventHandler(this.nAccept_Click);
            // 
			// tsChart
			// 
			this.tsChart.AllowDrop = true;
			this.tsChart.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
			this.tsChart.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tsChart.Location = new System.Drawing.Point(0, 232);
			this.tsChart.Name = "tsChart";
			this.tsChart.Size = new System.Drawing.Size(658, 107);
			this.tsChart.TabIndex = 9;
			this.tsChart.ToolWindowLayout = false;
			this.tsChart.TSToolTip = PrileRix.TSToolTipType.None;
			this.tsChart.UpdateMode = PrileRix.TSUpdateMode.Append;
            // 
            // SABatchUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.rsltTB);
            this.Controls.Add(this.nSplitter2);
            this.Controls.Add(this.rsltList);
            this.Controls.Add(this.nSplitter1);
            this.Controls.Add(this.tsChart);
            this.Controls.Add(this.statusStrip1);
            this.Name = "SABatchUI";
            this.Size = new System.Drawing.Size(658, 361);
            this.Load += new EventHandler(this.SABatchUI_Load);
            this.Resize += new EventHandler(this.SABatchUI_Resize);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        // statics
        private static ISASpecification g_defSpec;

        // auto-run
        private bool m_autoRun = true;

        // monitor
        private SAProcessingMonitor m_monitor = new SAProcessingMonitor();
        // processing
        private SAProcessing m_processing = new SAProcessing();

        // event handler
        private SAItemChangedEvent m_itemChanged;
        private SAItemEvent m_itemProcessed;
        private SAProcessingEvent m_finished;
        private SABatchEvent m_changed;

        // interactive
        private bool m_interactive = false;

        // layout
        private double m_sh = 0.30;
        private double m_sw = 0.75;

        private Form m_details;

        // sorting
        private bool m_ascending = true;
        private int m_lastcolumn = -1;

        //internal update
        private bool m_internal = false;

        //global methods
        private NCommand[] m_t;
        private NCommand[] m_x;

        private NCommand nCurrent;
        private NCommand nPartialConcurrent;
        private NCommand nParameters;
        private NCommand nLastOutliers;
        private NCommand nOutliers;
        private NCommand nArima;

        private NCommand nCut;
        private NCommand nCopy;
        private NCommand nDelete;
        private NCommand nRefresh;
        private NCommand nPriority;
        private NCommand nComplete;
        private NCommand npLog;
        private NCommand npLevel;
        private NCommand npManual;
        private NCommand np0;
        private NCommand np1;
        private NCommand np2;
        private NCommand np3;
        private NCommand np4;
        private NCommand np5;
        private NCommand np6;
        private NCommand np7;
        private NCommand np8;
        private NCommand np9;
        private NCommand np10;

        private ColumnHeader wComputed;
        private NCommand nMethod;
        private NCommand nRun;
        private NCommand nPaste;
        private NCommand nAccept;

        private NContextMenu nContextMenu1;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar toolStripProgressBar1;
        private ToolStripStatusLabel modelLabel;
        private NTabPage defPage;
        private NListView rsltList;
        private ColumnHeader seriesHeader;
        private ColumnHeader methodHeader;
        private ColumnHeader processingHeader;
        private ColumnHeader priorityHeader;
        private ColumnHeader diagHeader;
        private NPrileRix.TSChart tsChart;
        private NSplitter nSplitter2;
        private RichTextBox rsltTB;
        private NSplitter nSplitter1;
        private ColumnHeader estimationHeader;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ColumnHeader wHeader;
        private ToolStripStatusLabel timestampLabel;
        private System.ComponentModel.IContainer components;
        private NTabPage analysisPage;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the default specification.
        /// </summary>
        /// <value>The default specification.</value>
        public static ISASpecification DefaultSpecification
        {
            get { return g_defSpec; }
            set { g_defSpec = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [item changed].
        /// </summary>
        public event SAItemChangedEvent ItemChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_itemChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_itemChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when [item processed].
        /// </summary>
        public event SAItemEvent ItemProcessed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_itemProcessed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_itemProcessed -= value;
            }
        }

        /// <summary>
        /// Occurs when [finished].
        /// </summary>
        public event SAProcessingEvent Finished
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_finished += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_finished -= value;
            }
        }

        /// <summary>
        /// Occurs when [changed].
        /// </summary>
        public event SABatchEvent Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_changed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_changed -= value;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:System.Windows.Forms.Control" /> allows interactive.
        /// </summary>
        public override bool AllowDrop
        {
            get
            {
                // Drop permission for the panel is kept in m_interactive; the list's own AllowDrop
                // is set separately in the designer.
                return m_interactive;
            }
            set
            {
                m_interactive = value;
            }
        }
        #endregion

        #region ProcessingDrawing


        void Monitor_Completed(SAProcessing processing)
        {
            // Monitor events may arrive off the UI thread, so they are marshalled onto rsltList's
            // thread. Before a handle exists, Invoke cannot be used and the update runs directly.
            if (this.IsHandleCreated && rsltList.InvokeRequired)
            {
                rsltList.Invoke(new Action(this.UpdateProcessing));
            }
            else
            {
                this.UpdateProcessing();
            }
        }


        void Monitor_Processed(SAItem item)
        {
            // Same marshalling as Monitor_Completed, carrying the processed item.
            if (this.IsHandleCreated && rsltList.InvokeRequired)
            {
                rsltList.Invoke(new Action<SAItem>(this.UpdateItem), item);
            }
            else
            {
                this.UpdateItem(item);
            }
        }

        /// <summary>
        /// Updates the list view item.
        /// </summary>
        /// <param name="lv">The lv.</param>
        /// <param name="item">The item.</param>
        private void UpdateListViewItem(ListViewItem lv, SAItem item)
        {
            lv.Tag = item;

            // add missing subitems
            for (int i = lv.SubItems.Count; i < NCOLS; ++i)
                lv.SubItems.Add("");

            // Frozen series are greyed in the name column.
            Color c = item.Series.IsFrozen ? Color.Gray : Color.Black;

            // series
            string name = item.Moniker.Name;
            // An item without a moniker name is shown as "item_" plus its key.
            if (name == null)
                name = "item_" + item.Key;
            ListViewItem.ListViewSubItem lvs = lv.SubItems[SERIES];
            lvs.ForeColor = c;
            lvs.Text = name;

            // method
            lvs = lv.SubItems[METHOD];
            TramoSeats.Specification tsSpec = item.DomainSpecification as TramoSeats.Specification;
            if (tsSpec != null)
                lvs.ForeColor = Color.Blue;
            else
            {
                X13.Specification x13Spec = item.DomainSpecification as X13.Specification;
                if (x13Spec != null)
                    lvs.ForeColor = Color.Magenta;
                else
                {
                    X12.Specification x12Spec = item.DomainSpecification as X12.Specification;
                    if (x12Spec != null)
                        lvs.ForeColor = Color.BlueViolet;
                }
            }
            lvs.Text = item.DomainSpecification.ToString();

            // estimation
            lvs = lv.SubItems[ESTIMATION];
            if (item.EstimationSpecification == null)
                lvs.Text = "";
            else if (item.EstimationPolicy == EstimationPolicyType.UseForecasts)
                lvs.Text = "Current";
            else if (item.EstimationPolicy == EstimationPolicyType.Complete)
                lvs.Text = "Concurrent";
            else
                lvs.Text = item.EstimationPolicy.ToString();

            // status
            SAItemStatus status = item.Status;
            lvs = lv.SubItems[STATUS];

            switch (status)
            {
                case SAItemStatus.Unprocessed:
                    c = Color.Gray;
                    break;
                case SAItemStatus.Valid:
                    c = Color.Black;
                    break;
                default:
                    c = Color.Red;
                    break;
            }

            lvs.ForeColor = c;
            lvs.Text = status.ToString();

            // priority
            lvs = lv.SubItems[PRIORITY];

            // A negative priority leaves the cell text as it was.
            if (item.Priority >= 0)
                lvs.Text = item.Priority.ToString();

            // diagnostics
            if (status == SAItemStatus.Unprocessed)
            {
                lvs = lv.SubItems[QUALITY];
                lvs.BackColor = rsltList.BackColor;
                lvs.Text = string.Empty;
                lvs = lv.SubItems[WARNINGS];
                lvs.BackColor = rsltList.BackColor;
                lvs.Text = string.Empty;
                lvs = lv.SubItems[COMPUTED];
                lvs.Text = string.Empty;
                return;
            }

            // bacground color
            lvs = lv.SubItems[QUALITY];
            SAQuality quality = item.Quality;

            // An Undefined quality leaves the quality cell as it was.
            if (quality != SAQuality.Undefined)
            {
                // quality
                lvs.Text = quality.ToString();

                // colors
                Color back = rsltList.BackColor;
                Color fore = rsltList.ForeColor;

                switch (quality)
                {
                    case SAQuality.Accepted:
                        back = Color.LightGray;
                        fore = Color.White;
                        break;
                    case SAQuality.Undefined:
                        back = Color.Black;
                        fore = Color.White;
                        break;
                    case SAQuality.Bad:
                        back = Color.Red;
                        fore = Color.White;
                        break;
                    case SAQuality.Uncertain:
                        fore = Color.Red;
                        break;
                    case SAQuality.Severe:
                        fore = Color.Orange;
                        break;
                    case SAQuality.Good:
                        fore = Color.Green;
                        break;
                }
                lvs.BackColor = back;
                lvs.ForeColor = fore;
            }

            // warnings
            lvs = lv.SubItems[WARNINGS];

            IList<string> w = item.Warnings;
            StringBuilder s = new StringBuilder();
            StringBuilder stt = new StringBuilder();

            // One '!' is shown per warning. The tooltip lists the warnings one per line with no
            // trailing newline. Example: three warnings give "!!!" and a three-line tooltip. With
            // an empty list both stay empty.
            for (int iw = w.Count - 1, i = 0; i <= iw; ++i)
            {
                s.Append('!');
                if (i < iw)
                    stt.AppendLine(w[i]);
                else
                    stt.Append(w[i]);
            }
            lvs.Text = s.ToString();
            lv.ToolTipText = stt.ToString();

            // computed
            lvs = lv.SubItems[COMPUTED];
            lvs.Text = SAManager.Instance.IsComputed(item) ? "x" : string.Empty;
        }

        private void UpdateProcessing()
        {
            this.UpdateItem(null, null, true);
        }

        private void UpdateItem(SAItem item)
        {
            ListViewItem lv = item != null ? Item(item) : null;
            this.UpdateItem(lv, item, true);
        }

        /// <summary>
        /// Updates the item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void UpdateItem(ListViewItem lv, SAItem item, bool progress)
        {
            if (item != null)
            {
                if (lv != null)
                    UpdateListViewItem(lv, item);

                DisplaySA(item);

                int i = 0;
                foreach (SAItem pitem in m_processing.Items())
                    if (SAManager.Instance.IsComputed(pitem))
                        i++;

                if (progress)
                {
                    // Progress is the share of computed items as an integer percentage. Example: 3
                    // computed of 8 gives 100*3/8 = 37. Once every item is computed the bar is
                    // reset to 0 rather than shown full.
                    if (i < m_processing.Count)
                        toolStripProgressBar1.Value = 100 * i / m_processing.Count;
                    else
                        toolStripProgressBar1.Value = 0;
                }

                if (m_itemProcessed != null)
                    m_itemProcessed(item);
            }
            else if (progress)
            {
                toolStripProgressBar1.Value = 0;

                modelLabel.Text = "";
                if (m_finished != null)
                    m_finished(m_processing);
                if (m_changed != null)
                    m_changed(SABatchOperation.Refresh);

            }
        }

        /// <summary>
        /// Shows the point spec.
        /// </summary>
        /// <returns></returns>
        private string ShowPointSpec(SAItem item)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                ISASpecification sa = item.PointSpecification;
                if (sa != null)
                {
                    IList<string> summary = sa.Summary();
                    int len = summary.Count;

                    for (int i = 0; i < len; i++)
                    {
                        sb.Append(summary[i]);
                        if (i < len - 1)
                            sb.Append("; ");
                    }
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Gets or sets the processing.
        /// </summary>
        /// <value>The processing.</value>
        [DefaultValue(null)]
        public SAProcessing Processing
        {
            get
            {
                return m_processing;
            }
            set
            {
                // Assigning the same instance does nothing. A different one first clears the old
                // batch, including its SAManager results. A null value leaves the list as it was,
                // not redrawn.
                if (value != m_processing)
                {
                    ClearProcessing();
                    m_processing = value;

                    if (m_processing != null)
                        RedrawAll();

                    // The timestamp label shows "Saved:" only when the metadata holds a non-empty
                    // TimeStamp.
                    string ts = m_processing != null ? m_processing.MetaData.Get("TimeStamp") : null;
                    if (!string.IsNullOrEmpty(ts))
                        timestampLabel.Text = "Saved:" + ts;
                    else
                        timestampLabel.Text = "New processing";
                }
            }
        }

        /// <summary>
        /// Closes the processing monitor.
        /// </summary>
        public void CloseProcessingMonitor()
        {
            m_monitor.Close();
        }

        /// <summary>
        /// Clears the processing.
        /// </summary>
        private void ClearProcessing()
        {
            if (m_processing != null)
            {
                // The monitor is stopped before the items' results are removed from SAManager and
                // before it loses its processing, so no running work writes into a batch being
                // discarded.
                m_monitor.Stop();
                SAManager.Instance.Remove(m_processing.Items());
                m_monitor.Processing = null;
                m_processing = null;
            }
        }

        /// <summary>
        /// Starts the monitor.
        /// </summary>
        public bool Start()
        {
            //--- if multiple threads are still running return false
            //    do not start the whole process (do not call restart)
            if (m_monitor.IsRunning)
                return false;

            m_monitor.Processing = m_processing;

            m_monitor.Start();

            return true;
        }

        public void Stop()
        {
            m_monitor.Stop();
        }

        /// <summary>
        /// Re function to check and update the informations about the processing
        /// </summary>
        public void RefreshInfo()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.SafeRefreshInnfo));
            }
            else
            {
                this.SafeRefreshInnfo();
            }
        }

        private void SafeRefreshInnfo()
        {
            // Only a saved batch, one with a TimeStamp, can show "Unsaved". A batch never saved
            // reads "New processing" even when dirty.
            string ts = m_processing.MetaData.Get("TimeStamp");
            if (!string.IsNullOrEmpty(ts))
            {
                if (m_processing.IsDirty)
                    timestampLabel.Text = "Unsaved";
                else
                    timestampLabel.Text = "Saved:" + ts;
            }
            else
                timestampLabel.Text = "New processing";
        }

        /// <summary>
        /// Adds the specified TS.
        /// </summary>
        /// <param name="ts">The TS.</param>
        /// <param name="spec">The spec.</param>
        public void Add(IEnumerable<TS> ts, ISASpecification spec, bool redraw)
        {
            //--- check if threads are running prior to modify:
            if (m_monitor.IsRunning)
                m_monitor.Stop();

            // Data is queried before adding so the new items can be processed and charted without
            // another fetch.
            foreach (TS s in ts)
                s.Query(TSInformationType.Data);

            m_processing.AddRange(spec, ts);

            if (redraw)
                RedrawAll();

            if (m_changed != null)
                m_changed(SABatchOperation.Add);

            this.RefreshInfo();
        }

        /// <summary>
        /// Adds the specified items.
        /// </summary>
        /// <param name="items">The items.</param>
        public void Add(IEnumerable<SAItem> items, bool redraw)
        {
            //--- check if threads are running prior to modify:
            if (m_monitor.IsRunning)
                m_monitor.Stop();

            m_processing.AddRange(items);

            if (redraw)
                RedrawAll();

            if (m_changed != null)
                m_changed(SABatchOperation.Add);

            this.RefreshInfo();
        }

        /// <summary>
        /// Redraws all.
        /// </summary>
        public void RedrawAll()
        {
            int cnt = m_processing.Count;
            // Counts 0 and 1 both use the singular "item".
            if (cnt < 2)
                toolStripStatusLabel2.Text = cnt.ToString() + " item";
            else
                toolStripStatusLabel2.Text = cnt.ToString() + " items";

            // The list is always rebuilt from scratch, which drops the current selection.
            rsltList.Items.Clear();

            if (cnt == 0)
                return;

            foreach (SAItem item in m_processing.Items())
                rsltList.Items.Add(MakeListViewItem(item));
        }

        /// <summary>
        /// Hidden from designer and IntelliSense listings; true while the monitor runs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsRunning
        {
            get { return m_monitor.IsRunning; }
        }
        #endregion

        #region Private functions

        private ListViewItem MakeListViewItem(SAItem item)
        {
            ListViewItem lv = new ListViewItem();
            this.UpdateListViewItem(lv, item);
            return lv;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The chart height and list width follow the ratios m_sh and m_sw. Example: a control 361
        /// high with m_sh 0.30 gives a chart 108 high.
        /// </summary>
        private void SABatchUI_Resize(object sender, EventArgs e)
        {
            tsChart.SetBounds(0, 0, 0, (int)(m_sh * this.Size.Height), BoundsSpecified.Height);
            rsltList.SetBounds(0, 0, (int)(m_sw * this.Size.Width), 0, BoundsSpecified.Width);
        }

        private void nSplitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The splitter position is stored as a ratio so later resizes keep the user's
            // proportion rather than a fixed pixel size.
            double y = tsChart.Height;
            m_sh = y / this.Size.Height;
        }

        private void nSplitter2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            double x = nSplitter2.Location.X;
            m_sw = x / this.Size.Width;
        }

        private void SABatchUI_Load(object sender, EventArgs e)
        {
            rsltList.BackgroundImage = null;
            RedrawAll();
        }
        #endregion

        #region Processing events

        private void rsltList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // m_internal is set during programmatic selection, row updates and drags. Selection
            // changes made then must not trigger processing or display.
            if (m_internal)
                return;

            ListViewItem lv = this.CurrentItem;
            if (lv == null)
                return;

            SAItem cur = lv.Tag as SAItem;

            if (cur == null)
            {
                tsChart.TSCollection.Clear();
                return;
            }

            // An uncomputed item is processed synchronously on the UI thread when selected.
            if (!SAManager.Instance.IsComputed(cur))
            {
                cur.Process();
                this.UpdateItem(lv, cur, false);
            }
            else
                DisplaySA(cur);

            // The details window is refreshed only if it is already open; selection alone never
            // opens it.
            if (m_details != null)
                this.ShowDetails(cur);
        }

        private void DisplaySA(SAItem cur)
        {
            List<TS> list = new List<TS>();
            list.Add(TSFactory.Instance.CreateTS(cur.Moniker, TSInformationType.Data));

            // Without a result, only the raw series is charted and the diagnostics text is
            // cleared.
            ISeasonalAdjustment adj = SAManager.Instance.Result(cur);
            if (adj != null)
            {
                StringWriter sw = new StringWriter();
                DiagnosticsSummary diag = new DiagnosticsSummary(cur.Diagnostics);
                diag.Document.Write(sw);
                rsltTB.Rtf = sw.ToString();

                list.Add(TSFactory.Instance.CreateTS(
                    new TSMoniker(null, null, "SA series"), null, adj.Series(SAComponentType.SA)));
            }
            else
                rsltTB.Text = "";

            tsChart.TSCollection.Replace(list);

            modelLabel.Text = ShowPointSpec(cur);
        }
        #endregion

        #region Current Item
        /// <summary>
        /// Gets a value if only one item of the listview selected.
        /// </summary>
        /// <value></value>
        private ListViewItem CurrentItem
        {
            get
            {
                ListView.SelectedListViewItemCollection selCol = rsltList.SelectedItems;
                // Null whenever more or fewer than one row is selected.
                if (selCol.Count == 0 || selCol.Count > 1)
                    return null;
                else
                    return selCol[0];
            }
        }

        /// <summary>
        /// Gets value if a item selected
        /// </summary>
        /// <value></value>
        private ListViewItem CurrentListViewItem
        {
            get
            {
                ListView.SelectedListViewItemCollection selCol = rsltList.SelectedItems;
                // Returns the first selected row even when several are selected.
                if (selCol.Count == 0)
                    return null;
                else
                    return selCol[0];
            }
        }

        /// <summary>
        /// retrieves item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ListViewItem Item(SAItem item)
        {
            // A linear search by reference; returns null when the item has no row.
            foreach (ListViewItem lv in rsltList.Items)
                if (lv.Tag == item)
                    return lv;
            return null;
        }

        #endregion

        #region details

        private void rsltList_DoubleClick(object sender, EventArgs e)
        {
            ListViewItem lv = this.CurrentItem;
            if (lv == null)
                return;

            SAItem item = lv.Tag as SAItem;

            this.ShowDetails(item);
            this.UpdateListViewItem(lv, item);
        }

        public bool ShowDetails(int key)
        {
            foreach (SAItem item in m_processing.Items())
                if (item.Key == key)
                {
                    Select(item);
                    ShowDetails(item);
                    return true;
                }
            return false;
        }

        public void CloseDetails()
        {
            if (m_details != null && m_details.IsHandleCreated)
                m_details.Close();
        }

        private void ShowDetails(SAItem item)
        {
            // The details form is created lazily and shown owned by this control. Closing it
            // resets the field, so the next request builds a new one.
            if (m_details == null)
            {
                m_details = new Form();
                m_details.SetBounds(0, 0, 600, 400, BoundsSpecified.Size);
                m_details.Show(this);
                m_details.FormClosed += delegate(object s, FormClosedEventArgs ev)
                {
                    m_details = null;
                    this.Focus();
                };
            }

            // The editor is chosen by the estimation specification's type. Any other type leaves
            // the window unchanged.
            TramoSeats.Specification tsSpec = item.EstimationSpecification as TramoSeats.Specification;
            if (tsSpec != null)
                ShowTramoDetails(item);
            else
            {
                X13.Specification x13Spec = item.EstimationSpecification as X13.Specification;
                if (x13Spec != null)
                    ShowX13Details(item);
                else
                {
                    X12.Specification x12Spec = item.EstimationSpecification as X12.Specification;
                    if (x12Spec != null)
                        ShowX12Details(item);
                }
            }
        }

        /// <summary>
        /// The try/finally guarantees m_internal is reset even after an early return or exception,
        /// so later user selections are not ignored.
        /// </summary>
        private void Select(SAItem item)
        {
            try
            {
                m_internal = true;
                rsltList.SelectedItems.Clear();
                if (item == null)
                    return;
                foreach (ListViewItem it in rsltList.Items)
                    if (it.Tag == item)
                    {
                        it.Selected = true;
                        break;
                    }
            }
            finally
            {
                m_internal = false;
            }
        }

        private void ShowX13Details(SAItem item)
        {
            X13Details d13x = null;

            // The existing editor is reused when it is the right type; any other content is
            // cleared and replaced.
            m_details.SuspendLayout();
            // are there any controls in the details?
            if (m_details.Controls.Count > 0)
            {
                d13x = m_details.Controls[0] as X13Details;
                if (d13x == null)
                    m_details.Controls.Clear();
            }
            if (d13x == null)
            {
                d13x = new X13Details();
                d13x.SaveSpecification += new X13Details.SaveSpecificationEvent(SaveX13Specification);
                d13x.Dock = DockStyle.Fill;
                m_details.Controls.Add(d13x);
                // An editor added after the form already has a handle is created explicitly so it
                // can be used at once.
                if (m_details.IsHandleCreated)
                    d13x.CreateControl();
            }

            m_details.Text = item.ToString();
            m_details.ResumeLayout();

            d13x.Set(item);
        }

        private void SaveX13Specification(X13.Specification spec)
        {
            ListViewItem lv = CurrentListViewItem;
            if (lv == null)
                return;
            SAItem item = lv.Tag as SAItem;
            if (item == null)
                return;

            // The new item keeps the series but uses the edited spec with a Fixed policy. It is
            // processed before it replaces the old item.
            SAItem newITem = item.NewSpecification(spec, EstimationPolicyType.Fixed);
            newITem.Process();
            // The row's Tag must point at the new item before UpdateItem runs. Item() finds rows
            // by comparing Tag references, and with the old Tag the new item would get no row and
            // only the chart would refresh.
            lv.Tag = newITem;
            m_processing.Replace(item, newITem);
            UpdateItem(newITem);

            if (m_changed != null)
                m_changed(SABatchOperation.Modify);

            this.RefreshInfo();
        }

        private void ShowX12Details(SAItem item)
        {
            X12Details d13x = null;


            m_details.SuspendLayout();
            // are there any controls in the details?
            if (m_details.Controls.Count > 0)
            {
                d13x = m_details.Controls[0] as X12Details;
                if (d13x == null)
                    m_details.Controls.Clear();
            }
            if (d13x == null)
            {
                d13x = new X12Details();
                d13x.SaveSpecification += new X12Details.SaveSpecificationEvent(SaveX12Specification);
                d13x.Dock = DockStyle.Fill;
                m_details.Controls.Add(d13x);
                if (m_details.IsHandleCreated)
                    d13x.CreateControl();
            }

            m_details.Text = item.ToString();
            m_details.ResumeLayout();

            d13x.Set(item);
        }

        private void SaveX12Specification(X12.Specification spec)
        {
            ListViewItem lv = CurrentListViewItem;
            if (lv == null)
                return;
            SAItem item = lv.Tag as SAItem;
            if (item == null)
                return;

            // A new item with a Fixed policy replaces the old one. ItemChanged receives both new
            // and old items.
            SAItem newItem = new SAItem(spec, EstimationPolicyType.Fixed, null, item.Series);
            newItem.Process();

            // The Tag is replaced before UpdateItem for the same reason: Item() looks rows up by
            // Tag reference.
            lv.Tag = newItem;
            m_processing.Replace(item, newItem);
            UpdateItem(newItem);

            if (m_changed != null)
                m_changed(SABatchOperation.Modify);

            if (m_itemChanged != null)
                m_itemChanged(newItem, item);

            this.RefreshInfo();
        }

        private void ShowTramoDetails(SAItem item)
        {
            TramoSeatsDetails tsd = null;


            m_details.SuspendLayout();
            // are there any controls in the details?
            if (m_details.Controls.Count > 0)
            {
                tsd = m_details.Controls[0] as TramoSeatsDetails;
                if (tsd == null)
                    m_details.Controls.Clear();
            }
            if (tsd == null)
            {
                tsd = new TramoSeatsDetails();
                tsd.SaveSpecification += new TramoSeatsDetails.SaveSpecificationEvent(SaveTramoSeatsSpecification);
                tsd.Dock = DockStyle.Fill;
                m_details.Controls.Add(tsd);
                if (m_details.IsHandleCreated)
                    tsd.CreateControl();
            }

            m_details.Text = item.ToString();
            m_details.ResumeLayout();

            tsd.Set(item);
        }

        private void SaveTramoSeatsSpecification(TramoSeats.Specification spec)
        {
            ListViewItem lv = CurrentListViewItem;
            if (lv == null)
                return;
            SAItem item = lv.Tag as SAItem;
            if (item == null)
                return;

            SAItem newItem = new SAItem(spec, EstimationPolicyType.Fixed, null, item.Series);
            newItem.Process();

            // The Tag is replaced before UpdateItem for the same reason: Item() looks rows up by
            // Tag reference.
            lv.Tag = newItem;
            m_processing.Replace(item, newItem);
            UpdateItem(newItem);

            if (m_changed != null)
                m_changed(SABatchOperation.Modify);

            if (m_itemChanged != null)
                m_itemChanged(newItem, item);

            this.RefreshInfo();
        }

        #endregion

        #region Sort

        public void Sort(SAItemComparer.Criterion criterion, bool ascending)
        {
            rsltList.ListViewItemSorter = new SAItemComparer(criterion, ascending);
            rsltList.Sort();
        }

        private void rsltList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the same column again flips the direction. Clicking a new column keeps the
            // current direction.
            if (m_lastcolumn == e.Column)
                m_ascending = !m_ascending;
            else
                m_lastcolumn = e.Column;

            if (rsltList.Sorting == SortOrder.None)
                rsltList.Sorting = SortOrder.Ascending;


            // Only the series, quality, priority and method columns sort; clicks on other columns
            // change nothing else.
            switch (e.Column)
            {
                case SERIES:
                    this.Sort(SAItemComparer.Criterion.Name, m_ascending);
                    break;
                case QUALITY:
                    this.Sort(SAItemComparer.Criterion.Quality, m_ascending);
                    break;
                case PRIORITY:
                    this.Sort(SAItemComparer.Criterion.Priority, m_ascending);
                    break;
                case METHOD:
                    this.Sort(SAItemComparer.Criterion.Method, m_ascending);
                    break;
            }
        }

        #endregion

        #region Drop
        private void rsltList_DragEnter(object sender, DragEventArgs e)
        {
            // Drops are accepted only when interactive, not during this list's own drag, and with
            // a default spec to apply to dropped series.
            if (m_interactive && !m_internal && g_defSpec != null)
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void rsltList_DragDrop(object sender, DragEventArgs e)
        {
            if (m_internal)
                return;

            if (!m_interactive)
                return;

            if (g_defSpec == null)
                return;

            TSCollection ts = TSCollectionFormatters.Instance.Create(e.Data);
            if (ts != null)
                this.Add(ts, g_defSpec, true);
        }

        #endregion

        #region Keyboard
        private void rsltList_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    DeleteSelection();
                    e.Handled = true;
                    break;
                case Keys.C:
                    if (e.Control)
                    {
                        this.CopySelection();
                        e.Handled = true;
                    }
                    break;
                case Keys.V:
                    if (e.Control)
                    {
                        this.Add(Clipboard.GetDataObject());
                        e.Handled = true;
                    }
                    break;
                case Keys.X:
                    if (e.Control)
                    {
                        this.CopySelection();
                        this.DeleteSelection();
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the specified dobj.
        /// </summary>
        /// <param name="dobj">The dobj.</param>
        /// <returns></returns>
        public bool Add(IDataObject dobj)
        {
            if (dobj == null)
                return false;

            // A serialized batch is tried first and keeps each item's own spec. Plain series need
            // the default spec.
            SAProcessing sap = SAProcessingDataObject.Decode(dobj);
            if (sap != null)
            {
                this.Add(sap.Items(), true);
                return true;
            }

            if (g_defSpec == null)
                return false;

            TSCollection ts = TSCollectionFormatters.Instance.Create(dobj);
            if (ts != null)
            {
                this.Add(ts, g_defSpec, true);
                return true;
            }
            return false;
        }

        public void CopySelection()
        {
            IList<SAItem> items = Selection;
            int cnt = items.Count;
            if (cnt == 0)
                return;

            SAProcessingDataObject sapdo = new SAProcessingDataObject(items);
            Clipboard.SetDataObject(sapdo);
        }

        public void DeleteSelection()
        {
            IList<SAItem> items = Selection;
            int cnt = items.Count;
            if (cnt == 0)
                return;

            // Deletion is refused while the monitor runs, because items cannot be removed from a
            // batch in use.
            if (m_monitor.IsRunning)
            {
                MessageBox.Show("Can't delete items during processing", "SAPrcoessing",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            StringBuilder sb = new StringBuilder();
            sb.Append("Do you want to delete ").Append(cnt).Append(" item");
            if (cnt > 1)
                sb.Append('s');

            if (MessageBox.Show(sb.ToString(), "SAProcessing",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // All chosen items are removed before one full redraw.
                foreach (SAItem item in items)
                    m_processing.Remove(item);

                this.RedrawAll();
                if (m_changed != null)
                    m_changed(SABatchOperation.Remove);

                this.RefreshInfo();
            }
        }

        public void CutSelection()
        {
            this.CopySelection();
            this.DeleteSelection();
        }

        public bool HasSelection
        {
            get
            {
                return rsltList.SelectedItems.Count > 0;
            }
        }

        public IList<SAItem> Selection
        {
            get
            {
                // Rows whose Tag is not an SAItem are skipped, so the count can be below the
                // selected row count.
                List<SAItem> list = new List<SAItem>();
                foreach (ListViewItem lv in rsltList.SelectedItems)
                {
                    SAItem item = lv.Tag as SAItem;
                    if (item != null) list.Add(item);
                }
                return list;
            }
        }
        #endregion

        #region Priority

        public void ClearPriority(IList<SAItem> items)
        {
            foreach (SAItem item in items)
            {
                item.Priority = 0;
                UpdateItem(item);
            }
        }

        public void SetPriority(IList<SAItem> items, SAItemPriorityDefinition def)
        {
            if (def == SAItemPriorityDefinition.Level)
                SetLevelPriority(items);
            else
                SetLogLevelPrioirity(items);
        }

        public void SetLevelPriority(IList<SAItem> items)
        {
            int cnt = items.Count;
            if (cnt == 0)
                return;

            double max = 0;
            double[] mrr = new double[cnt];

            int i = 0;
            foreach (SAItem item in items)
            {
                if (item.TSData != null)
                {
                    CylaTec.Data.DescriptiveStatistics desc = new CylaTec.Data.DescriptiveStatistics(item.TSData.Values);
                    double d = desc.Average;
                    if (d > max)
                        max = d;
                    mrr[i] = d;
                }
                i++;
            }
            // If no item has a positive mean, the method returns with every priority left
            // unchanged, which also avoids dividing by zero.
            if (max == 0)
                return;
            i = 0;
            foreach (SAItem item in items)
            {
                // Each item's mean level is scaled against the largest mean to give 0..10,
                // floored. Example: means 50 and 200 give max 200, so priorities are
                // floor(50/200*10)=2 and 10. Items without data keep mrr 0, so they get priority
                // 0.
                item.Priority = (int)Math.Floor(mrr[i++] / max * 10);

                ListViewItem lv = Item(item);
                if (lv != null)
                {
                    ListViewItem.ListViewSubItem lvs = lv.SubItems[PRIORITY];
                    lvs.Text = item.Priority.ToString();
                }
            }
        }

        public void SetLogLevelPrioirity(IList<SAItem> items)
        {
            int cnt = items.Count;
            if (cnt == 0)
                return;

            double max = 0;
            double[] mrr = new double[cnt];

            int i = 0;
            foreach (SAItem item in items)
            {
                if (item.TSData != null)
                {
                    CylaTec.Data.DescriptiveStatistics desc = new CylaTec.Data.DescriptiveStatistics(item.TSData.Values);
                    double d = desc.Average;
                    // Positive means are replaced by their base-10 log. A mean at or below zero,
                    // or one below 1 whose log is negative, ends up as 0 after the clamp below.
                    if (d > 0)
                        d = Math.Log10(d);

                    if (d < 0)
                        d = 0;

                    if (d > max)
                        max = d;
                    mrr[i] = d;
                }
                i++;
            }
            // If every log level is 0, for example all means at most 1 or no data, priorities stay
            // unchanged and no division by zero happens.
            if (max == 0)
                return;
            i = 0;
            foreach (SAItem item in items)
            {
                // Values here are never negative, so the int cast truncates like a floor. Example:
                // means 10 and 1000 give logs 1 and 3, so priorities are (int)(1/3*10)=3 and 10.
                item.Priority = (int)(mrr[i++] / max * 10);

                ListViewItem lv = Item(item);
                if (lv != null)
                {
                    ListViewItem.ListViewSubItem lvs = lv.SubItems[PRIORITY];
                    lvs.Text = item.Priority.ToString();
                }
            }
        }


        public void SetPriority(IList<SAItem> items, int p)
        {
            int cnt = items.Count;
            if (cnt == 0)
                return;

            foreach (SAItem item in items)
            {
                item.Priority = p;
                ListViewItem lv = Item(item);
                if (lv != null)
                {
                    ListViewItem.ListViewSubItem lvs = lv.SubItems[PRIORITY];
                    lvs.Text = item.Priority.ToString();
                }
            }

        }
        #endregion

        #region Drag & Drop

        private void rsltList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (m_internal)
                return;

            IList<SAItem> items = this.Selection;
            int cnt = items.Count;
            if (cnt == 0)
                return;

            // m_internal stays true for the whole DoDragDrop call. While it is set,
            // rsltList_DragEnter and rsltList_DragDrop refuse the drop, so rows dragged out of
            // this list cannot be dropped back onto it as copies.
            m_internal = true;
            SAProcessingDataObject.DoDragDrop(this, items);
            m_internal = false;
        }


        #endregion

        #region menu events
        private void np0_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 0);
        }

        private void np1_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 1);
        }

        private void np2_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 2);
        }

        private void np3_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 3);
        }

        private void np4_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 4);
        }

        private void np5_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 5);
        }

        private void np6_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 6);
        }

        private void np7_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 7);
        }

        private void np8_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 8);
        }

        private void np9_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 9);
        }

        private void np10_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, 10);
        }
        #endregion

        private void rsltList_MouseDown(object sender, MouseEventArgs e)
        {
            // The mouse-down is forwarded to this control's handlers before the context menu opens
            // on a right click.
            OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
                nContextMenu1.Show(MousePosition);
        }

        #region update

        private void Update(IList<SAItem> olditems, IList<SAItem> newitems)
        {
            m_internal = true;
            // newitems is read by the same index as olditems, so it must be at least as long. A
            // null entry means the refresh dropped that item, and its row is removed. Rows are
            // found through the old item's Tag, which is why old items are looked up here rather
            // than new ones. m_internal keeps row changes from triggering selection processing.
            for (int n = olditems.Count, i = 0; i < n; ++i)
            {
                SAItem oitem = olditems[i];
                SAItem nitem = newitems[i];

                ListViewItem lv = this.Item(oitem);
                if (nitem == null)
                    rsltList.Items.Remove(lv);
                else
                    UpdateListViewItem(lv, nitem);
            }
            m_internal = false;
        }
        #endregion

        #region refresh

        private void nComplete_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;

            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;

            // The returned list is index-aligned with items. Update relies on that alignment to
            // swap each row in place.
            IList<SAItem> newitems = m_processing.Refresh(items, EstimationPolicyType.Complete);
            this.Update(items, newitems);
            if (m_autoRun)
                this.RunSelection(newitems);
        }

        private void nFree_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;

            IList<SAItem> newitems = m_processing.Refresh(items, EstimationPolicyType.FreeParameters);
            this.Update(items, newitems);
            if (m_autoRun)
                this.RunSelection(newitems);
        }

        private void nOutliers_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;

            IList<SAItem> newitems = m_processing.Refresh(items, EstimationPolicyType.Outliers);
            this.Update(items, newitems);
            if (m_autoRun)
                this.RunSelection(newitems);
        }

        private void nArima_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;

            IList<SAItem> newitems = m_processing.Refresh(items, EstimationPolicyType.Outliers_StochasticComponent);
            this.Update(items, newitems);
            if (m_autoRun)
                this.RunSelection(newitems);
        }

        private void nCopy_Click(object sender, CommandEventArgs e)
        {
            this.CopySelection();
        }

        private void nCut_Click(object sender, CommandEventArgs e)
        {
            this.CutSelection();
        }

        private void nDelete_Click(object sender, CommandEventArgs e)
        {
            this.DeleteSelection();
        }

        private void npLevel_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, SAItemPriorityDefinition.Level);
        }

        private void npLog_Click(object sender, CommandEventArgs e)
        {
            SetPriority(this.Selection, SAItemPriorityDefinition.Log);
        }

        private void nContextMenu1_Showing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            bool b = items.Count > 0;

            nCopy.Enabled = b;
            nCut.Enabled = b;
            nDelete.Enabled = b;
            nPriority.Enabled = b;
            nMethod.Enabled = b;
            nRun.Enabled = b;
            // Refresh is disabled while a run is in progress.
            nRefresh.Enabled = b && !this.IsRunning;
            nPaste.Enabled = Clipboard.GetDataObject() != null;
            // Accept applies to exactly one item that already has a quality.
            nAccept.Enabled = items.Count == 1 && items[0].Quality != SAQuality.Undefined;
            // The check mark shows whether that item is currently accepted.
            if (nAccept.Enabled)
                nAccept.Checked = items[0].Quality == SAQuality.Accepted;

            if (!b)
                return;

            int tra = 0;
            int x12 = 0;

            foreach (SAItem item in items)
            {
                TramoSeats.Specification t = item.DomainSpecification as TramoSeats.Specification;
                if (t != null)
                    tra++;
                else
                {
                    X12.Specification x = item.DomainSpecification as X12.Specification;
                    if (x != null)
                        x12++;
                }
            }

            // Method choices are offered only when every counted item belongs to one family. Items
            // whose spec is neither TramoSeats nor X12 are not counted; a mix of families, or
            // none, disables the menu.
            if ((x12 == 0 && tra == 0) || (x12 != 0 && tra != 0))
            {
                nMethod.Enabled = false;
                return;
            }

            nMethod.Enabled = true;
            nMethod.Commands.Clear();
            if (tra != 0)
                nMethod.Commands.AddRange(m_t);
            else
                nMethod.Commands.AddRange(m_x);
        }

        private void InitMethods()
        {
            // The active form shows a wait cursor while the method commands are built and gets its
            // previous cursor back afterwards, even on failure.
            Form f = Form.ActiveForm;
            Cursor old = f != null ? f.Cursor : null;
            try
            {
                if (f != null)
                    f.Cursor = AdvancedCursors.WaitCursor;

                m_t = new NCommand[6];
                m_t[0] = InitMethod(TramoSeats.Specification.RSA0);
                m_t[1] = InitMethod(TramoSeats.Specification.RSA1);
                m_t[2] = InitMethod(TramoSeats.Specification.RSA2);
                m_t[3] = InitMethod(TramoSeats.Specification.RSA3);
                m_t[4] = InitMethod(TramoSeats.Specification.RSA4);
                m_t[5] = InitMethod(TramoSeats.Specification.RSA5);

                m_x = new NCommand[6];
                m_x[0] = InitMethod(X12.Specification.RX11);
                m_x[1] = InitMethod(X12.Specification.RSA1);
                m_x[2] = InitMethod(X12.Specification.RSA2c);
                m_x[3] = InitMethod(X12.Specification.RSA3);
                m_x[4] = InitMethod(X12.Specification.RSA4c);
                m_x[5] = InitMethod(X12.Specification.RSA5c);
            }
            finally
            {
                if (f != null)
                    f.Cursor = old;
            }
        }

        private NCommand InitMethod(ISASpecification spec)
        {
            NCommand cmd = new NCommand();
            cmd.Properties.Text = spec.ToString();


            // The handler captures spec, so each command applies its own specification to the
            // whole selection.
            cmd.Click += delegate(object sender, CommandEventArgs e)
            {
                IList<SAItem> items = this.Selection;
                IList<SAItem> newItems = new List<SAItem>();
                foreach (SAItem oldItem in items)
                {
                    // Each selected item is replaced by a new one with the chosen spec on the same
                    // series. It is swapped in both the batch and its row.
                    SAItem newItem = new SAItem(spec, oldItem.Series);
                    newItems.Add(newItem);
                    m_processing.Replace(oldItem, newItem);
                    ListViewItem lv = Item(oldItem);
                    if (lv != null)
                        UpdateListViewItem(lv, newItem);
                }

                if (m_autoRun)
                    this.RunSelection(newItems);
            };
            return cmd;
        }

        private void nRun_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            this.RunSelection(items);
        }

        private void RunSelection(IList<SAItem> sel)
        {
            // RunSelection needs a parent form for the cursor. Any exception ends the loop
            // silently, leaving later items unprocessed, and the cursor is always restored.
            Cursor old = this.ParentForm.Cursor;
            try
            {
                this.ParentForm.Cursor = AdvancedCursors.WaitCursor;

                foreach (SAItem item in sel)
                {
                    // Items that are already computed are skipped.
                    if (!SAManager.Instance.IsComputed(item))
                    {
                        item.Process();
                        ListViewItem lv = Item(item);
                        if (lv != null)
                            UpdateListViewItem(lv, item);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                this.ParentForm.Cursor = old;
            }
        }
        #endregion

        private void nPaste_Click(object sender, CommandEventArgs e)
        {
            this.Add(Clipboard.GetDataObject());
        }

        private void nAccept_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            if (items.Count != 1)
                return;
            SAItem item = items[0];
            // Accepting again toggles the quality back to Undefined rather than to the value it
            // had before.
            if (item.Quality == SAQuality.Accepted)
                item.Quality = SAQuality.Undefined;
            else
                item.Quality = SAQuality.Accepted;
            ListViewItem lv = Item(item);
            if (lv != null)
                this.UpdateListViewItem(lv, item);
        }

        private void nCurrent_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;
            IList<SAItem> newitems = m_processing.Refresh(items, EstimationPolicyType.UseForecasts);
            this.Update(items, newitems);
            if (m_autoRun)
                this.RunSelection(newitems);
        }

        private void nLastOutliers_Click(object sender, CommandEventArgs e)
        {
            IList<SAItem> items = this.Selection;
            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;
            IList<SAItem> newitems = m_processing.Refresh(items, EstimationPolicyType.LastOutliers);
            this.Update(items, newitems);
            if (m_autoRun)
                this.RunSelection(newitems);
        }

    }
}
