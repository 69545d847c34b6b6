/*
 * A WinForms user control that shows sliding-spans diagnostics for one named item in three views:
 * a bar chart of the per-period statistic, a histogram of its distribution with a shaded band from
 * the threshold upward, and an RTF report. Setting the sliding spans, InfoName or Info each calls
 * ShowResults. ShowResults first empties all three views and then, if the statistic series is
 * usable, refills them in order. The constructor builds the designer layout, and InitCharts then
 * configures the histogram axes once. The threshold is only read when results are rebuilt.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TSDOCUMENT = CylaTec.RTFDocuments.Implementation;
using TSCHART = Nevron.Chart;
using TSDIST = Nevron.Chart.WinForm;
using TSGRAPHIC = Nevron.GraphicsCore;
using TSDOM = Nevron.Dom;
using TSNDOM = Nevron;
using TSDATA = CylaTec.TimeSeries.SimpleTS.Data;
using TSSERIES = CylaTec.TimeSeries.SimpleTS.Series;
using TSANALYSIS = CylaTec.TimeSeries.SimpleTS.Analysis;
using TSSA = CylaTec.SeasonalAdjustment;
using TSSTATS = CylaTec.Stats;

namespace TSSAdvancedUI
{
	/// <summary>Summary description for SlidingSpansView.</summary>
	public class SlidingSpanView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Number of histogram bins. With a bin width of threshold/6, the bins cover 0 to
		/// 3×threshold; for the default threshold 3.0 that is 18 bins of 0.5 spanning 0 to 9.
		/// </summary>
		private const int           g_n = 18;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private NPrileRix.TSChart dataChart;
		private TSDIST.NChartControl distChart;
		private System.Windows.Forms.RichTextBox dataText;
		private TSANALYSIS.SlidingSpans<TSSA.ISeasonalAdjustment> m_slidingspans = null;
		private string                                      m_name               = null;
		/// <summary>
		/// Sets the histogram bin width and where the shaded stripe starts, and is handed to the
		/// report document.
		/// </summary>
		private double                                      m_threshold          = 3.0;
		/// <summary>
		/// InitCharts reads this only once, in the constructor, so the histogram's Y-axis label
		/// format follows the value held at that time.
		/// </summary>
		private TSANALYSIS.DiagnosticsInfo                  m_info               = TSANALYSIS.DiagnosticsInfo.RelativeDifference;

		protected override void Dispose( bool disposing ) {
			if( disposing )	{
				if (components != null)	{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		#region Component Designer generated code
		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( TSSAdvancedUI.SlidingSpanView ) );
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.dataChart = new NPrileRix.TSChart();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.distChart = new Nevron.Chart.WinForm.NChartControl();
			this.dataText = new System.Windows.Forms.RichTextBox();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point( 0, 0 );
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add( this.dataChart );
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add( this.splitContainer2 );
			this.splitContainer1.Size = new System.Drawing.Size( 470, 338 );
			this.splitContainer1.SplitterDistance = 121;
			this.splitContainer1.TabIndex = 0;
			// 
			// dataChart
			// 
			this.dataChart.AllowDrop = true;
			this.dataChart.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.Black,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
			this.dataChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataChart.Location = new System.Drawing.Point( 0, 0 );
			this.dataChart.Name = "dataChart";
			this.dataChart.ShowBars = true;
			this.dataChart.Size = new System.Drawing.Size( 470, 121 );
			this.dataChart.TabIndex = 0;
			this.dataChart.ToolWindowLayout = false;
			this.dataChart.TSToolTip = PrileRix.TSToolTipType.Name;
			this.dataChart.UpdateMode = PrileRix.TSUpdateMode.Replace;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point( 0, 0 );
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add( this.distChart );
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add( this.dataText );
			this.splitContainer2.Size = new System.Drawing.Size( 470, 213 );
			this.splitContainer2.SplitterDistance = 172;
			this.splitContainer2.TabIndex = 0;
			// 
			// distChart
			// 
			this.distChart.AutoRefresh = false;
			this.distChart.BackColor = System.Drawing.SystemColors.Control;
			this.distChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.distChart.InputKeys = new System.Windows.Forms.Keys[0];
			this.distChart.Location = new System.Drawing.Point( 0, 0 );
			this.distChart.Name = "distChart";
			this.distChart.Size = new System.Drawing.Size( 172, 213 );
			this.distChart.State = ((Nevron.Chart.WinForm.NState)( resources.GetObject( "distChart.State" ) ));
			this.distChart.TabIndex = 0;
			this.distChart.Text = "nChartControl1";
			// 
			// dataText
			// 
			this.dataText.BackColor = System.Drawing.SystemColors.Window;
			this.dataText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataText.Location = new System.Drawing.Point( 0, 0 );
			this.dataText.Name = "dataText";
			this.dataText.ReadOnly = true;
			this.dataText.Size = new System.Drawing.Size( 294, 213 );
			this.dataText.TabIndex = 0;
			this.dataText.Text = "";
			// 
			// SlidingSpanView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.splitContainer1 );
			this.Name = "SlidingSpanView";
			this.Size = new System.Drawing.Size( 470, 338 );
			this.splitContainer1.Panel1.ResumeLayout( false );
			this.splitContainer1.Panel2.ResumeLayout( false );
			this.splitContainer1.ResumeLayout( false );
			this.splitContainer2.Panel1.ResumeLayout( false );
			this.splitContainer2.Panel2.ResumeLayout( false );
			this.splitContainer2.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion

		public                    SlidingSpanView()
		{
			InitializeComponent();
			InitCharts();
		}

		/// <summary>
		/// The setter does not redraw; a new threshold shows up at the next ShowResults call.
		/// </summary>
		public double                   Threshold
		{
			get 
			{
				return m_threshold;
			}
			set 
			{ 
				m_threshold = value;
			}
		}

		/// <summary>
		/// Passed to Statistics and the report to pick the item, and used as the chart series name.
		/// </summary>
		public string             InfoName
		{
			get 
			{
				return m_name;
			}
			set 
			{ 
				m_name = value;
				ShowResults();
			}
		}

		public TSANALYSIS.DiagnosticsInfo Info
		{
			get 
			{
				return m_info;
			}
			set 
			{ 
				m_info = value;
				ShowResults();
			}
		}

		public void                      SetSlidingSpans(TSANALYSIS.SlidingSpans<TSSA.ISeasonalAdjustment> slidingspans)
		{
			m_slidingspans = slidingspans;
			ShowResults();
		}

		/// <summary>
		/// Assigns both fields before a single ShowResults, so the views are rebuilt once rather
		/// than twice.
		/// </summary>
		public void                      SetSlidingSpans(TSANALYSIS.SlidingSpans<TSSA.ISeasonalAdjustment> slidingspans,
													       TSANALYSIS.DiagnosticsInfo info
													      )
		{
			m_slidingspans = slidingspans;
			m_info         = info;
			ShowResults();
		}

		/// <summary>
		/// Empties the bar chart, histogram series, threshold stripe and report text without
		/// repainting the histogram.
		/// </summary>
		private void                     Clear()
		{
			dataChart.TSCollection.Clear();
			distChart.Charts[0].Series.Clear();
			distChart.Charts[0].Axis(TSCHART.StandardAxis.PrimaryX).Stripes.Clear();
			dataText.Text = "";
		}

		/// <summary>
		/// Same clearing as Clear, plus an explicit repaint, which the histogram needs because its
		/// AutoRefresh is off.
		/// </summary>
		private void                     Reset()
		{
			dataChart.TSCollection.Clear();
			distChart.Charts[0].Series.Clear();
			distChart.Charts[0].Axis(TSCHART.StandardAxis.PrimaryX).Stripes.Clear();
			dataText.Text = "";
			distChart.Refresh();
		}

		private void ShowResults()
		{
			if(m_slidingspans == null)
			{
				Reset();
				return;
			}

			// Reset redraws the emptied histogram, so no old histogram stays on screen when
			// nothing new is shown. ShowDistribution refreshes it again once the new series is added.
			Reset();

			// Nothing is drawn when there is no statistic series or every value in it is missing.
			TSDATA.TSData data  = m_slidingspans.Statistics(m_name,m_info);
			if(data == null || (data.Values.MissingValuesCount == data.Values.Length))
				return;

			TSSTATS.BasicStatistics stats = new TSSTATS.BasicStatistics(data.Values.InternalStorage());
			// A constant series, or one whose maximum is zero, would give a degenerate histogram.
			// In that case the views stay empty, and the report is skipped too.
			if(stats.Max == stats.Min || stats.Max == 0.0)
				return;
			ShowSeries(data);
			ShowDistribution(stats);

			// The report is built last and only after both charts were filled.
			ShowStatistics();
		}

		private void                     ShowStatistics()
		{
			// create a new sliding spans document
			TSDOCUMENT.SlidingSpansDocument doc
				= new TSDOCUMENT.SlidingSpansDocument(m_slidingspans,m_name,m_info);
			doc.Threshold                       = m_threshold;
			// write it
			StringWriter sw = new StringWriter();
			// The document writes itself as RTF text into the StringWriter, and that text becomes
			// the box's Rtf content.
			doc.Document.Write(sw); 
			dataText.Rtf    = sw.ToString();
		}

		private void                    ShowDistribution(TSSTATS.BasicStatistics stats)
		{
			// Shades the X range from the threshold to 100 times it, so values above the threshold
			// lie in the tinted band. Each call adds a new stripe, which Reset removes first.
			TSCHART.NAxisStripe stripe = distChart.Charts[0].Axis(TSCHART.StandardAxis.PrimaryX).Stripes.Add(m_threshold,100*m_threshold);
			stripe.FillStyle           = new TSGRAPHIC.NColorFillStyle(Color.Bisque);
			stripe.FillStyle.SetTransparencyPercent(70);

			TSCHART.NCartesianChart chart = distChart.Charts[0] as TSCHART.NCartesianChart;
			// generate the histogram
			TSCHART.NAreaSeries histser = chart.Series.Add(TSCHART.SeriesType.Area) as TSCHART.NAreaSeries;
			histser.UseXValues          = true;
			histser.DataLabelStyle.Visible = false;
			// Dividing each bin count by the observation count gives the fraction of observations
			// in that bin rather than a raw count.
			double N            = stats.ObsCount;
			double binsize      = m_threshold/6;
			for(int i = 0; i < g_n; ++i)
			{
				// Each point sits at its bin's centre. With threshold 3, bin 0 spans 0 to 0.5 and
				// is plotted at 0.25. Values beyond 3×threshold fall in no bin.
				histser.XValues.Add(binsize*(i+0.5));
				histser.Values.Add(stats.LCount(i*binsize,(i+1)*binsize)/N);
			}
			histser.BorderStyle.Color = Color.Blue;			
			histser.FillStyle         = new TSGRAPHIC.NColorFillStyle(Color.Blue);
			distChart.Refresh();
		}
		
		private void                     InitCharts()
		{
			// The plot is stretched to 90% of the control, with a 5% margin on the left and top.
			TSCHART.NCartesianChart distchart = distChart.Charts[0] as TSCHART.NCartesianChart;
			distchart.BoundsMode               = TSGRAPHIC.BoundsMode.Stretch;
			distchart.Location                = new TSGRAPHIC.NPointL(new TSGRAPHIC.NLength(5.0f,TSGRAPHIC.NRelativeUnit.ParentPercentage),
																								new TSGRAPHIC.NLength(5.0f,TSGRAPHIC.NRelativeUnit.ParentPercentage)
																							   );
			distchart.Size                    = new TSGRAPHIC.NSizeL(new TSGRAPHIC.NLength(90.0f,TSGRAPHIC.NRelativeUnit.ParentPercentage),
				                                                        new TSGRAPHIC.NLength(90.0f,TSGRAPHIC.NRelativeUnit.ParentPercentage)
																				                       );
			{
				TSCHART.NLinearScaleConfigurator configurator = new TSCHART.NLinearScaleConfigurator();
				configurator.SetPredefinedScaleStyle(TSCHART.PredefinedScaleStyle.Standard);
				TSDOM.NNumericValueFormatter labelformatter = new TSDOM.NNumericValueFormatter("0.###");
				configurator.LabelValueFormatter  = labelformatter;       			
				configurator.MajorGridStyle.SetShowAtWall(TSCHART.ChartWallType.Back,  true);
				configurator.MajorGridStyle.SetShowAtWall(TSCHART.ChartWallType.Floor, true); 
				configurator.MajorGridStyle.LineStyle.Pattern = TSGRAPHIC.LinePattern.Dot; 
				configurator.MinorTickCount 		      = 1; 
				configurator.OuterMinorTickStyle.Length       = TSGRAPHIC.NLength.Empty ; 
				distchart.Axis(TSCHART.StandardAxis.PrimaryX).ScaleConfigurator = configurator ; 
			}
			{
				TSCHART.NLinearScaleConfigurator configurator = new TSCHART.NLinearScaleConfigurator();
				configurator.SetPredefinedScaleStyle(TSCHART.PredefinedScaleStyle.Standard);
				TSDOM.NNumericValueFormatter labelformatter = new TSDOM.NNumericValueFormatter(TSDOM.NumericValueFormat.Percent); 
				// These two kinds are plain differences rather than ratios, so the Y labels show
				// numbers instead of percentages.
				if(m_info == TSANALYSIS.DiagnosticsInfo.AbsoluteDifference || m_info == TSANALYSIS.DiagnosticsInfo.PeriodToPeriodDifference)
				    labelformatter = new TSDOM.NNumericValueFormatter("0.###");
				configurator.LabelValueFormatter = labelformatter ; 
				configurator.MajorGridStyle.SetShowAtWall(TSCHART.ChartWallType.Back, true); 
				configurator.MajorGridStyle.SetShowAtWall(TSCHART.ChartWallType.Floor, true);
				configurator.MajorGridStyle.LineStyle.Pattern = TSGRAPHIC.LinePattern.Dot; 
				configurator.MinorTickCount 		  = 1; 
				configurator.OuterMinorTickStyle.Length   = TSGRAPHIC.NLength.Empty ; 
				distchart.Axis(TSCHART.StandardAxis.PrimaryY).ScaleConfigurator = configurator ; 			
			}
			// get rid of the legend at the bottom of the chart	
			distChart.Legends.Clear();
			// add a label
			TSCHART.NLabel label = distChart.Labels.AddHeader("Distribution");
			label.TextStyle.FontStyle.EmSize = NPrileRix.Lengths.Ten; 

			// Overrides the designer's AllowDrop = true, so series cannot be dropped onto this
			// chart.
			dataChart.AllowDrop = false; 
		}

		private void                     ShowSeries(TSDATA.TSData data)
		{
			// The moniker carries m_name, which the chart's Name tooltip then displays.
			TSSERIES.TS series = TSSERIES.TSFactory.Instance.CreateTS(new TSSERIES.TSMoniker(null,null,m_name),null,data);
			dataChart.ShowBars   = true;
			dataChart.ShowLegend   = false;
			dataChart.TSCollection.Add(series);            
		}
	}
}
