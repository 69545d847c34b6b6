/*
 * Plots the periodogram of a time series on a Nevron chart, with x-axis ticks at 0, PI/2 and PI
 * radians. RedrawTS takes a series from the base view and either shows a loading title and queries
 * its data or hands its header, frequency and values to SetData. SetData clears the previous
 * drawing and marks seasonal and trading-day frequencies as translucent stripes through
 * ShowFrequency. It then builds the periodogram with the current WindowLength, plots it, and can
 * add a chi-square limit line. The last periodogram stays in m_periodogram, so Ctrl+C or the Copy
 * command can put a matrix of frequency and value on the clipboard.
 */
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using System;
using System.Drawing;
using System.Windows.Forms;
using TSData = CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec;
using PrileRix;
using NPrileRix;

namespace LORVOTRA
{
	public class PeriodogramView : ATSView, IFreqDataSetView
	{
		/// <summary>
		/// Read only inside SetData, so a change takes effect at the next SetData call, not at
		/// once.
		/// </summary>
		bool m_showLimit = false;
		/// <summary>
		/// Copied into the periodogram on each SetData call; setting WindowLength does not
		/// recompute the current curve.
		/// </summary>
		int m_windowLength = 1;
		CylaTec.Data.Periodogram m_periodogram = null;
		/// <summary>
		/// Half-width in radians of each frequency stripe: a stripe at PI/2 spans PI/2 - 0.01 to
		/// PI/2 + 0.01.
		/// </summary>
		double m_eps = 0.01;
		private System.ComponentModel.IContainer components;
		private Nevron.Chart.WinForm.NChartControl nChartControl1;
		private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
		private Nevron.UI.WinForm.Controls.NCommand nCopy;
		private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
		private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
		private Nevron.UI.WinForm.Controls.NCommand nExport;
		private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
		private Nevron.UI.WinForm.Controls.NCommand nPrint;

		/// <summary>
		/// Picks the alternate colours and the 2-pixel curve; like the other settings, it is read
		/// only when SetData runs.
		/// </summary>
		bool m_toollayout = false;

		public PeriodogramView() 
		{
			// InitializeComponent must run first because it creates nChartControl1, which
			// InitChart configures and Presentation returns for the drag handlers below.
			InitializeComponent();
			InitChart();
			Presentation.DragDrop += new DragEventHandler(Presentation_DragDrop);
			Presentation.DragEnter += new DragEventHandler(Presentation_DragEnter);
			Presentation.DragOver += new DragEventHandler(Presentation_DragOver);
		}

		protected override void RedrawTS(TSData.TS ts)
		{
			if(ts == null)
				return;

			// Statuses other than Undefined and Valid leave the chart as it is.
			switch(ts.HasData)
			{
				case TSData.TSStatus.Undefined:
					// With null data, SetData only clears the chart and shows this title before
					// returning.
					SetData("LOADING " + m_tsDataFormatter.Header(ts),0,null);
					ts.Query(TSData.TSInformationType.Data);
                    break;
				case TSData.TSStatus.Valid:
					SetData(m_tsDataFormatter.Header(ts),ts.TSData.Frequency,ts.TSData.Values);
                    break;
			}
		}

		public override bool AllowDrop
		{
			get
			{
				return nChartControl1.AllowDrop;
			}
			set
			{
				nChartControl1.AllowDrop = value;
			}
		}

		public override Control Presentation
		{
			get
			{
				return nChartControl1;
			}
		}

		public bool ShowLimit
		{
			get
			{
				return m_showLimit;
			}
			set
			{
				m_showLimit = value;
			}
		}

		#region IDataSetView Members
		public void SetData(string name,int freq,CylaTec.Data.IDataSet data)
		{
			// Cleared first, so a failed build leaves no stale periodogram for CreateDataObject to
			// copy.
			m_periodogram = null;
			NevronHelper.MainChart(nChartControl1).Series.Clear();
			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryX).Stripes.Clear();
			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryY).ConstLines.Clear();

