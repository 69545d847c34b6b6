/*
 * Plots the phase effect, the negated phase of a frequency response divided by frequency, on a
 * fixed grid of m_npoints frequencies from 0 up to just below PI/6, one line series per added
 * filter or data array. Each added curve is also kept in m_data, so the copy commands can put all
 * curves on the clipboard as one matrix with a shared X column. Add, Select and Clear work on the
 * chart's main series list in the order the curves were added. SetModels stores a separate data
 * object that only the "Copy models" command uses. The right-click menu also offers image export
 * and printing through one lazily created print manager.
 */
#region using

using System ;
using System.Drawing ;
using System.Windows.Forms ;
using Nevron.Chart ;
using Nevron.Chart.WinForm ;
using Nevron.Dom ;
using Nevron.GraphicsCore ;
using Nevron.UI.WinForm.Controls ;
using CylaTec ;
using CylaTec.Fmt ;
using CylaTec.Maths ;
using CylaTec.Maths.LinearFilters ;
using PrileRix ;

#endregion

namespace LORVOTRA
{
	/// <summary>
	/// Summary description for PhaseEffectView.
	/// </summary>
	public class PhaseEffectView : System.Windows.Forms.UserControl, IFilterView
	{
		private System.ComponentModel.IContainer components;
		private Nevron.Chart.WinForm.NChartControl nChartControl1;
		private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
		private Nevron.UI.WinForm.Controls.NCommand nCopy;
		private Nevron.UI.WinForm.Controls.NCommand nExport;
		private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
		private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
		private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
		private Nevron.UI.WinForm.Controls.NCommand nPrint;
		private Nevron.UI.WinForm.Controls.NCommand nCopyModels;

		/// <summary>
		/// Grid size shared by Add, CreateDataObject and the DataLength, FrequencyStep and End
		/// properties; with 60 the step is PI/360, about 0.00873.
		/// </summary>
		private int m_npoints = 60 ;
		private NLabel m_TitleLabel ;
		/// <summary>
		/// One entry per added curve, in series order, holding the plotted Y values under the
		/// series name.
		/// </summary>
		private System.Collections.Generic.List<NamedItem<double[]>> m_data = new System.Collections.Generic.List<NamedItem<double[]>>() ;
		/// <summary>
		/// Set only by SetModels and reset to null by Clear; when null the "Copy models" menu item
		/// is disabled.
		/// </summary>
		private IDataObject m_models ;
		/// <summary>
		/// Created on first use by any print command and then reused for the chart document.
		/// </summary>
		private Nevron.Chart.NPrintManager m_PrintManager;

		public PhaseEffectView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			InitChart() ;
		}

