/*
 * Plots each time series in the inherited collection as one line or bar series on a Nevron
 * Cartesian chart, with zoom, pan, scroll bars, tooltips, a legend, a hidden title and a context
 * menu for copy, paste, remove, export, print and settings. RedrawAll rebuilds one chart series
 * and one manual legend item per collection element and tags each series with its collection
 * index, while RedrawTS refreshes a single series in place. Mouse hits on a series or legend item
 * map that tag back to a collection element, which is then selected and can be dragged out. The
 * selection is kept in m_selected and shown by restyling every series. The constructor must run
 * InitializeComponent before InitChart, because InitChart configures the nChart control that
 * InitializeComponent creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Docking;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.UI.WinForm.Controls;
using Nevron.GraphicsCore;
using Nevron.UI;

using CylaTec;
using CylaTec.Data;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using PrileRix;

namespace NPrileRix {
	[ToolboxBitmap(typeof(Button))]
	public class TSChart : ATSCollectionView, ITSChart {
		private const int SERIES_WIDTH = 1;
		/// <summary>
		/// Border widths used by Select: only a selected series gets width 2, and with an empty
		/// selection every series gets width 1.
		/// </summary>
		private const int SERIES_WIDTH_NOT_SELECTED = 1;
		private const int SERIES_WIDTH_SELECTED = 2;
		private const int SERIES_ALPHA = 255;
		/// <summary>
		/// Alpha used by Select: while anything is selected, unselected series are drawn at 100 of
		/// 255, and with an empty selection every series is fully opaque.
		/// </summary>
		private const int SERIES_ALPHA_NOT_SELECTED = 100;
		private const int SERIES_ALPHA_SELECTED = 255;
		/// <summary>
		/// Index of the chart's legend and of the header label that InitChart adds, which is used
		/// as the title.
		/// </summary>
		private const int IDX_MAIN_LEGEND = 0;
		private const int IDX_MAIN_LABEL = 0;

		/// <summary>
		/// The zoom tool is added and removed at runtime by nChart_MouseDown, so it is kept in a
		/// field to be found again.
		/// </summary>
		protected NDataZoomTool m_DataZoomTool = null;
		protected NAxisScrollTool m_AxisScrollTool = null;
		/// <summary>
		/// Created on the first print, preview or page setup command and then shared by all three.
		/// </summary>
		protected NPrintManager m_PrintManager = null;

		/// <summary>
		/// Chooses the series type in RedrawAll. DisplaySeries casts to NBarSeries when this is
		/// true, so the flag must only change together with a full redraw, as ShowBars does.
		/// </summary>
		protected bool m_bBars = false;
		protected Color[] m_colorScheme;
		/// <summary>
		/// Holds only elements of m_collection, because Select filters out anything else.
		/// </summary>
		protected readonly List<TS> m_selected;
		/// <summary>
		/// Formats Y values with at most three decimals, e.g. 1.23456 shows as "1.235" and 2.5 as
		/// "2.5".
		/// </summary>
		protected readonly NNumericValueFormatter valueFormatter;

		protected readonly NCommandContext editCmd, copyCmd, copyAllCmd, removeCmd, removeAllCmd, pasteCmd, exportCmd, ppCmd, printCmd,
			printPreviewCmd, pageSetupCmd, legendCmd, titleCmd, settingsCmd;
		public NNumericValueFormatter GetValueFormatter()
		{
			return valueFormatter;
		}

		public TSChart() {
			m_colorScheme = NevronHelper.ColorScheme.ToArray();
			m_selected = new List<TS>();
			valueFormatter = new NNumericValueFormatter("0.###");

			Func<string, CommandContextEventHandler, NCommandContext> newItem;
		    Func<string, NCommandContext> newNode;
			InitializeComponent();
			InitChart();
			Presentation.DragDrop += new DragEventHandler(Presentation_DragDrop);
			Presentation.DragEnter += new DragEventHandler(this.Presentation_DragEnter);
			Presentation.DragOver += new DragEventHandler(this.Presentation_DragOver);
			this.Load += new EventHandler(TSChart_Load);

			// newNode makes a context with a caption, newItem also wires its Executed handler, and
			// newItemBg also starts a new menu group.
			newNode = o => new NCommandContext() { 
				 Properties = { Text = o } };
			newItem = (o, p) => {
				var item = newNode(o);
				item.Executed += p;
				return item;
			};
			Func<string, CommandContextEventHandler, NCommandContext> 
				newItemBg = (o, p) => {
					var item = newItem(o, p);
					item.Properties.BeginGroup = true;
					return item;
			};

			editCmd = newNode("&Edit");
			copyCmd = newItem("&Copy", copyCmd_Click);
			// Copy and Remove stay disabled until Select finds a nonempty selection.
			copyCmd.SetEnabled(false);
			copyAllCmd = newItem("Copy &all", copyAllCmd_Click);
			removeCmd = newItemBg("&Remove", removeCmd_Click);
			removeCmd.SetEnabled(false);
			removeAllCmd = newItem("Remove al&l", removeAllCmd_Click);
			pasteCmd = newItemBg("&Paste", pasteCmd_Click);
			editCmd.Contexts.AddRange(new[] { copyCmd, copyAllCmd, removeCmd, removeAllCmd, pasteCmd });

			exportCmd = newItemBg("E&xport", exportCmd_Click);
			
			ppCmd = newNode("&Print");
			printCmd = newItem("Print", printCmd_Click);
			printPreviewCmd = newItem("Print Preview", printPreviewCmd_Click);
			pageSetupCmd = newItem("Page Setup", pageSetupCmd_Click);
			ppCmd.Contexts.AddRange(new[] { printCmd, printPreviewCmd, pageSetupCmd });
			
			legendCmd = newItemBg("&Legend", legendCmd_Click);
			// Starts checked to match the visible legend, and ShowLegend keeps the check in step
			// afterwards.
			legendCmd.SetChecked(true);

			titleCmd = newItem("&Title", titleCmd_CheckedChanged);
			titleCmd.SetChecked(false);

			settingsCmd = newItemBg("Settings", settingsCmd_Click);

			// These top-level contexts are the same set that CommandContexts exposes.
			NevronHelper.AddContext(contextMenu.Commands, editCmd, exportCmd, ppCmd,
				legendCmd, settingsCmd);
		}

		public override IList<TS> Selection {
			// Returns a copy, so callers and removeCmd_Click can change the collection without
			// altering m_selected while it is used.
			get { return new List<TS>(m_selected); }
		}

		public override void Select(IList<TS> tss, object sender) {
			Select(tss, NevronHelper.MainChart(nChart), sender);
		}
		/// <summary>
		/// Restyles every series from its Tag, which must still equal its collection index. For
		/// example, with three series and only the second selected, the widths become 1, 2, 1 and
		/// the alphas 100, 255, 100. Color.FromArgb replaces only the alpha, so repeated selections
		/// do not accumulate fading, and the fill and border share one color.
		/// </summary>
		protected void Select(IList<TS> tss, NCartesianChart chart, object sender) {
			m_selected.Clear();
			m_selected.AddRange(tss.Where(o => m_collection.Contains(o)));
			foreach (NSeries s in (NChartElementComposite)chart.Series) {
				var ts = m_collection.ElementAt((int)s.Tag);
				s.BorderStyle.Width = new NLength(
					m_selected.Count == 0 ? SERIES_WIDTH_NOT_SELECTED : (
					m_selected.Contains(ts) ? SERIES_WIDTH_SELECTED : SERIES_WIDTH_NOT_SELECTED));
				var alpha = m_selected.Count == 0 ? SERIES_ALPHA_SELECTED : (
					m_selected.Contains(ts) ? SERIES_ALPHA_SELECTED : SERIES_ALPHA_NOT_SELECTED);
				((NColorFillStyle)s.FillStyle).Color
					= s.BorderStyle.Color
					= Color.FromArgb(alpha, s.BorderStyle.Color);
			}
			nChart.Refresh();
			var b = m_selected.Count > 0;
			copyCmd.SetEnabled(b);
			removeCmd.SetEnabled(b);
		}

		public override Control Presentation { get { return nChart; } }

		/// <summary>
		/// The collection index equals the series index because RedrawAll adds series in collection
		/// order. The legend item is only updated when the legend is manual and has an item at that
		/// index.
		/// </summary>
		protected override void RedrawTS(TS ts) {
			var ndx = m_collection.Elements().IndexOf(ts);
			var s = (NXYZScatterSeries)NevronHelper.MainChart(nChart).Series[ndx];
			DisplaySeries(ts, ndx, s);
			var legend = nChart.Legends[IDX_MAIN_LEGEND];
			if (legend.Mode == LegendMode.Manual && ndx < legend.Data.Items.Count) {
				NevronHelper.SetFromSeries(legend.Data.Items[ndx], s);
			}
			nChart.Refresh();
		}

		/// <summary>
		/// Clears and rebuilds all series and legend items, so any selection styling is dropped.
		/// The legend is switched to manual so its items mirror the series one for one.
		/// </summary>
		public override void RedrawAll() {
			var chart = NevronHelper.MainChart(nChart);
			chart.Series.Clear();
			var legend = nChart.Legends[IDX_MAIN_LEGEND];
			legend.Mode = LegendMode.Manual;
			legend.Data.Items.Clear();
			for (int i = 0; i < m_collection.Count; ++i) {
				var s = (NXYZScatterSeries)chart.Series.Add(
					m_bBars ? SeriesType.Bar : SeriesType.Line);
				DisplaySeries(m_collection[i], i, s);
				legend.Data.Items.Add(
					NevronHelper.SetFromSeries(new NLegendItemCellData(), s));
			}
			nChart.Refresh();
			var b = m_collection.Count > 0;
			copyAllCmd.SetEnabled(b);
			removeAllCmd.SetEnabled(b);
		}

		[Description("Color scheme used when ITSDataFormatter send back an empty color.")]
		[Category("TSChart")]
		public Color[] ColorScheme {
			// The getter hands out a copy. The setter stores the given array itself, restores the
			// default scheme on null and redraws everything.
			get { return m_colorScheme.ToArray(); }
			set {
				m_colorScheme = value == null ? NevronHelper.ColorScheme.ToArray() : value;
				RedrawAll();
			}
		}

		[Description("Show a bar chart instead of a line chart.")]
		[Category("TSChart")]
		[DefaultValue(false)]
		public bool ShowBars {
			get { return m_bBars; }
			set {
				m_bBars = value;
				RedrawAll();
			}
		}

		public void ShowAll() { // ITSChart method
		}

		[Category("TSChart")]
		[DefaultValue(true)]
		public bool ShowAxis {
			// Reads only the X axis, while the setter shows or hides both axes together.
			get { return NevronHelper.MainChart(nChart).Axis(StandardAxis.PrimaryX).Visible; }
			set {
				NevronHelper.MainChart(nChart).Axis(StandardAxis.PrimaryY).Visible =
				NevronHelper.MainChart(nChart).Axis(StandardAxis.PrimaryX).Visible = value;
				nChart.Refresh();
			}
		}

		[Category("TSChart")]
		[DefaultValue(true)]
		public bool ShowLegend {
			get { return nChart.Legends[IDX_MAIN_LEGEND].Visible; }
			set {
				nChart.Legends[IDX_MAIN_LEGEND].Visible = value;
				nChart.Refresh();
				// Keeps the Legend menu check in step with the legend's visibility.
				legendCmd.SetChecked(value);
			}
		}

		[DefaultValue(false)]
		[Category("TSChart")]
		public bool ShowTitle {
			get { return nChart.Labels[IDX_MAIN_LABEL].Visible; }
			set {
				nChart.Labels[IDX_MAIN_LABEL].Visible = value;
				nChart.Refresh();
			}
		}

		[DefaultValue("")]
		[Category("TSChart")]
		public string Title {
			get { return nChart.Labels[IDX_MAIN_LABEL].Text; }
			set { nChart.Labels[IDX_MAIN_LABEL].Text = value; nChart.Refresh(); }
		}

		[Category("TSChart")]
		[DefaultValue(false)]
		public bool LogScale {
			// Whether the scale is logarithmic is judged from the type of the Y scale
			// configurator. Turning it off builds a fresh linear scale with valueFormatter.
			get {
				return NevronHelper.MainChart(nChart).Axis(StandardAxis.PrimaryY).ScaleConfigurator
					is NLogarithmicScaleConfigurator;
			}
			set {
				var yaxis = NevronHelper.MainChart(nChart).Axis(StandardAxis.PrimaryY);
				yaxis.ScaleConfigurator = value ? NevronHelper.CreateLogarithmicScale()
					: NevronHelper.CreateLinearScale(valueFormatter);
				nChart.Refresh();
			}
		}

		public override Color BackColor {
			get { return NevronHelper.GetBackColor(nChart); }
			set { NevronHelper.SetBackColor(nChart, value); }
		}

		/// <summary>
		/// Resets a series from its time series: it clears points, sets the name, date formatting
		/// and Tag = index, and styles it from the helper and the color scheme. The border is
		/// forced opaque with width 1, which undoes any earlier selection styling.
		/// </summary>
		protected void DisplaySeries(TS ts, int index, NXYZScatterSeries s) {
			s.ClearDataPoints();
			s.Name = m_tsDataFormatter.Header(ts);
			NevronHelper.ShowStatus(s, ts.HasData);
			s.UseXValues = true;
			if (m_bBars)
				((NBarSeries)s).BarWidth = NLength.Empty; // automatic size
			s.XValues.ValueFormatter = new NDateTimeValueFormatter(DateTimeValueFormat.Date);
			s.DataLabelStyle.Visible = false; // turn off data point labels
			s.Tag = index;
			NevronHelper.SetBorderStyle(s, ts, m_tsDataFormatter, m_colorScheme, index);
			s.FillStyle = new NColorFillStyle(s.BorderStyle.Color);
			s.BorderStyle.Color = Color.FromArgb(255, s.BorderStyle.Color);
			s.BorderStyle.Width = new NLength(1);
			// Only a valid series is plotted. An invalid one asks its source for data and stays
			// empty, and other statuses leave the series empty.
			switch (ts.HasData) {
				case TSStatus.Valid:
					TSData data = ts.TSData;
					for (int i = 0; i < data.Domain.Length; ++i) {
						// Non-finite values are skipped, so the line bridges the gaps. The
						// interactivity style is keyed by the position of the added point.
						if (DescriptiveStatistics.IsFinite(data[i])) {
							// X is the middle of the domain period. For example, with four periods
							// where only data[1] is non-finite, the points 0, 1 and 2 come from i
							// = 0, 2 and 3, each with a "period:value" tooltip.
							s.XValues.Add(data.Domain[i].Middle);
							s.Values.Add(data[i]);
							s.InteractivityStyles.Add(s.Values.Count - 1, new NInteractivityStyle(
								m_tsDataFormatter.Format(data.Domain[i]) + ":" + m_tsDataFormatter.Format(data[i])));
						}
					}
					break;
				case TSStatus.Invalid:
					ts.Query(TSInformationType.Data);
					break;
			}
		}

		/// <summary>
		/// Sets up the scales, then replaces all controller tools with scroll, zoom, selector, pan
		/// and tooltip tools in that order.
		/// </summary>
		protected void InitChart() {
			var chart = NevronHelper.MainChart(nChart);
			InitChart(chart);

			nChart.Controller.Tools.Clear();

			// Lets create a data zoom tool
			m_DataZoomTool = new NDataZoomTool();

			// Lets setup the selection effect
			chart.RangeSelections.Clear();
			var rangeSelection = new NRangeSelection();
			// The range selection's axis range events re-run CheckZoomForScaleBreaks whenever the
			// view zooms.
			rangeSelection.ZoomOutResetsAxis = true;
			rangeSelection.HorizontalAxisId = (int)StandardAxis.PrimaryX;
			rangeSelection.VerticalAxisId = (int)StandardAxis.PrimaryY;
			rangeSelection.HorizontalAxisRangeChanged += new EventHandler(
				rangeSelection_HorizontalAxisRangeChanged);
			rangeSelection.VerticalAxisRangeChanged += new EventHandler(
				rangeSelection_VerticalAxisRangeChanged);
			chart.RangeSelections.Add(rangeSelection);

			// Let's now enable the scroll bar
			m_AxisScrollTool = new NAxisScrollTool();
			chart.Axis(StandardAxis.PrimaryY).ScrollBar.ResetButton.Visible = false;
			chart.Axis(StandardAxis.PrimaryY).ScrollBar.Visible = true;
			chart.Axis(StandardAxis.PrimaryX).ScrollBar.ResetButton.Visible = false;
			chart.Axis(StandardAxis.PrimaryX).ScrollBar.Visible = true;

			nChart.Controller.Tools.Add(m_AxisScrollTool);
			nChart.Controller.Tools.Add(m_DataZoomTool);
			nChart.Controller.Tools.Add(new NSelectorTool());
			nChart.Controller.Tools.Add(new NDataPanTool());
			m_DataZoomTool.MinSelectedAreaSize = 10;

			// set up the default legend
			NLegend legend = nChart.Legends[IDX_MAIN_LEGEND];
			legend.VerticalBorderStyle.Width = new NLength(0, NGraphicsUnit.Pixel);
			legend.HorizontalBorderStyle.Width = new NLength(0, NGraphicsUnit.Pixel);
			legend.OuterLeftBorderStyle.Width = NLength.Empty;
			legend.OuterTopBorderStyle.Width = NLength.Empty;
			legend.OuterRightBorderStyle.Width = NLength.Empty;
			legend.OuterBottomBorderStyle.Width = NLength.Empty;
			legend.FillStyle.SetTransparencyPercent(100f);

			// let's create a tool tip
			var tipTool = new NTooltipTool();
			tipTool.AutoPopDelay = 5000;
			tipTool.ReshowDelay = 500;
			tipTool.InitialDelay = 100;
			nChart.Controller.Tools.Add(tipTool);

			// Becomes Labels[IDX_MAIN_LABEL]. It is hidden to match the ShowTitle default and
			// sized to 90% by 5% of the parent.
			var title = nChart.Labels.AddHeader(string.Empty);
			title.Visible = false;
 
			title.UseAutomaticSize = false;
			title.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), 
				 new NLength(5, NRelativeUnit.ParentPercentage));
			title.TextStyle.FontStyle.EmSize = Lengths.Ten;
		}

		/// <summary>
		/// X uses a date-time scale and Y a linear scale with valueFormatter.
		/// </summary>
		protected void InitChart(NCartesianChart chart) {
			NevronHelper.SetupBLS(chart);
			chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = NevronHelper.CreateDateTimeScale();
			chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = NevronHelper.CreateLinearScale(valueFormatter);
		}

		void rangeSelection_VerticalAxisRangeChanged(object sender, EventArgs e) {
			CheckZoomForScaleBreaks();
		}

		void rangeSelection_HorizontalAxisRangeChanged(object sender, EventArgs e) {
			CheckZoomForScaleBreaks();
		}

		/// <summary>
		/// Uses the range selection added in InitChart and clears the Y scale breaks each time. An
		/// automatic break with threshold 0.8 is added back only when the view is not zoomed in, so
		/// breaks appear only in the full view.
		/// </summary>
		protected void CheckZoomForScaleBreaks() {
			var chart = NevronHelper.MainChart(nChart);
			if (chart.RangeSelections.Count > 0) {
				var rangeSelection = (NRangeSelection)chart.RangeSelections[0];
				var scaleConfigurator =
					chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator as NStandardScaleConfigurator;
				scaleConfigurator.ScaleBreaks.Clear();
				if (!rangeSelection.IsZoomIn()) {
					var scaleBreak = new NAutoScaleBreak();
					scaleBreak.Position = new NContentScaleBreakPosition();
					scaleBreak.ThresholdFactor = 0.8f;
					scaleConfigurator.ScaleBreaks.Add(scaleBreak);
				}
			}
		}

		protected void copyCmd_Click(object sender, EventArgs e) {
			dataTransfer.Copy(false);
		}
		protected void removeCmd_Click(object sender, EventArgs e) {
			// Removes the selected series, then clears the selection, since those series no longer
			// exist after the redraw.
			m_collection.Remove(Selection);
			base.Select(new TS[0]);
		}
		protected void copyAllCmd_Click(object sender, EventArgs e) {
			dataTransfer.Copy(true);
		}
		protected void removeAllCmd_Click(object sender, EventArgs e) {
			m_collection.Clear();
			base.Select(new TS[0]);
		}
		protected void pasteCmd_Click(object sender, EventArgs e) {
			// Pastes whatever is on the system clipboard through the inherited data transfer
			// helper.
			IDataObject dataObject = Clipboard.GetDataObject();
			dataTransfer.Paste(dataObject);
		}
		protected void legendCmd_Click(object sender, EventArgs e) {
			ShowLegend = !ShowLegend;
		}

		/// <summary>
		/// A click on the plot area or on a data point removes the zoom tool, and a click on a
		/// series or legend item puts it back. It also selects the series the tag points to and, on
		/// the left button, starts a drag with g_dragdropowner set to this control until DoDragDrop
		/// returns.
		/// </summary>
		protected void nChart_MouseDown(object sender, MouseEventArgs e) {
			var nchart = (NChartControl)sender;

			NHitTestResult hitTestResult;
			hitTestResult = nchart.HitTest(e.X, e.Y);
			switch (hitTestResult.ChartElement) {
				case ChartElement.PlotArea:
				case ChartElement.DataPoint:
					if (nchart.Controller.Tools.Contains(m_DataZoomTool))
						nchart.Controller.Tools.Remove(m_DataZoomTool);
					break;
				case ChartElement.LegendDataItem:
				case ChartElement.LegendDataItemText:
				case ChartElement.LegendDataItemMarker:
				case ChartElement.Series:
					if (!nchart.Controller.Tools.Contains(m_DataZoomTool))
						nchart.Controller.Tools.Add(m_DataZoomTool);
					var o = hitTestResult.ChartElement == ChartElement.Series
						? hitTestResult.Series.Tag : hitTestResult.LegendDataItem.Tag;
					// Only an integer tag is used as a collection index, so hits without such a
					// tag select nothing.
					if (o is int) {
						var ts = m_collection[(int) o];
						Select(new[] {ts}, this);
						if (e.Button == MouseButtons.Left) {
							g_dragdropowner = this;
							TSCollectionDataObject.DoDragDrop(nchart, ts);
							g_dragdropowner = null;
						}
					}
					break;
			}
		}

		protected void titleCmd_CheckedChanged(object sender, EventArgs e) {
			ShowTitle = titleCmd.GetChecked();
		}


		protected void exportCmd_Click(object sender, EventArgs e) {
			nChart.ImageExporter.ShowDialog();
		}

		protected void printCmd_Click(object sender, EventArgs e) {
			// The same lazily created print manager serves print, preview and page setup.
			if (m_PrintManager == null) {
				m_PrintManager = new NPrintManager(nChart.Document);
			}
			m_PrintManager.ShowPrintDialog();
		}

		protected void printPreviewCmd_Click(object sender, EventArgs e) {
			if (m_PrintManager == null) {
				m_PrintManager = new NPrintManager(nChart.Document);
			}
			m_PrintManager.ShowPrintPreview();
		}

		protected void pageSetupCmd_Click(object sender, EventArgs e) {
			// Only page setup catches errors, and it shows the message in a box.
			try {
				if (m_PrintManager == null) {
					m_PrintManager = new NPrintManager(nChart.Document);
				}
				m_PrintManager.ShowPageSetupDialog();
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Opens a modal property grid on this control that lists only properties tagged with the
		/// TSChart category, such as ShowBars and LogScale, in declaration order. Their setters
		/// redraw, so edits show at once.
		/// </summary>
		protected void settingsCmd_Click(object sender, EventArgs e) {
			var form = new NForm();
			form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			form.StartPosition = FormStartPosition.CenterParent;
			var grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.ToolbarVisible = false;
			grid.PropertySort = PropertySort.NoSort;
			grid.BrowsableAttributes = new System.ComponentModel.AttributeCollection(
						new System.Attribute[] { new CategoryAttribute("TSChart") } );
			grid.SelectedObject = this;
			form.Controls.Add(grid);
			form.ShowDialog();
		}


		protected void TSChart_MouseUp(object sender, MouseEventArgs e) {
			base.OnMouseUp(e);
			// Only the right button opens the context menu at the cursor.
			if (e.Button == MouseButtons.Right) {
 				this.contextMenu.Show(MousePosition);
			}
		}

		public NCommandContext[] CommandContexts 
		{
			get {
				// Builds a new array on each call, holding the same top-level contexts that are
				// added to the context menu.
				return new[] { editCmd, exportCmd, ppCmd, legendCmd, settingsCmd };
			}
		}

		protected void TSChart_Load(object sender, EventArgs e) {
			// The first full draw happens on Load, after the collection and formatter are in
			// place.
			RedrawAll();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSChart));
			this.nChart = new Nevron.Chart.WinForm.NChartControl();
			this.contextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.SuspendLayout();
			// 
			// nChart
			// 
			this.nChart.AllowDrop = true;
			this.nChart.AutoRefresh = false;
			this.nChart.BackColor = System.Drawing.SystemColors.Control;
			this.nChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nChart.InputKeys = new System.Windows.Forms.Keys[0];
			this.nChart.Location = new System.Drawing.Point(0, 0);
			this.nChart.Name = "nChart";
			this.nChart.Size = new System.Drawing.Size(370, 253);
			this.nChart.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChart.State")));
			this.nChart.TabIndex = 0;
			this.nChart.Text = "nChartControl1";
			this.nChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChart_MouseDown);
			this.nChart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TSChart_MouseUp);
			// 
			// TSChart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nChart);
			this.Name = "TSChart";
			this.Size = new System.Drawing.Size(370, 253);
			this.ResumeLayout(false);
		}

		protected Nevron.Chart.WinForm.NChartControl nChart;
		protected Nevron.UI.WinForm.Controls.NContextMenu contextMenu;
		#endregion
	}
}
