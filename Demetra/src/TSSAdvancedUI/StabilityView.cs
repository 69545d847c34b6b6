/*
 * Plots a list of named series side by side on one Nevron chart, each in its own unit-wide slot on
 * an ordinal x axis, and opens a popup with a larger chart of one series when its slot is
 * double-clicked. Items are collected by Add and cleared by Reset, and Display rebuilds the
 * series, separator lines and axis labels from that list. For each item Display draws raw points,
 * an optional average line and a smoothed line, and also builds copies of them indexed by point
 * number; these copies and the slot bounds are stored in m_Graphs. The double-click handler reads
 * the axis cursor, which follows mouse clicks, finds the slot under it, highlights that range and
 * hosts the copies in the popup; closing the popup removes the highlight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Nevron.GraphicsCore;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using NPrileRix;

namespace TSSAdvancedUI
{
    public partial class StabilityView : UserControl
    {
        #region Properties

    
        /// <summary>
        /// Gets/Sets ToolLayout property. (True by default, hide title ) 
        /// Use false if control is inside a resizable container with a title otherwise use true.
        /// </summary>
        public bool UseToolLayout
        {
            get
            {
                return m_toollayout;
            }
            set
            {
                // The value is read only in the Load handler, so setting it after the control has
                // loaded does not change the title's visibility.
                m_toollayout = value;
            }
        }
        /// <summary>
        /// Sets or gets the background color of the control.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // Forwarded to the chart, which is docked to fill the control, so the chart's
                // color is the one that shows.
                return siChart.BackColor;
            }
            set
            {
                siChart.BackColor = value;
            }
        }

        #endregion

        #region Fields
        private NAxisCursor m_HorizontalAxisCursor;
        private NDataCursorTool m_DataCursorTool;
        private NLabel m_TitleLabel;
        private bool m_toollayout = true;
        /// <summary>
        /// Maps each item's slot bounds to the series shown in its popup; Bornes does not override
        /// equality, so ShowPopup finds an entry by scanning the keys rather than by building a new
        /// key.
        /// </summary>
        private Dictionary<Bornes, Graphs> m_Graphs = new Dictionary<Bornes,Graphs>();
        /// <summary>
        /// Kept in display order; item i is drawn in the slot centred on x = i.
        /// </summary>
        private List<StabilityViewItem> m_items = new List<StabilityViewItem>();
        private StabilityView.Presentation m_presentation = Presentation.VSplit;
        /// <summary>
        /// Read by Display through ShowAverage to decide whether the average lines get points.
        /// </summary>
        private bool m_showav = true;
        #endregion

        #region Constructor
        public StabilityView()
        {
            InitializeComponent();

            // The cast assumes the designer-created control's first chart is Cartesian and throws
            // otherwise.
            NCartesianChart chart = (NCartesianChart)siChart.Charts[0];
            chart.BoundsMode = BoundsMode.Stretch;

            // setup plot area position and size
            chart.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage),
                                         new NLength(5, NRelativeUnit.ParentPercentage));
            // The plot area is offset 5% and sized 90% of its parent in each direction, leaving
            // margins on all sides.
            chart.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage),
                                    new NLength(90, NRelativeUnit.ParentPercentage));
            // The cursor and tool are created once here and reused by every Display call.
            m_HorizontalAxisCursor = new NAxisCursor();
            m_DataCursorTool = new NDataCursorTool();        

        }
        #endregion
        #region Methods
        /// <summary>
        /// Empties the item list, the chart's series, the separator lines and the slot map without
        /// repainting; a later Display, or Add with redraw, shows the result.
        /// </summary>
        public void Reset()
        {
            m_items.Clear();
            siChart.Charts[0].Series.Clear();
            siChart.Charts[0].Axis(StandardAxis.PrimaryX).ConstLines.Clear();
            m_Graphs.Clear();
        }
        /// <summary>
        /// Rebuilds the chart from m_items after clearing legends, series, separator lines and the
        /// slot map.
        /// </summary>
        public void Display()
        {
            m_Graphs.Clear();
            siChart.Legends.Clear();
            siChart.Charts[0].Series.Clear();
            siChart.Charts[0].Axis(StandardAxis.PrimaryX).ConstLines.Clear();
            NCartesianChart chart = (NCartesianChart)siChart.Charts[0];

            // With no items the cleared chart is repainted and nothing else is set up, so the
            // previous x-axis configurator stays in place.
            if (m_items.Count == 0)
            {
                siChart.Refresh();
                return;
            }

            // Const Lines
            for (int i = 0; i < m_items.Count; i++)
            {
                // Separators at 0.5, 1.5, ... mark the borders between the slots centred on 0, 1,
                // ....
                NAxisConstLine constLine = siChart.Charts[0].Axis(StandardAxis.PrimaryX).ConstLines.Add();
                constLine.Value = i + 0.5;
                constLine.StrokeStyle.Color = Color.Gray;
            }

            // Default scale configurator
            NOrdinalScaleConfigurator iniScaleConfigurator = new NOrdinalScaleConfigurator();
            iniScaleConfigurator.DisplayDataPointsBetweenTicks = true;
            iniScaleConfigurator.AutoLabels = false;

            // define the data labels
            string[] dataLables = new string[m_items.Count];
            // The point count of the first item, its raw data if present and otherwise its
            // smoothed data, sets the horizontal spacing used for every item.
            int numberpts = (m_items[0].Data ?? m_items[0].SmoothedData).Length - 1;
            for (int i2 = 0; i2 < m_items.Count; i2++)
            {
                    dataLables[i2] = m_items[i2].Name;
                
            }

            // The ordinal scale with explicit labels and a custom step of 1 puts each item's name
            // under its slot centre.
            iniScaleConfigurator.Labels.AddRange(dataLables);
            iniScaleConfigurator.MajorTickMode = MajorTickMode.CustomTicks;
            iniScaleConfigurator.CustomStep = 1;
            siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator = iniScaleConfigurator;

            // Each slot spans 0.8 around its centre, leaving a 0.2 gap between neighbours; for
            // example 11 points give numberpts 10 and step 0.08, so x runs -0.4, -0.32, ..., 0.4.
            double minx = -0.4;
            double maxx = 0.4;
            double step = (maxx - minx) / numberpts;


                for(int i =0 ; i <m_items.Count;i++)
                {
                    // Copies kept for the popup: s1 raw, s2 average, s3 smoothed; each stays null
                    // when its source data is null.
                    NLineSeries s1 = null;
                    NLineSeries s2 = null;
                    NLineSeries s3 = null;
                    // x is reset to the slot start before the smoothed loop of one item.
                    double x =minx;
                    
                    if (m_items[i].Data != null)
                    {
                        // Raw values are shown as red sphere markers only, since the connecting
                        // line is transparent.
                        NLineSeries baseScatterSeries = (NLineSeries)chart.Series.Add(SeriesType.Line);
                        baseScatterSeries.UseXValues = true;
                        baseScatterSeries.DataLabelStyle.Visible = false;
                        baseScatterSeries.MarkerStyle.PointShape = PointShape.Sphere;
                        baseScatterSeries.MarkerStyle.BorderStyle.Color = System.Drawing.Color.Red;
                        baseScatterSeries.BorderStyle.Color = System.Drawing.Color.Transparent;
                        baseScatterSeries.MarkerStyle.Visible = true;
                        baseScatterSeries.MarkerStyle.Width = Lengths.Three;
                        baseScatterSeries.MarkerStyle.Height = Lengths.Three;
                        // Cloned after styling but before filling, so the copy keeps the marker
                        // look and then gets its own points with x equal to the point index.
                        s1 = (NLineSeries)baseScatterSeries.Clone();
                        for (int j2 = 0; j2 < m_items[i].Data.Count(); j2++)
                        {
                            baseScatterSeries.XValues.Add(x);
                            baseScatterSeries.Values.Add(m_items[i].Data[j2]);
                            s1.XValues.Add(j2);
                            s1.Values.Add(m_items[i].Data[j2]);
                            x += step;
                        }

                        // The average series is added even when ShowAverage is false and then
                        // stays empty; it is cloned before styling, so s2 is styled separately
                        // below.
                        NLineSeries sm = (NLineSeries)chart.Series.Add(SeriesType.Line);
                        s2 = (NLineSeries)sm.Clone();
                        if (ShowAverage)
                        {
                            sm.UseXValues = true;
                            sm.DataLabelStyle.Visible = false;
                            // A flat line across the whole slot at the item's Average; the popup
                            // copy spans index 0 to the last raw index instead.
                            sm.XValues.Add(minx);
                            sm.Values.Add(m_items[i].Average);
                            sm.XValues.Add(maxx);
                            sm.Values.Add(m_items[i].Average);
                            sm.BorderStyle.Color = System.Drawing.Color.Black;
                            s2.UseXValues = true;
                            s2.DataLabelStyle.Visible = false;
                            s2.XValues.Add(0);
                            s2.Values.Add(m_items[i].Average);
                            s2.XValues.Add(m_items[i].Data.Count() - 1);
                            s2.Values.Add(m_items[i].Average);
                            s2.BorderStyle.Color = System.Drawing.Color.Black;
                        }
                    }
                    if(m_items[i].SmoothedData != null)
                    {
                        // The smoothed values form a blue line, and s3 gets the same values at x
                        // equal to the point index for the popup.
                        NLineSeries smoothScatterSeries = (NLineSeries)chart.Series.Add(SeriesType.Line);
                        smoothScatterSeries.UseXValues = true;
                        smoothScatterSeries.DataLabelStyle.Visible = false;
                        smoothScatterSeries.BorderStyle.Color = System.Drawing.Color.Blue;
                        s3 = (NLineSeries)smoothScatterSeries.Clone();
                        x = minx;
                        for (int j2 = 0; j2 < m_items[i].SmoothedData.Count(); j2++)
                        {
                            smoothScatterSeries.XValues.Add(x);
                            smoothScatterSeries.Values.Add(m_items[i].SmoothedData[j2]);
                            s3.XValues.Add(j2);
                            s3.Values.Add(m_items[i].SmoothedData[j2]);
                            x += step;
                        }
                    }

                    // The key holds this slot's bounds; for example item 2 gets [1.6, 2.4] after
                    // two increments from [-0.4, 0.4].
                    Bornes b = new Bornes(minx, maxx);
                    // The argument order stores the average copy in m_S1, the smoothed copy in
                    // m_S2 and the raw copy in m_S3, matching the Graphs field docs.
                    Graphs g = new Graphs(s2, s3, s1,dataLables[i]);
                    m_Graphs.Add(b, g);

                    minx++;
                    maxx++;
                }

            // Clearing before adding keeps a single cursor instance on the axis across repeated
            // Display calls.
            chart.Axis(StandardAxis.PrimaryX).Cursors.Clear();
            // Registers the data cursor tool with the chart control and selects the chart so the
            // tool acts on it.
            siChart.Controller.Tools.Add(m_DataCursorTool);
            siChart.Controller.Selection.Add(chart);

            // add parallel axis cursor
            m_HorizontalAxisCursor.BeginEndAxis = 0;
            chart.Axis(StandardAxis.PrimaryX).Cursors.Add(m_HorizontalAxisCursor);
            // Syncing on click moves the cursor's value to the clicked x, which ShowPopup reads;
            // the transparent stroke keeps the cursor line invisible.
            m_HorizontalAxisCursor.SynchronizeOnMouseAction |= MouseAction.Click;
            m_HorizontalAxisCursor.StrokeStyle.Color = System.Drawing.Color.Transparent;
            siChart.Refresh();

        }

        /// <summary>
        /// With redraw false several items can be queued and then drawn by one Display call.
        /// </summary>
        public void Add(StabilityViewItem item, bool redraw)
        {
            m_items.Add(item);

            if (redraw)
                this.Display();
        }
        /// <summary>
        /// Builds the item from its name, raw and smoothed arrays before adding it; either array
        /// may be null.
        /// </summary>
        public void Add(string name, double[] data, double[] sdata, bool redraw)
        {
            this.Add(new StabilityViewItem(name, data, sdata), redraw);
        }

        #endregion

        #region public properties
        public Presentation View
        {
            get { return m_presentation; }
            set { m_presentation = value; }
        }
        public bool ShowAverage
        {
            get { return m_showav; }
            set { m_showav = value; }
        }

        /// <summary>
        /// A bounds struct
        /// </summary>
        public class Bornes
        {
            /// <summary>
            /// Max bound
            /// </summary>
            public double m_Max;
            /// <summary>
            /// Min bound
            /// </summary>
            public double m_Min;
            /// <summary>
            /// default constructor
            /// </summary>
            /// <param name="min">min bound</param>
            /// <param name="max">max bound</param>
            public Bornes(double min, double max)
            {
                m_Min = min;
                m_Max = max;
            }
        }
        /// <summary>
        /// A struct for storing graphs linked to a specific series
        /// </summary>
        public class Graphs
        {
            /// <summary>
            /// average
            /// </summary>
            public NLineSeries m_S1;
            /// <summary>
            /// smooth
            /// </summary>
            public NLineSeries m_S2;
            /// <summary>
            /// raw
            /// </summary>
            public NLineSeries m_S3;
            /// <summary>
            /// Series label
            /// </summary>
            public string m_Label;
            /// <summary>
            /// default constructor
            /// </summary>
            /// <param name="s1">s1</param>
            /// <param name="s2">s2</param>
            /// <param name="s3">s3</param>
            /// <param name="lab">label</param>
            public Graphs(NLineSeries s1, NLineSeries s2, NLineSeries s3, string lab)
            {
                m_S1 = s1;
                m_S2 = s2;
                m_S3 = s3;
                m_Label = lab;
            }
        }
        #endregion

        #region Popup
        /// <summary>
        /// Enum to manage the stability view
        /// </summary>
        public enum Presentation 
        { 
            /// <summary>
            /// <seealso cref="StabilityView.Presentation"/>
            /// </summary>
            HSplit, 
            /// <summary>
            /// <seealso cref="StabilityView.Presentation"/>
            /// </summary>
            VSplit, 
            /// <summary>
            /// <seealso cref="StabilityView.Presentation"/>
            /// </summary>
            Merge 
        };
        /// <summary>
        /// Only left double-clicks open the popup; the first click of the pair has already moved
        /// the axis cursor through its click synchronization.
        /// </summary>
        private void siChart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            this.ShowPopup();
        }


        /// <summary>
        /// Finds the slot under the axis cursor, highlights it on the main chart and shows that
        /// item's copies in the popup.
        /// </summary>
        private void ShowPopup()
        {
            double x = m_HorizontalAxisCursor.Value;

            Graphs p = null;
            Bornes b = new Bornes(0, 0);
            // Bounds are inclusive; x = 1.2 selects item 1 in [0.6, 1.4], while a click in a gap
            // such as x = 0.5 matches nothing and returns without a popup.
            foreach (Bornes s in m_Graphs.Keys)
            {
                if (x >= s.m_Min && x <= s.m_Max)
                {
                    p = m_Graphs[s];
                    b = s;
                    break;
                }
            }
            if (p == null)
                return;

            // Add Section Style
            NScaleSectionStyle sectionStyle = new NScaleSectionStyle();
            // The section covers exactly the found slot, tinting it with translucent red.
            sectionStyle.Range = new NRange1DD(b.m_Min, b.m_Max); // The area which will be changed

            // Show background!
            sectionStyle.SetShowAtWall(ChartWallType.Left, true);
            sectionStyle.SetShowAtWall(ChartWallType.Front, true);

            // Make the range reside in a different color
            sectionStyle.RangeFillStyle = new NColorFillStyle(Color.FromArgb(40, Color.Red));

            // Change the grid, minor grid and tick styles
            sectionStyle.MajorGridStrokeStyle = new NStrokeStyle(Color.Red);
            sectionStyle.MajorTickStrokeStyle = new NStrokeStyle(Color.DarkRed);
            sectionStyle.MinorTickStrokeStyle = new NStrokeStyle(1, Color.Red, LinePattern.Square2, 0, 2);

            // Add scale section
            siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Sections.Clear();
            // The earlier clear keeps only one highlighted section at a time.
            siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Sections.Add(sectionStyle);

            siChart.Refresh();

            // Set the popup size to half the size of the chart
            nPopupChart.Size = new NSize(siChart.Width / 2, siChart.Height / 2);

            // A new chart control is built for each popup and hosts the copies kept by Display,
            // sized to half the main chart.
            NChartControl nPopupControl = new NChartControl();
            nPopupControl.Legends.Clear();
            NCartesianChart polarChart = (NCartesianChart)nPopupControl.Charts[0];
            polarChart.BoundsMode = BoundsMode.Stretch;
            polarChart.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage), new NLength(10, NRelativeUnit.ParentPercentage));
            polarChart.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), new NLength(90, NRelativeUnit.ParentPercentage));
            // A linear scale fits the copies, whose x values are point indices 0 to n-1 rather
            // than slot positions.
            NLinearScaleConfigurator iniScaleConfigurator = new NLinearScaleConfigurator();
            iniScaleConfigurator.MajorGridStyle.SetShowAtWall(ChartWallType.Left, true);
            NLabel nLabel1 = nPopupControl.Labels.AddHeader(p.m_Label);
            nLabel1.UseAutomaticSize = false;
            nLabel1.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage),new NLength(5, NRelativeUnit.ParentPercentage));
            nLabel1.TextStyle.FontStyle.EmSize = Lengths.Ten;
            polarChart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = iniScaleConfigurator;
            // Each copy is added only when it was built, so an item lacking raw or smoothed data
            // shows only what it has.
            if (p.m_S1 != null)
                polarChart.Series.Add(p.m_S1);
            if (p.m_S2 != null)
                polarChart.Series.Add(p.m_S2);
            if (p.m_S3 != null)
                polarChart.Series.Add(p.m_S3);
            nPopupControl.Refresh();
            this.nPopupChart.HostedControl = nPopupControl;
            nPopupChart.Display();
        }

        /// <summary>
        /// Removes the slot highlight added by ShowPopup once the popup closes.
        /// </summary>
        private void nPopupChart_Closed(object sender, EventArgs e)
        {
            siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Sections.Clear();
            siChart.Refresh();
        }

        #endregion

        private void StabilityView_Load(object sender, EventArgs e)
        {
            // The title is created on load and hidden while tool layout is on.
            m_TitleLabel = this.siChart.Labels.AddHeader("Stability View");
            this.m_TitleLabel.TextStyle.FontStyle.EmSize = Lengths.Ten;
            this.m_TitleLabel.Visible = !m_toollayout;
        }
    }
}