			if(name != null)
			{
				nChartControl1.Labels[0].Text = name;
				nChartControl1.Labels[0].Visible = true;
			}
			else
				nChartControl1.Labels[0].Visible = false;
			
			if(data == null)
			{
				nChartControl1.Refresh();
				return;
			}

			try
			{
				if(freq > 0)
				{
					// Integer halving gives the seasonal harmonics up to PI. For freq 12 this is 6
					// stripes at PI/6, PI/3, ..., PI; for odd freq 7 it is 3 stripes, the last at
					// 6PI/7.
					int intfreq = freq / 2;
					for(int i = 1 ; i <= intfreq ; ++i)
					{
						// Regular
						ShowFrequency((double) i * 2 * Math.PI / freq,m_toollayout ? Color.Blue : Color.Lavender);
					}

					// TD
					double[] tdfreq = CylaTec.Data.Periodogram.TradingDaysFrequencies(freq);
					// A null result draws no trading-day stripes.
					if(tdfreq != null)
					{
						for(int i = 0 ; i < tdfreq.Length ; ++i)
							ShowFrequency(tdfreq[i],m_toollayout ? Color.DarkViolet : Color.Violet);
					}

				}

				this.m_periodogram = new CylaTec.Data.Periodogram(data);
				// Set before S is read, so the curve reflects the chosen window length.
				m_periodogram.WindowLength = m_windowLength;
				double [] yd = m_periodogram.S;
				int n = yd.Length;

				NLineSeries series = NevronHelper.CreateLineSerie(NevronHelper.MainChart(nChartControl1),true,false,m_toollayout ? Color.Lavender : Color.Black,m_toollayout ? 2 : 1);

				for(int i = 0 ; i < n ; i++)
				{
					// X spacing is 2*PI/data.Length per point, the spacing of the periodogram's
					// frequencies and of IntervalInRadians, which CreateDataObject uses.
					series.XValues.Add((double) i * 2 * Math.PI / data.Length);
					series.Values.Add(yd[i]);
				}


				// Upper 0.5% point of chi-square with 2 degrees of freedom, about 10.6, drawn as a
				// yellow horizontal line.
				if(m_showLimit)
				{
					CylaTec.DStats.Chi2 chi2 = new CylaTec.DStats.Chi2();
					chi2.DegreesofFreedom = 2;

					double limit =  chi2.ProbabilityInverse(0.005,CylaTec.DStats.ProbabilityType.Upper);
					SetAxisConstLines( limit);
				}
			}
			catch(CylaTec.Data.DataException)
			{
				m_eps = 0.01;
			}
			// AutoRefresh is off: the chart is drawn once title and curve are set
			nChartControl1.Refresh();
		}

		/// <summary>
		/// Clears existing lines first, so at most one limit line shows.
		/// </summary>
		private void SetAxisConstLines(double val)
		{
			NCartesianChart chart = NevronHelper.MainChart(nChartControl1);
			chart.Axis(StandardAxis.PrimaryY).ConstLines.Clear();
			NAxisConstLine cl = chart.Axis(StandardAxis.PrimaryY).ConstLines.Add();
			cl.Value = val;
			cl.StrokeStyle = new NStrokeStyle(System.Drawing.Color.Yellow);
			
			cl.SetShowAtWall(ChartWallType.Floor,true);
		}

		/// <summary>
		/// Unlike SetData, this leaves the y-axis limit line and m_periodogram in place, so copying
		/// still yields the last periodogram.
		/// </summary>
		public void Reset()
		{
			NevronHelper.MainChart(nChartControl1).Series.Clear();
			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryX).Stripes.Clear();
			nChartControl1.Labels[0].Visible = false;
			nChartControl1.Refresh();
		}
		#endregion
		#region IFreqDataSetView Members
		/// <summary>
		/// Stripes accumulate; only SetData and Reset clear them. Each stripe is 2 * m_eps wide and
		/// 40% transparent.
		/// </summary>
		public void ShowFrequency(double f, System.Drawing.Color color)
		{
			NCartesianChart c = NevronHelper.MainChart(nChartControl1);
			NAxisStripe s = c.Axis(StandardAxis.PrimaryX).Stripes.Add(f - m_eps,f + m_eps);
			s.FillStyle = new NColorFillStyle(color);
			s.FillStyle.SetTransparencyPercent(40);
		}
		#endregion
		#region IIntDataSetView Members
		public int WindowLength
		{
			get
			{
				return m_windowLength;
			}
			set
			{
				m_windowLength = value;
			}
		}
		#endregion


		private void InitChart()
		{
			NCartesianChart chart = NevronHelper.MainChart(nChartControl1);

			NevronHelper.SetupBLS(chart);

			NLinearScaleConfigurator sc = new NLinearScaleConfigurator();
			sc.MajorTickMode = MajorTickMode.CustomTicks;

			sc.MajorGridStyle.SetShowAtWall(ChartWallType.Left,true);
			sc.MajorGridStyle.SetShowAtWall(ChartWallType.Top,true);
			sc.MajorGridStyle.LineStyle.Pattern = (LinePattern) 0x3333;
			sc.MajorGridStyle.LineStyle.Color = System.Drawing.Color.DarkGray;

			// PI, PI/2, 0
			NCustomScaleDecorator de = new NCustomScaleDecorator();

			double[] vals = {0,System.Math.PI / 2.0,System.Math.PI};
			string [] names = {"0","PI/2","PI"};

			for(int i = 0 ; i < vals.Length ; i++)
			{
				sc.CustomMajorTicks.Add(vals[i]);
				NValueScaleLabel label = new NValueScaleLabel();
				label.Anchor = new NScaleValueDecorationAnchor(vals[i]);
				label.Text = names[i];
				de.Decorations.Add(label);
			}

			NAxis xAxis = NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryX);
			xAxis.ScaleConfigurator = sc;
			xAxis.UpdateScale();
			// The scale is built once from the configurator and then decoupled from it, so the
			// custom labels placed on the scale level below are kept.
			xAxis.SynchronizeScaleWithConfigurator = false;
			NScale sx = xAxis.Scale;
			
			NScaleLevel sl = (NScaleLevel) sx.Levels[3];
			sl.Decorators.Clear();
			sl.Decorators.Add(de);


			NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.PrimaryY).ScaleConfigurator = NevronHelper.CreateLinearScale(new NNumericValueFormatter("0.###"));


			{
				// SetData, Reset and CreateDataObject address the title as Labels[0]; it stays
				// hidden until SetData gets a name.
				NLabel header = nChartControl1.Labels.AddHeader(string.Empty);
				header.Size = new NSizeL(new NLength(90.0f, NRelativeUnit.ParentPercentage), new NLength(5.0f, NRelativeUnit.ParentPercentage));

				header.TextStyle.FontStyle.EmSize = Lengths.Ten;
				header.Visible = false;
				header.UseAutomaticSize = false;
			}


			// No legend
			nChartControl1.Legends.Clear();
		}

		public bool UseToolLayout
		{
			get
			{
				return m_toollayout;
			}
			set
			{
				m_toollayout = value;
			}
		}

		public override Color BackColor
		{
			get
			{
				return NevronHelper.GetBackColor(nChartControl1);
			}
			set
			{
				NevronHelper.SetBackColor(nChartControl1,value);
			}
		}

		/// <summary>
		/// Gives the same result as the context menu's Copy; with no periodogram, the clipboard is
		/// untouched.
		/// </summary>
		private void nChartControl1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.Control && e.KeyCode  == Keys.C)
			{
				IDataObject data = CreateDataObject();
				if(data != null)
					Clipboard.SetDataObject(data);
			}
		}

		/// <summary>
		/// Returns null when nothing is plotted or on any exception. The frequency column starts at
		/// 0 and steps by IntervalInRadians: with n = 3 and step 0.5 it is 0, 0.5, 1.0.
		/// </summary>
		private IDataObject CreateDataObject()
		{
			try
			{
				if(m_periodogram == null)
					return null;

				CylaTec.Fmt.MatrixInformation mi = new CylaTec.Fmt.MatrixInformation();

				
				double [] data = m_periodogram.S;
				int n = data.Length;

				double freqincr = m_periodogram.IntervalInRadians;
				double[] freq = new double[n];
				// Freq[0] == 0
				for(int i = 1 ; i < n ; i++)
				{
					freq[i] = freq[i-1] + freqincr;
				}
				
				mi.X = freq;
				mi.Y = new double[][] {data};

				// An empty title passes through unchanged; only null falls back to the default.
				string title = nChartControl1.Labels[0].Text;
				if(title == null)
					title = "Periodogram";

				mi.Titles = new string[] {title};

				return new CylaTec.Fmt.MatrixDataObject(mi,CylaTec.Fmt.DataObjectConfiguration.Default);
			}
			catch
			{
				return null;
			}
		}

		private void nCopy_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			IDataObject data = CreateDataObject();
			if(data != null)
				Clipboard.SetDataObject(data);
		}

		private void nChartControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Forwards the chart's mouse-down to the view's own MouseDown handlers before the menu
			// opens.
			base.OnMouseDown(e);	
			if(e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				this.nContextMenu.Show(Control.MousePosition);
			}
		}
		#region priner epxorter
		protected void exportCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			nChartControl1.ImageExporter.ShowDialog();
		}
		/// <summary>
		/// The print, preview and page-setup handlers share one print manager, created on first use
		/// for the chart document.
		/// </summary>
		protected void printCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_PrintManager == null)
			{
				m_PrintManager = new NPrintManager(nChartControl1.Document);
			}
			m_PrintManager.ShowPrintDialog();
		}

		protected void printPreviewCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_PrintManager == null)
			{
				m_PrintManager = new NPrintManager(nChartControl1.Document);
			}
			m_PrintManager.ShowPrintPreview();
		}

		/// <summary>
		/// Only page setup catches errors, showing the message instead of letting it propagate.
		/// </summary>
		protected void pageSetupCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			try
			{
				if (m_PrintManager == null)
				{
					m_PrintManager = new NPrintManager(nChartControl1.Document);
				}
				m_PrintManager.ShowPageSetupDialog();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		NPrintManager m_PrintManager;

		#endregion
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only explicit disposal releases designer components; the base class runs in both
			// cases.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (PeriodogramView));
			this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
			this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
			this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
			this.SuspendLayout();
			// 
			// nChartControl1
			// 
			this.nChartControl1.AutoRefresh = false;
			this.nChartControl1.BackColor = System.Drawing.Color.DarkBlue;
			this.nChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nChartControl1.InputKeys = new System.Windows.Forms.Keys[0];
			this.nChartControl1.Location = new System.Drawing.Point(0, 0);
			this.nChartControl1.Name = "nChartControl1";
			this.nChartControl1.Size = new System.Drawing.Size(198, 196);
			this.nChartControl1.State = ((Nevron.Chart.WinForm.NState) (resources.GetObject("nChartControl1.State")));
			this.nChartControl1.TabIndex = 0;
			this.nChartControl1.Text = "nChartControl1";
			this.nChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
			this.nChartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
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
			this.nCopy.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(nCopy_Click);
			// 
			// nPrintMenu
			// 
			this.nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							this.nPageSetup,
																							this.nPrintPreview,
																							this.nPrint});
			this.nPrintMenu.Properties.Text = "&Print";
			// 
			// nExport
			// 
			this.nExport.Properties.Text = "&Export";
			this.nExport.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(exportCmd_Click);
			// 
			// nPageSetup
			// 
			this.nPageSetup.Properties.Text = "Page &setup";
			this.nPageSetup.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pageSetupCmd_Click);
			// 
			// nPrintPreview
			// 
			this.nPrintPreview.Properties.Text = "Print pre&view";
			this.nPrintPreview.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printPreviewCmd_Click);
			// 
			// nPrint
			// 
			this.nPrint.Properties.Text = "&Print";
			this.nPrint.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printCmd_Click);
			// 
			// PeriodogramView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.nChartControl1);
			this.Name = "PeriodogramView";
			this.Size = new System.Drawing.Size(198, 196);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
