/*
 * Disaggregates one low-frequency aggregate series to a higher frequency with a Litterman
 * estimator, using optional indicator series, and shows the estimate, its bounds and text reports.
 * Dropping series into the input chart or indicator list, or editing the property grid, calls
 * calc, which runs Process and then UpdateCharts. Process aligns the frequencies, builds the
 * regressors, seasonally adjusts either the indicators or the result, runs the estimator and
 * writes the results tabs. UpdateCharts fills the descriptive tab with indexed and reduced copies
 * of the same inputs. Both read the shared m_props on every run, so any grid edit takes effect at
 * the next recalculation.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using NPrileRix;

using CylaTec;
using CylaTec.Data;
using CylaTec.Stats;
using CylaTec.Maths.RealFunctions;
using PrileRix;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.Benchmarking.TemporalDisaggregation;


namespace TSTools {

  /// <summary>
  /// Hosts the input chart, the indicator list, the results chart and four tabs. All the work runs
  /// directly inside their change events on the UI thread.
  /// </summary>
  public class LittermanView : UserControl {
    private IContainer components;
    private SplitContainer splitContainer1;
    private TabControl tabControl1;
    private TabPage tabPage1;
    private SplitContainer splitContainer2;
    private SplitContainer splitContainer3;
    private TSChart tsInput;
    private TSList tsRegs;
    private TSChart tsResults;
    private TabPage tabPage2;
    private RichTextBox rsltsTB;
    private PropertyGrid algProperties;
    private TabPage tabPage3;
    private SplitContainer splitContainer4;
    private TSChart indexChart;
    private TSGrowthChart lowfreqGrowth;
    private TabPage tabPage4;
    private RichTextBox resTB;
    private IRealFunction m_fn;

    /// <summary>
    /// The property grid edits this instance directly. Every edit triggers a full recalculation.
    /// </summary>
    private Properties m_props = new Properties();

    /// <summary>
    /// The grid is bound only after InitializeComponent has created it. Binding it routes every
    /// grid edit straight into m_props.
    /// </summary>
    public LittermanView() {
      InitializeComponent();
      algProperties.SelectedObject = m_props;
    }

    /// <summary>
    /// Only the components container is disposed here. The base class disposes the child controls
    /// added to Controls.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// The left panel holds the tabs and the right panel holds the property grid. The Main tab puts
    /// the input chart above the indicator list, with the results chart beside them. The three
    /// Changed/PropertyValueChanged handlers wired here are the only entry points to calc.
    /// </summary>
    private void InitializeComponent() {
      this.splitContainer1 = new SplitContainer();
      this.tabControl1 = new TabControl();
      this.tabPage1 = new TabPage();
      this.splitContainer2 = new SplitContainer();
      this.splitContainer3 = new SplitContainer();
      this.tabPage3 = new TabPage();
      this.splitContainer4 = new SplitContainer();
      this.tabPage2 = new TabPage();
      this.rsltsTB = new RichTextBox();
      this.tabPage4 = new TabPage();
      this.resTB = new RichTextBox();
      this.algProperties = new PropertyGrid();
      this.tsInput = new TSChart();
      this.tsRegs = new TSList();
      this.tsResults = new TSChart();
      this.indexChart = new TSChart();
      this.lowfreqGrowth = new TSGrowthChart();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      this.splitContainer3.Panel1.SuspendLayout();
      this.splitContainer3.Panel2.SuspendLayout();
      this.splitContainer3.SuspendLayout();
      this.tabPage3.SuspendLayout();
      this.splitContainer4.Panel1.SuspendLayout();
      this.splitContainer4.Panel2.SuspendLayout();
      this.splitContainer4.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.tabPage4.SuspendLayout();
      this.SuspendLayout();
      //
      // splitContainer1
      //
      this.splitContainer1.Dock = DockStyle.Fill;
      this.splitContainer1.Location = new Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
      this.splitContainer1.Panel2.Controls.Add(this.algProperties);
      this.splitContainer1.Size = new Size(612, 288);
      this.splitContainer1.SplitterDistance = 403;
      this.splitContainer1.TabIndex = 1;
      //
      // tabControl1
      //
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage3);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Controls.Add(this.tabPage4);
      this.tabControl1.Dock = DockStyle.Fill;
      this.tabControl1.Location = new Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new Size(403, 288);
      this.tabControl1.TabIndex = 0;
      //
      // tabPage1
      //
      this.tabPage1.Controls.Add(this.splitContainer2);
      this.tabPage1.Location = new Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new Padding(3);
      this.tabPage1.Size = new Size(395, 262);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Main";
      this.tabPage1.UseVisualStyleBackColor = true;
      //
      // splitContainer2
      //
      this.splitContainer2.Dock = DockStyle.Fill;
      this.splitContainer2.Location = new Point(3, 3);
      this.splitContainer2.Name = "splitContainer2";
      this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
      this.splitContainer2.Panel2.Controls.Add(this.tsResults);
      this.splitContainer2.Size = new Size(389, 256);
      this.splitContainer2.SplitterDistance = 150;
      this.splitContainer2.TabIndex = 0;
      //
      // splitContainer3
      //
      this.splitContainer3.Dock = DockStyle.Fill;
      this.splitContainer3.Location = new Point(0, 0);
      this.splitContainer3.Name = "splitContainer3";
      this.splitContainer3.Orientation = Orientation.Horizontal;
      this.splitContainer3.Panel1.Controls.Add(this.tsInput);
      this.splitContainer3.Panel2.Controls.Add(this.tsRegs);
      this.splitContainer3.Size = new Size(150, 256);
      this.splitContainer3.SplitterDistance = 94;
      this.splitContainer3.TabIndex = 0;
      //
      // tabPage3
      //
      this.tabPage3.Controls.Add(this.splitContainer4);
      this.tabPage3.Location = new Point(4, 22);
      this.tabPage3.Name = "tabPage3";
      this.tabPage3.Padding = new Padding(3);
      this.tabPage3.Size = new Size(395, 262);
      this.tabPage3.TabIndex = 2;
      this.tabPage3.Text = "Descriptive information";
      this.tabPage3.UseVisualStyleBackColor = true;
      //
      // splitContainer4
      //
      this.splitContainer4.Dock = DockStyle.Fill;
      this.splitContainer4.Location = new Point(3, 3);
      this.splitContainer4.Name = "splitContainer4";
      this.splitContainer4.Orientation = Orientation.Horizontal;
      this.splitContainer4.Panel1.Controls.Add(this.indexChart);
      this.splitContainer4.Panel2.Controls.Add(this.lowfreqGrowth);
      this.splitContainer4.Size = new Size(389, 256);
      this.splitContainer4.SplitterDistance = 120;
      this.splitContainer4.TabIndex = 1;
      //
      // tabPage2
      //
      this.tabPage2.Controls.Add(this.rsltsTB);
      this.tabPage2.Location = new Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new Padding(3);
      this.tabPage2.Size = new Size(395, 262);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Details";
      this.tabPage2.UseVisualStyleBackColor = true;
      //
      // rsltsTB
      //
      this.rsltsTB.Dock = DockStyle.Fill;
      this.rsltsTB.Location = new Point(3, 3);
      this.rsltsTB.Name = "rsltsTB";
      this.rsltsTB.Size = new Size(389, 256);
      this.rsltsTB.TabIndex = 0;
      this.rsltsTB.Text = "";
      this.rsltsTB.WordWrap = false;
      //
      // tabPage4
      //
      this.tabPage4.Controls.Add(this.resTB);
      this.tabPage4.Location = new Point(4, 22);
      this.tabPage4.Name = "tabPage4";
      this.tabPage4.Padding = new Padding(3);
      this.tabPage4.Size = new Size(395, 262);
      this.tabPage4.TabIndex = 3;
      this.tabPage4.Text = "Residuals";
      this.tabPage4.UseVisualStyleBackColor = true;
      //
      // resTB
      //
      this.resTB.BackColor = SystemColors.Window;
      this.resTB.Dock = DockStyle.Fill;
      this.resTB.Location = new Point(3, 3);
      this.resTB.Name = "resTB";
      this.resTB.ReadOnly = true;
      this.resTB.Size = new Size(389, 256);
      this.resTB.TabIndex = 2;
      this.resTB.Text = "";
      this.resTB.WordWrap = false;
      //
      // algProperties
      //
      this.algProperties.Dock = DockStyle.Fill;
      this.algProperties.Location = new Point(0, 0);
      this.algProperties.Name = "algProperties";
      this.algProperties.Size = new Size(205, 288);
      this.algProperties.TabIndex = 0;
      this.algProperties.ToolbarVisible = false;
      this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
      //
      // tsInput
      //
      this.tsInput.AllowDrop = true;
      this.tsInput.ColorScheme = new Color[] {
        Color.Black,
        Color.Blue,
        Color.Red,
        Color.Green,
        Color.Gray,
        Color.LightBlue,
        Color.Orange,
        Color.LightGreen};
      this.tsInput.Dock = DockStyle.Fill;
      this.tsInput.Location = new Point(0, 0);
      this.tsInput.Name = "tsInput";
      this.tsInput.Size = new Size(150, 94);
      this.tsInput.TabIndex = 0;
      this.tsInput.ToolWindowLayout = false;
      this.tsInput.TSToolTip = TSToolTipType.None;
      this.tsInput.UpdateMode = TSUpdateMode.Single;
      this.tsInput.Changed += new TSControlEvent(this.tsInput_Changed);
      //
      // tsRegs
      //
      this.tsRegs.AllowDrop = true;
      this.tsRegs.Dock = DockStyle.Fill;
      this.tsRegs.Information = new TSInfoType[] {
        TSInfoType.Name,
        TSInfoType.Start,
        TSInfoType.End};
      this.tsRegs.Interactive = true;
      this.tsRegs.Location = new Point(0, 0);
      this.tsRegs.MultiSelection = true;
      this.tsRegs.Name = "tsRegs";
      this.tsRegs.ShowHeader = true;
      this.tsRegs.Size = new Size(150, 158);
      this.tsRegs.Sortable = false;
      this.tsRegs.SortInfo = TSInfoType.Name;
      this.tsRegs.TabIndex = 0;
      this.tsRegs.ToolWindowLayout = false;
      this.tsRegs.TSToolTip = TSToolTipType.None;
      this.tsRegs.UpdateMode = TSUpdateMode.Replace;
      this.tsRegs.Changed += new TSControlEvent(this.tsRegs_Changed);
      //
      // tsResults
      //
      this.tsResults.AllowDrop = true;
      this.tsResults.ColorScheme = new Color[] {
        Color.Black,
        Color.LightSeaGreen,
        Color.Aquamarine,
        Color.Blue};
      this.tsResults.Dock = DockStyle.Fill;
      this.tsResults.Location = new Point(0, 0);
      this.tsResults.Name = "tsResults";
      this.tsResults.Size = new Size(235, 256);
      this.tsResults.TabIndex = 0;
      this.tsResults.ToolWindowLayout = false;
      this.tsResults.TSToolTip = TSToolTipType.None;
      this.tsResults.UpdateMode = TSUpdateMode.Replace;
      //
      // indexChart
      //
      this.indexChart.AllowDrop = true;
      this.indexChart.ColorScheme = new Color[] {
        Color.FromArgb(252, 175, 61),
        Color.FromArgb(114, 159, 207),
        Color.FromArgb(77, 154, 5),
        Color.FromArgb(173, 127, 168),
        Color.FromArgb(143, 88, 1),
        Color.FromArgb(204, 0, 0),
        Color.FromArgb(237, 212, 0),
        Color.FromArgb(245, 121, 0),
        Color.FromArgb(51, 101, 164),
        Color.FromArgb(115, 210, 21),
        Color.FromArgb(117, 79, 123),
        Color.FromArgb(193, 125, 16),
        Color.FromArgb(164, 0, 0),
        Color.FromArgb(196, 160, 0),
        Color.FromArgb(206, 91, 0),
        Color.FromArgb(31, 73, 135),
        Color.FromArgb(138, 226, 51),
        Color.FromArgb(91, 52, 101),
        Color.FromArgb(233, 185, 109),
        Color.FromArgb(239, 40, 40),
        Color.FromArgb(252, 233, 78)};
      this.indexChart.Dock = DockStyle.Fill;
      this.indexChart.Location = new Point(0, 0);
      this.indexChart.Name = "indexChart";
      this.indexChart.Size = new Size(389, 120);
      this.indexChart.TabIndex = 0;
      this.indexChart.ToolWindowLayout = false;
      this.indexChart.TSToolTip = TSToolTipType.None;
      this.indexChart.UpdateMode = TSUpdateMode.Replace;
      //
      // lowfreqGrowth
      //
      this.lowfreqGrowth.AllowDrop = true;
      this.lowfreqGrowth.ColorScheme = new Color[] {
        Color.FromArgb(252, 175, 61),
        Color.FromArgb(114, 159, 207),
        Color.FromArgb(77, 154, 5),
        Color.FromArgb(173, 127, 168),
        Color.FromArgb(143, 88, 1),
        Color.FromArgb(204, 0, 0),
        Color.FromArgb(237, 212, 0),
        Color.FromArgb(245, 121, 0),
        Color.FromArgb(51, 101, 164),
        Color.FromArgb(115, 210, 21),
        Color.FromArgb(117, 79, 123),
        Color.FromArgb(193, 125, 16),
        Color.FromArgb(164, 0, 0),
        Color.FromArgb(196, 160, 0),
        Color.FromArgb(206, 91, 0),
        Color.FromArgb(31, 73, 135),
        Color.FromArgb(138, 226, 51),
        Color.FromArgb(91, 52, 101),
        Color.FromArgb(233, 185, 109),
        Color.FromArgb(239, 40, 40),
        Color.FromArgb(252, 233, 78)};
      this.lowfreqGrowth.Dock = DockStyle.Fill;
      this.lowfreqGrowth.Kind = TSGrowthChart.GrowthKind.PreviousPeriod;
      this.lowfreqGrowth.LastYears = 4;
      this.lowfreqGrowth.Location = new Point(0, 0);
      this.lowfreqGrowth.Name = "lowfreqGrowth";
      this.lowfreqGrowth.ShowAxis = false;
      this.lowfreqGrowth.Size = new Size(389, 132);
      this.lowfreqGrowth.TabIndex = 0;
      this.lowfreqGrowth.Title = "Title";
      this.lowfreqGrowth.ToolWindowLayout = false;
      this.lowfreqGrowth.TSToolTip = TSToolTipType.None;
      this.lowfreqGrowth.UpdateMode = TSUpdateMode.Replace;
      this.lowfreqGrowth.UseToolLayout = false;
      //
      // LittermanView
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer1);
      this.Name = "LittermanView";
      this.Size = new Size(612, 288);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      this.splitContainer2.ResumeLayout(false);
      this.splitContainer3.Panel1.ResumeLayout(false);
      this.splitContainer3.Panel2.ResumeLayout(false);
      this.splitContainer3.ResumeLayout(false);
      this.tabPage3.ResumeLayout(false);
      this.splitContainer4.Panel1.ResumeLayout(false);
      this.splitContainer4.Panel2.ResumeLayout(false);
      this.splitContainer4.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.tabPage4.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Model and display options shown in the property grid. The field initial values are what the
    /// grid shows on first load.
    /// </summary>
    private class Properties {
      /// <summary>
      /// Used both to reduce series to a lower frequency and, through Utilities.Convert, as the
      /// estimator's aggregation type, so the two always agree.
      /// </summary>
      private Aggregation m_agg;
      private bool m_ltrend;
      private bool m_diffuse;
      private bool m_zeroinit;
      private SsfDiffuseInitialization m_init;
      private SAMethod m_seasonalAdjustmentMethod;
      private bool m_preadjust;
      /// <summary>
      /// m_estim and m_ro are passed unchanged to the estimator's EstimateRo and Ro.
      /// </summary>
      private bool m_estim = true;
      private double m_ro = -0.1;
      private bool m_cnt = true;
      private Optimization m_opt = Optimization.GridSearch;
      private bool m_ml = true;
      private double m_eps = 1e-9;
      /// <summary>
      /// Both frequency enums are cast to int and used as frequency numbers in ChangeFrequency,
      /// TSPeriod, the estimator and the NIID test.
      /// </summary>
      private AFreq m_afreq = AFreq.Year;
      private NFreq m_nfreq = NFreq.Quarter;
      private SASpec m_saspec = SASpec.RSA5;

      [Category("Seasonal adjustment")]
      [DisplayName("SA method")]
      [DefaultValue(SAMethod.None)]
      public SAMethod SeasonalAdjustmentMethod {
        get { return m_seasonalAdjustmentMethod; }
        set { m_seasonalAdjustmentMethod = value; }
      }

      [Category("Seasonal adjustment")]
      [DisplayName("SA specification")]
      [DefaultValue(SASpec.RSA5)]
      public SASpec Specification {
        get { return m_saspec; }
        set { m_saspec = value; }
      }

      [Category("Seasonal adjustment")]
      [DisplayName("SA pre-processing")]
      [DefaultValue(false)]
      public bool PreAdjust {
        get { return m_preadjust; }
        set { m_preadjust = value; }
      }

      [Category("Model")]
      [DisplayName("Aggregation type")]
      [DefaultValue(Aggregation.Average)]
      public Aggregation AggregationType {
        get { return m_agg; }
        set { m_agg = value; }
      }

      [Category("Model")]
      [DisplayName("Constant")]
      [DefaultValue(true)]
      public bool Const {
        get { return m_cnt; }
        set { m_cnt = value; }
      }

      [Category("Model")]
      [DisplayName("Linear trend")]
      [DefaultValue(false)]
      public bool Trend {
        get { return m_ltrend; }
        set { m_ltrend = value; }
      }

      [Category("Model")]
      [DisplayName("Zero initialization")]
      [DefaultValue(false)]
      public bool ZeroInit {
        get { return m_zeroinit; }
        set { m_zeroinit = value; }
      }

      [Category("Model")]
      [DisplayName("Diffuse initialization")]
      [DefaultValue(SsfDiffuseInitialization.DKF)]
      public SsfDiffuseInitialization DiffuseInitialization {
        get { return m_init; }
        set { m_init = value; }
      }

      /// <summary>
      /// Marked read-only, so the grid shows the value but cannot change it, and no other code here
      /// sets it.
      /// </summary>
      [Category("Model")]
      [DisplayName("Diffuse regressors")]
      [DefaultValue(false)]
      [ReadOnly(true)]
      public bool IsDiffuse {
        get { return m_diffuse; }
        set { m_diffuse = value; }
      }

      [Category("Model")]
      [DisplayName("Estimate ro")]
      [DefaultValue(true)]
      public bool IsEstimated {
        get { return m_estim; }
        set { m_estim = value; }
      }

      [Category("Model")]
      [DisplayName("Ro")]
      [DefaultValue(0.1)]
      public double Ro {
        get { return m_ro; }
        set { m_ro = value; }
      }

      /// <summary>
      /// With no Category attribute, the grid lists this and the next property under its default
      /// category.
      /// </summary>
      [DisplayName("Aggregated frequency")]
      [DefaultValue(AFreq.Year)]
      public AFreq AFrequency {
        get { return m_afreq; }
        set { m_afreq = value; }
      }

      [DisplayName("Disaggregated frequency")]
      [DefaultValue(NFreq.Quarter)]
      public NFreq NFrequency {
        get { return m_nfreq; }
        set { m_nfreq = value; }
      }

      [Category("Optimzation")]
      [DisplayName("Max Likelihood")]
      [DefaultValue(true)]
      public bool UseML {
        get { return m_ml; }
        set { m_ml = value; }
      }

      [Category("Optimzation")]
      [DisplayName("Optimization method")]
      [DefaultValue(Optimization.GridSearch)]
      public Optimization OptMethod {
        get { return m_opt; }
        set { m_opt = value; }
      }

      [Category("Optimization")]
      [DisplayName("Precision")]
      [DefaultValue(1e-9)]
      public double Precision {
        get { return m_eps; }
        set { m_eps = value; }
      }
    }

    #endregion

    #region Local_Methods
    /// <summary>
    /// Every change recalculates everything at once, with no batching. Dropping several series
    /// fires a full estimation each time.
    /// </summary>
    void tsInput_Changed(TSEvent ev, object sender) {
      calc();
    }

    void tsRegs_Changed(TSEvent ev, object sender) {
      calc();
    }

    void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) {
      calc();
    }

    /// <summary>
    /// A failed estimation clears the results, but the descriptive charts are still refreshed,
    /// since they depend only on the inputs.
    /// </summary>
    void calc() {
      // Process returns false when there is not exactly one input series, when its data is null,
      // or when any step throws.
      if (!Process()) {
        clear();
      }

      UpdateCharts();
    }


    /// <summary>
    /// Exceptions are swallowed. Because the index chart is cleared first, a failure part-way
    /// leaves it empty or partly filled, while the growth chart keeps its earlier content.
    /// </summary>
    void UpdateCharts() {
      // Both the charts and the estimation need exactly one aggregate series. Any other count does
      // nothing here.
      if (tsInput.TSCollection.Count != 1) {
        return;
      }

      try {

        List<TS> all = new List<TS>();

        // Clearing first lets the indicators and then the aggregate be appended in order below.
        indexChart.TSCollection.Clear();
        TS aggTS = tsInput.TSCollection[0];
        TSData agg = aggTS.TSData;

        // The enum's numeric value is used as the frequency in every comparison and conversion.
        int freq = (int)m_props.AFrequency;
        if(agg.Frequency > freq) {
          // The same conversion as in Process, so the growth chart and the estimator see the
          // aggregate at the same frequency.
          agg = agg.ChangeFrequency(freq, Utilities.Convert(m_props.AggregationType), true);
        }

        // The index base year is the latest start year among the aggregate and all indicators, so
        // every indexed series has data in it.
        int year = agg.Start.Year;
        TSData[] sub = new TSData[tsRegs.TSCollection.Count];
        TSData[] subr = new TSData[tsRegs.TSCollection.Count];
        // One pass collects both arrays and finds the base year. For example, an aggregate
        // starting in 2001 and indicators starting in 1999 and 2003 give year 2003.
        for(int t=0;t<sub.Length;t++) {
          sub[t] = tsRegs.TSCollection[t].TSData;
          // subr keeps the unindexed indicator reduced to the aggregated frequency, for the growth
          // chart.
          subr[t] = tsRegs.TSCollection[t].TSData;

          if(subr[t].Frequency > freq) {
            subr[t] = subr[t].ChangeFrequency(freq, Utilities.Convert(m_props.AggregationType), true);
          }
          if(sub[t].Start.Year > year) {
            year = sub[t].Start.Year;
          }
        }

        // Each series is set to 100 at the first period of the base year, at its own frequency.
        // Only the index chart gets these values.
        agg = agg.Index(new TSPeriod(freq, year, 0), 100.0);

        for(int t=0;t<sub.Length;t++) {
          sub[t] = sub[t].Index(new TSPeriod(sub[t].Frequency, year, 0), 100.0);
        }

        // The charted copies carry only the source name, together with the transformed data.
        aggTS = TSFactory.Instance.CreateTS(new TSMoniker(null, null, aggTS.Moniker.Name), null, agg);

        for(int t=0;t<sub.Length;t++) {
          TS indexed = TSFactory.Instance.CreateTS(new TSMoniker(null, null, tsRegs.TSCollection[t].Moniker.Name), null, sub[t]);
          TS reduced = TSFactory.Instance.CreateTS(new TSMoniker(null, null, tsRegs.TSCollection[t].Moniker.Name), null, subr[t]);
          all.Add(reduced);
          indexChart.TSCollection.Add(indexed);
        }
        // The aggregate is appended last in both charts, so it takes the colour that follows the
        // indicators in each scheme.
        all.Add(aggTS);
        indexChart.TSCollection.Add(aggTS);

        // The growth chart shows the converted indicators followed by the aggregate, all at the
        // aggregated frequency.
        lowfreqGrowth.TSCollection.Replace(all);
        lowfreqGrowth.ShowAxis = true;
        lowfreqGrowth.RedrawAll();
      } catch {
      }

    }


    /// <summary>
    /// Returns true only after the results chart and both report tabs are filled. Any exception,
    /// including one while writing the reports, returns false, and calc then clears the results.
    /// </summary>
    bool Process() {
      if (tsInput.TSCollection.Count != 1) {
        return false;
      }

      TS agg = tsInput.TSCollection[0];

      try {
        TSData aggs = agg.TSData;
        // A null payload counts as a failure, so calc clears the previous results.
        if(aggs == null) return false;

        int afreq = (int)m_props.AFrequency;
        // Only a series above the aggregated frequency is converted. One at or below it passes
        // through unchanged.
        if(aggs.Frequency > afreq) {
          aggs = aggs.ChangeFrequency(afreq, Utilities.Convert(m_props.AggregationType), true);
        }

        // A new estimator is built on each run, so no state from an earlier estimation carries
        // over.
        Litterman est = new Litterman();
        est.Const = m_props.Const;
        est.Trend= m_props.Trend;
        est.UseML = m_props.UseML;
        est.UseZeroInitialization = m_props.ZeroInit;
        est.UseDiffuseRegressionCoefficients = m_props.IsDiffuse;
        est.Precision = m_props.Precision;
        est.AggregationType = Utilities.Convert(m_props.AggregationType);
        est.EstimateRo = m_props.IsEstimated;
        est.Ro = m_props.Ro;

        // Collects the usable indicators as regressors. Its variable count decides which Process
        // overload runs.
        DeterministicComponent det = new DeterministicComponent();

        // The third argument is passed as false. A null result disables seasonal adjustment.
        ISASpecification spec = Utilities.CreateSpec(m_props.SeasonalAdjustmentMethod, m_props.Specification, false);

        foreach(TS ts in tsRegs.TSCollection) {
          TSData reg = ts.TSData;
          // Recomputed on every pass, but the value is the same for each indicator.
          int efreq = (int)m_props.NFrequency;

          // Indicators below the disaggregated frequency are skipped without notice. Higher ones
          // are reduced to it below, after any adjustment.
          if(reg == null || reg.Frequency < efreq) continue;

          // Adjustment comes before the frequency change, so it works on the indicator's own
          // frequency. If it yields null, the raw indicator is kept.
          if(m_props.PreAdjust && spec!=null) {
            ISeasonalAdjustment sa = SAManager.Instance.Process(reg, null, spec);
            if(sa != null) {
              reg = sa.Series(SAComponentType.SA);
            }
          }

          if(reg.Frequency > efreq) {
            reg = reg.ChangeFrequency(efreq, Utilities.Convert(m_props.AggregationType), true);
          }

          det.Add(new TSVariable(reg, ComponentType.Undefined));

        }

        // With no usable indicator, the estimator runs on the aggregate alone at the disaggregated
        // frequency.
        if(det.VariablesCount == 0) {
          est.Process(aggs, (int)m_props.NFrequency, (int)m_props.NFrequency);
        } else {
          est.Process(aggs, det);
        }

        // The standard error series is used only to build the bounds below.
        TSData dis = est.DisaggregatedSeries;
        TSData disr = est.DisaggregatedSeriesStde;

        List<TS> res = new List<TS>();

        // The name is set after the data. The list order (estimate, lower, upper, then the
        // optional SA series) matches the colour scheme order of tsResults.
        TS resDis = TSFactory.Instance.CreateTS();
        resDis.Set(dis);
        resDis.Moniker.Name="Disggregated series";
        res.Add(resDis);

        TS resML = TSFactory.Instance.CreateTS();
        // The bounds sit 1.9 standard errors either side of the estimate. With a value of 100 and
        // a standard error of 2 they are 96.2 and 103.8.
        resML.Set(dis-1.9*disr);
        resML.Moniker.Name = "LBound";
        res.Add(resML);

        TS resMU = TSFactory.Instance.CreateTS();
        resMU.Set(dis+1.9*disr);
        resMU.Moniker.Name = "UBound";
        res.Add(resMU);


        // Seasonal adjustment runs either on the indicators, when PreAdjust is set, or here on the
        // disaggregated series, never on both. A null spec turns it off in both places.
        if(!m_props.PreAdjust && spec!=null) {
          ISeasonalAdjustment sa = SAManager.Instance.Process(dis, null, spec);
          if(sa != null) {
            TSData final = sa.Series(SAComponentType.SA);
            if(final!=null) {
              TS resFinal = TSFactory.Instance.CreateTS();
              resFinal.Set(final);
              resFinal.Moniker.Name = "Disaggregated series [SA]";
              res.Add(resFinal);
            }
          }
        }

        // Replace swaps the whole collection, so results from a previous run never mix with these.
        tsResults.TSCollection.Replace(res);
        // The reports are written only after the charts are updated. If display throws, the charts
        // are cleared again by calc.
        display(est);

        return true;
      } catch {
        return false;
      }
    }

    /// <summary>
    /// Renders two RTF reports: estimation details for the Details tab and residual diagnostics for
    /// the Residuals tab. Each goes through its own StringWriter.
    /// </summary>
    void display(Litterman litterman) {
      LittermanDocument doc = new LittermanDocument(litterman);
      StringWriter sw = new StringWriter();
      doc.Document.Write(sw);
      rsltsTB.Rtf = sw.ToString();

      // The residual test uses the aggregated frequency, and counts one estimated parameter when
      // ro is estimated and none otherwise.
      NIIDTest niid = new NIIDTest(new RC(litterman.Residuals.Values), (int)m_props.AFrequency, litterman.EstimateRo ? 1:0, false);
      NIIDDocument niiddoc = new NIIDDocument(niid);
      sw = new StringWriter();
      niiddoc.Document.Write(sw);
      resTB.Rtf = sw.ToString();

    }

    /// <summary>
    /// Only the results chart and the details text are reset. The residuals tab and the descriptive
    /// charts keep their previous content.
    /// </summary>
    void clear() {
      tsResults.TSCollection.Clear();
      rsltsTB.Text = "";
    }

    #endregion




  }
}
