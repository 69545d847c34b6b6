/*
 * Plots one or more spectra on a chart over angles 0 to PI, keeping the unclipped values so the
 * Copy command and Ctrl+C can put them on the clipboard as a matrix. Clear empties both the chart
 * and that list, and Add appends one series to each, so their indices stay aligned. A right click
 * opens the context menu, whose print entries share one lazily built print manager. "Copy models"
 * stays disabled until SetModels is given a non-null object, and Clear resets it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;

using CylaTec;
using CylaTec.Arima;
using CylaTec.Data;
using CylaTec.Fmt;

using NPrileRix;

using NChartControl = Nevron.Chart.WinForm.NChartControl;

namespace LORVOTRA
{
	public class SpectrumView : UserControl
	{
		private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
		private Nevron.UI.WinForm.Controls.NCommand nCopy;
		private Nevron.UI.WinForm.Controls.NCommand nExport;
		private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
		private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
		private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
		private Nevron.UI.WinForm.Controls.NCommand nPrint;
		private Nevron.UI.WinForm.Controls.NCommand nCopyModels;
		private Nevron.Chart.WinForm.NChartControl nChartControl1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created on first use by whichever print command runs first, then reused by the others.
		/// </summary>
		NPrintManager m_PrintManager;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(LORVOTRA.SpectrumView));
			this.nChartControl1=new Nevron.Chart.WinForm.NChartControl();
			this.nContextMenu=new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCopy=new Nevron.UI.WinForm.Controls.NCommand();
			this.nExport=new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintMenu=new Nevron.UI.WinForm.Controls.NCommand();
			this.nPageSetup=new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintPreview=new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrint=new Nevron.UI.WinForm.Controls.NCommand();
			this.nCopyModels=new Nevron.UI.WinForm.Controls.NCommand();
			this.SuspendLayout();
			// 
			// nChartControl1
			// 
			this.nChartControl1.AutoRefresh=false;
			this.nChartControl1.BackColor=System.Drawing.SystemColors.Control;
			this.nChartControl1.Dock=System.Windows.Forms.DockStyle.Fill;
			this.nChartControl1.InputKeys=new System.Windows.Forms.Keys[0];
			this.nChartControl1.Location=new System.Drawing.Point(0, 0);
			this.nChartControl1.Name="nChartControl1";
			this.nChartControl1.Size=new System.Drawing.Size(359, 213);
			this.nChartControl1.State=((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl1.State")));
			this.nChartControl1.TabIndex=0;
			this.nChartControl1.Text="nChartControl1";
			this.nChartControl1.MouseDown+=new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
			this.nChartControl1.KeyDown+=new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
			// 
			// nContextMenu
			// 
			this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCopy,
            this.nCopyModels,
            this.nExport,
            this.nPrintMenu});
			this.nContextMenu.Showing+=new System.ComponentModel.CancelEventHandler(this.nContextMenu_Showing);
			// 
			// nCopy
			// 
			this.nCopy.Properties.Text="&Copy";
			this.nCopy.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopy_Click);
			// 
			// nExport
			// 
			this.nExport.Properties.BeginGroup=true;
			this.nExport.Properties.Text="&Export";
			this.nExport.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(this.exportCmd_Click);
			// 
			// nPrintMenu
			// 
			this.nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nPageSetup,
            this.nPrintPreview,
            this.nPrint});
			this.nPrintMenu.Properties.Text="&Print";
			// 
			// nPageSetup
			// 
			this.nPageSetup.Properties.Text="Page &setup";
			this.nPageSetup.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pageSetupCmd_Click);
			// 
			// nPrintPreview
			// 
			this.nPrintPreview.Properties.Text="Print pre&view";
			this.nPrintPreview.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printPreviewCmd_Click);
			// 
			// nPrint
			// 
			this.nPrint.Properties.Text="&Print";
			this.nPrint.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printCmd_Click);
			// 
			// nCopyModels
			// 
			this.nCopyModels.Properties.Text="Copy models";
			this.nCopyModels.Click+=new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopyModels_Click);
			// 
			// SpectrumView
			// 
			this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nChartControl1);
			this.Name="SpectrumView";
			this.Size=new System.Drawing.Size(359, 213);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Raw sampled values per added spectrum, in the same order as the chart series;
		/// CreateDataObject reads only this list.
		/// </summary>
		List<NamedItem<double[]>> m_data = new List<NamedItem<double[]>>();
		/// <summary>
		/// Number of intervals; each spectrum is sampled at m_npoints + 1 points, including both 0
		/// and PI.
		/// </summary>
		int m_npoints = 600;

		const double g_max = 1000000.0;		// cut off for compatibility

		public SpectrumView()
		{
			InitializeComponent();
			InitChart();
		}

		/// <summary>
		/// Also drops the models set by SetModels, so callers must set them again after clearing.
		/// </summary>
		public void Clear()
		{
			NChartControl ctl1 = nChartControl1;
			NCartesianChart ch1 = NevronHelper.MainChart(ctl1);
			(ch1.Series as NChartElementCollection).Clear();
			ctl1.Refresh();
			m_models = null;
			m_data.Clear();
		}
		/// <summary>
		/// Samples the spectrum at evenly spaced angles. On a DataException the data list is left
		/// unchanged and nothing is refreshed.
		/// </summary>
		public void Add(string name, Spectrum spectrum, System.Drawing.Color color)
		{
			try
			{
				NChartControl ctl1 = nChartControl1;
				NCartesianChart ch1 = NevronHelper.MainChart(ctl1);
				NLineSeries serie = NevronHelper.CreateLineSerie(ch1, name, color);
				double[] spcdata = new double[m_npoints + 1];
				for (int i = 0; i <= m_npoints; ++i)
				{
					// With 600 points, i = 300 gives PI/2 and i = 600 gives PI.
					double angle = Math.PI*(i) / (m_npoints);
					double value = spectrum[angle];
					serie.XValues.Add(angle);
					// The stored copy keeps NaN and large values; only the plotted value is
					// clipped below.
					spcdata[i] = value;
					// cut off very large values for Chart to work
					// around compatibility problem in this region
					if (double.IsNaN(value) || value > g_max)
					{
						// A NaN or a value above 1e6 is plotted as 1e6.
						serie.Values.Add(g_max);
					}
					else
					{
						serie.Values.Add(value);
					}
				}
				m_data.Add(new NamedItem<double[]>(name, spcdata));
				ctl1.Refresh();
			}
			catch (CylaTec.Data.DataException)
			{
			}
		}
		/// <summary>
		/// Series are matched by their position in the chart, in the order they were added; the
		/// chosen one gets a width-two line and all others width one, and an index out of range
		/// leaves every line thin.
		/// </summary>
		public void Select(int idx)
		{
			int ps = 0;
			foreach (NLineSeries line in NevronHelper.MainChart(nChartControl1).Series)
			{
				line.BorderStyle.Width = (ps++ == idx) ? Lengths.Two : Lengths.One;
			}
			nChartControl1.Refresh();
		}

		/// <summary>
		/// Builds the X axis with three labelled ticks at 0, PI/2 and PI, and a Y axis with dotted
		/// grid lines and labels of up to three decimals.
		/// </summary>
		void InitChart()
		{
			NCartesianChart ch1 = NevronHelper.MainChart(nChartControl1);
			NevronHelper.SetupBLS(ch1);
			NLinearScaleConfigurator lsc = new NLinearScaleConfigurator();
			lsc.MajorTickMode = MajorTickMode.CustomTicks;
			lsc.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true);
			lsc.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
			lsc.MajorGridStyle.LineStyle
			.Pattern = Nevron.GraphicsCore.LinePattern.Dot1;
			lsc.MajorGridStyle.LineStyle.Color = System.Drawing.Color.DarkGray;
			NCustomScaleDecorator csd = new NCustomScaleDecorator();
			double[] ticks = new double[] { 0, Math.PI / 2, Math.PI };
			string[] ticklabels = new string[] { "0", "PI/2", "PI" };
			for (int i = 0; i < ticks.Length; ++i)
			{
				lsc.CustomMajorTicks.Add(ticks[i]);
				NValueScaleLabel vlabel = new NValueScaleLabel();
				vlabel.Anchor = new NScaleValueDecorationAnchor(ticks[i]);
				vlabel.Text = ticklabels[i];
				csd.Decorations.Add(vlabel);
			}
			ch1.Axis(StandardAxis.PrimaryX).ScaleConfigurator = lsc;
			ch1.Axis(StandardAxis.PrimaryX).UpdateScale();
			ch1.Axis(StandardAxis.PrimaryX).SynchronizeScaleWithConfigurator = false;
			NScale xscale = ch1.Axis(StandardAxis.PrimaryX).Scale;
			// The custom labels replace every decorator on scale level 3.
			NScaleLevel level = (NScaleLevel)xscale.Levels[3];
			level.Decorators.Clear();
			level.Decorators.Add(csd);
			NLinearScaleConfigurator lsc2 = new NLinearScaleConfigurator();
			lsc2.SetPredefinedScaleStyle(PredefinedScaleStyle.Standard);
			NNumericValueFormatter nvf = new NNumericValueFormatter("0.###");
			lsc2.LabelValueFormatter = nvf;
			lsc2.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true);
			lsc2.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
			lsc2.MajorGridStyle.LineStyle
			.Pattern = Nevron.GraphicsCore.LinePattern.Dot1;
			lsc2.MajorGridStyle.LineStyle.Color = System.Drawing.Color.DarkGray;
			lsc2.MinorTickCount = 1;
			lsc2.OuterMinorTickStyle.Length = Nevron.GraphicsCore.NLength.Empty;
			ch1.Axis(StandardAxis.PrimaryY).ScaleConfigurator = lsc2;
			// The Y axis view is set to the fixed range 0 to 1 through NRangeAxisView.
			ch1.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(0, 1));
			nChartControl1.Legends.Clear();
		}

		/// <summary>
		/// Clipboard payload for "Copy models"; stays null until SetModels is called and is reset
		/// by Clear.
		/// </summary>
		IDataObject m_models = null;
		public void SetModels(IDataObject models)
		{
			m_models = models;
		}

		/// <summary>
		/// Only the right button opens the menu, at the cursor's screen position.
		/// </summary>
		private void nChartControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Right)
			{
				nContextMenu.Show(Control.MousePosition);
			}
		}

		protected void exportCmd_Click(object sender,CommandEventArgs e)
		{
			nChartControl1.ImageExporter.ShowDialog();
		}

		protected void printCmd_Click(object sender,CommandEventArgs e)
		{
			if (m_PrintManager == null)
				m_PrintManager = new NPrintManager(nChartControl1.Document);
			m_PrintManager.ShowPrintDialog();

		}
		protected void printPreviewCmd_Click(object sender,CommandEventArgs e)
		{
			if (m_PrintManager == null)
				m_PrintManager = new NPrintManager(nChartControl1.Document);
			m_PrintManager.ShowPrintPreview();
		}
		protected void pageSetupCmd_Click(object sender,CommandEventArgs e)
		{
			try
			{
				if (m_PrintManager == null)
					m_PrintManager = new NPrintManager(nChartControl1.Document);
				m_PrintManager.ShowPageSetupDialog();
			}
			catch (System.Exception get_ex)
			{
				System.Windows.Forms.MessageBox.Show(get_ex.Message);
			}
		}

		/// <summary>
		/// Greys out "Copy models" when no models were set.
		/// </summary>
		private void nContextMenu_Showing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			nCopyModels.Enabled = m_models != null;
		}

		private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (m_models != null)
			{
				Clipboard.SetDataObject(m_models);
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

		/// <summary>
		/// Returns null when no spectrum has been added or when building fails, so callers skip the
		/// clipboard. The X vector is rebuilt with the same formula as Add, and each Y row is one
		/// stored spectrum titled with its series name.
		/// </summary>
		IDataObject CreateDataObject()
		{
			try
			{
				try
				{
					int i = m_data.Count;
					if (i == 0)
						return null;
					MatrixInformation mi = new MatrixInformation();
					// create the x values vector
					double[] xvalues = new double[m_npoints+1];
					// Reuses i as the loop index after the emptiness check.
					for (i = 0; i < xvalues.Length; ++i)
						xvalues[i] = Math.PI * (i) / (m_npoints);
					mi.X = xvalues;
					double[][] ydata = new double[m_data.Count][];
					string[] names = new string[m_data.Count];
					for (i = 0; i < ydata.Length; ++i)
					{
						ydata[i] = m_data[i].Item;
						names[i] = m_data[i].Name;
					}
					mi.Y = ydata;
					mi.Titles = names;
					return new CylaTec.Fmt.MatrixDataObject(mi, DataObjectConfiguration.Default);
				}
				catch
				{
					return null;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Ctrl+C does the same as the Copy menu entry.
		/// </summary>
		private void nChartControl1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.C)
			{
				IDataObject data = CreateDataObject();
				if (data != null)
				{
					Clipboard.SetDataObject(data);
				}
			}
		}
	}
}
