/*
 * Draws a seasonal chart for a time series. The x axis is split into one slot per period of the
 * year, and within each slot the values for that period are spread from the first year at the left
 * to the last year at the right, with a red line at their mean. SetData, SetSIData and RedrawTS
 * feed the two DisplayData methods, which clear the chart, rebuild the slots and store each slot's
 * x range and its year-based series in m_Graphs. A left double click reads the hidden axis cursor,
 * finds the matching slot in m_Graphs, shades it and opens a popup chart with that slot's series.
 * Closing the popup removes the shading.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;

using NPrileRix;

using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

#endregion

namespace TSSAdvancedUI
{
    public partial class SIView : ATSView
    {
        #region Constructor

        public SIView()
        {
            // The slot map and the tool-layout flag are set before InitializeComponent, since
            // nothing it runs depends on them.
            m_Graphs = new Dictionary<Bornes, Graphs>();
            m_toollayout = true;
            InitializeComponent();
            // Drag handlers are attached only after InitializeComponent, because Presentation
            // returns siChart, which InitializeComponent creates.
            Presentation.DragDrop += Presentation_DragDrop;
            Presentation.DragEnter += Presentation_DragEnter;
            Presentation.DragOver += Presentation_DragOver;
            // The plot area sits 5% in from the top-left of the control and takes 90% of its width
            // and height, leaving a 5% margin on each side.
            NCartesianChart c = (NCartesianChart)this.siChart.Charts[0];
            c.BoundsMode = BoundsMode.Fit;
            c.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage), new NLength(5, NRelativeUnit.ParentPercentage));
            c.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), new NLength(90, NRelativeUnit.ParentPercentage));
            // The axis cursor and data cursor tool are created once and reused: each DisplayData
            // re-attaches them, and ShowPopup reads the cursor's Value.
            m_HorizontalAxisCursor = new NAxisCursor();
            m_DataCursorTool = new NDataCursorTool();
        }
        #endregion
        #region Interface
        /// <summary>
        /// Shows the seasonal view of one series; a null series clears the chart's series instead.
        /// </summary>
        public void SetData(TSData seas)
        {
            if (seas == null)
            {
                Reset();
                return;
            }
            DisplayData(seas);
        }

        /// <summary>
        /// Plots seasonal-irregular points: each seasonal value is combined with the irregular
        /// value of the same period, by product when mul is true and by sum otherwise. If either
        /// series is null, the chart is cleared instead.
        /// </summary>
        public void SetData(TSData seas, TSData irr, bool mul)
        {
            if (seas == null || irr == null)
            {
                Reset();
                return;
            }
            DisplayData(seas, irr, mul ? Op.Mul : Op.Add);
        }

        /// <summary>
        /// Plots the si values as given, next to the seasonal values, with no combining.
        /// </summary>
        public void SetSIData(TSData seas, TSData si)
        {

            if (seas == null || si == null)
            {
                Reset();
                return;
            }
            DisplayData(seas, si, Op.None);
        }
        /// <summary>
        /// Removes only the chart's series. The separator lines, scale labels and slot map from the
        /// last display stay until the next DisplayData calls Clear.
        /// </summary>
        public void Reset()
        {
            NChart c = this.siChart.Charts[0];
            c.Series.Clear();
            this.siChart.Refresh();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Read only by SeasonalComponentView_Load, which hides the title when this is true;
        /// changing it afterwards does not update a title that is already shown.
        /// </summary>
        public Boolean UseToolLayout
        {
            get { return m_toollayout; }
            set { m_toollayout = value; }
        }



        /// <summary>
        /// Reads and writes go to the chart control, which docks over the whole view.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return siChart.BackColor;
            }
            set
            {
                siChart.BackColor = value;
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Forwarded to the chart control, the surface the drag handlers are attached to.
        /// </summary>
        public override bool AllowDrop
        {
            get
            {
                return siChart.AllowDrop;
            }
            set
            {
                siChart.AllowDrop = value;
            }
        }


        public override Control Presentation
        {
            get
            {
                return(siChart);
            }
        }
        /// <summary>
        /// Loads the series' data first when its state is Undefined, then shows it as a single
        /// series. A null series leaves the chart unchanged rather than clearing it.
        /// </summary>
        protected override void RedrawTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
        {
            if (ts == null)
                return;
            if (ts.HasData == CylaTec.TimeSeries.SimpleTS.Series.TSStatus.Undefined)
                ts.Load(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);
            this.SetData(ts.TSData);
        }

        #endregion
        #region private methods
        /// <summary>
        /// Remove old data
        /// </summary>
        private void Clear()
        {
            // Resets everything DisplayData builds: the series, the slot separator lines on the x
            // axis, and the slot map that ShowPopup searches.
            NChart c = this.siChart.Charts[0];
            c.Series.Clear();
            c.Axis(StandardAxis.PrimaryX).ConstLines.Clear();
            m_Graphs.Clear();
        }
        /// <summary>
        /// Display results
        /// </summary>
        /// <param name="seas"></param>
        private void DisplayData(TSData seas)
        {
            siChart.Legends.Clear();
            Clear();
            NCartesianChart c = (NCartesianChart)this.siChart.Charts[0];
            m_Freq = seas.Frequency;
            // With a frequency of 1 or less there is no period within the year to split on, so the
            // chart is left empty after Clear.
            if (m_Freq <= 1)// No seasonal component
                return;
            // Each separator sits halfway between slot i and slot i+1. Slot i is centred on x = i
            // and its points span i-0.4 to i+0.4, so monthly data gives lines at 0.5 through 11.5.
            for (int i = 0; i < m_Freq; i++)
            {
                NAxisConstLine l = this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).ConstLines.Add();
                l.Value = i + 0.5;
                l.StrokeStyle.Color = System.Drawing.Color.Gray;
            }
            NOrdinalScaleConfigurator cf = new NOrdinalScaleConfigurator();
            cf.DisplayDataPointsBetweenTicks = true;
            cf.AutoLabels = false;
            // Labels come from Quarters for frequency 4 and from Months for 12. For any other
            // frequency AutoLabels is off and no labels are added, so the ticks carry no text.
            if (m_Freq == 4)
                cf.Labels.AddRange(Quarters);
            else
                if (m_Freq == 12)
                    cf.Labels.AddRange(Months);
            cf.MajorTickMode = MajorTickMode.AutoSpacing;
            cf.CustomStep = 1;
            c.Axis(StandardAxis.PrimaryX).ScaleConfigurator = cf;

            // endobs is taken as End - 1, the last observed period. nyears counts year boundaries,
            // not years: 2000-01 to 2009-12 gives 9, so dx = 0.8/9 ≈ 0.089 and the ten years run
            // from -0.4 to +0.4 inside a slot.
            TSPeriod endobs = seas.End - 1;
            TSPeriod start = seas.Start;
            int nyears = endobs.Year - start.Year ;
            PeriodIterator rator = new PeriodIterator(seas);

            // xvalue and xvalueend are the left and right edges of the current slot. Both move by
            // 1 per slot, so the fourth slot spans 2.6 to 3.4.
            double xvalue = -0.4;
            double xvalueend = 0.4;
            double dx = 0.8/(nyears);// Step on the x axis
            int iLabel = 0;
            // Each iteration fills one slot; iLabel counts the iterations and indexes Months or
            // Quarters for that slot's label.
            while (rator.MoveNext())
            {
                int year = start.Year;
                int endyear = endobs.Year-1;
                NLineSeries series = (NLineSeries)c.Series.Add(SeriesType.Line);//detail of one period
                series.UseXValues = true;
                series.DataLabelStyle.Visible = false;
                // The clone is taken before any points are added and is not put in the main chart;
                // it receives the same values plotted against calendar years, for the popup.
                NLineSeries series1 = (NLineSeries)series.Clone();

                RC data = rator.Current.Data;
                int n = data.Length;
                // A slot with no values gets no mean and no popup entry, but the slot position and
                // label index still advance, so later slots stay aligned with their labels.
                if (n > 0)
                {
                    // The mean and line
                    NLineSeries series2 = (NLineSeries)c.Series.Add(SeriesType.Line);
                    // series3 is cloned before series2 is styled, so its settings are repeated
                    // below. It stays out of the main chart and draws the same mean in the popup,
                    // against years.
                    NLineSeries series3 = (NLineSeries)series2.Clone();
                    series2.UseXValues = true;
                    series2.DataLabelStyle.Visible = false;
                    // Arithmetic mean of the slot's values, drawn as a flat red line across the
                    // whole slot; for example, values 2, 4 and 6 give 4.
                    double mean = data.Sum() / n;
                    series2.XValues.Add(xvalue);
                    series2.Values.Add(mean);
                    series2.XValues.Add(xvalueend);
                    series2.Values.Add(mean);
                    series2.BorderStyle.Color = System.Drawing.Color.Red;
                    //Mean for one year. horizontal line from 1st to last year
                    series3.UseXValues = true;
                    series3.DataLabelStyle.Visible = false;
                    series3.XValues.Add(year);
                    series3.Values.Add(mean);
                    series3.XValues.Add(endyear);
                    series3.Values.Add(mean);
                    series3.BorderStyle.Color = System.Drawing.Color.Red;
                    // If this period's first value falls in a later year than the series start,
                    // its points begin that many steps to the right. For example, a series
                    // starting in March puts January's first point at xvalue + dx.
                    double xv = xvalue + dx * (rator.Current.Start.Year - start.Year);
                    // year and xv advance together, one year and one dx per value, so the
                    // main-chart copy and the popup copy of each point stay paired.
                    for (int i = 0; i < n; ++i, year++, xv += dx)
                    {
                        series.XValues.Add(xv);
                        series.Values.Add(data[i]);
                        series1.XValues.Add(year);
                        series1.Values.Add(data[i]);
                    }
                    // For frequencies other than 4 and 12 the label stays empty.
                    String lab="";
                    if (m_Freq == 4)
                        lab = Quarters[iLabel];
                    else
                        if (m_Freq == 12)
                            lab = Months[iLabel];
                        
                    // The slot's x range becomes the key that ShowPopup searches. Bornes does not
                    // override equality, so keys compare by reference and every slot adds a new
                    // entry.
                    Bornes borne = new Bornes(xvalue, xvalueend);
                    // There is no third series here, so the popup shows only the mean line and the
                    // yearly values.
                    Graphs graph = new Graphs(series3, series1, null, lab);
                    m_Graphs.Add(borne, graph);
                }
                xvalue++;
                xvalueend++;
                iLabel++;
            }
            // The cursor list is cleared before the reused axis cursor is added again, so the
            // cursor is attached once per display.
            this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).Cursors.Clear();
            this.siChart.Controller.Tools.Add(m_DataCursorTool);
            this.siChart.Controller.Selection.Add(c);
            m_HorizontalAxisCursor.BeginEndAxis = 0;
            c.Axis(StandardAxis.PrimaryX).Cursors.Add(m_HorizontalAxisCursor);
            // Adding MouseDrag to the synchronizing actions lets the cursor's Value follow drags
            // on the chart as well; ShowPopup reads that Value.
            m_HorizontalAxisCursor.SynchronizeOnMouseAction |= MouseAction.MouseDrag;
            // A transparent stroke keeps the cursor invisible; only its Value is used.
            m_HorizontalAxisCursor.StrokeStyle.Color = System.Drawing.Color.Transparent;
            this.siChart.Refresh();
        }
        /// <summary>
        /// Slot labels, indexed by the slot's position in the iteration.
        /// </summary>
        private static string[] Months=new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private static string[] Quarters = new string[] { "Q1", "Q2", "Q3", "Q4" };
        // SeasonalFilter or SI
        private enum Op
        {
            /// <summary>
            /// None plots the second series as given; Add and Mul combine it with the seasonal
            /// value by sum or by product.
            /// </summary>
            None,
            Add,
            Mul
        }
        /// <summary>
        /// Uses the same slot layout and mean lines as the single-series DisplayData, plus a second
        /// point series per slot built from irr according to op.
        /// </summary>
        private void DisplayData(TSData seas, TSData irr, Op op)
        {
            siChart.Legends.Clear();
            Clear();
            NCartesianChart c = (NCartesianChart)this.siChart.Charts[0];
            m_Freq = seas.Frequency;
            if (m_Freq <= 1)// No seasonal component
                return;
            for (int i = 0; i < m_Freq; i++)
            {
                NAxisConstLine l = this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).ConstLines.Add();
                l.Value = i + 0.5;
                l.StrokeStyle.Color = System.Drawing.Color.Gray;
            }
            NOrdinalScaleConfigurator cf = new NOrdinalScaleConfigurator();
            cf.DisplayDataPointsBetweenTicks = true;
            cf.AutoLabels = false;
            if (m_Freq == 4)
                cf.Labels.AddRange(Quarters);
            else
                if (m_Freq == 12)
                    cf.Labels.AddRange(Months);
            cf.MajorTickMode = MajorTickMode.AutoSpacing;
            cf.CustomStep = 1;
            c.Axis(StandardAxis.PrimaryX).ScaleConfigurator = cf;

            TSPeriod endobs = seas.End - 1;
            TSPeriod start = seas.Start;
            int nyears = endobs.Year - start.Year;
            PeriodIterator rator = new PeriodIterator(seas);
            
            double xvalue = -0.4;
            double xvalueend = 0.4;
            double dx = 0.8 / (nyears);
            int iLabel = 0;
            while (rator.MoveNext())
            {
                int year = start.Year;
                int endyear = endobs.Year - 1;
                NLineSeries series = (NLineSeries)c.Series.Add(SeriesType.Line);//detail of one period
                series.UseXValues = true;
                series.DataLabelStyle.Visible = false;
                NLineSeries series1 = (NLineSeries)c.Series.Add(SeriesType.Line);
                series1.UseXValues = true;
                series1.DataLabelStyle.Visible = false;
                series.BorderStyle.Color = System.Drawing.Color.Blue;
                // series1 is drawn as black cross markers with a transparent line, so the SI
                // values show as separate points over the blue seasonal line.
                series1.MarkerStyle.PointShape = PointShape.Cross;
                series1.MarkerStyle.BorderStyle.Color = System.Drawing.Color.Black;
                series1.BorderStyle.Color = System.Drawing.Color.Transparent;
                series1.MarkerStyle.Visible = true;
                series1.MarkerStyle.Width = Lengths.One;
                series1.MarkerStyle.Height = Lengths.One;
                // These clones are taken after styling, so the popup copies keep the blue line and
                // the cross markers. They receive the same values plotted against calendar years
                // instead of slot positions.
                NLineSeries series4 = (NLineSeries)series.Clone();
                NLineSeries series5 = (NLineSeries)series1.Clone();
                RC data = rator.Current.Data;
                int n = data.Length;
                if (n > 0)
                {
                    // The mean and line
                    NLineSeries series2 = (NLineSeries)c.Series.Add(SeriesType.Line);
                    NLineSeries series3 = (NLineSeries)series2.Clone();
                    series2.UseXValues = true;
                    series2.DataLabelStyle.Visible = false;
                    double mean = data.Sum() / n;
                    series2.XValues.Add(xvalue);
                    series2.Values.Add(mean);
                    series2.XValues.Add(xvalueend);
                    series2.Values.Add(mean);
                    series2.BorderStyle.Color = System.Drawing.Color.Red;
                    //Mean for one year. horizontal line from 1st to last year
                    series3.UseXValues = true;
                    series3.DataLabelStyle.Visible = false;
                    series3.XValues.Add(year);
                    series3.Values.Add(mean);
                    series3.XValues.Add(endyear);
                    series3.Values.Add(mean);
                    series3.BorderStyle.Color = System.Drawing.Color.Red;
                    double xv = xvalue + dx  * (rator.Current.Start.Year - start.Year);
                    for (int i = 0; i < n; ++i, year++, xv += dx )
                    {
                        series.XValues.Add(xv);
                        series.Values.Add(data[i]);
                        series4.XValues.Add(year);
                        series4.Values.Add(data[i]);
                        // The irregular value is looked up by the period's date, not by position,
                        // so seas and irr may cover different spans. Periods that irr does not
                        // cover get no SI point.
                        int index = irr.Domain.Search(rator.Current.Period(i));
                        // continue still runs the loop's year++ and xv += dx, so the points after
                        // a skipped period keep their positions.
                        if (index < 0)
                            continue;
                        series1.XValues.Add(xv);
                        series5.XValues.Add(year);
                        switch (op)
                        {
                            // With Mul, seasonal 1.05 and irregular 0.98 give 1.029; with Add, 3
                            // and -1 give 2.
                            case Op.Mul:
                                series1.Values.Add(data[i] * irr[index]);
                                series5.Values.Add(data[i] * irr[index]);
                                break;
                            case Op.Add:
                                series1.Values.Add(data[i] + irr[index]);
                                series5.Values.Add(data[i] + irr[index]);
                                break;
                            default:
                                series1.Values.Add(irr[index]);
                                series5.Values.Add(irr[index]);
                                break;
                        }
                    }
                    String lab="";
                    if (m_Freq == 4)
                        lab = Quarters[iLabel];
                    else
                        if (m_Freq == 12)
                            lab = Months[iLabel];
                        
                    Bornes borne = new Bornes(xvalue, xvalueend);
                    // All three popup series are set here: the mean line, the seasonal values and
                    // the SI points.
                    Graphs graph = new Graphs(series3, series4, series5, lab);
                    m_Graphs.Add(borne, graph);
                }
                xvalue++;
                xvalueend++;
                iLabel++;
            }
            this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).Cursors.Clear();
            this.siChart.Controller.Tools.Add(m_DataCursorTool);
            this.siChart.Controller.Selection.Add(c);
            m_HorizontalAxisCursor.BeginEndAxis = 0;
            c.Axis(StandardAxis.PrimaryX).Cursors.Add(m_HorizontalAxisCursor);
            m_HorizontalAxisCursor.SynchronizeOnMouseAction |= MouseAction.MouseDrag;
            m_HorizontalAxisCursor.StrokeStyle.Color = System.Drawing.Color.Transparent;
            this.siChart.Refresh();
        }

        #endregion
        /// <summary>
        /// Find borders from index
        /// </summary>
        public class Bornes
        {
            /// <summary>
            /// Closed range [m_Min, m_Max] of one slot on the main x axis, for example 1.6 to 2.4
            /// for the third slot.
            /// </summary>
            public double m_Max;
            public double m_Min;

            public Bornes(double min, double max)
            {
                m_Min = min;
                m_Max = max;
            }
        }
        /// <summary>
        /// Find lines from index
        /// </summary>
        public class Graphs
        {
            /// <summary>
            /// Popup series for one slot, in DisplayData order: the mean line, the seasonal values,
            /// then the SI points. Any of them may be null, and ShowPopup skips null ones. m_Label
            /// becomes the popup header.
            /// </summary>
            public NLineSeries m_S1;
            public NLineSeries m_S2;
            public NLineSeries m_S3;
            public String m_Label;

            public Graphs(NLineSeries s1, NLineSeries s2, NLineSeries s3, String lab)
            {
                m_S1 = s1;
                m_S2 = s2;
                m_S3 = s3;
                m_Label = lab;
            }
        }
        private void SeasonalComponentView_Load(object sender, EventArgs e)
        {
            // The title is hidden when the view is in tool layout.
            m_TitleLabel = this.siChart.Labels.AddHeader("Seasonal component");
            m_TitleLabel.TextStyle.FontStyle.EmSize = Lengths.Ten;
            m_TitleLabel.Visible = !m_toollayout;
        }

        private void siChart_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void siChart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only the left button opens the popup.
            if (e.Button == MouseButtons.Left)
                ShowPopup();
        }
        /// <summary>
        /// Double click on chart => find the index
        /// </summary>
        private void ShowPopup()
        {
            // The x position comes from the hidden axis cursor, not from the mouse event's
            // coordinates.
            double x = m_HorizontalAxisCursor.Value;
            Graphs graph = null;
            Bornes brn=new Bornes(0,0);
            // Linear search over the slots. Since each slot spans i-0.4 to i+0.4, an x in a gap
            // such as 0.5 matches no slot and nothing happens.
            foreach (Bornes b in m_Graphs.Keys)
            {
                if( x >= b.m_Min && x <= b.m_Max)
                {
                    graph = m_Graphs[b];
                    brn = b;
                    break;
                }
            }
            if (graph == null)
                return;
            // Display an index on the full view
            NScaleSectionStyle scaleSection = new NScaleSectionStyle();
            scaleSection.Range = new NRange1DD(brn.m_Min, brn.m_Max);
            scaleSection.SetShowAtWall(ChartWallType.Back, true);
            scaleSection.SetShowAtWall(ChartWallType.Floor, true);
            // The chosen slot is shaded with translucent red (alpha 40) on the main chart.
            scaleSection.RangeFillStyle = new NColorFillStyle(System.Drawing.Color.FromArgb(40, System.Drawing.Color.Red));
            scaleSection.MajorGridStrokeStyle = new NStrokeStyle(System.Drawing.Color.Red);
            scaleSection.MajorTickStrokeStyle = new NStrokeStyle(System.Drawing.Color.DarkRed);
            scaleSection.MinorTickStrokeStyle = new NStrokeStyle(1,
              System.Drawing.Color.Red, LinePattern.DashDotDot, 0, 2);
            // Sections are cleared first, so only one slot is highlighted at a time.
            this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Sections.Clear();
            this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Sections.Add(scaleSection);
            this.siChart.Refresh();
            // Use popup to display window with the 2 or 3 chart
            //
            nPopupChart.Size = new NSize(this.siChart.Width / 2, this.siChart.Height / 2);
            {
                // A new chart control is built for every popup, sized to half the main chart, and
                // becomes the popup's hosted control.
                NChartControl c = new NChartControl();
                c.Legends .Clear();
                {
                    NCartesianChart chart = (NCartesianChart)c.Charts[0];
                    chart.BoundsMode = BoundsMode.Fit;
                    chart.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage),
                       new NLength(10, NRelativeUnit.ParentPercentage));
                    chart.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage),
                       new NLength(90, NRelativeUnit.ParentPercentage));
                    {
                        // Create a linear scale configurator
                        NLinearScaleConfigurator cf = new NLinearScaleConfigurator();
                        // A linear x scale is used because the popup series take calendar years as
                        // x values.
                        cf.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
                        {
                            // Display the graphs
                            {
                                NLabel nLabel=c.Labels.AddHeader(graph.m_Label);
                                nLabel.UseAutomaticSize = false;
                                nLabel.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), new NLength(5, NRelativeUnit.ParentPercentage));
                                nLabel.TextStyle.FontStyle.EmSize = Lengths.Ten;
                                chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = cf;
                                if( graph.m_S1 != null)
                                    chart.Series.Add(graph.m_S1);
                                if( graph.m_S2 != null)
                                    chart.Series.Add(graph.m_S2);
                                // The third series is null for the single-series view and is
                                // skipped.
                                if( graph.m_S3 != null)
                                    chart.Series.Add(graph.m_S3);
                                c.Refresh();
                                this.nPopupChart.HostedControl = c;
                                this.nPopupChart.Display();
                            }
                        }
                    }
                }
            }
        }

        private void nPopupChart_Closed(object sender, EventArgs e)
        {
            // Removes the slot shading that ShowPopup added, once the popup closes.
            this.siChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Sections.Clear();
            this.siChart.Refresh();
        }
    }
}
