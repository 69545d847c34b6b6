/*
 * Draws a histogram of a data set on a Nevron chart and can overlay the density curve of a
 * continuous distribution. Each public setter stores its value and calls Display, which clears the
 * series and chooses a drawing path from which of the distribution and the data are set. Histogram
 * bars are scaled as a density, with area per bar equal to the fraction of observations in that
 * bin. The nested paint callback resizes the bars after each paint so that neighbouring bars
 * touch. The print commands share one lazily created print manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CylaTec.DStats;
using CylaTec.Data;
using CylaTec.Stats;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
using NPrileRix;

namespace LORVOTRA
{
	/// <summary>
	/// Summary description for DistributionView.
	/// </summary>
	public class DistributionView : UserControl
	{

		private CylaTec.DStats.IContinuousDistribution m_dist;
		/// <summary>
		/// Requested x-range edges; the drawn range is widened to include the data's minimum and
		/// maximum.
		/// </summary>
		private double m_lb;
		private double m_rb;
		private double[] m_data;
		private bool m_adjust;
		/// <summary>
		/// Bin count; zero makes the display methods use ceil(sqrt(n)) bins.
		/// </summary>
		private int m_hcount;
		/// <summary>
		/// Current histogram series, read by the paint callback to set bar widths; null whenever
		/// the chart has been cleared.
		/// </summary>
		public NBarSeries _hist;
        private NPrintManager m_PrintManager;

		private System.ComponentModel.IContainer components = null;
		private Nevron.Chart.WinForm.NChartControl nChartControl1;
		private NContextMenu nContextMenu;
		private Nevron.UI.WinForm.Controls.NCommand nCopy;
		private Nevron.UI.WinForm.Controls.NCommand nExport;
		private NCommand nPrintMenu;
		private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
		private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;

		/// <summary>
		/// Number of points at which the density curve is sampled.
		/// </summary>
		private const int g_zcount = 300;
		private Nevron.UI.WinForm.Controls.NCommand nPrint;


		public DistributionView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must run after InitializeComponent, which creates nChartControl1.
			InitChart();
            
		}

		public IContinuousDistribution Distribution
		{
			get{ return m_dist; }
			set{
				m_dist = value;
				Display();
			}
		}
		/// <summary>
		/// A null data set clears the stored data without redrawing. Otherwise the values are
		/// copied, so later changes to the data set do not affect the chart.
		/// </summary>
		public void SetData(IDataSet data)
		{
			if (data == null)
			{
				m_data = null;
				return;
			}
			m_data = new double[data.Length];
			data.CopyTo(m_data,0);
			Display();
		}
		public bool AdjustDistribution{
			get{ return m_adjust; }
			set{
				m_adjust = value;
				Display();
			}
		}
		public int HCount
		{
			get	{ return m_hcount;	}
			set {
				m_hcount = value;
				Display();
			}
		}

		/// <summary>
		/// With no distribution only the histogram is drawn. With a distribution but no data,
		/// DisplayDistribution is called. With both, FullDisplay overlays the density curve on the
		/// histogram.
		/// </summary>
		private void Display()
		{
			ClearChart();
			if (m_dist == null)
				DisplayHistogram();
			else if (m_data == null)
				DisplayDistribution();
			else
				FullDisplay();
            // The chart's AutoRefresh is off, so this explicit refresh is what shows the new
            // series.
            nChartControl1.Refresh();

		}


		private void DisplayDistribution()
		{
		}

		private void DisplayHistogram()
		{
			if (m_data == null)
				return;
			ClearChart();

			double mean = 0;
			double vmean = 0;
			double adjust = 1.0;
			double lowerb = m_lb;
			double upperb = m_rb;

			BasicStatistics s = new BasicStatistics(m_data);
			s.SortObservations();
			if (s.Min < lowerb)
				lowerb = s.Min;
			if (s.Max > upperb)
				upperb = s.Max;


			// Example: 50 observations with HCount 0 give ceil(7.07) = 8 bins.
			int nbbins = m_hcount;
			if (nbbins==0)
				nbbins = (int)System.Math.Ceiling(System.Math.Sqrt(s.ObsCount));
			double binstep = (upperb-lowerb)/nbbins;

			_hist = NevronHelper.CreateBarSerie(NevronHelper.MainChart(nChartControl1));
			double total = s.ObsCount;
			int i;
			double a, b, v;
			// The loop runs nbbins+1 times, so the last bar starts at upperb. This is why the
			// x-axis ends at upperb+binstep.
			for (i = 0; i <= nbbins; i++){
				a = lowerb+ i*binstep;
				b = a+binstep;
				// Density height: count / (n * width). For example, 20 of 100 observations in a
				// bin of width 0.5 give 0.4.
				v = s.LCount(a,b)/(total*binstep/adjust);
				_hist.XValues.Add((((a+b)/2-mean)/adjust+vmean));
				_hist.Values.Add(v);
			}

			NRangeAxisView axisView = new NRangeAxisView();
			// The y-axis starts at 0, and the end is left automatic because UseRangeEndValue is
			// false.
			axisView.Range = new NRange1DD(0, 5);
			axisView.UseRangeBeginValue = true;
			axisView.UseRangeEndValue = false;
			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryY).View = axisView;
			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(lowerb, upperb+binstep));
			nChartControl1.Legends.Clear();
		}


		private void FullDisplay()
		{
			ClearChart();
			if (m_dist == null || m_data == null)
				return;



			double mean = 0;
			double vmean = 0;
			double adjust = 1.0;
			double lowerb = m_lb;
			double upperb = m_rb;

			BasicStatistics s = new BasicStatistics(m_data);
			s.SortObservations();
			if (s.Min < lowerb)
				lowerb = s.Min;
			if (s.Max > upperb)
				upperb = s.Max;


			// Rescales the data to the distribution's mean and spread: x becomes (x - mean)/adjust
			// + vmean with adjust = sqrt(sampleVar/distVar). For example, sample mean 10 and
			// variance 4 against expectation 0 and variance 1 give adjust 2, so a bin centred at
			// 12 is plotted at 1.
			if (m_adjust)
			{
				mean = s.Average;
				vmean = m_dist.Expectation;
				double S = s.Var;
				double V = m_dist.Variance;
				adjust = System.Math.Sqrt(S/V);

			}



			int nbbins = m_hcount;
			if (nbbins==0)
				nbbins = (int)System.Math.Ceiling(System.Math.Sqrt(s.ObsCount));
			double binstep = (upperb-lowerb)/nbbins;

			IContinuousDistribution dist = m_dist;
			NRangeAxisView axisView = new NRangeAxisView();
			axisView.UseRangeBeginValue = false;
			axisView.UseRangeEndValue = false;

			double dlb=0, drb=0;
			bool useRange = false;
			// A bounded side uses the distribution's bound and pins that end of the axis. An
			// unbounded side extends one bin beyond the data, mapped into distribution units.
			if (dist.HasLeftBound != BoundaryType.None){
				dlb = m_dist.LeftBound;
				axisView.UseRangeBeginValue = true;
				useRange = true;
			}
			else
				dlb = (lowerb-binstep-mean)/adjust+vmean;
			if (dist.HasRightBound != BoundaryType.None){
				drb = m_dist.RightBound;
				axisView.UseRangeEndValue = true;
				useRange = true;
			}
			else
				drb = (upperb+binstep-mean)/adjust+vmean;

			double width = (drb-dlb)/g_zcount;

			if (useRange)
			{
				axisView.Range = new NRange1DD(dlb,drb);
				NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryX).View = axisView;
			}
			else
				NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(dlb, drb));

			NLineSeries density = NevronHelper.CreateLineSerie(NevronHelper.MainChart(nChartControl1), true, false, Color.Red, 3);
			double maxDens = 0;
			int i;
			double x, dd;
			// Samples x from dlb up to drb - width. maxDens tracks the tallest point of both the
			// curve and the bars.
			for (i = 0; i < g_zcount; i++){
				x = dlb + i*width;
				dd = m_dist.Density(x);
				if (dd > maxDens)
					maxDens = dd;
				density.XValues.Add(x);
				density.Values.Add(dd);
			}

			_hist = NevronHelper.CreateBarSerie(NevronHelper.MainChart(nChartControl1));
			double total = s.ObsCount;

			for (i = 0; i <= nbbins; i++){
				double a = lowerb+ i*binstep;
				double b = a+binstep;
				// Dividing binstep by adjust matches the narrower plotted bin width, so bar areas
				// still sum to the fraction of data inside the range.
				double v = s.LCount(a,b)/(total*binstep/adjust);
				if (v > maxDens)
					maxDens = v;
				_hist.XValues.Add((((a+b)/2-mean)/adjust+vmean));
				_hist.Values.Add(v);
			}

			// Rounds the y-axis top up to the next tenth, for example 0.437 to 0.5.
			maxDens = System.Math.Ceiling(maxDens * 10) / 10;
			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(0,maxDens));
			nChartControl1.Refresh();

			nChartControl1.Legends.Clear();

		}

		/// <summary>
		/// Nulling _hist first makes the paint callback skip bar sizing until a new histogram
		/// exists.
		/// </summary>
		private void ClearChart()
		{
			_hist = null;
			NevronHelper.MainChart(nChartControl1).Series.Clear();
		}

		public double RBound
		{
			get { return m_rb;}
			set { m_rb = value; Display();}
		}

		public double LBound
		{
			get { return m_lb; }
			set { m_lb = value; Display();}
		}

		/// <summary>
		/// With both inputs null, Display clears the chart and DisplayHistogram returns at once,
		/// leaving the chart empty.
		/// </summary>
		public void Reset()
		{
			m_data = null;
			m_dist = null;
			Display();
		}

		private void InitChart()
		{
			NCartesianChart chart = NevronHelper.MainChart(nChartControl1);
			NevronHelper.SetupBLS(chart);
			NLinearScaleConfigurator xScale = new NLinearScaleConfigurator();
			chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = xScale;
			// Axis labels show at most three decimals.
			NNumericValueFormatter formatter = new NNumericValueFormatter("0.###");
			xScale.LabelValueFormatter = formatter;
			chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = NevronHelper.CreateLinearScale(formatter);
			chart.PaintCallback = new CustomPaintCallback(this);
		}


		private sealed class CustomPaintCallback : INPaintCallback
		{
			private readonly DistributionView m_Control;
			private float m_oldBS;

			public CustomPaintCallback(DistributionView control)
			{
				m_Control = control;
			}

			#region INPaintCallback Members

			public void OnBeforePaint(NPanel panel, NPanelPaintEventArgs eventArgs)
			{

			}

			/// <summary>
			/// Sets each bar's pixel width to the on-screen distance between the first two bar
			/// centres, so bars fill their bins at any zoom or size. A repaint is requested only
			/// when the width changes, and m_oldBS stops the repaints once the width is stable.
			/// </summary>
			public void OnAfterPaint(NPanel panel, NPanelPaintEventArgs eventArgs)
			{
				NCartesianChart hc = NevronHelper.MainChart(m_Control.nChartControl1); 

				if (m_Control._hist != null && m_Control._hist.XValues.Count > 1)
				{
					float x2 = hc.Axis(StandardAxis.PrimaryX).TransformScaleToModel(false, (double)m_Control._hist.XValues[1]);
					float x1 = hc.Axis(StandardAxis.PrimaryX).TransformScaleToModel(false, (double)m_Control._hist.XValues[0]);
					float size = x2 - x1;

					m_Control._hist.BarWidth = new NLength(size, NGraphicsUnit.Pixel);

					if (size != m_oldBS)
					{
						m_oldBS = size;
						m_Control.Refresh();
					}
				}
			}

			#endregion
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DistributionView));
			this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
			this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
			this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
			this.SuspendLayout();
			// 
			// nChartControl1
			// 
			this.nChartControl1.AutoRefresh = false;
			this.nChartControl1.BackColor = System.Drawing.SystemColors.Control;
			this.nChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nChartControl1.InputKeys = new System.Windows.Forms.Keys[0];
			this.nChartControl1.Location = new System.Drawing.Point(0, 0);
			this.nChartControl1.Name = "nChartControl1";
			this.nChartControl1.Size = new System.Drawing.Size(278, 238);
			this.nChartControl1.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl1.State")));
			this.nChartControl1.TabIndex = 0;
			this.nChartControl1.Text = "nChartControl1";
			// 
			// nContextMenu
			// 
			this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCopy,
            this.nExport,
            this.nPrintMenu});
			// 
			// nCopy
			// 
			this.nCopy.Properties.Text = "&Copy";
			// 
			// nExport
			// 
			this.nExport.Properties.Text = "&Export";
			// 
			// nPrintMenu
			// 
			this.nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nPageSetup,
            this.nPrintPreview,
            this.nPrint});
			this.nPrintMenu.Properties.Text = "&Print";
			// 
			// nPageSetup
			// 
			this.nPageSetup.Properties.Text = "Page &setup";
			// 
			// nPrintPreview
			// 
			this.nPrintPreview.Properties.Text = "Print pre&view";
			// 
			// nPrint
			// 
			this.nPrint.Properties.Text = "&Print";
			// 
			// DistributionView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nChartControl1);
			this.Name = "DistributionView";
			this.Size = new System.Drawing.Size(278, 238);
			this.ResumeLayout(false);

		}
		#endregion

        protected void exportCmd_Click(object sender, CommandEventArgs e)
        {
            nChartControl1.ImageExporter.ShowDialog();
        }

        protected void printCmd_Click(object sender, CommandEventArgs e)
        {
            // The print manager is created on first use and shared with the preview and page setup
            // commands.
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl1.Document);

            m_PrintManager.ShowPrintDialog();
        }

        protected void printPreviewCmd_Click(object sender, CommandEventArgs e)
        {
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl1.Document);

            m_PrintManager.ShowPrintPreview();
        }

        protected void pageSetupCmd_Click(object sender, CommandEventArgs e)
        {
            // Errors from the page setup dialog are shown to the user instead of propagating.
            try
            {
                if (m_PrintManager == null)
                    m_PrintManager = new NPrintManager(nChartControl1.Document);
                m_PrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

	}
}
