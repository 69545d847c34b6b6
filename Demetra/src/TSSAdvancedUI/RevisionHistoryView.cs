/*
 * Shows how a named series in a RevisionHistory has been revised: a chart on top and a read-only
 * RTF table below, in a horizontal split. SetHistory drives the whole display: it clears both
 * panes and then calls ShowResults. ShowResults and Revisions use the same window of periods at
 * the end of the reference series, so the chart markers and the table cover the same periods.
 * Mouse handlers use the chart afterwards: a single click on a star marker, or a zoom drag wider
 * than 60 days, opens a popup TSChart built from further queries on the stored history. The chart
 * has AutoRefresh turned off, so each change is followed by an explicit hChart.Refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Nevron;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using CylaTec;
using CylaTec.Data;
using CylaTec.RTFDocuments;
using CylaTec.Stats;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSAdvancedUI
{
	public class RevisionHistoryView : UserControl
	{
		public RevisionHistoryView()
		{
			InitializeComponent();
			InitChart();
		}

        /// <summary>
        /// Name of the series passed to every RevisionHistory lookup (ReferenceSeries, Series,
        /// SeriesRevision, Select, TSRevision) and used in popup titles; a new value only shows
        /// after the next SetHistory.
        /// </summary>
        private string m_info = "SA";

		public String Information
		{
			get { return m_info; }
			set { m_info = value; }
		}

		/// <summary>
		/// Stores the history and rebuilds the view; Clear runs first so earlier series are not
		/// stacked on the chart. A null history still clears both panes, because ShowResults
		/// returns early.
		/// </summary>
		public void SetHistory(RevisionHistory history)
		{
			m_history = history;
            Clear();
            this.Refresh();
			ShowResults();
		}

        private DiagnosticsTarget m_target = DiagnosticsTarget.Final;

        /// <summary>
        /// Gets or set the revisions to be shown : last diagonal, full diagonal or 
        /// series defined after <see cref="RevisionsLag"/>
        /// </summary>
		public DiagnosticsTarget Target
		{
			get { return m_target; }
			set { m_target = value; }
		}

        private DiagnosticsInfo m_diag = DiagnosticsInfo.RelativeDifference;
        /// <summary>
        /// Gets or sets the kind of revisions to be computed : absolute differences,
        /// relative revisions or ... to be defined
        /// </summary>
		public DiagnosticsInfo DiagInfo
		{
			get { return m_diag; }
			set { m_diag = value; }
		}

        int m_revlag = 1;

        /// <summary>
        /// Gets or sets the lags used to compute the revisions. This lag should be 
        /// generally a positive integer
        /// </summary>
		public Int32 RevisionsLag
		{
			get { return m_revlag; }
			set { m_revlag = value; }
		}

		int m_revcount = 12;

        /// <summary>
        /// Gets or sets the length of the series of revisions defined after the last period
        /// of the reference series
        /// </summary>
		public Int32 RevisionsCount
		{
			get { return m_revcount; }
			set { m_revcount = value; }
		}

		/// <summary>
		/// Multiplied by the RMSE of the computed revisions in ShowRevisionsDocument; with the
		/// default 2 and rmse 0.5, cells with an absolute value above 1.0 are coloured as outliers.
		/// </summary>
		double m_threshold = 2;

        /// <summary>
        /// Gets or sets the threshold above which a revision (last diagonal) is displayed
        /// with a specific color (usefull for detecting outliers)
        /// </summary>
		public Double Threshold
		{
			get { return m_threshold; }
			set { m_threshold = value; }
		}

        int m_years = 4;

        /// <summary>
        /// Gets or sets the number of displayed years (ending with the last period 
        /// of the reference series)
        /// </summary>
		public Int32 PeriodLength
		{
			get { return m_years; }
			set { m_years = value; }
		}
		/// <summary>
		/// Lower bound on the window's start index, counted in years of the reference frequency.
		/// ShowResults and Revisions never start before m_minyears * freq periods into the series.
		/// </summary>
		int m_minyears = 5;
        private NDataZoomTool m_DataZoomTool;
        private RevisionHistory m_history;
        /// <summary>
        /// Series highlighted by the last click on a marker; the next MouseDown restores its border
        /// and transparency.
        /// </summary>
        private NSeries m_SelectedSerie;

        /// <summary>
        /// Removes all plotted series and the table text; both are rebuilt by ShowResults.
        /// </summary>
        private void Clear()
        {
            hChart.Charts[0].Series.Clear();
            hChart.Refresh();
             richTB.Text="";
       }

		/// <summary>
		/// Sets up the Cartesian chart once, from the constructor: it fills 90% of the control with
		/// a 5% margin, uses a date-time X axis labelled MM-yyyy and a linear Y axis, and has no
		/// legend. A range selection that snaps to minor ticks on the X axis gives the zoom tool
		/// its range. The zoom tool's EndDrag opens the first-estimations popup. The zoom tool is
		/// kept in a field because hChart_MouseDown removes and re-adds it.
		/// </summary>
		private void InitChart()
		{
            NCartesianChart chart=(NCartesianChart)hChart.Charts[0];
            chart.BoundsMode = Nevron.GraphicsCore.BoundsMode.Fill;
            chart.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage), new NLength(5, NRelativeUnit.ParentPercentage));
            chart.Size = new NSizeL( new NLength(90, NRelativeUnit.ParentPercentage), new NLength(90, NRelativeUnit.ParentPercentage));

            NDateTimeScaleConfigurator dtscaleconf = new NDateTimeScaleConfigurator();
            dtscaleconf.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true);
            dtscaleconf.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
            dtscaleconf.EnableUnitSensitiveFormatting = false;
 
            NValueFormatter mmyyyyVF = new NDateTimeValueFormatter("MM-yyyy");
            dtscaleconf.LabelValueFormatter = mmyyyyVF;
            dtscaleconf.AutoDateTimeUnits = new NDateTimeUnit[] { NDateTimeUnit.Year, NDateTimeUnit.Month};
 
            dtscaleconf.MinorTickCount = 1;
            dtscaleconf.OuterMinorTickStyle.Length = NLength.Empty;

            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator= dtscaleconf;

            NLinearScaleConfigurator y = new NLinearScaleConfigurator();
            y.SetPredefinedScaleStyle(PredefinedScaleStyle.Standard);
            NNumericValueFormatter test = new NNumericValueFormatter("0.###");
            y.LabelValueFormatter = test;
            y.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true);
            y.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
            y.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
            y.MinorTickCount = 1;
            y.OuterMinorTickStyle.Length = NLength.Empty;
            chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = y;
            
            hChart.Legends.Clear();

            m_DataZoomTool = new NDataZoomTool();
            m_DataZoomTool.EndDrag += new System.EventHandler(m_DataZoomTool_EndDrag);
            chart.RangeSelections.Clear();
            NRangeSelection rangeSelection = new NRangeSelection();
            rangeSelection.ZoomOutResetsAxis = true;
            rangeSelection.HorizontalAxisId = (int)StandardAxis.PrimaryX;
            rangeSelection.VerticalAxisId = (int)StandardAxis.PrimaryY;
            rangeSelection.HorizontalValueSnapper = new NAxisMinorTickSnapper();
            chart.RangeSelections.Add(rangeSelection);

            hChart.Controller.Tools.Add(m_DataZoomTool);
            hChart.Controller.Tools.Add(new NSelectorTool());
            hChart.Controller.Tools.Add(new NDataPanTool());
		}

        /// <summary>
        /// The range Begin and End are OLE Automation dates, counted in days, so only selections
        /// wider than 60 days open the popup. The dates are read before ZoomOut, and the selection
        /// is then collapsed to one point so the main chart keeps its full view.
        /// </summary>
        private void m_DataZoomTool_EndDrag(object sender, System.EventArgs e)
        {
            if (hChart.Charts.Count < 1)
                return;
            NCartesianChart chart = (NCartesianChart)hChart.Charts[0];
            if (chart.RangeSelections.Count > 0)
            {
                NRangeSelection selection = (NRangeSelection)chart.RangeSelections[0];
                if (selection.HorizontalAxisRange.End - selection.HorizontalAxisRange.Begin > 60)
                {
                    DateTime from = DateTime.FromOADate(selection.HorizontalAxisRange.Begin);
                    DateTime end = DateTime.FromOADate(selection.HorizontalAxisRange.End);
                    selection.ZoomOut();
                    selection.HorizontalAxisRange = new NRange1DD(selection.HorizontalAxisRange.Begin, selection.HorizontalAxisRange.Begin);
                    hChart.Refresh();
                    NPrileRix.TSChart tsc = new NPrileRix.TSChart();
                    tsc.ShowLegend = false;
                    tsc.ToolWindowLayout = true;
                    tsc.ShowTitle = true;
                    tsc.Title = m_info + ": first estimations.";
                    // The popup plots the reference series cut to the dragged days in red,
                    // followed by every series Select returns for that span.
                    IList<TSData> revs = m_history.Select(m_info, from, end);
                    TSPeriodSelector sel = new TSPeriodSelector();
                    sel.Between(new CylaTec.TimeSeries.Day(from), new CylaTec.TimeSeries.Day(end));
                    int last = revs.Count;
                    Color[] colors = new Color[last + 1];
                    int i = 1;

                    TS s = TSFactory.Instance.CreateTS();
                    s.Set(m_history.ReferenceSeries(m_info).Select(sel));
                    tsc.TSCollection.Add(s);

                    // colors[0] belongs to the reference series added first; later entries line up
                    // with revs in order.
                    colors[0] = Color.Red;
                    foreach (TSData s_1 in revs)
                    {
                        last--;
                        s = TSFactory.Instance.CreateTS();
                        s.Set(s_1.Select(sel));
                        tsc.TSCollection.Add(s);
                        // Alpha grows with position: with 4 series, last becomes 3, 2, 1, 0,
                        // giving alphas 64, 128, 192 and 255. The last series returned is
                        // therefore drawn in solid blue.
                        colors[i] = Color.FromArgb(255 - (last * 255) / revs.Count, Color.Blue);
                        ++i;
                    }
                    tsc.ColorScheme = colors;
                    nPopupChart.HostedControl = tsc;
                    tsc.RedrawAll();
                    nPopupChart.Display();
               }
            }
        }

        /// <summary>
        /// Draws a time series on the backend TSChart
        /// </summary>
        /// <param name="data">The time series</param>
        private void ShowSeries(TSData data, Color color, LinePattern pattern)
        {
            // Each point is placed at the first day of its period. Non-finite values are skipped,
            // so missing observations leave no point rather than plotting NaN.
            NCartesianChart chart = (NCartesianChart)hChart.Charts[0];
            NLineSeries s = (NLineSeries)chart.Series.Add(SeriesType.Line);
            s.UseXValues = true;
            s.DataLabelStyle.Visible = false;
            TSDomain domain = data.Domain;
            int end = domain.Length;
            int obs = 0;
            int j = 0;
            for (; j < end; j++)
            {
                if ((DescriptiveStatistics.IsFinite(data[j])))
                {
                    s.XValues.Add(domain[j].FirstDay.ToDateTime());
                    s.Values.Add(data[j]);
                    ++obs;
                }
            }
            s.BorderStyle.Pattern = pattern;
            s.BorderStyle.Color = color;
        }

        /// <summary>
        /// Shows the revision history.
        /// </summary>
        private void ShowResults()
        {
            // Nothing is drawn until a history has been set.
            if (m_history == null)
                return;
            TSData refs = new TSData(m_history.ReferenceSeries(m_info));
            TSPeriodSelector sel = new TSPeriodSelector();
            int n = refs.Domain.Length;
            int freq = refs.Domain.Frequency;
            // Window of m_years*freq+1 periods ending at the last period. For example, with
            // monthly data (freq 12), 4 years and n = 120, pos = 120 - 49 = 71. If n = 100, pos
            // would be 51 and is raised to the 60-period floor.
            int nb = m_years * freq + 1;
            int pos = n - nb;
            if (pos < m_minyears * freq)
            {
                pos = m_minyears * freq;
            }
            // When the floor pushes pos to n or beyond, no From bound is set and the selector is
            // left as created.
            if (pos < n)
            {
                sel.From(refs.Domain[pos].FirstDay);
            }
            ShowSeries(refs.Select(sel), Color.Red, LinePattern.Solid);
            // Gray dashed line: the series the history returns for the period one Frequency before
            // the reference's last period, shown over the same window.
            TSData refsprev = new TSData(m_history.Series(m_info, refs.Domain.LastPeriod - refs.Domain.Frequency));
            ShowSeries(refsprev.Select(sel), Color.Gray, LinePattern.Dash);
            // One star marker per window period except the last one. Each marker is tagged with
            // its period so clicks can find it. A BaseException for one period is swallowed, so
            // the remaining markers are still drawn.
            for (int i = pos; i < n - 1; ++i)
            {
                try
                {
                    ShowStart(m_info, refs.Domain[i]);
                }
                catch (BaseException)
                {
                }
            }
            // Revisions may return null; the table then stays empty.
            TSData revs = Revisions();
            ShowRevisionsChart(revs);
            ShowRevisionsDocument(revs);
            hChart.Refresh();
        }

        private void ShowRevisionsChart(TSData s)
        {
        }

        /// <summary>
        /// Builds an RTF document with a title that depends on m_diag, the mean and RMSE of the
        /// revisions, and a table with years as columns and periods of the year as rows. The result
        /// replaces the RichTextBox content.
        /// </summary>
        private void ShowRevisionsDocument(TSData s)
        {
            if (s == null)
                return;
            Document document = new Document();
            // Color-table entries referenced below: ForeColor(1) for header cells and ForeColor(2)
            // for outlier values.
            document.AddColor(0x3c, 0x3c, 0x3c);
            // color used for outliers
            document.AddColor(0xff, 0, 0);
            Paragraph p = new Paragraph();
            p.FontSize(9).Bold(true).Underline(true);
            if (m_diag == DiagnosticsInfo.RelativeDifference)
            {
                p.Add("Relative differences");
            }
            else if (m_diag == DiagnosticsInfo.AbsoluteDifference)
            {
                p.Add("Absolute differences");
            }
            else
            {
                // Any other DiagnosticsInfo value is written as the enum value itself.
                p.Add(m_diag);
            }
            p.NewLine();
            document.Add(p);
            int start = s.Domain.Start.Year, end = s.Domain.LastPeriod.Year;
            BasicStatistics bs = new BasicStatistics(s.Values);
            double m = bs.Average, rmse = bs.RMSE;
            Paragraph stats = new Paragraph();
            stats.FontSize(8).Italic(true);
            stats.Add("mean = ").Add(m.ToString("F4")).NewLine();
            stats.Add("rmse = ").Add(rmse.ToString("F4"));
            document.Add(stats);
            Paragraph values = new Paragraph();
            values.FontSize(8);
            Table table = new Table();
            // One label column plus one column per year: revisions from 2005 to 2008 give 2 + 3 =
            // 5 columns, with years in columns 1 to 4.
            table.ColumnsCount = 2 + end - start;
            Table.TableRow r = table.AddRow();
            r.Header.Add(new Italic(true));
            r.Header.Add(new ForeColor(1));
            for (int j = start; j <= end; ++j)
            {
                r.Items[j - start + 1] = new TextItem(j);
            }
            // Starts at the first period of the first year; each row advances one period within
            // the year.
            TSPeriod first = new TSPeriod(s.Frequency, start, 0);
            for (int j = 0; j < s.Frequency; ++j)
            {
                r = table.AddRow();
                r.Items[0] = new TextItem(first.PeriodString);
                for (int i = 1; i < table.ColumnsCount; ++i)
                {
                    // Column i holds the same period of the year, i-1 years later. Search returns
                    // a negative index for periods outside the revisions, for example before the
                    // window start in the first year, and those cells stay blank.
                    int pos = s.Domain.Search(first + (i - 1) * s.Frequency);
                    if (pos >= 0)
                    {
                        double val = s[pos];
                        TextFragment txt = new TextFragment();
                        if (Math.Abs(val) > m_threshold * rmse)
                        {
                            txt.ForeColor(2);
                        }
                        else
                        {
                            txt.ForeColor(0);
                        }
                        txt.Add(s[pos].ToString("F3"));
                        r.Items[i] = txt;
                    }
                }
                first += 1;
            }
            values.Add(table);
            document.Add(values);
            System.IO.StringWriter sw = new System.IO.StringWriter();
            document.Write(sw);
            this.richTB.Rtf = sw.ToString();
        }

        /// <summary>
        /// Adds a single-point line series: the value at period start taken from the history's
        /// series for that period. pos is the offset of start from that series' first period. Tag
        /// holds the period, and hChart_MouseDown treats only tagged series as clickable markers.
        /// </summary>
        private void ShowStart(String name, TSPeriod start)
        {
            TSData series = m_history.Series(name, start);
            if (series != null)
            {
                NCartesianChart chart = (NCartesianChart)hChart.Charts[0];
                NLineSeries s = (NLineSeries)chart.Series.Add(SeriesType.Line);
                s.UseXValues = true;
                s.DataLabelStyle.Visible = false;
                s.XValues.Add(start.FirstDay.ToDateTime());
                int pos = start - series.Start;
                s.Values.Add(series[pos]);
                s.MarkerStyle.PointShape = PointShape.Star4;
                s.MarkerStyle.Height = Lengths.Three;
                s.MarkerStyle.Width = Lengths.Three;
                s.MarkerStyle.Visible = true;
                s.MarkerStyle.FillStyle = new NColorFillStyle(Color.Blue);
                s.MarkerStyle.FillStyle.SetTransparencyPercent((float)80);
                s.MarkerStyle.BorderStyle.Color = Color.Blue;
                s.Tag = start;
            }
        }

        /// <summary>
        /// Computes one revision value per period from the window start, found as in ShowResults,
        /// up to but excluding the last period. With first at index 71 and the last at 119, len is
        /// 48.
        /// </summary>
        private TSData Revisions()
        {
            TSData reference = m_history.ReferenceSeries(m_info);
            int freq = reference.Domain.Frequency;
            int nb = m_years * freq + 1;
            int n = reference.Domain.Length;
            int pos = n - nb;
            if (pos < m_minyears * freq)
            {
                pos = m_minyears * freq;
            }
            TSPeriod first = reference.Domain[pos];
            TSPeriod last = reference.Domain.LastPeriod;
            int len = last - first;
            // A window that starts at or after the last period yields null instead of an empty
            // series.
            if (len <= 0)
                return null;
            TSData revs = new TSData(first, len);
            for (int i = 0; i < len; ++i)
            {
                double val = m_history.SeriesRevision(m_info, revs.Domain[i], m_diag);
                // Relative kinds are scaled to percent; absolute differences are kept as returned.
                if (m_diag != DiagnosticsInfo.AbsoluteDifference)
                {
                    val = val * 100;
                }
                revs[i] = val;
            }
            return revs;
        }

        private void hChart_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every press: the previous marker highlight is undone first. Only a single left
        /// click goes on to hit-test.
        /// </summary>
        private void hChart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_SelectedSerie != null)
            {
                m_SelectedSerie.BorderStyle.Width = Lengths.One;
                m_SelectedSerie.MarkerStyle.FillStyle.SetTransparencyPercent((float)80);
                hChart.Refresh();
            }
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                NHitTestResult result = hChart.HitTest(e.X, e.Y);
                NSeries series = (NSeries)result.Series;
                if (series != null && series.Tag != null)
                {
                    // The zoom tool is removed while a marker is selected, so that clicks on
                    // markers do not start a zoom drag. Clicking the plot area, an axis or the
                    // background adds it back.
                    if (hChart.Controller.Tools.Contains(m_DataZoomTool))
                        hChart.Controller.Tools.Remove(m_DataZoomTool);
                    m_SelectedSerie = series;
                    series.BorderStyle.Width = Lengths.Three;
                    series.MarkerStyle.FillStyle.SetTransparencyPercent((float)0);
                    hChart.Refresh();
                    TSPeriod p = ((TSPeriod)series.Tag);
                    // The popup shows the revisions of the clicked period only, from TSRevision
                    // with the same period as both bounds. Its title takes the form name[period].
                    // Revisions.
                    TSData revs = m_history.TSRevision(m_info, p, p);
                    NPrileRix.TSChart tsc = new NPrileRix.TSChart();
                    tsc.ShowLegend = false;
                    tsc.ShowTitle = true;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(m_info).Append('[').Append(p).Append(']').Append(". Revisions");
                    tsc.Title = (sb.ToString());
                    tsc.ToolWindowLayout = true;
                    TS s = TSFactory.Instance.CreateTS();
                    s.Set(revs);
                    nPopupChart.HostedControl = tsc;
                    tsc.TSCollection.Add(s);
                    tsc.RedrawAll();
                    nPopupChart.Display();
                    return;
                }
                if (result.ChartElement == ChartElement.ChartArea
                    || result.ChartElement == ChartElement.ScaleAxis
                    || result.ChartElement == ChartElement.ChartBackground)
                {
                    if (!hChart.Controller.Tools.Contains(m_DataZoomTool))
                        hChart.Controller.Tools.Add(m_DataZoomTool);
                }
            }
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.RichTextBox richTB;
        private Nevron.Chart.WinForm.NChartControl hChart;
        private Nevron.UI.WinForm.Controls.NPopup nPopupChart;

        /// <summary>
        /// Standard designer disposal of the components container before the base control is
        /// disposed.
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
        /// Designer layout: the chart fills Panel1 and the read-only, non-wrapping RichTextBox
        /// fills Panel2. The chart's initial state is loaded from resources, and AutoRefresh is
        /// off, which is why the code calls Refresh explicitly. The popup is centred, resizable and
        /// not top-most.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevisionHistoryView));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.hChart = new Nevron.Chart.WinForm.NChartControl();
            this.richTB = new System.Windows.Forms.RichTextBox();
            this.nPopupChart = new Nevron.UI.WinForm.Controls.NPopup();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.hChart);
            this.splitContainer1.Panel2.Controls.Add(this.richTB);
            this.splitContainer1.Size = new System.Drawing.Size(522, 264);
            this.splitContainer1.SplitterDistance = 124;
            this.splitContainer1.TabIndex = 0;
            // 
            // hChart
            // 
            this.hChart.AutoRefresh = false;
            this.hChart.BackColor = System.Drawing.SystemColors.Control;
            this.hChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hChart.InputKeys = new System.Windows.Forms.Keys[0];
            this.hChart.Location = new System.Drawing.Point(0, 0);
            this.hChart.Name = "hChart";
            this.hChart.Size = new System.Drawing.Size(522, 124);
            this.hChart.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("hChart.State")));
            this.hChart.TabIndex = 1;
            this.hChart.Text = "nChartControl1";
            this.hChart.Click += new System.EventHandler(this.hChart_Click);
            this.hChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.hChart_MouseDown);
            // 
            // richTB
            // 
            this.richTB.BackColor = System.Drawing.Color.White;
            this.richTB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTB.Location = new System.Drawing.Point(0, 0);
            this.richTB.Name = "richTB";
            this.richTB.ReadOnly = true;
            this.richTB.Size = new System.Drawing.Size(522, 136);
            this.richTB.TabIndex = 0;
            this.richTB.Text = "";
            this.richTB.WordWrap = false;
            // 
            // nPopupChart
            // 
            this.nPopupChart.AnimationInfo = new Nevron.UI.NPopupAnimationInfo(15, 15, true, false);
            this.nPopupChart.Location = new System.Drawing.Point(0, 0);
            this.nPopupChart.PlacementInfo.Mode = Nevron.UI.PopupPlacement.Center;
            this.nPopupChart.Size = new Nevron.GraphicsCore.NSize(300, 200);
            this.nPopupChart.SizeStyle = Nevron.UI.PopupSizeStyle.Resizable;
            this.nPopupChart.TopMost = false;
            // 
            // RevisionHistoryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "RevisionHistoryView";
            this.Size = new System.Drawing.Size(522, 264);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
	}
}
