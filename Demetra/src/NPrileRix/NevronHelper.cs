/*
 * Extension and static helpers that build and style Nevron charts and command menus. The chart
 * helpers create scale configurators, place the chart in its parent, add line, bar and point
 * series with colour, width and dash settings, keep the background colour the same across the
 * control, main chart and walls, and mirror a series into a legend item. The command helpers wrap
 * contexts in commands and keep a command's children in step with its context. Many helpers return
 * the object they changed, so calls can be chained. The many overloads fill in defaults and then
 * call one full overload of each series kind.
 */
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace NPrileRix
{
    public static class NevronHelper
    {
        /// <summary>
        /// Fixed palette of 21 colours. SetBorderStyle picks a palette entry by index modulo its
        /// length, so the 22nd series wraps back to the first colour.
        /// </summary>
        private static readonly Color[] colorScheme = new[] {
                Color.FromArgb(252, 175,  61),
                Color.FromArgb(114, 159, 207),
                Color.FromArgb( 77, 154,   5),
                Color.FromArgb(173, 127, 168),
                Color.FromArgb(143,  88,   1),
                Color.FromArgb(204,   0,   0),
                Color.FromArgb(237, 212,   0),
                Color.FromArgb(245, 121,   0),
                Color.FromArgb( 51, 101, 164),
                Color.FromArgb(115, 210,  21),
                Color.FromArgb(117,  79, 123),
                Color.FromArgb(193, 125,  16),
                Color.FromArgb(164,   0,   0),
                Color.FromArgb(196, 160,   0),
                Color.FromArgb(206,  91,   0),
                Color.FromArgb( 31,  73, 135),
                Color.FromArgb(138, 226,  51),
                Color.FromArgb( 91,  52, 101),
                Color.FromArgb(233, 185, 109),
                Color.FromArgb(239,  40,  40),
                Color.FromArgb(252, 233,  78),
        };
        /// <summary>
        /// DashStyle.Solid, DashStyle.Custom and any unlisted value all fall to the default branch
        /// and become LinePattern.Solid.
        /// </summary>
        public static LinePattern DashToLinePattern(DashStyle dash)
        {
            switch (dash)
            {
                case DashStyle.Dash: return LinePattern.Dash;
                case DashStyle.DashDot: return LinePattern.DashDot;
                case DashStyle.DashDotDot: return LinePattern.DashDotDot;
                case DashStyle.Dot: return LinePattern.Dot;
                default: return LinePattern.Solid;
            }
        }

        /// <summary>
        /// Exposes the palette as a sequence that callers can enumerate or turn into an array for
        /// SetBorderStyle.
        /// </summary>
        public static IEnumerable<Color> ColorScheme => colorScheme;

        /// <summary>
        /// Expects the control to already hold a Cartesian chart at index 0. A chart of another
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        public static NCartesianChart MainChart(this NChartControl nChart)
        {
            return (NCartesianChart)nChart.Charts[0];
        }
        /// <summary>
        /// Adds a second chart only when the count is exactly 1. With zero charts nothing is added,
        /// so index 1 still does not exist. With two or more charts the existing chart at index 1
        /// is returned.
        /// </summary>
        public static NCartesianChart SubChart(this NChartControl nChart)
        {
            if (nChart.Charts.Count == 1)
            {
                nChart.Charts.Add(new NCartesianChart());
            }

            return (NCartesianChart)nChart.Charts[1];
        }

        /// <summary>
        /// Linear scan that returns the first series whose Tag, unboxed as int, equals idx, or null
        /// when none match. Every series in the collection must be an NXYZScatterSeries with a
        /// boxed int Tag. Any other series type throws InvalidCastException, and a null Tag throws
        /// NullReferenceException on unboxing.
        /// </summary>
        public static NXYZScatterSeries FromTag(this NSeriesCollection series, int idx)
        {
            for (int i = 0; i < series.Count; i++)
            {
                var si = (NXYZScatterSeries)series[i];
                if ((int)si.Tag == idx)
                {
                    return si;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads back the colour that SetBackColor writes. When the background fill is not a solid
        /// colour fill, it falls back to the WinForms BackColor.
        /// </summary>
        public static Color GetBackColor(NChartControl nChartControl)
        {
            var fillStyle = nChartControl.BackgroundStyle.FillStyle as NColorFillStyle;
            if (fillStyle == null)
            {
                return nChartControl.BackColor;
            }

            return fillStyle.Color;
        }
        /// <summary>
        /// Writes the same colour to the control background, the main chart's background fill and
        /// every wall of the main chart, each as a new fill style. A second chart added by SubChart
        /// is not recoloured.
        /// </summary>
        public static void SetBackColor(NChartControl nChartControl, Color color)
        {
            nChartControl.BackgroundStyle.FillStyle = new NColorFillStyle(color);
            nChartControl.MainChart().BackgroundFillStyle = new NColorFillStyle(color);
            foreach (NChartWall wal in nChartControl.MainChart().Walls)
            {
                wal.FillStyle = new NColorFillStyle(color);
            }
        }
        public static NDateTimeScaleConfigurator CreateDateTimeScale()
        {
            // The fixed "MM-yyyy" labels only make sense because auto units are limited to years
            // and months. If days were allowed, several ticks could show the same label.
            var dateScaleConfigurator = new NDateTimeScaleConfigurator();
            //Enable the "Major Grid Lines" for the Front wall
            dateScaleConfigurator.MajorGridStyle.SetShowAtWall(ChartWallType.Front, true);
            //Make the a'Major Grid Lines" dotted
            dateScaleConfigurator.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
            //Turn off auto-formatting
            dateScaleConfigurator.EnableUnitSensitiveFormatting = false;
            //Set the desired format value
            dateScaleConfigurator.LabelValueFormatter = new NDateTimeValueFormatter("MM-yyyy");
            //Set the units we will use and those that will be automatically decided. 
            dateScaleConfigurator.AutoDateTimeUnits = new NDateTimeUnit[] { NDateTimeUnit.Year, NDateTimeUnit.Month };

            //Basic visual modifications.
            dateScaleConfigurator.MinorTickCount = 1;
            // Gives the outer minor ticks an empty length, which removes their outward marks and
            // leaves the major ticks and grid.
            dateScaleConfigurator.OuterMinorTickStyle.Length = NLength.Empty;

            return dateScaleConfigurator;
        }

        /// <summary>
        /// The formatter comes from the caller, so one layout can show percentages, currency and so
        /// on. Unlike the date and logarithmic scales, grid lines are also drawn on the left wall.
        /// </summary>
        public static NLinearScaleConfigurator CreateLinearScale(NNumericValueFormatter formatter)
        {
            NLinearScaleConfigurator linearScale = new NLinearScaleConfigurator();
            // Applies the predefined style first, so the settings below it override whatever that
            // style sets.
            linearScale.SetPredefinedScaleStyle(PredefinedScaleStyle.Normal);
            linearScale.LabelValueFormatter = formatter;

            linearScale.MajorGridStyle.SetShowAtWall(ChartWallType.Front, true);
            linearScale.MajorGridStyle.SetShowAtWall(ChartWallType.Left, true);
            linearScale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;

            //Basic visual modifications.
            linearScale.MinorTickCount = 1;
            // Same tick treatment as the date scale, so all three axis kinds look alike.
            linearScale.OuterMinorTickStyle.Length = NLength.Empty;


            return linearScale;
        }

        /// <summary>
        /// Base-10 scale whose ends are rounded to whole ticks. Data from 3 to 4500 would span 1 to
        /// 10000.
        /// </summary>
        public static NLogarithmicScaleConfigurator CreateLogarithmicScale()
        {
            NLogarithmicScaleConfigurator logarithmicScale = new NLogarithmicScaleConfigurator();
            logarithmicScale.MajorGridStyle.SetShowAtWall(ChartWallType.Front, true);
            logarithmicScale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;

            //Basic visual modifications.
            logarithmicScale.MinorTickCount = 1;
            logarithmicScale.OuterMinorTickStyle.Length = NLength.Empty;

            //Set the logarithm base.
            logarithmicScale.LogarithmBase = 10;

            //Make sure axis are nicely rounded
            logarithmicScale.RoundToTickMax = true;
            logarithmicScale.RoundToTickMin = true;

            return logarithmicScale;
        }

        /// <summary>
        /// Switches to stretch bounds and sets both location and size in parent percentages. A 5%
        /// offset plus 90% size leaves a 5% margin on every side, because 5 + 90 + 5 = 100.
        /// </summary>
        public static NCartesianChart SetupBLS(this NCartesianChart nChart)
        {
            nChart.BoundsMode = BoundsMode.Stretch;
            nChart.Location = new NPointL(
                new NLength(5f, NRelativeUnit.ParentPercentage),
                new NLength(5f, NRelativeUnit.ParentPercentage));
            nChart.Size = new NSizeL(
                new NLength(90f, NRelativeUnit.ParentPercentage),
                new NLength(90f, NRelativeUnit.ParentPercentage));

            return nChart;
        }

        /// <summary>
        /// Full line overload that every shorter CreateLineSerie calls. A null name keeps the name
        /// Nevron assigns. The series is added to the chart before styling, so it is already
        /// attached when returned.
        /// </summary>
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart,
            String name, Boolean useXValues, Boolean showDataLabel, Color color, int width, DashStyle dash)
        {
            var lineSerie = (NLineSeries)nChart.Series.Add(SeriesType.Line);
            if (name != null) lineSerie.Name = name;

            lineSerie.UseXValues = useXValues;
            lineSerie.DataLabelStyle.Visible = showDataLabel;
            lineSerie.BorderStyle.Color = color;
            // The int width becomes an NLength built from that number, with no unit given.
            lineSerie.BorderStyle.Width = new NLength(width);
            lineSerie.BorderStyle.Pattern = DashToLinePattern(dash);
            return lineSerie;
        }
        /// <summary>
        /// Shorter overloads default to X values on, labels off, black, width 1 and a solid
        /// pattern, overriding only the arguments they take.
        /// </summary>
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart)
        {
            return CreateLineSerie(nChart, null, true, false, Color.Black, 1, DashStyle.Solid);
        }

        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, String name)
        {
            return CreateLineSerie(nChart, name, true, false, Color.Black, 1, DashStyle.Solid);
        }
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, String name, Color color)
        {
            return CreateLineSerie(nChart, name, true, false, color, 1, DashStyle.Solid);
        }
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, String name, Color color, int width)
        {
            return CreateLineSerie(nChart, name, true, false, color, width, DashStyle.Solid);
        }

        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, Boolean useXValues, Boolean showDataLabel)
        {
            return CreateLineSerie(nChart, null, useXValues, showDataLabel, Color.Black, 1, DashStyle.Solid);
        }
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, String name, Boolean useXValues, Boolean showDataLabel)
        {
            return CreateLineSerie(nChart, name, useXValues, showDataLabel, Color.Black, 1, DashStyle.Solid);
        }
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, Boolean useXValues, Boolean showDataLabel, Color color, int width)
        {
            return CreateLineSerie(nChart, null, useXValues, showDataLabel, color, width, DashStyle.Solid);
        }
        public static NLineSeries CreateLineSerie(this NCartesianChart nChart, String name, Boolean useXValues, Boolean showDataLabel, Color color, int width)
        {
            return CreateLineSerie(nChart, name, useXValues, showDataLabel, color, width, DashStyle.Solid);
        }

        /// <summary>
        /// Full bar overload. Transparency is set after the new colour fill is assigned because it
        /// acts on that fill. Assigning another fill afterwards would discard it.
        /// </summary>
        public static NBarSeries CreateBarSerie(this NCartesianChart nChart,
            String name, Boolean useXValues, Boolean showDataLabel, Color color, float transparencyPercent)
        {
            NBarSeries barSeries = (NBarSeries)nChart.Series.Add(SeriesType.Bar);
            barSeries.UseXValues = useXValues;
            barSeries.FillStyle = new NColorFillStyle(color);
            barSeries.FillStyle.SetTransparencyPercent(transparencyPercent);
            barSeries.DataLabelStyle.Visible = showDataLabel;
            if (name != null) barSeries.Name = name;

            return barSeries;
        }

        /// <summary>
        /// Steel-blue bars at 70% transparency with X values on and no labels. The call goes
        /// through the five-argument overload, which passes a null name.
        /// </summary>
        public static NBarSeries CreateBarSerie(this NCartesianChart nChart)
        {
            return CreateBarSerie(nChart, true, false, Color.SteelBlue, 70);
        }
        public static NBarSeries CreateBarSerie(this NCartesianChart nChart, Boolean useXValues, Boolean showDataLabel, Color color, float transparencyPercent)
        {
            return CreateBarSerie(nChart, null, useXValues, showDataLabel, color, transparencyPercent);
        }

        /// <summary>
        /// Full point overload. The border colour and the fill colour are set separately, and
        /// transparency applies only to the fill.
        /// </summary>
        public static NPointSeries CreatePointsSerie(this NCartesianChart nChart,
            String name, Boolean useXValues, Boolean showDataLabel, Color color, PointShape shape, int size, Color fillColor, float transparencyPercent)
        {
            //Create a point series and setup its basic properties.
            NPointSeries pointSeries = (NPointSeries)nChart.Series.Add(SeriesType.Point);
            pointSeries.UseXValues = useXValues;
            pointSeries.DataLabelStyle.Visible = showDataLabel;
            pointSeries.BorderStyle.Color = color;
            pointSeries.PointShape = shape;
            pointSeries.Size = new NLength(size);
            pointSeries.FillStyle = new NColorFillStyle(fillColor);
            pointSeries.FillStyle.SetTransparencyPercent(transparencyPercent);
            if (name != null) pointSeries.Name = name;

            return pointSeries;
        }
        public static NPointSeries CreatePointsSerie(this NCartesianChart nChart, String name, Color color)
        {
            // Uses the one colour for both border and fill, with bar-shaped markers of size 4 and
            // a transparency percent of 100.
            return CreatePointsSerie(nChart, name, true, false, color, PointShape.Bar, 4, color, 100);
        }

        public static NCommandContext CreateContext(Image image, String text, String tooltip)
        {
            // Nested initializers set properties on the Properties and ImageInfo objects the
            // context already holds, without replacing them.
            return new NCommandContext { Properties = { ImageInfo = { Image = image }, Text = text, TooltipText = tooltip } };
        }

        /// <summary>
        /// The required first argument ensures at least one context. Each context is wrapped by
        /// NCommand.FromContext and all are added in one AddRange, in argument order.
        /// </summary>
        public static NCommandCollection AddContext(this NCommandCollection col, NCommandContext arg0, params NCommandContext[] args)
        {
            col.AddRange((new[] { arg0 }).Concat(args).Select(o => NCommand.FromContext(o)).ToArray());
            return col;
        }

        /// <summary>
        /// Same pattern as AddContext for ready-made commands. The collection is returned for
        /// chaining.
        /// </summary>
        public static NCommandCollection AddCommand(this NCommandCollection col, NCommand arg0, params NCommand[] args)
        {
            col.AddRange((new[] { arg0 }).Concat(args).ToArray());
            return col;
        }

        /// <summary>
        /// Fluent setters that change the properties in place and return them for chaining.
        /// </summary>
        public static NCommandProperties SetStyle(this NCommandProperties cmd, CommandStyle style)
        {
            cmd.Style = style;
            return cmd;
        }
        public static NCommandProperties SetImage(this NCommandProperties cmd, Image image)
        {
            cmd.ImageInfo.Image = image;
            return cmd;
        }
        public static NCommandProperties SetShowArrowStyle(this NCommandProperties cmd, ShowArrowStyle style)
        {
            cmd.ShowArrowStyle = style;
            return cmd;
        }

        /// <summary>
        /// Returns a command for the context and subscribes handlers that keep the command's
        /// children in step with the context's child contexts. Each handler casts the event sender
        /// to NCommandContext. The handlers capture cmd and stay attached to the context's
        /// collection.
        /// </summary>
        public static NCommand WatchContext(this NCommandContext context)
        {
            var cmd = NCommand.FromContext(context);

            context.Contexts.AfterInsert += (s, e) =>
            {
                cmd.Commands.Add(NCommand.FromContext((NCommandContext)s));
            };
            context.Contexts.AfterRemove += (s, e) =>
            {
                // LINQ First throws InvalidOperationException when no child command has a context
                // equal to the cast value.
                cmd.Commands.Remove(cmd.Commands.Cast<NCommand>().First(o => o.Context.Equals((NCommandContext)s)));
            };

            return cmd;
        }

        /// <summary>
        /// Only TSStatus.Undefined adds the prefix, and nothing strips it. Calling this twice on an
        /// undefined series gives "LOADING LOADING name".
        /// </summary>
        public static NSeriesBase ShowStatus(this NSeriesBase s, TSStatus status)
        {
            if (status == TSStatus.Undefined) s.Name = "LOADING " + s.Name;
            return s;
        }

        /// <summary>
        /// A non-empty ForeColor from the formatter overrides the palette. Otherwise the colour is
        /// the palette entry at index modulo the palette length, so index 23 with 21 colours picks
        /// entry 2. The dash always comes from the formatter.
        /// </summary>
        public static NSeries SetBorderStyle(this NSeries s, TS ts, ITSDataFormatter formatter, Color[] colorScheme, int index)
        {
            Color force = formatter.ForeColor(ts);
            s.BorderStyle.Color = force != Color.Empty ? force : colorScheme[index % colorScheme.Length];
            s.BorderStyle.Pattern = DashToLinePattern(formatter.GetDashStyle(ts));
            return s;
        }
        /// <summary>
        /// Copies the tag, name, fill and border from the series so that legend clicks can be
        /// matched back with FromTag. The mark shape follows the runtime type of the series.
        /// </summary>
        public static NLegendItemCellData SetFromSeries(this NLegendItemCellData legendItem, NXYZScatterSeries s)
        {
            legendItem.Tag = s.Tag;
            legendItem.Text = s.Name;
            legendItem.MarkFillStyle = s.FillStyle;
            legendItem.MarkBorderStyle = s.BorderStyle;
            if (s is NBubbleSeries)
            {
                legendItem.MarkShape = LegendMarkShape.Bubble;
                // Bubble and bar marks are drawn as filled shapes, so their line sample width is
                // set to empty.
                legendItem.MarkLineStyle.Width = NLength.Empty;
            }
            else if (s is NBarSeries)
            {
                legendItem.MarkShape = LegendMarkShape.Rectangle;
                legendItem.MarkLineStyle.Width = NLength.Empty;
            }
            else
            {
                legendItem.MarkShape = LegendMarkShape.LineSample;
                // Other series show a line sample that uses the series' own border style object.
                legendItem.MarkLineStyle = s.BorderStyle;
            }
            return legendItem;
        }
    }

    /// <summary>
    /// Shared NLength values of 1, 2, 3 and 10, built from plain numbers with no unit given.
    /// </summary>
    public static class Lengths
    {
        public static readonly NLength One = new NLength(1);
        public static readonly NLength Two = new NLength(2);
        public static readonly NLength Three = new NLength(3);
        public static readonly NLength Ten = new NLength(10);
    }
}
