/*
 * A WinForms user control that draws filter weights as bar series on a Nevron chart, over an
 * integer lag window from LBound to UBound. Each Add call plots one series and keeps a copy of its
 * values in m_data, in the same order as the chart's series. The Copy command and Ctrl+C turn
 * those copies into a matrix data object with a shared lag column. Changing either bound clears
 * every series and stored row, so bounds should be set before series are added. A right-click
 * opens a menu for copy, export, printing and copying the models object passed to SetModels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Nevron.Chart.WinForm;
using Nevron.Chart;
using Nevron.GraphicsCore;
using CylaTec.Fmt;

namespace LORVOTRA
{
    public class FilterView : UserControl, PrileRix.IFilterView
    {
        /// <summary>
        /// Default lag window is -36..36 inclusive, which gives 73 points per series.
        /// </summary>
        int m_lb = -36, m_ub = 36;
        /// <summary>
        /// Fixed Y-axis range; while both values are equal (0 by default) the axis keeps automatic
        /// scaling.
        /// </summary>
        double m_min, m_max;
        #region Visual components
        /// <summary>
        /// Object supplied by SetModels and placed on the clipboard as is by "Copy models"; Clear
        /// resets it to null.
        /// </summary>
        IDataObject m_models;
        /// <summary>
        /// Created by whichever print command runs first, then reused by the other two.
        /// </summary>
        NPrintManager m_PrintManager;
        private IContainer components;
        private NChartControl nChartControl1;
        private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
        private Nevron.UI.WinForm.Controls.NCommand nCopy;
        private Nevron.UI.WinForm.Controls.NCommand nExport;
        private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
        private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
        private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
        private Nevron.UI.WinForm.Controls.NCommand nPrint;
        private Nevron.UI.WinForm.Controls.NCommand nCopyModels;
        /// <summary>
        /// One named row per Add call, in series order; for filters, index 0 holds the value at lag
        /// m_lb.
        /// </summary>
        List<CylaTec.NamedItem<double[]>> m_data = new List<CylaTec.NamedItem<double[]>>();
        #endregion
        public FilterView()
        {
            InitializeComponent();
            InitChart();
        }

        /// <summary>
        /// Both bound setters call Clear because stored rows are laid out against the old window
        /// and would no longer match the lag column built in CreateDataObject.
        /// </summary>
        public int LBound
        {
            get
            {
                return m_lb;
            }
            set
            {
                m_lb = value;
                Clear();
            }
        }

        public int UBound
        {
            get
            {
                return m_ub;
            }
            set
            {
                m_ub = value;
                Clear();
            }
        }
        #region IFilterView Members

        /// <summary>
        /// Max and Min only store values and do not touch the axis; SetYRange applies a range to
        /// the chart.
        /// </summary>
        public double Max
        {
            get
            {
                return m_max;

            }
            set
            {
                m_max = value;
            }
        }

        public double Min
        {
            get
            {
                return m_min;
            }
            set
            {
                m_min = value;
            }
        }

        public void SetYRange(double min, double max)
        {
            NCartesianChart chart = NPrileRix.NevronHelper.MainChart(nChartControl1);
            m_min = min;
            m_max = max;
            // When min equals max the fields are still updated, but the current axis view stays as
            // it is.
            if (m_min != m_max)
            {
                chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(m_min, m_max));
                nChartControl1.Refresh();
            }
        }
        public void Clear()
        {
            NCartesianChart mainChart = NPrileRix.NevronHelper.MainChart(nChartControl1);
            mainChart.Series.Clear();
            nChartControl1.Refresh();
            m_data.Clear();
            m_models = null;
        }

        /// <summary>
        /// Plots f.Weight(i) for each lag in the window, narrowed to the filter's own bounds where
        /// it has them. For example, with window -36..36 and a filter bounded -2..2, five bars are
        /// drawn at -2..2, and the stored 73-element row holds them at indices 34..38 with zeros
        /// elsewhere.
        /// </summary>
        public void Add(string name, CylaTec.Maths.LinearFilters.IRFilter f, Color color)
        {
            NCartesianChart mainChart = NPrileRix.NevronHelper.MainChart(nChartControl1);
            // An empty window (lower bound above upper) adds no series and stores no row.
            if (m_lb > m_ub)
                return;
            NBarSeries series = (NBarSeries)mainChart.Series.Add(SeriesType.Bar);
            series.UseXValues = true;
            series.DataLabelStyle.Visible = false;
            series.BarWidth = NPrileRix.Lengths.One;
            series.InflateMargins = true;
            int lb = m_lb, ub = m_ub;
            if (f.HasLBound && lb < f.LBound)
                lb = f.LBound;
            if (f.HasUBound && ub > f.UBound)
                ub = f.UBound;
            // Sized to the whole window rather than the narrowed range so each filter row lines up
            // with the shared lag column.
            double[] d = new double[m_ub - m_lb + 1];
            for (int i = lb; i <= ub; i++)
            {
                series.XValues.Add(i);
                double v = f.Weight(i);
                d[i - m_lb] = v;
                series.Values.Add(v);
            }
            m_data.Add(new CylaTec.NamedItem<double[]>(name, d));
            series.BorderStyle.Width = NLength.Empty;
            series.BorderStyle.Color = color;
            series.FillStyle = new NColorFillStyle(color);
            // Half-transparent so overlapping bars stay visible; Select later overrides this
            // transparency.
            series.FillStyle.SetTransparencyPercent(50f);
            series.MarkerStyle.Visible = true;
            series.MarkerStyle.PointShape = PointShape.XCross;
            series.MarkerStyle.FillStyle = new NColorFillStyle(color);
            series.MarkerStyle.Width = NPrileRix.Lengths.Three;
            series.MarkerStyle.Height = NPrileRix.Lengths.Three;
            series.MarkerStyle.BorderStyle.Color = color;
            if (name != null)
                series.Name = name;
            nChartControl1.Refresh();
        }


        /// <summary>
        /// Treats data[0] as the value at lag m_lb. With window -36..36 and 100 values, only the
        /// first 73 are plotted; a 10-value array is plotted at lags -36..-27.
        /// </summary>
        public void Add(string name, double[] data, Color color)
        {
            NCartesianChart mainChart = NPrileRix.NevronHelper.MainChart(nChartControl1);
            if (m_lb > m_ub)
                return;
            NBarSeries series = (NBarSeries)mainChart.Series.Add(SeriesType.Bar);
            series.UseXValues = true;
            series.DataLabelStyle.Visible = false;
            series.BarWidth = NPrileRix.Lengths.One;
            series.InflateMargins = true;
            int ub = Math.Min(data.Length, m_ub - m_lb + 1);
            for (int i = 0; i < ub; i++)
            {
                series.XValues.Add(i + m_lb);
                series.Values.Add(data[i]);
            }
            // The whole array is cloned at the caller's length, so later changes by the caller do
            // not alter what gets copied.
            m_data.Add(new CylaTec.NamedItem<double[]>(name, (double[])data.Clone()));
            series.BorderStyle.Width = NLength.Empty;
            series.BorderStyle.Color = color;
            series.FillStyle = new NColorFillStyle(color);
            series.FillStyle.SetTransparencyPercent(50f);
            series.MarkerStyle.Visible = true;
            series.MarkerStyle.PointShape = PointShape.XCross;
            series.MarkerStyle.FillStyle = new NColorFillStyle(color);
            series.MarkerStyle.Width = NPrileRix.Lengths.Three;
            series.MarkerStyle.Height = NPrileRix.Lengths.Three;
            series.MarkerStyle.BorderStyle.Color = color;
            if (name != null)
                series.Name = name;
            nChartControl1.Refresh();
        }

        /// <summary>
        /// Highlights the series at position idx in the chart's series order, which is the order of
        /// the Add calls. Every other series gets 80% fill transparency and fully transparent
        /// markers. An idx outside the range fades all series.
        /// </summary>
        public void Select(int idx)
        {
            int i = 0;
            NCartesianChart mainChart = NPrileRix.NevronHelper.MainChart(nChartControl1);
            foreach (NSeries s in mainChart.Series)
            {
                if (i++ == idx)
                {
                    s.MarkerStyle.FillStyle.SetTransparencyPercent(0);
                    s.FillStyle.SetTransparencyPercent(0);
                }
                else
                {
                    s.MarkerStyle.FillStyle.SetTransparencyPercent(100);
                    s.FillStyle.SetTransparencyPercent(80);
                }
            }
            nChartControl1.Refresh();
        }
        #endregion

        private void InitChart()
        {
            // Applies the shared chart setup, then replaces both axis scales with linear scales
            // that show up to three decimals.
            NCartesianChart chart = NPrileRix.NevronHelper.MainChart(nChartControl1);
            NPrileRix.NevronHelper.SetupBLS(chart);

            Nevron.Dom.NNumericValueFormatter fmt = new Nevron.Dom.NNumericValueFormatter("0.###");
            NLinearScaleConfigurator cfg = NPrileRix.NevronHelper.CreateLinearScale(fmt);

            // Without tick rounding, the X axis ends at the first and last lag instead of being
            // widened to the nearest ticks.
            cfg.RoundToTickMin = false;
            cfg.RoundToTickMax = false;
            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = cfg;
            chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = NPrileRix.NevronHelper.CreateLinearScale(fmt); ;
            // Min and max are normally both 0 during construction, so this branch applies only if
            // they differ by then.
            if (m_min != m_max)
            {
                chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(m_min, m_max));
            }

            nChartControl1.Legends.Clear(); // do not show main legend
        }

        private void nChartControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C builds the same data object as the Copy menu command.
            if (e.Control && e.KeyCode == Keys.C)
            {
                IDataObject dataObj = CreateDataObject();
                if (dataObj != null)
                {
                    Clipboard.SetDataObject(dataObj);
                }
            }
        }

        /// <summary>
        /// Builds a lag column m_lb..m_ub plus one Y row and title per stored series. Returns null
        /// when nothing is stored or when building throws, and callers then leave the clipboard
        /// unchanged.
        /// </summary>
        private IDataObject CreateDataObject()
        {
            try
            {
                int N = m_data.Count;
                if (N == 0)
                    return null;
                MatrixInformation info = new MatrixInformation();
                double[] x = new double[m_ub - m_lb + 1];
                for (int i = 0; i < x.Length; i++)
                    x[i] = i + m_lb;
                info.X = x;
                double[][] Y=new double[N][];
                string[] titles=new string[N];
                for (int i = 0; i < N; ++i)
                {
                    Y[i]=m_data[i].Item;
                    titles[i] = m_data[i].Name;
                }
     
              
                info.Y = Y;
                info.Titles = titles;
                return new MatrixDataObject(info, DataObjectConfiguration.Default);
            }
            catch
            {
                return null;
            }
        }

        private void nCopy_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            IDataObject dataObj = CreateDataObject();

            if (dataObj != null)
            {
                Clipboard.SetDataObject(dataObj);
            }
        }

        private void nChartControl1_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // MousePosition is in screen coordinates, which is where the menu is placed.
            if (e.Button == MouseButtons.Right)
            {
                // display the context menu
                nContextMenu.Show(MousePosition);
            }
        }


        public void SetModels(IDataObject models)
        {
            m_models = models;
        }

        protected void exportCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // let the user choose the exporter and export options
            nChartControl1.ImageExporter.ShowDialog();
        }

        /// <summary>
        /// All three print commands share one NPrintManager bound to the chart document.
        /// </summary>
        protected void printCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // create the NPrintManager instance if it is not created yet
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl1.Document);

            // show the print dialog first
            m_PrintManager.ShowPrintDialog();
        }

        protected void printPreviewCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // create the NPrintManager instance if it is not created yet
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl1.Document);

            // show the print preview form
            m_PrintManager.ShowPrintPreview();
        }


        /// <summary>
        /// Any error from creating the manager or from the dialog is reported in a message box
        /// rather than thrown.
        /// </summary>
        protected void pageSetupCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // create the NPrintManager instance if it is not created yet
            try
            {
                if (m_PrintManager == null)
                    m_PrintManager = new NPrintManager(nChartControl1.Document);

                // show the print page setup dialog
                m_PrintManager.ShowPageSetupDialog();
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }


        private void nContextMenu_Showing(object sender, CancelEventArgs e)
        {
            // "Copy models" is enabled only while a non-null models object is held, which means
            // SetModels was given one and Clear has not run since.
            nCopyModels.Enabled = m_models != null;
        }

        private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            if (m_models != null)
                Clipboard.SetDataObject(m_models);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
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
        /// AutoRefresh is turned off on the chart here, which is why every method that changes
        /// series or axes calls Refresh itself. The chart's initial state is loaded from the
        /// resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterView));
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
            // nCopyModels
            // 
            this.nCopyModels.Properties.Text = "Copy &models";
            this.nCopyModels.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopyModels_Click);
            // 
            // FilterView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nChartControl1);
            this.Name = "FilterView";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