		private void InitChart()
		{
			NCartesianChart ch = NPrileRix.NevronHelper.MainChart(nChartControl1);
			NPrileRix.NevronHelper.SetupBLS(ch) ;
			//
			// create a linear scale configurator to be used from the primary x axis
			//
			NLinearScaleConfigurator lsc = new NLinearScaleConfigurator();
			// define major tick modes - display a custom tick spacing
			lsc.MajorTickMode = MajorTickMode.CustomSpacing;

			// show custom major grid lines at the right and at the left sides
			lsc.MajorGridStyle.SetShowAtWall(ChartWallType.Right,true);
			lsc.MajorGridStyle.SetShowAtWall(ChartWallType.Left,true);
			lsc.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
			lsc.MajorGridStyle.LineStyle.Color = Color.DarkGray ;
			//
			// create a custom scale decorator to be used for our custom labels
			//
			NCustomScaleDecorator csd = new NCustomScaleDecorator();
			//
			// define custom ticks 0, PI/12 and PI/6 and their corresponding labels
			double[] du = new double[] {0,
										   Math.PI/12, 
										   Math.PI/6};
			string[] dsu = new string[] {"0",
											"PI/12",
											"PI/6"};
			for (int m = 0 ; m < du.Length ; m++)
			{
				// add a custom tick at the respective data value
				lsc.CustomMajorTicks.Add(du[m]);
	            
				// create a value scale label at the respective data value
				NValueScaleLabel label = new NValueScaleLabel();
				label.Anchor = new NScaleValueDecorationAnchor(du[m]);
				label.Text = dsu[m];
				// add the label to the custom scale decorator
				csd.Decorations.Add(label);
			}
			// associate the linear scale configurator with the axis - default 
			ch.Axis(StandardAxis.PrimaryX).ScaleConfigurator = lsc;
			// compute the scale
			ch.Axis(StandardAxis.PrimaryX).UpdateScale();
			// lock the scale for manual modification of it
			ch.Axis(StandardAxis.PrimaryX).SynchronizeScaleWithConfigurator = false;
			// get the scale
			NScale scale = ch.Axis(StandardAxis.PrimaryX).Scale;
			// get the 4th scale level of the scale
			NScaleLevel level = (NScaleLevel)scale.Levels[3];
			//
			// remove all decorators from this scale level
			level.Decorators.Clear();
			//
			// add our custom scale decorator to the upper level
			level.Decorators.Add(csd);
			//
			NLinearScaleConfigurator lsc2 = NPrileRix.NevronHelper.CreateLinearScale(new NNumericValueFormatter("0.###")) ;
			// The Y axis uses a numeric format with up to three decimals and a fixed view of -5 to
			// 5, whatever the data range.
			lsc2.MajorGridStyle.LineStyle.Color = Color.DarkGray ;
			ch.Axis(StandardAxis.PrimaryY).ScaleConfigurator = lsc2 ;
			ch.Axis(StandardAxis.PrimaryY).View = new Nevron.Chart.NRangeAxisView(new Nevron.GraphicsCore.NRange1DD(-5, 5));

			nChartControl1.Legends.Clear() ;
			// The header is the chart's first label, which ShowTitle reads and writes through
			// Labels[0]; it starts hidden.
			NLabel title = nChartControl1.Labels.AddHeader("Phase effect");
			title.Visible = false ;
			title.UseAutomaticSize = false ;
			title.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), new NLength(5, NRelativeUnit.ParentPercentage)) ;
			// change text style
			title.TextStyle.FontStyle.EmSize = NPrileRix.Lengths.Ten;
		}

		[System.ComponentModel.Category("PrileRix")]
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowTitle
		{
			// Relies on InitChart having added the header as label 0.
			get { return nChartControl1.Labels[0].Visible ; }
			set { nChartControl1.Labels[0].Visible = value ; nChartControl1.Refresh() ; }
		}

		public void Add(string name, IRFilter rf, Color color)
		{
			NLineSeries ls = NPrileRix.NevronHelper.CreateLineSerie(NPrileRix.NevronHelper.MainChart(nChartControl1), name, color) ;
			double[] ddu = new double[m_npoints] ;
			for (int i = 0 ; i < m_npoints ; i++)
			{
				// Sample i sits at i*PI/(6*m_npoints); for m_npoints 60, i = 59 gives 59*PI/360,
				// about 0.5149, so PI/6 itself is never reached.
				double x = Math.PI/(6*m_npoints)*i ;
				ls.XValues.Add(x) ;
				// At x = 0 the ratio would divide by zero, so the first point is stored as NaN;
				// the other points are the negated argument of the complex response divided by x.
				double val = x == 0 ? double.NaN : -rf.FrequencyResponse(x).Arg()/x ;
				ls.Values.Add(val) ;
				ddu[i] = val ;
			}
			// The same array filled for the chart is kept for clipboard export.
			m_data.Add(new NamedItem<double[]>(name, ddu)) ;
			nChartControl1.Refresh() ;
		}

		public void Add(string name, double[] data, Color color)
		{
			NLineSeries ls = NPrileRix.NevronHelper.CreateLineSerie(NPrileRix.NevronHelper.MainChart(nChartControl1), name, color) ;
			// The data array must hold at least DataLength values, and only the first DataLength
			// are plotted.
			for (int i = 0 ; i < m_npoints ; i++)
			{
				double x = Math.PI/(6*m_npoints)*i ;
				ls.XValues.Add(x) ;
				ls.Values.Add(data[i]) ;
			}
			// The whole array is cloned, so later changes by the caller don't alter the exported
			// values.
			m_data.Add(new NamedItem<double[]>(name, (double[])data.Clone())) ;
			nChartControl1.Refresh() ;
		}

		public void Select(int idx)
		{
			int i = 0 ;
			foreach (NLineSeries ns in NPrileRix.NevronHelper.MainChart(nChartControl1).Series)
			{
				// Series number idx gets width Two and every other series width One; an idx
				// outside the series count leaves all series at One.
				ns.BorderStyle.Width = i++ == idx ? NPrileRix.Lengths.Two : NPrileRix.Lengths.One ;
			}
			nChartControl1.Refresh() ;
		}


		/// <summary>
		/// Removes all series, stored curves and models together, so series indices and m_data stay
		/// in step.
		/// </summary>
		public void Clear()
		{
			NCartesianChart myChart = NPrileRix.NevronHelper.MainChart(nChartControl1) ;
			myChart.Series.Clear() ;
			nChartControl1.Refresh() ;
			m_data.Clear() ;
			m_models = null ;
		}

		public int DataLength { get {return m_npoints ;}}

		public double FrequencyStep { get {return Math.PI/(6*m_npoints) ;}}

		public double Start { get {return 0 ;}}

		/// <summary>
		/// X of the last sample, (m_npoints-1)*PI/(6*m_npoints), not PI/6.
		/// </summary>
		public double End { get {return Math.PI*(m_npoints-1)/(6*m_npoints) ;}}

		public void SetModels(IDataObject models)
		{
			m_models = models ;
		}
		#region copies

		private void nChartControl1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+C does the same as the Copy menu command; nothing is copied when no curve has
			// been added.
			if (e.Control && e.KeyCode == Keys.C)
			{
				IDataObject d = CreateDataObject() ;
				if (d != null)
				{
					Clipboard.SetDataObject(d) ;
				}
			}
		}

		private void nCopy_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			IDataObject d = CreateDataObject() ;
			if (d != null)
			{
				Clipboard.SetDataObject(d) ;
			}
		}
		
		#endregion

		private void nChartControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Raises this control's own MouseDown for clicks on the chart before the right-button
			// check.
			base.OnMouseDown(e) ;
			if (e.Button == MouseButtons.Right)
			{
				// The menu opens at the screen cursor position; its Showing handler decides
				// whether "Copy models" is enabled.
				nContextMenu.Show(Control.MousePosition) ;
			}
		}

			
		#region printing handling
		protected void exportCmd_Click(object sender, CommandEventArgs e)
		{
			nChartControl1.ImageExporter.ShowDialog();
		}

		protected void printCmd_Click(object sender, CommandEventArgs e)
		{
			if (m_PrintManager == null)
				m_PrintManager = new Nevron.Chart.NPrintManager(this.nChartControl1.Document);

			m_PrintManager.ShowPrintDialog();
		}

		protected void printPreviewCmd_Click(object sender, CommandEventArgs e)
		{
			if (m_PrintManager == null)
				m_PrintManager = new Nevron.Chart.NPrintManager(this.nChartControl1.Document);

			m_PrintManager.ShowPrintPreview();
		}

		protected void pageSetupCmd_Click(object sender, CommandEventArgs e)
		{
			// Only page setup catches exceptions, showing the message in a box instead of letting
			// it propagate.
			try
			{
				if (m_PrintManager == null)
					m_PrintManager = new Nevron.Chart.NPrintManager(this.nChartControl1.Document);

				m_PrintManager.ShowPageSetupDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion
		#region helper
		private IDataObject CreateDataObject()
		{
			try
			{
				int nd = m_data.Count ;
				// With no curves there is nothing to export, and callers skip the clipboard when
				// they get null.
				if (nd == 0)
					return null ;
				MatrixInformation p = new MatrixInformation() ;
				double[] dx = new double[m_npoints] ;
				// Rebuilds the same X grid that Add used, so the matrix rows line up with the
				// plotted points.
				for (int i = 0 ; i < m_npoints ; i++)
				{
					dx[i] = Math.PI/(6*m_npoints)*i ;
				}
				p.X = dx ;
				double[][] ddy = new double[nd][] ;
				string[] titles = new string[nd] ;
				for (int j = 0 ; j < nd ; j++)
				{
					// Stored arrays are passed as they are, one Y column per curve, titled with
					// the series name.
					ddy[j] = m_data[j].Item ;
					titles[j] = m_data[j].Name ;
				}
				p.Y = ddy ;
				p.Titles = titles ;
				return new MatrixDataObject(p, CylaTec.Fmt.DataObjectConfiguration.Default);
			} catch
			{
				return null ;
			}
		}

		#endregion

		#region models
		private void nContextMenu_Showing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Rechecked each time the menu opens, since SetModels or Clear may have changed
			// m_models.
			nCopyModels.Enabled = m_models != null ;
		}

		private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_models != null)
			{
				Clipboard.SetDataObject(m_models) ;
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit dispose, not during
			// finalization.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhaseEffectView));
			this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
			this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCopyModels = new Nevron.UI.WinForm.Controls.NCommand();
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
			this.nChartControl1.Size = new System.Drawing.Size(150, 150);
			this.nChartControl1.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl1.State")));
			this.nChartControl1.TabIndex = 0;
			this.nChartControl1.Text = "nChartControl1";
			this.nChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
			this.nChartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
			// 
			// nContextMenu
			// 
			this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							  this.nCopy,
																							  this.nCopyModels,
																							  this.nExport,
																							  this.nPrintMenu});
			this.nContextMenu.Showing += new System.ComponentModel.CancelEventHandler(this.nContextMenu_Showing);
			// 
			// nCopy
			// 
			this.nCopy.Properties.Text = "&Copy";
			this.nCopy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopy_Click);
			// 
			// nCopyModels
			// 
			this.nCopyModels.Properties.Text = "Copy &models";
			this.nCopyModels.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopyModels_Click);
			// 
			// nExport
			// 
			this.nExport.Properties.BeginGroup = true;
			this.nExport.Properties.Text = "&Export";
			this.nExport.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.exportCmd_Click);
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
			// PhaseEffectView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nChartControl1);
			this.Name = "PhaseEffectView";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

	}
}
