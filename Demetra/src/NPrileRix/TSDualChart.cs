/*
 * Draws a collection of time series on a main chart and, for the series the user moves there, on a
 * sub chart placed below it that shares the time axis. The set `_subTSs` decides which chart each
 * series goes to. `RedrawAll` clears both charts, re-lays them out when the sub chart must appear
 * or disappear, redraws every series, rebuilds the manual legend, and sets both x axes to the date
 * domain of all series. The set holds collection positions, so the remove handlers shift or clear
 * it before series leave the collection. Layout depends on `SubChartSurface` and `ShowTitle`,
 * whose setters recompute it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Nevron.GraphicsCore;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.UI.WinForm.Controls;
using CylaTec.TimeSeries.SimpleTS.Series;


namespace NPrileRix
{
	/// <summary>
	/// Time series chart with an optional sub chart sharing the time axis.
	/// </summary>
	public class TSDualChart : TSChart
	{
		/// <summary>
		/// Entries are positions in m_collection.Elements(), not series objects, so they go stale
		/// whenever earlier series are removed.
		/// </summary>
		protected HashSet<int>	_subTSs;// store the index of series drawn on the sub chart
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public bool IsSubTS(int idx)	{ return _subTSs.Contains(idx); }
		/// <summary>
		/// Is there any series on the SubChart
		/// </summary>
		public bool HasSubTS			{ get { return _subTSs.Count > 0; } }
		/// <summary>
		/// Set the chart for the series
		/// </summary>
		public void SetTSLevel(int idx, bool isSubTS)		{ SetTSLevel(idx, isSubTS, true); }
		/// <summary>
		/// A negative index, such as IndexOf returns for a series not in the collection, is
		/// ignored; passing redraw false lets callers batch several moves before one RedrawAll.
		/// </summary>
		public void SetTSLevel(int idx, bool isSubTS, bool redraw)
		{
			if(idx < 0)	return;
			if(isSubTS && !_subTSs.Contains(idx))			_subTSs.Add(idx);
			else if(!isSubTS && _subTSs.Contains(idx))		_subTSs.Remove(idx);
			// A full redraw is needed because moving a series between charts means creating its
			// series object on the other chart.
			if(redraw)	RedrawAll();
		}
		public void ClearSubChart()
		{
			_subTSs.Clear();
			RedrawAll();
		}
		#region Constructor

		/// <summary>
		/// _subTSs is created before InitChart because InitChart calls ConfigureRelativeCharts,
		/// which reads HasSubTS.
		/// </summary>
		public TSDualChart() : base()
		{
			// initialize the HashSet
			_subTSs = new HashSet<int>();
			InitializeComponent();
			// Initialize the Chart
			InitChart();
			// add actions to the main context menu
			Func<string, NCommandContext> newNode = text =>
			{
				NCommandContext node = new NCommandContext();
				node.Properties.Text = text;
				return node;
			};
			Func<string, CommandContextEventHandler, NCommandContext> newItem = (text, handler) =>
			{
				NCommandContext item = newNode(text);
				item.Executed += handler;
				return item;
			};
			Func<string, CommandContextEventHandler, NCommandContext> newGroupItem = (text, handler) =>
			{
				NCommandContext item = newItem(text, handler);
				item.Properties.BeginGroup = true;
				return item;
			};
			// The "Switch" item goes under the first top-level context command; newGroupItem sets
			// BeginGroup so it starts its own group.
			NevronHelper.AddContext(contextMenu.Commands[0].Commands,
				newGroupItem("Switch", new CommandContextEventHandler(switchCmd_Click)));
		}

		/// <summary>
		/// The sub chart is given the main chart's first legend, so series on both charts are
		/// listed in one legend.
		/// </summary>
		protected void InitChart()
		{
			base.InitChart();
			// Initialize the sub chart
			InitChart(NevronHelper.SubChart(nChart));
			// configure
			ConfigureRelativeCharts();
			((NChart)NevronHelper.SubChart(nChart)).DisplayOnLegend = nChart.Legends[0];
			// Replace event callback, should call the base callback and then do specific treatment
			nChart.MouseDown		-= nChart_MouseDown;
			// The replacement handler calls nChart_MouseDown itself, so the base handling still
			// runs once per click.
			nChart.MouseDown		+= TSDualChart_MouseDown;
			// These run at Executing, before the series leave the collection, so their indices can
			// still be found.
			removeCmd.Executing		+= removeCmd_Executing;
			removeAllCmd.Executing	+= removeAllCmd_Executing;
			// configure lengend
			configLegend(nChart.Legends[0]);
		}

		protected void configLegend(NLegend currentLegend)
		{
			// Two fixed columns, zero-width cell and outer borders, and a fully transparent fill.
			currentLegend.Data.ColCount = 2;
			currentLegend.Data.ExpandMode = LegendExpandMode.ColsFixed;
			currentLegend.VerticalBorderStyle.Width = new NLength(0F, NGraphicsUnit.Pixel);
			currentLegend.HorizontalBorderStyle.Width = new NLength(0F, NGraphicsUnit.Pixel);
			// remove legend border
			currentLegend.OuterLeftBorderStyle.Width = NLength.Empty;
			currentLegend.OuterTopBorderStyle.Width = NLength.Empty;
			currentLegend.OuterRightBorderStyle.Width = NLength.Empty;
			currentLegend.OuterBottomBorderStyle.Width = NLength.Empty;
			currentLegend.FillStyle.SetTransparencyPercent(100);
		}

		/// <summary>
		/// Runs before the selected series leave the collection, so IndexOf still finds them. Each
		/// sub-chart index after the removed one moves down by one so it keeps pointing at
		/// the same series, and the removed one's own index is dropped, e.g. sub {2, 5} with
		/// series 3 removed gives {2, 4}. The selected series are taken from the highest index
		/// down, so each shift leaves the lower indices still to be handled unchanged.
		/// </summary>
		protected void removeCmd_Executing(object sender, CommandContextCancelEventArgs e)
		{
			foreach(TS ts in Selection.OrderByDescending(o => m_collection.Elements().IndexOf(o)))
			{
				int idx = m_collection.Elements().IndexOf(ts);
				List<int> list = new List<int>();
				foreach(int i in _subTSs)
					if(idx <= i)
						list.Add(i);
				foreach(int i in list)
					_subTSs.Remove(i);
				// Only indices above the removed one come back, each lowered by one; the removed
				// index itself is not re-added.
				foreach(int i in list)
				{
					if(idx < i)
						_subTSs.Add(i-1);
				}
			}
		}
		protected void removeAllCmd_Executing(object sender, CommandContextCancelEventArgs e)
		{
			// The whole collection is going, so no sub-chart index remains valid.
			_subTSs.Clear();
		}
		#endregion
		#region Chart

		/// <summary>
		/// Configure the Relative Charts
		/// </summary>
		protected void ConfigureRelativeCharts()
		{
			// Positions are parent percentages. With s = 25, the main chart spans 8 to 65, and the
			// sub chart spans 70 to 95. Without a sub chart, the main chart spans 8 to 95.
			NCartesianChart	mainChart	= NevronHelper.MainChart(nChart);
			NCartesianChart	subChart	= NevronHelper.SubChart(nChart);
			// modify position
			if(HasSubTS)
			{
				mainChart.Location		= new NPointL(new NLength(3, NRelativeUnit.ParentPercentage),  new NLength(8, NRelativeUnit.ParentPercentage));
				mainChart.Size			= new NSizeL(new NLength(94, NRelativeUnit.ParentPercentage),  new NLength(82-_subSurface, NRelativeUnit.ParentPercentage));
				subChart.Location		= new NPointL(new NLength(3,  NRelativeUnit.ParentPercentage),  new NLength(95-_subSurface, NRelativeUnit.ParentPercentage));
				subChart.Size			= new NSizeL(new NLength(94, NRelativeUnit.ParentPercentage),  new NLength(_subSurface,   NRelativeUnit.ParentPercentage));
				// link x axis of chart one and two
				NAxis mainAxis = mainChart.Axis(StandardAxis.PrimaryX);
				NAxis subAxis = subChart.Axis(StandardAxis.PrimaryX);
				// Clearing first keeps repeated calls from adding the same slave twice; slaving
				// each axis to the other links their x axes.
				mainAxis.Slaves.Clear();
				subAxis.Slaves.Clear();
				mainAxis.Slaves.Add(subAxis);
				subAxis.Slaves.Add(mainAxis);
			}
			else
			{
				mainChart.Location		= new NPointL(new NLength(3, NRelativeUnit.ParentPercentage),  new NLength(8, NRelativeUnit.ParentPercentage));
				mainChart.Size			= new NSizeL(new NLength(94, NRelativeUnit.ParentPercentage),  new NLength(87, NRelativeUnit.ParentPercentage));
			}
			// align with guidelines
			nChart.Document.RootPanel.Guidelines.Clear();
			// One left guideline aligns the left edges of the title (when shown), the main chart
			// and the sub chart (when used).
			NGuideline guideline = new NGuideline(PanelSide.Left);
			if(ShowTitle && nChart.Labels.Count > 0)
			{
				NLabel	label = nChart.Labels[0];
				label.ContentAlignment	= ContentAlignment.MiddleRight;
				label.Location			= new NPointL(new NLength(3, NRelativeUnit.ParentPercentage),  new NLength(2, NRelativeUnit.ParentPercentage));
				guideline.Targets.Add(label);
			}
			guideline.Targets.Add(mainChart);
			if(HasSubTS)
				guideline.Targets.Add(subChart);
			nChart.Document.RootPanel.Guidelines.Add(guideline);
		}

		protected NCartesianChart GetDrawnOnChart(int idx)
		{
			if(IsSubTS(idx)) return NevronHelper.SubChart(nChart);
			else return NevronHelper.MainChart(nChart);
		}

		protected void ClearSeries()
		{
			for(int i=0; i<nChart.Charts.Count; ++i)
				nChart.Charts[i].Series.Clear();
		}

		/// <summary>
		/// Only the existing series tagged with this index on its current chart is updated; if none
		/// is found, the chart is just refreshed. The legend item shares the index because
		/// RedrawAll adds items in collection order.
		/// </summary>
		protected override void RedrawTS(TS ts)
		{
			int				idx		= m_collection.Elements().IndexOf(ts);
			NXYZScatterSeries series = NevronHelper.FromTag(GetDrawnOnChart(idx).Series, idx);
			if(series != null)
			{
				DisplaySeries(ts, idx, series);
				NLegend legend = nChart.Legends[0];
				if(legend.Mode == LegendMode.Manual)
					NevronHelper.SetFromSeries((NLegendItemCellData)legend.Data.Items[idx], series);
			}
			nChart.Refresh();
		}

		public override void RedrawAll()
		{
			// clear series from both charts
			ClearSeries();
			// relocate charts if required
			if((!NevronHelper.SubChart(nChart).Visible && HasSubTS) || (NevronHelper.SubChart(nChart).Visible && !HasSubTS))
				ConfigureRelativeCharts();
			// The layout is recomputed only when the sub chart's visibility is about to change,
			// not on every redraw.
			NevronHelper.SubChart(nChart).Visible = HasSubTS;
			// draw collection
			NLegend legend = nChart.Legends[0];
			legend.Mode = LegendMode.Manual;
			legend.Data.Items.Clear();
			NXYZScatterSeries series;
			// Series are rebuilt in collection order, so legend item i always matches collection
			// element i.
			for(int i=0; i<m_collection.Count; ++i)
			{
				if(m_bBars)	series = (NXYZScatterSeries)GetDrawnOnChart(i).Series.Add(SeriesType.Bar);
				else		series = (NXYZScatterSeries)GetDrawnOnChart(i).Series.Add(SeriesType.Line);
				DisplaySeries(m_collection[i], i, series);
				legend.Data.Items.Add(NevronHelper.SetFromSeries(new NLegendItemCellData(), series));
			}
			nChart.Refresh();
			// Copy all and remove all are enabled only while the collection has series.
			bool bEnabled = m_collection.Count > 0;
			copyAllCmd.SetEnabled(bEnabled);
			removeAllCmd.SetEnabled(bEnabled);
			// align time series axis
			var table = new CylaTec.TimeSeries.SimpleTS.Data.TSTable();
			// Inserting every series into one table gives a shared domain covering all of them.
			foreach(TS ts in m_collection)
				table.Insert(-1, ts.TSData);
			var domain = table.Domain;
			// request for time series chart axis.    
			// find domain for all series
			DateTime	datestart	= new DateTime(DateTime.Now.Year, 12, 31);
			DateTime	dateend		= new DateTime(1980, 1, 1);
			// Without a domain, the defaults stay: start on 31 December of the current year, end
			// on 1 January 1980.
			if(domain != null)
			{
				// The axis range runs from the first day of the first period to the last day of
				// the last period, as OLE Automation dates.
				datestart	= domain.Start.FirstDay.ToDateTime();
				dateend		= domain.LastPeriod.LastDay.ToDateTime();
			}
			// add axis
			NRange1DD	TSRange	= new NRange1DD(datestart.ToOADate(), dateend.ToOADate());
			(NevronHelper.MainChart(nChart).Axis(StandardAxis.PrimaryX)).View = new NRangeAxisView(TSRange);
			(NevronHelper.SubChart(nChart).Axis(StandardAxis.PrimaryX)).View  = new NRangeAxisView(TSRange);
		}
		#endregion
		#region Events
		/// <summary>
		/// A click that does not hit the main chart removes every copy of the data zoom tool before
		/// the base handler runs.
		/// </summary>
		protected void TSDualChart_MouseDown(object sender, MouseEventArgs e)
		{
			NHitTestResult hitTest = nChart.HitTest(e.X, e.Y);
			if(hitTest.Chart != NevronHelper.MainChart(nChart))
			{
				while(nChart.Controller.Tools.Contains(m_DataZoomTool))
					nChart.Controller.Tools.Remove(m_DataZoomTool);
			}
			nChart_MouseDown(sender, e);
		}
		#endregion
		#region Methodes
		/// <summary>
		/// Selects the specific ts
		/// </summary>
		/// <param name="tss">the ts</param>
		public override void Select(IList<TS> tss, object sender)
		{
			// A series may sit on either chart, so the selection is applied to both.
			Select(tss, NevronHelper.MainChart(nChart), sender);
			Select(tss, NevronHelper.SubChart(nChart),  sender);
		}
		protected void switchCmd_Click(object sender, System.EventArgs e) 
		{
			// Each selected series flips charts, and each SetTSLevel call redraws everything, once
			// per selected series.
			foreach(TS ts in Selection)
			{
				int idx = m_collection.Elements().IndexOf(ts);
				SetTSLevel(idx, !IsSubTS(idx));
			}
		}
		/// <summary>
		/// Clears the index set and the collection without redrawing.
		/// </summary>
		public void Reset()
		{
			_subTSs.Clear();
			m_collection.Clear();
		}
		#endregion
		#region Parameters
		private int _subSurface = 25;
		[Description("Percentage of surface covered by the subchart. The value should be between 10 and 40.")]
		[Category("TSChart")]
	    [DefaultValue(25)]
		public int SubChartSurface
		{
			get {
				return _subSurface;
			}
			set
			{
				// Values are clamped to 10 to 40, so 55 becomes 40 and 5 becomes 10; the layout is
				// then recomputed immediately.
				if(value > 40)		_subSurface = 40;
				else if(value < 10) _subSurface = 10;
				else				_subSurface = value;
				ConfigureRelativeCharts();
				nChart.Refresh();
			}
		}
		[Category("TSChart")]
		[DefaultValue(false)]
		public bool ShowTitle
		{
			// Reads and writes the first label, so at least one label must exist; the layout is
			// redone because the title is a guideline target.
			get { return nChart.Labels[0].Visible; }
			set {
				nChart.Labels[0].Visible = value;
				ConfigureRelativeCharts();
				nChart.Refresh();
			}
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSDualChart));
			this.SuspendLayout();
			this.editCmd.Properties.Text = "&Edit";
			this.copyCmd.Properties.Text = "&Copy";
			this.copyAllCmd.Properties.Text = "Copy &all";
			this.removeCmd.Properties.BeginGroup = true;
			this.removeCmd.Properties.Text = "&Remove";
			this.removeAllCmd.Properties.Text = "Remove al&l";
			this.pasteCmd.Properties.BeginGroup = true;
			this.pasteCmd.Properties.Text = "&Paste";
			this.exportCmd.Properties.BeginGroup = true;
			this.exportCmd.Properties.Text = "E&xport";
			this.ppCmd.Properties.Text = "&Print";
			this.printCmd.Properties.Text = "Print";
			this.printPreviewCmd.Properties.Text = "Print Preview";
			this.pageSetupCmd.Properties.Text = "Page Setup";
			this.legendCmd.Properties.BeginGroup = true;
			this.legendCmd.Properties.Text = "&Legend";
			this.titleCmd.Properties.Text = "&Title";
			this.settingsCmd.Properties.BeginGroup = true;
			this.settingsCmd.Properties.Text = "Settings";
			this.nChart.Size = new System.Drawing.Size(423, 291);
			this.nChart.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChart.State")));
			this.AutoScaleDimensions							= new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode									= System.Windows.Forms.AutoScaleMode.Font;
			this.ColorScheme = new System.Drawing.Color[] {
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
			this.Name											= "TSDualChart";
			this.Size											= new System.Drawing.Size(423, 291);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
