/*
 * A WinForms user control that draws the autocorrelations or partial autocorrelations of a data
 * set as a bar chart, with two dashed green control lines at plus and minus 2/sqrt(n). Setting the
 * data, Length, Kind or MeanCorrection always ends in DisplayAll. DisplayAll clears every series
 * and rebuilds the chart from the current AutoCorrelations object, first pushing the
 * mean-correction flag and length into it. Ctrl+C and the Copy menu item put the shown values on
 * the clipboard. The export and print commands act on the chart document, and the print commands
 * share one print manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Nevron.Chart.WinForm;
using Nevron.Chart;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;

using PrileRix;
using NPrileRix;
using CylaTec.Stats;

namespace LORVOTRA
{
	/// <summary>
	/// Autocorrelations view
	/// </summary>
	[Description("AutoCorrelations view")]
	public class ACView : UserControl, PrileRix.IDataSetView
	{
		#region Variables

		private System.ComponentModel.IContainer components;

		private Nevron.Chart.WinForm.NChartControl nChartControl1;
		private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;

		private Nevron.UI.WinForm.Controls.NCommand nCopy;
		private Nevron.UI.WinForm.Controls.NCommand nExport;
		private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
		private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
		private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
		private Nevron.UI.WinForm.Controls.NCommand nPrint;

		/// <summary>
		/// Created by the first print, preview or page-setup command and reused by the later ones.
		/// </summary>
		NPrintManager m_PrintManager = null;//printing

		/// <summary>
		/// When null, DisplayAll draws only the title and no series.
		/// </summary>
		private CylaTec.Stats.AutoCorrelations m_ac;

		#endregion

		/// <summary>Display normal (ACF) or partial (PACF) auto-correlations</summary>
		public enum ACKind

		{
			Normal,
			Partial
		};

		/// <summary>Length of the auto-correlation functions</summary>
		private int m_n = 36;


		/// <summary>
		/// Create View
		/// </summary>
		public ACView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			InitChart();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Length of the auto-correlation functions
		/// </summary>
		public int Length
		{
			get
			{
				return m_n;
			}
			set 
			{
				m_n = value ;
				// Reset drops the current data, so after a new Length the chart stays empty until
				// SetData is called again.
				Reset();
			}
		}

		/// <summary>
		/// Kind of information that should be displayed
		/// </summary>
		public ACKind Kind 
		{
			get
			{ 
				return m_kind ;
			}
			set
			{ 
				m_kind = value ; 
				// Keeps the data; only the array read (AC or PAC), the title and the bar colour
				// change.
				DisplayAll();
			}
		}
		private ACKind m_kind;

		/// <summary>
		/// If true; compute and display auto-correlations based on the data corrected for the mean
		/// </summary>
		public bool MeanCorrection
		{
			get
			{
				return m_meanCorrection;
			}
			set {
				m_meanCorrection = value ;
				DisplayAll();
			}
		}

		private bool m_meanCorrection;

		#region private functions

		private void DisplayAll()
		{
			// Labels[0] is the header created in InitChart; CreateDataObject reuses this text as
			// the copied title.
			nChartControl1.Labels[0].Text = m_kind == ACKind.Normal
				? "Autocorrelations": "Partial autocorrelations" ;

			((NChart)NevronHelper.MainChart(this.nChartControl1)).Series.Clear();
			
			if ( m_ac != null )
			{
				// Both settings are written before AC or PAC is read, so the array reflects the
				// current flag and length.
				m_ac.IsCorrectedForMean = m_meanCorrection ;
				m_ac.KMax = m_n;

				
				// Display auto-correlations
				double[] autocor = m_kind == ACKind.Normal ? m_ac.AC :  m_ac.PAC;

				// Bars are blue for ACF and magenta for PACF.
				NBarSeries serie = NevronHelper.CreateBarSerie(NevronHelper.MainChart(this.nChartControl1), true, false, m_kind==ACKind.Normal?Color.Blue:Color.Magenta, 70 );
				for (int i = 0; i < autocor.Length; i++)
				{
					// Array index i is plotted at lag i + 1, so the first bar sits at x = 1.
					serie.XValues.Add ( i + 1 );
					serie.Values.Add ( autocor[i] );
				}

				// Display control lines 
				double ctrl = 2 / Math.Sqrt(m_ac.DataCount - m_ac.MissingValuesCount);
				// Bound uses only the non-missing values. Example: 100 values with 19 missing
				// gives 2/sqrt(81) = 2/9, about 0.222. A separate series is made for each sign,
				// and this one is the upper line.
				this.AddControlLine(NevronHelper.CreateLineSerie(NevronHelper.MainChart(this.nChartControl1), null, true, false, Color.DarkGreen, 1, System.Drawing.Drawing2D.DashStyle.Dash), ctrl);
				this.AddControlLine(NevronHelper.CreateLineSerie(NevronHelper.MainChart(this.nChartControl1), null, true, false, Color.DarkGreen, 1, System.Drawing.Drawing2D.DashStyle.Dash), -ctrl);
			}

			// AutoRefresh is false in InitializeComponent, so the chart only redraws on this
			// explicit call.
			nChartControl1.Refresh();
		}

		/// <summary>
		/// Data to be analyzed
		/// </summary>
		/// <param name="data">Contains the data</param>
		public void SetData(CylaTec.Data.IDataSet data)
		{
			SetData(new CylaTec.Stats.AutoCorrelations(data));
		}

		#endregion

		/// <summary>
		/// Remove all data and redisplay.
		/// </summary>
		public void Reset()
		{
			m_ac = null;
			DisplayAll();
		}

		/// <summary>
		/// Data to be analyzed.
		/// </summary>
		/// <param name="ac">Class that computes the auto-correlations</param>
		public void SetData(CylaTec.Stats.AutoCorrelations ac )
		{
			m_ac = ac;
			DisplayAll();
		}

		private void AddControlLine(Nevron.Chart.NLineSeries s, double y_value)
		{
			// The line runs horizontally from lag 1 to Length at the given y value.
			s.XValues.Add ( 1 );
			s.XValues.Add ( m_n );
			s.Values.Add ( y_value );
			s.Values.Add ( y_value );
		}

		private void InitChart()
		{
			NCartesianChart chart = NevronHelper.MainChart(this.nChartControl1) ;

			NevronHelper.SetupBLS(chart);
			
			// Lags are whole numbers and print without decimals under this "0.###" format.
			chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = NevronHelper.CreateLinearScale(new NNumericValueFormatter("0.###"));
    
			this.nChartControl1.Legends.Clear();

			// Header starts empty and DisplayAll fills in its text.
			nChartControl1.Labels.AddHeader("").TextStyle.FontStyle.EmSize = new NLength(10);
		}

		private void nChartControl1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Same clipboard action as the Copy menu command.
			if ( e.Control && e.KeyCode == Keys.C )
			{
				IDataObject o = CreateDataObject();
			
				if (o != null)
				{
					Clipboard.SetDataObject(o);
				}
			}
		}
	
		private IDataObject CreateDataObject()
		{
			try 
			{
				if ( m_ac == null )
					return null ;
					
				CylaTec.Fmt.MatrixInformation dso = new CylaTec.Fmt.MatrixInformation();
				
				// Uses the same selection as DisplayAll, so the clipboard holds the kind currently
				// shown.
				double[] autocor = m_kind == ACKind.Normal ? m_ac.AC :  m_ac.PAC;
				
				double[] x = new double[autocor.Length];
				for (int i = 0; i < autocor.Length; i++)
				{
					// X values follow the chart's lag numbering, 1 to the array length.
					x[i] = i + 1;
				}
				
				dso.X = x;
				dso.Y = new double[][]{ autocor };
				
				string title = this.nChartControl1.Labels[0].Text;
				// Falls back to a fixed title if the header text is null.
				dso.Titles = new string[]{ title??"Auto-correlations" };
				
				return new CylaTec.Fmt.MatrixDataObject(dso,CylaTec.Fmt.DataObjectConfiguration.Default );
				
			}catch{ return null;}
			
		}

		private void nCopy_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			IDataObject o = CreateDataObject();
			
			if (o != null)
			{
				Clipboard.SetDataObject(o);
			}
		}

		private void nChartControl1_MouseDown(object sender, MouseEventArgs e)
		{
			// Passes the event on to this control's own MouseDown listeners before the menu opens.
			this.OnMouseDown(e);

			if (e.Button == MouseButtons.Right)
			{
				// Menu opens at the screen cursor position rather than at the event's
				// chart-relative coordinates.
				this.nContextMenu.Show(Control.MousePosition);
			}
		}

		#region print functions

		protected void exportCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			this.nChartControl1.ImageExporter.ShowDialog();
		}

		protected void printCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_PrintManager == null)
			{
				m_PrintManager = new NPrintManager(this.nChartControl1.Document);
			}
			m_PrintManager.ShowPrintDialog();
		}

		protected void printPreviewCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_PrintManager == null)
			{
				m_PrintManager = new NPrintManager(this.nChartControl1.Document);
			}
			m_PrintManager.ShowPrintPreview();
		}

		/// <summary>
		/// Unlike the print and preview handlers, errors here are caught and shown in a message
		/// box.
		/// </summary>
		protected void pageSetupCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			try
			{
				if (m_PrintManager == null)
				{
					m_PrintManager = new NPrintManager(this.nChartControl1.Document);
				}
				m_PrintManager.ShowPageSetupDialog();
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ACView));
            nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
            nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            nCopy = new Nevron.UI.WinForm.Controls.NCommand();
            nExport = new Nevron.UI.WinForm.Controls.NCommand();
            nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
            nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
            nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
            nPrint = new Nevron.UI.WinForm.Controls.NCommand();
            this.SuspendLayout();

            nChartControl1.AutoRefresh = false;
            nChartControl1.BackColor = System.Drawing.SystemColors.Control;
            nChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            nChartControl1.InputKeys = new System.Windows.Forms.Keys[0];
            nChartControl1.Location = new System.Drawing.Point(0, 0);
            nChartControl1.Name = "nChartControl1";
            nChartControl1.Size = new System.Drawing.Size(277, 209);
            nChartControl1.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl1.State")));
            nChartControl1.TabIndex = 0;
            nChartControl1.Text = "nChartControl1";
            nChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
            nChartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
            nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																					     nCopy,
																					     nExport,
																					     nPrintMenu});
            nCopy.Properties.Text = "&Copy";
            nCopy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopy_Click);

            nExport.Properties.Text = "&Export";
            nExport.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.exportCmd_Click);

            nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																					       nPageSetup,
																					       nPrintPreview,
																					       nPrint});
            nPrintMenu.Properties.Text = "&Print";

            nPageSetup.Properties.Text = "Page &setup";
            nPageSetup.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pageSetupCmd_Click);

            nPrintPreview.Properties.Text = "Print pre&view";
            nPrintPreview.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printPreviewCmd_Click);

            nPrint.Properties.Text = "&Print";
            nPrint.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printCmd_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(nChartControl1);
            this.Name = "ACView";
            this.Size = new System.Drawing.Size(277, 209);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
