/*
 * A WinForms user control that draws the percentage growth of every time series in its collection
 * as clustered bars on a date axis. DisplaySeries rebuilds the whole chart each time:
 * ComputeSelector finds a start year shared by all valid series, ComputeGrowthData turns each
 * series into scaled percentage changes, and one bar series plus one manual legend item is added
 * per series. Mouse down hit-tests a bar or legend item to select its series and start a drag, and
 * right mouse up opens a context menu whose commands are built once in InitCommands and refreshed
 * by UpdateCommands. After each paint, CustomPaintCallback resizes the bars to fit the gap between
 * X values. It uses the dirty flag, which DisplaySeries sets, to force one more repaint.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using CylaTec;
using CylaTec.Data;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Fmt;
using PrileRix;
using NevronHelper = global::NPrileRix.NevronHelper;

using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
using Nevron.Dom;


namespace NPrileRix
{
    /// <summary>
    /// Control to display growth of series in a bar chart. It can handle multiple input. 
    /// </summary>
    public class TSGrowthChart : ATSCollectionView, ITSChart
    {
        /// <summary>
        /// Indexes of stuffs in chart, legend etc. 
        /// </summary>
        const int IDX_MAIN_LEGEND = 0;
        /// <summary>
        /// Both indexes are 0 but address different collections: IDX_MAIN_LEGEND reads
        /// nChartControl.Legends and IDX_MAIN_LABEL reads nChartControl.Labels.
        /// </summary>
        const int IDX_MAIN_LABEL = 0;

        private System.ComponentModel.IContainer components;
        private NContextMenu nContextMenu;
        private NChartControl nChartControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup of the chart control; its saved state comes from the resources.
        /// AutoRefresh is false, so the setters and methods below call Refresh themselves after
        /// each change. The context menu is not created here but in InitCommands.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSGrowthChart));
            this.nChartControl = new Nevron.Chart.WinForm.NChartControl();
            this.SuspendLayout();
            // 
            // nChartControl
            // 
            this.nChartControl.AllowDrop = true;
            this.nChartControl.AutoRefresh = false;
            this.nChartControl.BackColor = System.Drawing.SystemColors.Control;
            this.nChartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nChartControl.InputKeys = new System.Windows.Forms.Keys[0];
            this.nChartControl.Location = new System.Drawing.Point(0, 0);
            this.nChartControl.Name = "nChartControl";
            this.nChartControl.Size = new System.Drawing.Size(305, 241);
            this.nChartControl.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl.State")));
            this.nChartControl.TabIndex = 2;
            this.nChartControl.Text = "nChartControl";
            this.nChartControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl_MouseDown);
            this.nChartControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nChartControl_MouseUp);
            // 
            // TSGrowthChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nChartControl);
            this.Name = "TSGrowthChart";
            this.Size = new System.Drawing.Size(305, 241);
            this.Load += new System.EventHandler(this.TSGrowthChart_Load);
            this.ResumeLayout(false);

        }
        #region Events
        /// <summary>
        /// Raised at the end of Select, after the bar fills have been recoloured for the new
        /// selection.
        /// </summary>
        public event GraphChanged SelectionChanged;
        #endregion Events

        /// <summary>
        /// PreviousPeriod compares each value with the one a single period before it; PreviousYear
        /// uses a lag of data.Frequency periods (see ComputeGrowthData).
        /// </summary>
        public enum GrowthKind { PreviousPeriod, PreviousYear }

        /// <summary>
        /// Passed to ComputeSelector: with the default 4 and a latest valid period in year Y, bars
        /// start in January of year Y-4.
        /// </summary>
        private int m_lastyears = 4;
        /// <summary>
        /// Kept as a private array; the ColorScheme getter hands out a copy, so callers cannot
        /// alter the colors in use.
        /// </summary>
        private Color[] m_colorScheme = NevronHelper.ColorScheme.ToArray();
        /// <summary>
        /// Holds only series that belong to m_collection, because Select filters its input against
        /// the collection.
        /// </summary>
        private readonly List<TS> m_selected = new List<TS>();
        private bool m_toollayout;
        /// <summary>
        /// Set by DisplaySeries and cleared by CustomPaintCallback once it has forced the extra
        /// repaint that applies the recomputed bar widths.
        /// </summary>
        private bool dirty = true;
        /// <summary>
        /// InitializeComponent must run first because the header label, the drag handlers and the
        /// commands all work on nChartControl. Axis and legend styling waits until Load, in
        /// InitChart.
        /// </summary>
        public TSGrowthChart()
        {
            this.InitializeComponent();
            // The header added here is the one IDX_MAIN_LABEL refers to, and it starts hidden to
            // match ShowTitle's default; it is made before Load so a host can set Title at once.
            NContentPanel label = (NContentPanel)this.nChartControl.Labels.AddHeader("Title");
            label.Visible = false;
            // The base class drag handlers are attached to the chart control because it is the
            // Presentation and the control with AllowDrop set, so drops land on it and not on the
            // user control.
            this.Presentation.DragDrop += base.Presentation_DragDrop;
            this.Presentation.DragEnter += base.Presentation_DragEnter;
            this.Presentation.DragOver += base.Presentation_DragOver;
            InitCommands();
        }
        #region Context menu command
        private NCommandContext editCmd, copyCmd, gcopyCmd, copyAllCmd, gcopyAllCmd, removeCmd, removeAllCmd, pasteCmd;
        private NCommandContext exportCmd;
        private NCommandContext ppCmd, printCmd, printPreviewCmd, pageSetupCmd;
        private NCommandContext legendCmd;
        private NCommandContext kindCmd, pKindCmd, yKindCmd;
        /// <summary>
        /// Builds the menu tree: an Edit submenu, Export, a Print submenu, Legend and a Kind
        /// submenu. Each Executed handler only forwards to a public method or property. Enabled and
        /// checked states are not set here; UpdateCommands sets them each time the menu is shown or
        /// CommandContexts is read.
        /// </summary>
        private void InitCommands()
        {
            editCmd = new NCommandContext();
            {
                editCmd.Properties.Text = "&Edit";
            }
            copyCmd = new NCommandContext();
            {
                copyCmd.Properties.Text = "&Copy";
                copyCmd.Executed += (sender, e) => CopySelection(false);
            }
            gcopyCmd = new NCommandContext();
            {
                gcopyCmd.Properties.Text = "Copy &growth data";
                gcopyCmd.Executed += (sender, e) => CopySelection(true);
            }
            removeCmd = new NCommandContext();
            {
                removeCmd.Properties.Text = "&Remove";
                removeCmd.Executed += (sender, e) => RemoveSelection();
            }
            pasteCmd = new NCommandContext();
            {
                pasteCmd.Properties.Text = "&Paste";
                // BeginGroup starts a new visual group in the menu, so Paste is set apart from the
                // copy and remove entries.
                pasteCmd.Properties.BeginGroup = true;
                pasteCmd.Executed += (sender, e) => Paste();
            }
            copyAllCmd = new NCommandContext();
            {
                copyAllCmd.Properties.BeginGroup = true;
                copyAllCmd.Properties.Text = "Copy &all";
                copyAllCmd.Executed += (sender, e) => CopyAll(false);
            }
            gcopyAllCmd = new NCommandContext();
            {
                gcopyAllCmd.Properties.Text = "Copy all &growth data";
                gcopyAllCmd.Executed += (sender, e) => CopyAll(true);
            }
            removeAllCmd = new NCommandContext();
            {
                removeAllCmd.Properties.Text = "Remove al&l";
                removeAllCmd.Executed += (sender, e) => RemoveAll();
            }
            // The submenu order differs from the creation order: the three selection commands come
            // first, then the three whole-collection commands, with Paste last.
            editCmd.Contexts.AddRange(new NCommandContext[] { copyCmd, gcopyCmd, removeCmd, copyAllCmd, gcopyAllCmd, removeAllCmd, pasteCmd });

            exportCmd = new NCommandContext();
            {
                exportCmd.Properties.Text = "E&xport";
                exportCmd.Properties.BeginGroup = true;
                exportCmd.Executed += (sender, e) => Export();
            }
            ppCmd = new NCommandContext();
            {
                ppCmd.Properties.Text = "&Print";

                printCmd = new NCommandContext();
                {
                    printCmd.Properties.Text = "&Print";
                    printCmd.Executed += (sender, e) => Print();
                }

                printPreviewCmd = new NCommandContext();
                {
                    printPreviewCmd.Properties.Text = "Print Pre&view";
                    printPreviewCmd.Executed += (sender, e) => PrintPreview();
                }

                pageSetupCmd = new NCommandContext();
                {
                    pageSetupCmd.Properties.Text = "Page &Setup";
                    pageSetupCmd.Executed += (sender, e) => PageSetup();
                }
                ppCmd.Contexts.AddRange(new NCommandContext[] { printCmd, printPreviewCmd, pageSetupCmd });
            }

            legendCmd = new NCommandContext();
            {
                legendCmd.Properties.Text = "&Legend";
                legendCmd.Properties.BeginGroup = true;
                // Copies the command's checked state into ShowLegend; UpdateCommands sets that
                // state from the legend's visibility before the menu shows.
                legendCmd.Executed += (sender, e) => this.ShowLegend = legendCmd.GetChecked();
            }

            pKindCmd = new NCommandContext();
            {
                pKindCmd.Properties.Text = "Previous &period";
                // Kind's setter rebuilds the chart only when the value actually changes, so
                // picking the current kind does nothing.
                pKindCmd.Executed += (sender, e) => this.Kind = GrowthKind.PreviousPeriod;
            }
            yKindCmd = new NCommandContext();
            {
                yKindCmd.Properties.Text = "Previous &year";
                yKindCmd.Executed += (sender, e) => this.Kind = GrowthKind.PreviousYear;
            }
            kindCmd = new NCommandContext();
            {
                kindCmd.Properties.Text = "&Kind";
                kindCmd.Contexts.AddRange(new NCommandContext[] { pKindCmd, yKindCmd });
            }

            // Created here rather than by the designer; nChartControl_MouseUp shows it on a right
            // click.
            nContextMenu = new NContextMenu();
            NevronHelper.AddContext(nContextMenu.Commands, editCmd, exportCmd, ppCmd, legendCmd, kindCmd);
            // Refreshing on Showing makes the enabled and checked marks match the current
            // selection, clipboard, legend and kind.
            nContextMenu.Showing += (sender, e) => UpdateCommands();
        }

        /// <summary>
        /// Returns the same command instances the context menu uses, after refreshing their state,
        /// so a host toolbar or menu shares handlers and state with the chart's own menu.
        /// </summary>
        [Browsable(false)]
        public NCommandContext[] CommandContexts
        {
            get
            {
                UpdateCommands();
                return new NCommandContext[] { editCmd, exportCmd, ppCmd, legendCmd, kindCmd };
            }
        }
        /// <summary>
        ///   <para>Update commands' status.</para>
        /// </summary>
        public void UpdateCommands()
        {
            // Only the selection commands depend on the selection; UpdateCommands never changes
            // Copy all, Copy all growth data or Remove all.
            var hasS = this.Selection.Count != 0;
            removeCmd.SetEnabled(hasS);
            copyCmd.SetEnabled(hasS);
            gcopyCmd.SetEnabled(hasS);
            // Paste is enabled when the clipboard holds any data object, whatever its format;
            // Paste itself does nothing if the formatter cannot read it.
            pasteCmd.SetEnabled(Clipboard.GetDataObject() != null);

            legendCmd.SetChecked(this.ShowLegend);

            // The two kind commands act as a radio pair: exactly one of them is checked.
            pKindCmd.SetChecked(m_kind == GrowthKind.PreviousPeriod);
            yKindCmd.SetChecked(m_kind == GrowthKind.PreviousYear);
        }
        #endregion Context menu command

        /// <summary>
        /// Status have changed.
        /// </summary>
        /// <param name="ts"></param>
        /// <remarks>Redraw all</remarks>
        protected override void RedrawTS(TS ts)
        {
            DisplaySeries();
        }

        /// <summary>
        /// Redraw chart.
        /// </summary>
        public override void RedrawAll()
        {
            DisplaySeries();
        }

        /// <summary>
        /// Control's User interface. Now <see cref="NChartControl"/>.
        /// </summary>
        public override Control Presentation
        {
            get { return nChartControl; }
        }

        [Browsable(false)]
        public override IList<TS> Selection
        {
            get { return m_selected; }
        }

        public override void Select(IList<TS> tss, object sender)
        {
            // With nothing selected and nothing to select, it returns early and skips the repaint
            // and the SelectionChanged event.
            if (tss.Count == 0 && m_selected.Count == 0) return;

            m_selected.Clear();
            // Series that are not in the collection are dropped, so a selection coming from
            // another view never refers to series this chart does not show.
            m_selected.AddRange(tss.Where(o => m_collection.Contains(o)));
            foreach (NSeries serie in NevronHelper.MainChart(nChartControl).Series)
            {
                // Every chart series carries a TagData because DisplaySeries sets one on each
                // series it adds.
                var ts = ((TagData)serie.Tag).TS;
                ((NColorFillStyle)serie.FillStyle).Color = m_selected.Contains(ts) ? Color.White : serie.BorderStyle.Color;
                // The 50% transparency used when the series was built is applied again after the
                // color change, so selected and unselected bars share it.
                serie.FillStyle.SetTransparencyPercent(50f);
            }
            nChartControl.Refresh();

            SelectionChanged?.Invoke();
        }


        /// <summary>
        /// Visible the axis
        /// </summary>
        /// <value>bool.TrueString for showing</value>
        /// <seealso cref="PrileRix.ITSChart"/>
        [DefaultValue(true)]
        [Category("PrileRix")]
        public bool ShowAxis
        {
            get
            {
                // True only when every axis is visible; a chart with no axes reports true.
                return ((Nevron.Chart.NChart)NevronHelper.MainChart(this.nChartControl)).Axes.Cast<NAxis>().All(o => o.Visible);
            }
            set
            {
                foreach (NAxis axis in NevronHelper.MainChart(this.nChartControl).Axes)
                {
                    axis.Visible = value;
                }
                nChartControl.Refresh();
            }
        }

        public void ShowAll() { // ITSChart method, as in TSChart
        }

        /// <summary>
        /// Visible the legend.
        /// </summary>
        /// <value>bool.TrueString for showing</value>
        [DefaultValue(true)]
        [Category("PrileRix")]
        public bool ShowLegend
        {
            get
            {
                // Assumes the chart always has a legend at index 0; visibility is read straight
                // from that legend panel.
                NContentPanel leg = (NContentPanel)this.nChartControl.Legends[IDX_MAIN_LEGEND];
                return leg.Visible;
            }
            set
            {
                NContentPanel leg = (NContentPanel)this.nChartControl.Legends[IDX_MAIN_LEGEND];
                leg.Visible = value;
                this.nChartControl.Refresh();
            }
        }

        /// <summary>
        /// Visible the title
        /// </summary>
        /// <value>bool.TrueString for showing</value>
        [DefaultValue(false)]
        [Category("PrileRix")]
        public bool ShowTitle
        {
            get
            {
                // Hiding the title only toggles visibility; the Title text stays on the label.
                NContentPanel label = (NContentPanel)this.nChartControl.Labels[IDX_MAIN_LABEL];
                return label.Visible;
            }
            set
            {
                NContentPanel label = (NContentPanel)this.nChartControl.Labels[IDX_MAIN_LABEL];
                label.Visible = value;
                this.nChartControl.Refresh();
            }
        }

        /// <summary>
        /// Title displayed when <see cref="ShowTitle"/> is true.
        /// </summary>
        [DefaultValue("")]
        [Category("PrileRix")]
        public string Title
        {
            get
            {
                var label = this.nChartControl.Labels[IDX_MAIN_LABEL];
                return label.Text;
            }
            set
            {
                var label = this.nChartControl.Labels[IDX_MAIN_LABEL];
                label.Text = value;
                this.nChartControl.Refresh();
            }
        }

        private GrowthKind m_kind = GrowthKind.PreviousPeriod;
        /// <summary>
        /// Kind of computation
        /// </summary>
        [Category("TSGRowthChart")]
        public TSGrowthChart.GrowthKind Kind
        {
            get { return m_kind; }
            set
            {
                if (m_kind != value)
                {
                    m_kind = value;
                    // Changing the kind rebuilds every bar series with the new lag.
                    DisplaySeries();
                }
            }
        }
        /// <summary>
        /// The number of year to consider starting from the last period.
        /// </summary>
        [Category("TSGRowthChart")]
        public int LastYears
        {
            // The value is not checked. With 0, bars start in January of the latest year that
            // holds valid data.
            get { return m_lastyears; }
            set
            {
                if (m_lastyears != value)
                {
                    m_lastyears = value;
                    DisplaySeries();
                }
            }
        }

        [Description("Color scheme used when ITSDataFormatter send back an empty color.")]
        [Category("TSGRowthChart")]
        public Color[] ColorScheme
        {
            get { return m_colorScheme.ToArray(); }
            set
            {
                // A null value restores the default NevronHelper scheme; either way the chart is
                // rebuilt so the new colors are used.
                m_colorScheme = value ?? NevronHelper.ColorScheme.ToArray();
                RedrawAll();
            }
        }
        [Category("TSGRowthChart")]
        public bool UseToolLayout
        {
            get { return this.m_toollayout; }
            set { this.m_toollayout = value; }
        }

        public override Color BackColor
        {
            // The back color belongs to the chart control, since it fills the whole user control.
            get { return NevronHelper.GetBackColor(nChartControl); }
            set { NevronHelper.SetBackColor(nChartControl, value); }
        }
        #region Private Method
        /// <summary>
        /// Runs from the Load event. It sets up a date-time X axis and a percent-formatted Y axis,
        /// the custom paint callback for bar widths, and a borderless, half-transparent legend.
        /// </summary>
        private void InitChart()
        {
            var chart = NevronHelper.MainChart(nChartControl);
            NevronHelper.SetupBLS(chart);

            NAxis axis = chart.Axis(StandardAxis.PrimaryX);
            axis.ScaleConfigurator = NevronHelper.CreateDateTimeScale();

            axis = chart.Axis(StandardAxis.PrimaryY);
            // The Percent formatter shows fractions as percentages, which is why ComputeGrowthData
            // divides values by 100 first (5 becomes 0.05, shown as 5%).
            axis.ScaleConfigurator = NevronHelper.CreateLinearScale(new NNumericValueFormatter(NumericValueFormat.Percent));

            chart.PaintCallback = new CustomPaintCallback(this);

            NLegend legend = nChartControl.Legends[IDX_MAIN_LEGEND];
            legend.VerticalBorderStyle.Width = legend.HorizontalBorderStyle.Width = new NLength(0, NGraphicsUnit.Pixel);
            legend.OuterLeftBorderStyle.Width = legend.OuterTopBorderStyle.Width =
                legend.OuterRightBorderStyle.Width = legend.OuterBottomBorderStyle.Width =
                NLength.Empty;
            legend.FillStyle.SetTransparencyPercent(50f);

        }

        /// <summary>
        /// Compute the selector to display only last <paramref name="lastYears"/> years. Taking in account missing value who can invalid the scope. 
        /// </summary>
        /// <param name="col">Collection</param>
        /// <param name="lastYears">Years</param>
        /// <returns>Selector</returns>
        private static TSPeriodSelector ComputeSelector(TSCollection col, int lastYears)
        {
            //
            // Be carefull not to take in account partial data i.e. skipping missing values.
            //
            var selector = new TSPeriodSelector();
            // When no series is Valid, the selector stays at its default and is not a From
            // selection, so DisplaySeries keeps each series' own start.
            if (col.Any(o => o.HasData == TSStatus.Valid))
            {
                TSTable tbl = new TSTable();
                foreach (TS ts in col.Where(o => o.HasData == TSStatus.Valid))
                {
                    // CleanExtremities trims leading and trailing missing values, so the table's
                    // last period is the latest real value across all valid series and not a
                    // trailing gap.
                    tbl.Insert(-1, ts.TSData.CleanExtremities());
                }
                // Example: the latest period in year Y and lastYears 4 give year Y-4, and the
                // selector starts at the Day built from January of that year.
                int year = tbl.Domain.LastPeriod.Year - lastYears;
                selector.From(new CylaTec.TimeSeries.Day(year, Month.January, 0));
            }
            return selector;
        }

        private static TSData ComputeGrowthData(TSData input, GrowthKind kind, TSPeriodSelector selector)
        {
            // PctVariation uses lag 1 for PreviousPeriod and lag data.Frequency for PreviousYear.
            // Trimming first keeps missing values at the ends out of the first and last growth
            // values.
            TSData data = input.CleanExtremities();
            data = data.PctVariation(kind == GrowthKind.PreviousPeriod ? 1 : data.Frequency);
            // A null selector keeps the whole growth history; Growth passes null for clipboard
            // copies, while the chart passes the shared LastYears selector.
            if (selector != null) data = data.Select(selector);
            // The result is divided by 100 so the Y axis Percent formatter displays it correctly.
            data.Values.Mul(1.0 / 100.0);
            return data;
        }

        /// <summary>
        /// DisplaySeries: process all series at once.
        /// </summary>
        /// <returns></returns>
        private void DisplaySeries()
        {
            // Marks the chart as rebuilt so the next paint callback refreshes once more with the
            // recomputed bar widths.
            dirty = true;

            NCartesianChart chart = NevronHelper.MainChart(nChartControl);
            chart.Series.Clear();
            
            NLegend legend = nChartControl.Legends[IDX_MAIN_LEGEND];
            // The legend is in manual mode and filled here, one item per collection member in the
            // same order, including series with no data yet.
            legend.Mode = LegendMode.Manual;
            legend.Data.Items.Clear();

            // One selector is computed for the whole collection, so every series is cut at the
            // same start year.
            TSPeriodSelector effectiveSelector = ComputeSelector(m_collection, m_lastyears);
            for (int j = 0; j < m_collection.Count; j++)
            {
                TS ts = m_collection[j];

                NBarSeries serie = (NBarSeries)chart.Series.Add(SeriesType.Bar);
                // The first series uses the Series bar mode and every later one is Clustered on
                // it, which puts the bars of the same X value side by side.
                serie.MultiBarMode = j == 0 ? MultiBarMode.Series : MultiBarMode.Clustered;
                serie.UseXValues = true;
                serie.Name = m_tsDataFormatter.Header(ts);
                serie.DataLabelStyle.Visible = false;
                NevronHelper.ShowStatus(serie, ts.HasData);
                serie.Tag = new TagData { TS = ts };
                // The border color comes from the formatter or from the color scheme by index j.
                // The fill reuses it at half transparency, and Select later swaps it for white on
                // selected series.
                NevronHelper.SetBorderStyle(serie, ts, m_tsDataFormatter, m_colorScheme, j);
                serie.FillStyle = new NColorFillStyle(serie.BorderStyle.Color);
                serie.FillStyle.SetTransparencyPercent(50f);

                // Legend management
                legend.Data.Items.Add(NevronHelper.SetFromSeries(new NLegendItemCellData(), serie));

                // Only Valid series get bars. For Undefined series a data query is issued, and for
                // now they keep an empty bar series and their legend item; other statuses show the
                // same empty series.
                switch (ts.HasData)
                {
                    case TSStatus.Valid:
                        TSData data = ComputeGrowthData(ts.TSData, m_kind, effectiveSelector);
                        TSPeriod start = data.Start;
                        if (effectiveSelector.Type == TSPeriodSelectionType.From)
                            start.Set(effectiveSelector.D0);
                        // The start index is the number of periods from the selector's start to
                        // the data's start, floored at 0.
                        for (int i = Math.Max(0, data.Start - start); i < data.Domain.Length; i++)
                        {
                            // NaN and infinite growth values are skipped, so a bar series can have
                            // fewer points than the domain has periods.
                            if (!double.IsNaN(data[i]) && !double.IsInfinity(data[i]))
                            {
                                serie.XValues.Add(data.Domain[i].Middle);
                                serie.Values.Add(data[i]);
                            }
                        }
                        ((TagData)serie.Tag).GrowthData = TSFactory.Instance.CreateTS(new TSMoniker() { Name = ts.Moniker.Name }, null, data);

                        break;
                    case TSStatus.Undefined:
                        ts.Query(TSInformationType.Data);
                        break;

                }
            }
            nChartControl.Refresh();
        }

        /// <summary>
        /// Links a chart series, or its legend item, to the source series; GrowthData keeps the
        /// computed growth series built in DisplaySeries.
        /// </summary>
        private sealed class TagData
        {
            public TS TS { get; set; }
            public TS GrowthData { get; set; }
        }

        /// <summary>
        /// Selects the series under the cursor on mouse down and starts a drag & drop with the left button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void nChartControl_MouseDown(object sender, MouseEventArgs e)
        {
            // 1st. Check selection
            NChartControl ctrl = (NChartControl)sender;
            // Handles bars and legend items alike, since both carry a TagData tag.
            NHitTestResult hitTest = ctrl.HitTest(e.X, e.Y);
            switch (hitTest.ChartElement)
            {
                case Nevron.Chart.ChartElement.Series:
                case Nevron.Chart.ChartElement.LegendDataItem:
                    var tag = hitTest.ChartElement == Nevron.Chart.ChartElement.Series ?
                        hitTest.Series.Tag : hitTest.LegendDataItem.Tag;
                    // Elements without a TagData tag leave the selection unchanged.
                    if (!(tag is TagData tagData)) break;
                    {
                        var ts = tagData.TS;
                        base.Select(new TS[] { ts });
                        // 2nd. D&D if no modifier 
                        if (e.Button == MouseButtons.Left)
                        {
                            // g_dragdropowner names this control only while the drag call runs and
                            // is reset to null afterwards.
                            g_dragdropowner = this;
                            TSCollectionDataObject.DoDragDrop(ctrl, ts);
                            g_dragdropowner = null;
                        }
                    }
                    break;
                case Nevron.Chart.ChartElement.LegendTitle:
                case Nevron.Chart.ChartElement.MainTitle:
                case Nevron.Chart.ChartElement.AxisScaleLabel:
                case Nevron.Chart.ChartElement.AxisTitle:
                    // Clicking a title, an axis label or an axis title clears the selection;
                    // clicks on other elements, such as the empty plot, leave it as it is.
                    base.Select(new TS[] { });
                    break;
            }
        }


        private void TSGrowthChart_Load(object sender, EventArgs e)
        {
            InitChart();
        }

        void nChartControl_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only the right button opens the menu, at the cursor's screen position;
            // base.OnMouseUp runs first for every button.
            if (e.Button == MouseButtons.Right)
                nContextMenu.Show(Control.MousePosition);
        }

        private TS Growth(TS s)
        {
            // Series without data give null, and the copy methods skip them.
            if (s.TSData == null)
                return null;

            // A frozen copy gets the full-history growth data in place of its values, and its
            // metadata, if any, records the kind under GROWTH.
            TS ts = s.Freeze();
            TSData data = ComputeGrowthData(s.TSData, m_kind, null);
            ts.Set(data);
            ts.MetaData?.Set("GROWTH", m_kind.ToString());
            return ts;
        }
        public void CopySelection(bool growth)
        {
            // A plain copy goes through the base class's data transfer; a growth copy builds its
            // own collection and puts it on the clipboard.
            if (!growth)
            {
                dataTransfer.Copy(false);
                return;
            }

            TSCollection copy = TSFactory.Instance.CreateTSCollection();
            foreach (TS ts in Selection)
            {
                TS tsg = Growth(ts);
                if (tsg != null)
                    copy.Add(tsg);
            }
            // If no selected series had data, the clipboard still receives an empty collection.
            Clipboard.SetDataObject(new TSCollectionDataObject(copy));
        }

        public void RemoveSelection()
        {
            // The selection is cleared after the removal, so m_selected does not keep series that
            // are no longer in the collection.
            this.m_collection.Remove(this.Selection);
            base.Select(new TS[] { });
        }

        public void CopyAll(bool growth)
        {
            if (!growth)
            {
                dataTransfer.Copy(true);
                return;
            }

            TSCollection copy = TSFactory.Instance.CreateTSCollection();
            foreach (TS ts in m_collection)
            {
                TS tsg = Growth(ts);
                if (tsg != null)
                    copy.Add(tsg);
            }
            Clipboard.SetDataObject(new TSCollectionDataObject(copy));
        }

        public void RemoveAll()
        {
            this.m_collection.Clear();
            base.Select(new TS[] { });
        }

        public void Paste()
        {
            // The formatter gives null when the clipboard content is not a usable series
            // collection, and then nothing is appended.
            TSCollection col = TSCollectionFormatters.Instance.Create(Clipboard.GetDataObject());
            if (col != null)
                this.m_collection.Append(col);
        }

        public void Export()
        {
            this.nChartControl.ImageExporter.ShowDialog();
        }
        /// <summary>
        /// Created on first use by Print, PrintPreview or PageSetup, then shared by all three for
        /// the same chart document.
        /// </summary>
        private NPrintManager m_PrintManager;
        public void Print()
        {
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl.Document);
            m_PrintManager.ShowPrintDialog();
        }
        public void PrintPreview()
        {
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl.Document);
            m_PrintManager.ShowPrintPreview();
        }
        public void PageSetup()
        {
            try
            {
                if (m_PrintManager == null)
                    m_PrintManager = new NPrintManager(nChartControl.Document);
                m_PrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                // Any error from page setup is shown in a message box instead of reaching the
                // caller.
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region Paint call back class
        /// <summary>
        /// Change bar Width
        /// </summary>
        private sealed class CustomPaintCallback : INPaintCallback
        {
            public void OnBeforePaint(NPanel panel, NPanelPaintEventArgs eventArgs) { }
            private readonly TSGrowthChart m_Control;
            public CustomPaintCallback(TSGrowthChart control)
            {
                this.m_Control = control;
            }

            private float m_oldBS;
            public void OnAfterPaint(NPanel panel, NPanelPaintEventArgs eventArgs)
            {
                // Set equal bar width for all the bar of the series
                NCartesianChart chart = NevronHelper.MainChart(m_Control.nChartControl);
                // Requires at least one series in the collection and on the chart; with fewer than
                // two points on the first series, the bar widths are left as they are.
                if (m_Control.TSCollection.Count > 0 && chart.Series.Count > 0)
                {
                    NBarSeries serie0 = (NBarSeries)chart.Series[0];
                    if (serie0.XValues.Count < 2)
                        return;
                    float x0 = chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).TransformScaleToModel(false, (Double)serie0.XValues[1]);
                    float x1 = chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).TransformScaleToModel(false, (Double)serie0.XValues[0]);
                    // The pixel gap between the first two X values is split over twice the series
                    // count. Example: a 40-pixel gap and 2 series give 10-pixel bars, so 20 pixels
                    // of bars and 20 of space.
                    float bs = ((x0 - x1) / (m_Control.TSCollection.Count * 2));    // Each series contributes for half a width 
                    NLength bw = new NLength(bs, NGraphicsUnit.Pixel);
                    foreach (NBarSeries serie in chart.Series)
                    {
                        serie.BarWidth = bw;
                    }
                    // Refreshing inside the paint callback triggers another paint. That paint
                    // finds the same width and dirty already false, so the repainting stops after
                    // one extra pass.
                    if (bs != m_oldBS || m_Control.dirty)
                    {
                        m_oldBS = bs;
                        m_Control.dirty = false;
                        m_Control.Refresh();
                    }
                }
            }
        }
        #endregion
        #region Event Handler
        /// <summary>
        /// SelectionChanged carries no arguments; handlers read Selection to learn the new state.
        /// </summary>
        public delegate void GraphChanged();
        #endregion
    }
}
