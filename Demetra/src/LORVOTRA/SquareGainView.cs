/*
 * Plots the squared magnitude of frequency responses on a chart over the frequency range 0 to PI,
 * and keeps each curve's samples so they can be copied as a table. InitChart sets up the axes
 * once, after the designer has created the controls. Add either computes or takes 361 samples per
 * curve, draws them as a line series and stores a named copy in m_data. Clear empties the chart
 * and m_data together and drops any object set by SetModels. The copy, Ctrl+C, export and print
 * handlers all work from this shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.UI.WinForm.Controls;

namespace LORVOTRA
{
	public class SquareGainView : UserControl, PrileRix.IFilterView
	{
		/// <summary>
		/// One named sample array per added curve, in the order added; CreateDataObject turns each
		/// into a table column.
		/// </summary>
		private List<CylaTec.NamedItem<double[] >> m_data = new List<CylaTec.NamedItem<double[] >>();
		/// <summary>
		/// Holds the object last passed to SetModels; it is used only by the Copy models command,
		/// and Clear resets it to null.
		/// </summary>
		private IDataObject m_models = null;

		/// <summary>
		/// Number of equal intervals on [0, PI], so each curve has 361 samples spaced PI/360 (about
		/// 0.00873) apart.
		/// </summary>
		private int m_npoints = 360;
		/// <summary>
		/// Created on first use by the print, preview or page setup handler, then shared by all
		/// three.
		/// </summary>
		private NPrintManager m_PrintManager;

		// Required designer variable.
		private IContainer components;

		public SquareGainView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must come after InitializeComponent, because InitChart uses nChartControl1.
			InitChart();

		}

		private void InitChart()
		{
			NCartesianChart chart = NPrileRix.NevronHelper.MainChart(nChartControl1);

			Clear();

			NPrileRix.NevronHelper.SetupBLS(chart);

			NLinearScaleConfigurator lin = new NLinearScaleConfigurator();
			// Custom mode means only the three ticks added below, at 0, PI/2 and PI, appear on the
			// frequency axis.
			lin.MajorTickMode = MajorTickMode.Custom;
			lin.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
			lin.MajorGridStyle.SetShowAtWall(ChartWallType.Bottom, true);
			lin.MajorGridStyle.LineStyle.Pattern = Nevron.GraphicsCore.LinePattern.Dash;
			lin.MajorGridStyle.LineStyle.Color = Color.DarkGray;

			// Puts the text labels in place of the numeric tick text, matched to pos by index.
			NCustomScaleDecorator csd = new NCustomScaleDecorator();

			double[] pos = new double[] {0.0, Math.PI / 2, Math.PI};
			string[] text = new string[] {"0", "PI/2", "PI"};

			for (int i = 0; i < pos.Length; ++i)
			{
				lin.CustomMajorTicks.Add(pos[i]);

				NValueScaleLabel label = new NValueScaleLabel();
				label.Anchor = new NScaleValueDecorationAnchor(pos[i]);
				label.Text = text[i];
				csd.Decorations.Add(label);
			}

			chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = lin;
			chart.Axis(StandardAxis.PrimaryX).UpdateScale();
			// The scale is built once from the configurator, then synchronization is turned off
			// before its level decorators are replaced by hand.
			chart.Axis(StandardAxis.PrimaryX).SynchronizeScaleWithConfigurator = false;
			NScale scale = chart.Axis(StandardAxis.PrimaryX).Scale;
			NScaleLevel level = scale.Levels[3] as NScaleLevel;
			level.Decorators.Clear();
			level.Decorators.Add(csd);

			NLinearScaleConfigurator b = NPrileRix.NevronHelper.CreateLinearScale(new Nevron.Dom.NNumericValueFormatter("0.###"));
			b.MajorGridStyle.LineStyle.Color = Color.DarkGray;
			chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = b;
			// The Y range is fixed at 0 to 1.1, so gains above 1.1 fall outside the view.
			chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new Nevron.GraphicsCore.NRange1DD(0, 1.1));

			// Clear legend
			nChartControl1.Legends.Clear();

			// Add labels
			NLabel label2 = nChartControl1.Labels.AddHeader("Square gain function");
			// The title header starts hidden; ShowTitle shows or hides it through Labels[0].
			label2.Visible = false;
			label2.UseAutomaticSize = false;
			label2.Size = new Nevron.GraphicsCore.NSizeL(new Nevron.GraphicsCore.NLength(90, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage), new Nevron.GraphicsCore.NLength(5, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage));
			label2.TextStyle.FontStyle.EmSize = NPrileRix.Lengths.Ten;
		}

		[DefaultValue(false)]
		[CategoryAttribute("PrileRix")]
		public bool ShowTitle
		{
			get
			{
				return nChartControl1.Labels[0].Visible;
			}
			set
			{
				nChartControl1.Labels[0].Visible = value;
				nChartControl1.Refresh();
			}
		}

		/// <summary>
		/// Clears the chart series and the stored data together, so copied data matches what is
		/// drawn.
		/// </summary>
		public void Clear()
		{
			NPrileRix.NevronHelper.MainChart(nChartControl1).Series.Clear();
			nChartControl1.Refresh();
			m_models = null;
			m_data.Clear();
		}

		public void Add(string name, CylaTec.Maths.LinearFilters.IRFilter rf, Color color)
		{
			NLineSeries line = CreateLineSerie(name, color);

			// Sample i sits at w = i*PI/m_npoints; for example, i = 180 gives w = PI/2, where the
			// plotted gain is the squared modulus of the filter's complex response.
			double[] values = new double[m_npoints + 1];

			for (int i = 0; i <= m_npoints; i++)
			{
				double w = (Math.PI / m_npoints) * i;
				line.XValues.Add(w);
				double g2 = rf.FrequencyResponse(w).AbsSquare();
				values[i] = g2;
				line.Values.Add(g2);
			}

			m_data.Add(new CylaTec.NamedItem<double[] >(name, values));
			nChartControl1.Refresh();
		}

		/// <summary>
		/// data must hold at least 361 values, one per sample frequency. The array is cloned, so
		/// the caller can reuse it without changing what Copy produces.
		/// </summary>
		public void Add(string name, double[] data, Color color)
		{
			NLineSeries line = CreateLineSerie(name, color);

			for (int i = 0; i <= m_npoints; i++)
			{
				double w = (Math.PI / m_npoints) * i;
				line.XValues.Add(w);
				line.Values.Add(data[i]);
			}

			m_data.Add(new CylaTec.NamedItem<double[] >(name, (double[]) data.Clone()));
			nChartControl1.Refresh();

		}

		private NLineSeries CreateLineSerie(string name, Color color)
		{
			NLineSeries series = (NLineSeries) NPrileRix.NevronHelper.MainChart(nChartControl1).Series.Add(SeriesType.Line);
			series.UseXValues = true;
			series.DataLabelStyle.Visible = false;
			// The line colour is set through the border style; a null name keeps the series'
			// default name.
			series.BorderStyle.Color = color;

			if (name != null)
			{
				series.Name = name;
			}

			return series;
		}

		public void Select(int idx)
		{
			int i = 0;
			NCartesianChart chart = NPrileRix.NevronHelper.MainChart(nChartControl1);

			foreach (NLineSeries series in chart.Series)
			{
				// Draws series idx at width two and every other series at width one; an idx out of
				// range leaves all lines thin. The foreach cast expects every series to be an
				// NLineSeries, as CreateLineSerie makes them.
				series.BorderStyle.Width = (i++ == idx) ? NPrileRix.Lengths.Two : NPrileRix.Lengths.One;
			}

			nChartControl1.Refresh();

		}

		public void SetModels(IDataObject models)
		{
			m_models = models;
		}

		/// <summary>
		/// These four properties describe the same grid that Add uses: 361 points from 0 to PI in
		/// steps of PI/360.
		/// </summary>
		public int DataLength
		{
			get
			{
				return m_npoints + 1;
			}
		}

		public double FrequencyStep
		{
			get
			{
				return Math.PI / m_npoints;
			}
		}

		public double Start
		{
			get
			{
				return 0.0;
			}
		}

		public double End
		{
			get
			{
				return Math.PI;
			}
		}

		void nChartControl1_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+C does the same as the Copy menu command; nothing is copied when no curve has
			// been added.
			if (e.Control && e.KeyCode == Keys.C)
			{
				IDataObject data = CreateDataObject();
				if (data != null)
				{
					Clipboard.SetDataObject(data);
				}
			}
		}

		/// <summary>
		/// Builds a table with the shared frequency grid as X and one titled Y column per stored
		/// curve. It returns null when there are no curves or when building throws, so callers only
		/// check for null.
		/// </summary>
		private IDataObject CreateDataObject()
		{
			try
			{
				int columns = m_data.Count;

				if (columns == 0)
				{
					return null;
				}

				CylaTec.Fmt.MatrixInformation mi = new CylaTec.Fmt.MatrixInformation();

				double[] w = new double[m_npoints + 1];

				for (int i = 0; i < w.Length; ++i)
				{
					w[i] = (i * Math.PI) / m_npoints;
				}

				mi.X = w;

				double[][] data = new double[columns][];
				string[] titles = new string[columns];

				for (int i = 0; i < columns; ++i)
				{
					data[i] = m_data[i].Item;
					titles[i] = m_data[i].Name;
				}

				mi.Y = data;
				mi.Titles = titles;

				return new CylaTec.Fmt.MatrixDataObject(mi, CylaTec.Fmt.DataObjectConfiguration.Default);
			}
			catch
			{
				return null;
			}
		}

		private void nCopy_Click(object sender, CommandEventArgs e)
		{
			IDataObject data = CreateDataObject();

			if (data != null)
			{
				Clipboard.SetDataObject(data);
			}
		}

		private void nChartControl1_MouseDown(object sender, MouseEventArgs e)
		{
			// Passes the event on to the control's own mouse-down handling, then on a right click
			// opens the context menu at the cursor's screen position.
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Right)
			{
				nContextMenu.Show(Control.MousePosition);
			}
		}

		protected void exportCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			nChartControl1.ImageExporter.ShowDialog();
		}


		protected void printCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// Initialize the NPrintManager
			if (m_PrintManager == null)
			{
				m_PrintManager = new NPrintManager(nChartControl1.Document);
			}


			m_PrintManager.ShowPrintDialog();
		}

		protected void printPreviewCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// Initialize the NPrintManager
			if (m_PrintManager == null)
			{
				m_PrintManager = new NPrintManager(nChartControl1.Document);
			}


			// Show the Print Preview dialog
			m_PrintManager.ShowPrintPreview();
		}

		/// <summary>
		/// Unlike print and preview, errors from page setup are caught and shown in a message box.
		/// </summary>
		protected void pageSetupCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			try
			{
				// Initialize the NPrintManager
				if (m_PrintManager == null)
				{
					m_PrintManager = new NPrintManager(nChartControl1.Document);
				}

				// Show the Page Setup dialog
				m_PrintManager.ShowPageSetupDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void nContextMenu_Showing(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Copy models is enabled only while a non-null object from SetModels is held.
			nCopyModels.Enabled = (m_models != null);
		}

		private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_models != null)
			{
				Clipboard.SetDataObject(m_models);
			}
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

		#region Component Designer generated code

		/// <summary>
		/// The chart fills the control and is drawn on by InitChart, Add and Select; its mouse and
		/// key events open the menu and handle Ctrl+C.
		/// </summary>
		private NChartControl nChartControl1;
		private NContextMenu nContextMenu;
		private NCommand nCopy;
		private NCommand nExport;
		private NCommand nPrintMenu;
		private NCommand nPageSetup;
		private NCommand nPrintPreview;
		private NCommand nPrint;
		private Nevron.UI.WinForm.Controls.NCommand nCopyModels;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SquareGainView));
			this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
			this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
			this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCopyModels = new Nevron.UI.WinForm.Controls.NCommand();
			this.SuspendLayout();
			//
			//nChartControl1
			//
			this.nChartControl1.AutoRefresh = false;
			this.nChartControl1.BackColor = System.Drawing.SystemColors.Control;
			this.nChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nChartControl1.InputKeys = new System.Windows.Forms.Keys[0];
			this.nChartControl1.Location = new System.Drawing.Point(0, 0);
			this.nChartControl1.Name = "nChartControl1";
			this.nChartControl1.Size = new System.Drawing.Size(326, 209);
			this.nChartControl1.State = ((Nevron.Chart.WinForm.NState) (resources.GetObject("nChartControl1.State")));
			this.nChartControl1.TabIndex = 0;
			this.nChartControl1.Text = "nChartControl1";
			this.nChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
			this.nChartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
			//
			//nContextMenu
			//
			this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {this.nCopy, this.nCopyModels, this.nExport, this.nPrintMenu});
			this.nContextMenu.Showing += new System.ComponentModel.CancelEventHandler(this.nContextMenu_Showing);
			//
			//nCopy
			//
			this.nCopy.Properties.Text = "&Copy";
			this.nCopy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopy_Click);
			//
			//nExport
			//
			this.nExport.Properties.BeginGroup = true;
			this.nExport.Properties.Text = "&Export";
			this.nExport.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.exportCmd_Click);
			//
			//nPrintMenu
			//
			this.nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {this.nPageSetup, this.nPrintPreview, this.nPrint});
			this.nPrintMenu.Properties.Text = "&Print";
			//
			//nPageSetup
			//
			this.nPageSetup.Properties.Text = "Page &setup";
			this.nPageSetup.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pageSetupCmd_Click);
			//
			//nPrintPreview
			//
			this.nPrintPreview.Properties.Text = "Print pre&view";
			this.nPrintPreview.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printPreviewCmd_Click);
			//
			//nPrint
			//
			this.nPrint.Properties.Text = "&Print";
			this.nPrint.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printCmd_Click);
			//
			//nCopyModels
			//
			this.nCopyModels.Properties.Text = "Copy &models";
			this.nCopyModels.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopyModels_Click);
			//
			//SquareGainView
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nChartControl1);
			this.Name = "SquareGainView";
			this.Size = new System.Drawing.Size(326, 209);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
