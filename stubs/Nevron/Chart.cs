// Stand-in for the commercial Nevron chart model (namespace Nevron.Chart): charts, axes, scales, series,
// labels and legends keep what the callers set; NChartControl (Nevron.Chart.WinForm) paints the line,
// bar, area and point series from it as plain lines, bars, filled areas and dots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
	/// <summary>
	/// Nothing in this file sets NHitTestResult to any element other than ChartBackground, PlotArea
	/// or DataPoint.
	/// </summary>
	public enum ChartElement { None, ChartBackground, ChartArea, PlotArea, Series, DataPoint, ScaleAxis, AxisScaleLabel, AxisTitle, MainTitle, LegendTitle, LegendDataItem, LegendDataItemMarker, LegendDataItemText }
	public enum ChartWallType { Back, Front, Left, Right, Top, Bottom, Floor }
	public enum LegendExpandMode { RowsOnly, ColsOnly, ColsFixed, RowsFixed }
	public enum LegendMarkShape { Rectangle, LineSample, Bubble }
	public enum LegendMode { Automatic, Manual, Disabled }
	public enum MajorTickMode { AutoSpacing, Custom, CustomSpacing, CustomTicks }
	public enum MultiBarMode { Series, Clustered, Stacked }
	public enum PanelSide { Left, Top, Right, Bottom }
	public enum PredefinedScaleStyle { Default, Standard, Normal }
	public enum SeriesType { Line, Bar, Point, Area }
	public enum StandardAxis { PrimaryY = 0, PrimaryX = 1, SecondaryY = 2, SecondaryX = 3, Depth = 4, Left = PrimaryY, Bottom = PrimaryX }

	public interface INPaintCallback
	{
		void OnBeforePaint(NPanel panel, NPanelPaintEventArgs eventArgs);
		void OnAfterPaint(NPanel panel, NPanelPaintEventArgs eventArgs);
	}

	public class NPanel
	{
	}

	public class NPanelPaintEventArgs : EventArgs
	{
		public NPanelPaintEventArgs(Graphics graphics) { Graphics = graphics; }
		public Graphics Graphics { get; private set; }
	}

	/// <summary>The collection of a chart element's children; enumerable as plain objects.</summary>
	public abstract class NChartElementComposite : IEnumerable
	{
		public abstract IEnumerator GetEnumerator();
	}

	public class NChartElementCollection : NChartElementComposite
	{
		protected readonly ArrayList m_items = new ArrayList();
		public int Count { get { return m_items.Count; } }
		public void Clear() { m_items.Clear(); }
		public override IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
	}

	/// <summary>Numbers (x or y values) of a series; dates are kept as OLE automation dates.</summary>
	public class NDataSeriesDouble : IEnumerable
	{
		readonly List<double> m_values = new List<double>();
		public NValueFormatter ValueFormatter { get; set; }
		public int Count { get { return m_values.Count; } }
		public object this[int index] { get { return m_values[index]; } set { m_values[index] = ToDouble(value); } }
		public void Add(double value) { m_values.Add(value); }
		public void Add(DateTime value) { m_values.Add(value.ToOADate()); }
		public void Add(object value) { m_values.Add(ToDouble(value)); }
		public void Clear() { m_values.Clear(); }
		public IEnumerator GetEnumerator() { return m_values.GetEnumerator(); }
		internal double Get(int index) { return m_values[index]; }
		static double ToDouble(object value)
		{
			if (value == null) return double.NaN;
			if (value is DateTime) return ((DateTime)value).ToOADate();
			return Convert.ToDouble(value);
		}
	}

	public class NDataLabelStyle
	{
		public bool Visible { get; set; }
	}

	public class NMarkerStyle
	{
		public bool Visible { get; set; }
		public PointShape PointShape { get; set; }
		public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.White);
		public NStrokeStyle BorderStyle { get; set; } = new NStrokeStyle();
		public NLength Width { get; set; } = new NLength(5);
		public NLength Height { get; set; } = new NLength(5);
	}

	public class NInteractivityStyle
	{
		public NInteractivityStyle(string tooltip) { }
	}

	public class NInteractivityStyleCollection
	{
		readonly Dictionary<int, NInteractivityStyle> m_styles = new Dictionary<int, NInteractivityStyle>();
		public void Add(int index, NInteractivityStyle style) { m_styles[index] = style; }
		internal void Clear() { m_styles.Clear(); }
	}

	public class NSeriesBase
	{
		public string Name { get; set; } = "";
		public object Tag { get; set; }
	}

	public class NSeries : NSeriesBase
	{
		public NStrokeStyle BorderStyle { get; set; } = new NStrokeStyle();
		public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.SteelBlue);
		public NMarkerStyle MarkerStyle { get; set; } = new NMarkerStyle();
		public NDataLabelStyle DataLabelStyle { get; set; } = new NDataLabelStyle();
		public NDataSeriesDouble Values { get; private set; } = new NDataSeriesDouble();
		public bool InflateMargins { get; set; }
		public NInteractivityStyleCollection InteractivityStyles { get; private set; } = new NInteractivityStyleCollection();

		public virtual void ClearDataPoints() { Values.Clear(); InteractivityStyles.Clear(); }

		/// <summary>A copy with its own values and styles.</summary>
		public object Clone()
		{
			var copy = (NSeries)MemberwiseClone();
			copy.Values = new NDataSeriesDouble();
			foreach (double v in Values) copy.Values.Add(v);
			copy.InteractivityStyles = new NInteractivityStyleCollection();
			var xy = copy as NXYScatterSeries;
			if (xy != null) xy.CopyXValues();
			return copy;
		}
	}

	public class NXYScatterSeries : NSeries
	{
		public NDataSeriesDouble XValues { get; private set; } = new NDataSeriesDouble();
		public bool UseXValues { get; set; }
		public override void ClearDataPoints() { base.ClearDataPoints(); XValues.Clear(); }
		internal void CopyXValues()
		{
			var old = XValues;
			XValues = new NDataSeriesDouble { ValueFormatter = old.ValueFormatter };
			foreach (double v in old) XValues.Add(v);
		}
	}

	public class NXYZScatterSeries : NXYScatterSeries { }

	public class NLineSeries : NXYZScatterSeries { }

	public class NBarSeries : NXYZScatterSeries
	{
		public NLength BarWidth { get; set; }
		public MultiBarMode MultiBarMode { get; set; }
	}

	public class NPointSeries : NXYZScatterSeries
	{
		public PointShape PointShape { get; set; }
		public NLength Size { get; set; } = new NLength(5);
	}

	public class NBubbleSeries : NXYZScatterSeries { }

	/// <summary>Painted as the area between its line and zero.</summary>
	public class NAreaSeries : NXYZScatterSeries { }

	public class NSeriesCollection : NChartElementCollection
	{
		public NSeriesBase this[int index] { get { return (NSeriesBase)m_items[index]; } }
		public NSeriesBase Add(SeriesType type)
		{
			NSeries s;
			switch (type)
			{
				case SeriesType.Bar: s = new NBarSeries(); break;
				case SeriesType.Point: s = new NPointSeries(); break;
				case SeriesType.Area: s = new NAreaSeries(); break;
				default: s = new NLineSeries(); break;
			}
			m_items.Add(s);
			return s;
		}
		public void Add(NSeriesBase series) { m_items.Add(series); }
		public void Remove(NSeriesBase series) { m_items.Remove(series); }
		internal IEnumerable<NSeries> All { get { return m_items.OfType<NSeries>(); } }
	}

	// ---- scales and axes ----

	public class NScaleGridStyle
	{
		public NStrokeStyle LineStyle { get; set; } = new NStrokeStyle(Color.LightGray);
		public readonly HashSet<ChartWallType> Walls = new HashSet<ChartWallType>();
		public void SetShowAtWall(ChartWallType wall, bool show) { if (show) Walls.Add(wall); else Walls.Remove(wall); }
	}

	public class NTickStyle
	{
		public NLength Length { get; set; } = new NLength(3);
	}

	public class NScaleSectionStyle
	{
		public NRange1DD Range { get; set; }
		public NFillStyle RangeFillStyle { get; set; }
		public NStrokeStyle MajorGridStrokeStyle { get; set; }
		public NStrokeStyle MajorTickStrokeStyle { get; set; }
		public NStrokeStyle MinorTickStrokeStyle { get; set; }
		public readonly HashSet<ChartWallType> Walls = new HashSet<ChartWallType>();
		public void SetShowAtWall(ChartWallType wall, bool show) { if (show) Walls.Add(wall); else Walls.Remove(wall); }
	}

	public class NScaleConfigurator
	{
		public NScaleGridStyle MajorGridStyle { get; set; } = new NScaleGridStyle();
		public NTickStyle OuterMinorTickStyle { get; set; } = new NTickStyle();
		public NValueFormatter LabelValueFormatter { get; set; }
		public int MinorTickCount { get; set; }
		public MajorTickMode MajorTickMode { get; set; }
		public List<NScaleSectionStyle> Sections { get; } = new List<NScaleSectionStyle>();
	}

	public class NAutoScaleBreak
	{
		public NContentScaleBreakPosition Position { get; set; }
		public float ThresholdFactor { get; set; }
	}

	public class NContentScaleBreakPosition { }

	public class NStandardScaleConfigurator : NScaleConfigurator
	{
		public List<NAutoScaleBreak> ScaleBreaks { get; } = new List<NAutoScaleBreak>();
		public List<double> CustomMajorTicks { get; } = new List<double>();
		public bool RoundToTickMax { get; set; }
		public bool RoundToTickMin { get; set; }
		public PredefinedScaleStyle PredefinedScaleStyle { get; private set; }
		public void SetPredefinedScaleStyle(PredefinedScaleStyle style) { PredefinedScaleStyle = style; }
	}

	public class NLinearScaleConfigurator : NStandardScaleConfigurator { }

	public enum NDateTimeUnit { Year, Month }

	public class NDateTimeScaleConfigurator : NStandardScaleConfigurator
	{
		public bool EnableUnitSensitiveFormatting { get; set; }
		public NDateTimeUnit[] AutoDateTimeUnits { get; set; }
	}

	public class NLogarithmicScaleConfigurator : NStandardScaleConfigurator
	{
		public double LogarithmBase { get; set; } = 10;
	}

	public class NOrdinalScaleConfigurator : NStandardScaleConfigurator
	{
		public List<string> Labels { get; } = new List<string>();
		public bool AutoLabels { get; set; }
		public int CustomStep { get; set; }
		public bool DisplayDataPointsBetweenTicks { get; set; }
	}

	public class NScaleValueDecorationAnchor
	{
		public NScaleValueDecorationAnchor(double value) { Value = value; }
		public double Value { get; private set; }
	}

	public class NValueScaleLabel
	{
		public NScaleValueDecorationAnchor Anchor { get; set; }
		public string Text { get; set; }
	}

	public class NCustomScaleDecorator
	{
		public List<NValueScaleLabel> Decorations { get; } = new List<NValueScaleLabel>();
	}

	public class NScaleLevel
	{
		public List<NCustomScaleDecorator> Decorators { get; } = new List<NCustomScaleDecorator>();
	}

	public class NScale
	{
		// four levels: the views put their custom labels on Levels[3]
		public List<NScaleLevel> Levels { get; } = new List<NScaleLevel> { new NScaleLevel(), new NScaleLevel(), new NScaleLevel(), new NScaleLevel() };
	}

	public class NAxisView { }

	public class NRangeAxisView : NAxisView
	{
		public NRangeAxisView() { }
		public NRangeAxisView(NRange1DD range) { Range = range; UseRangeBeginValue = UseRangeEndValue = true; }
		public NRange1DD Range { get; set; }
		public bool UseRangeBeginValue { get; set; }
		public bool UseRangeEndValue { get; set; }
	}

	public class NAxisConstLine
	{
		public NStrokeStyle StrokeStyle { get; set; } = new NStrokeStyle();
		public double Value { get; set; }
		/// <summary>
		/// This stub ignores both arguments. In the Nevron chart, this call chooses the walls on
		/// which the constant line is drawn.
		/// </summary>
		public void SetShowAtWall(ChartWallType wall, bool show) { }
	}

	public class NAxisCursor
	{
		public int BeginEndAxis { get; set; }
		public NStrokeStyle StrokeStyle { get; set; } = new NStrokeStyle();
		public MouseAction SynchronizeOnMouseAction { get; set; }
		public double Value { get; set; }
	}

	public class NAxisStripe
	{
		internal NAxisStripe(double from, double to) { From = from; To = to; }
		internal double From, To;
		public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.LightSteelBlue);
	}

	public class NAxisConstLineCollection : List<NAxisConstLine>
	{
		public NAxisConstLine Add() { var l = new NAxisConstLine(); Add(l); return l; }
	}

	public class NAxisStripeCollection : List<NAxisStripe>
	{
		public NAxisStripe Add(double from, double to) { var s = new NAxisStripe(from, to); Add(s); return s; }
	}

	public class NButtonVisibility
	{
		public bool Visible { get; set; } = true;
	}

	public class NScrollBar
	{
		public bool Visible { get; set; }
		public NButtonVisibility ResetButton { get; } = new NButtonVisibility();
	}

	public class NAxisMinorTickSnapper { }

	public class NAxis
	{
		readonly NChart m_chart;
		readonly bool m_horizontal;
		internal NAxis(NChart chart, bool horizontal) { m_chart = chart; m_horizontal = horizontal; }

		public NScaleConfigurator ScaleConfigurator { get; set; } = new NLinearScaleConfigurator();
		public NScale Scale { get; } = new NScale();
		public NAxisView View { get; set; }
		public bool Visible { get; set; } = true;
		public bool SynchronizeScaleWithConfigurator { get; set; } = true;
		public NAxisConstLineCollection ConstLines { get; } = new NAxisConstLineCollection();
		public List<NAxisCursor> Cursors { get; } = new List<NAxisCursor>();
		public NAxisStripeCollection Stripes { get; } = new NAxisStripeCollection();
		public List<NAxis> Slaves { get; } = new List<NAxis>();
		public NScrollBar ScrollBar { get; } = new NScrollBar();

		/// <summary>
		/// This stub's body is empty. In the Nevron chart, this call recomputes the axis scale, so
		/// here the painted ranges change only when the control is next painted.
		/// </summary>
		public void UpdateScale() { }

		/// <summary>The pixel position of a scale value in the chart as last painted.</summary>
		public float TransformScaleToModel(bool clampToRuler, double value)
		{
			var r = m_chart.PlotBounds;
			var range = m_horizontal ? m_chart.XRange : m_chart.YRange;
			double t = range.End == range.Begin ? 0 : (value - range.Begin) / (range.End - range.Begin);
			return m_horizontal ? (float)(r.Left + t * r.Width) : (float)(r.Bottom - t * r.Height);
		}
	}

	// ---- charts ----

	public class NChartWall
	{
		public NFillStyle FillStyle { get; set; }
	}

	public class NRangeSelection
	{
		public NRange1DD HorizontalAxisRange { get; set; } = new NRange1DD(0, 0);
		public int HorizontalAxisId { get; set; }
		public int VerticalAxisId { get; set; }
		public bool ZoomOutResetsAxis { get; set; }
		public NAxisMinorTickSnapper HorizontalValueSnapper { get; set; }
		/// <summary>
		/// This stub never raises either event, because its selection never changes. In the Nevron
		/// chart, they fire when the user zooms or pans through the range selection.
		/// </summary>
		public event EventHandler HorizontalAxisRangeChanged;
		public event EventHandler VerticalAxisRangeChanged;
		/// <summary>Always false: the stand-in does not zoom.</summary>
		public bool IsZoomIn() { return false; }
		public void ZoomOut() { }
	}

	public class NChart
	{
		readonly Dictionary<ChartWallType, NChartWall> m_walls = new Dictionary<ChartWallType, NChartWall>();
		readonly NAxis[] m_axes;

		public NChart()
		{
			// Only the five standard axes exist here, indexed as in StandardAxis. Any other id
			// passed to Axis(int) throws, unlike the Nevron chart, which also keeps custom axes
			// under their own ids.
			m_axes = new[] { new NAxis(this, false), new NAxis(this, true), new NAxis(this, false), new NAxis(this, true), new NAxis(this, true) };
			foreach (ChartWallType w in Enum.GetValues(typeof(ChartWallType))) m_walls[w] = new NChartWall();
		}

		public NSeriesCollection Series { get; } = new NSeriesCollection();
		public IEnumerable Axes { get { return m_axes; } }
		public NAxis Axis(StandardAxis axis) { return m_axes[(int)axis]; }
		public NAxis Axis(int id) { return m_axes[id]; }
		public NLegend DisplayOnLegend { get; set; }
		public BoundsMode BoundsMode { get; set; }
		public NPointL Location { get; set; }
		public NSizeL Size { get; set; }
		public bool Visible { get; set; } = true;
		public INPaintCallback PaintCallback { get; set; }
		public NFillStyle BackgroundFillStyle { get; set; }
		public NChartWall Wall(ChartWallType wall) { return m_walls[wall]; }
		public IEnumerable<NChartWall> Walls { get { return m_walls.Values; } }
		public List<NRangeSelection> RangeSelections { get; } = new List<NRangeSelection>();

		// set when painted
		internal RectangleF PlotBounds;
		internal NRange1DD XRange = new NRange1DD(0, 1), YRange = new NRange1DD(0, 1);
	}

	public class NCartesianChart : NChart { }

	public class NTextStyle
	{
		public NFontStyle FontStyle { get; set; } = new NFontStyle();
	}

	public class NFontStyle
	{
		public NLength EmSize { get; set; } = new NLength(10);
	}

	public class NLabel : NContentPanel
	{
		public NLabel(string text) { Text = text; }
		public string Text { get; set; }
		public NTextStyle TextStyle { get; } = new NTextStyle();
		public NSizeL Size { get; set; }
		public bool UseAutomaticSize { get; set; } = true;
		public ContentAlignment ContentAlignment { get; set; } = ContentAlignment.TopCenter;
		public NPointL Location { get; set; }
	}

	public class NLabelCollection : NChartElementCollection
	{
		public NLabel this[int index] { get { return (NLabel)m_items[index]; } }
		public NLabel AddHeader(string text) { var l = new NLabel(text); m_items.Add(l); return l; }
		internal IEnumerable<NLabel> All { get { return m_items.OfType<NLabel>(); } }
	}

	public class NLegendItemCellData
	{
		public string Text { get; set; }
		public object Tag { get; set; }
		public LegendMarkShape MarkShape { get; set; }
		public NStrokeStyle MarkLineStyle { get; set; } = new NStrokeStyle();
		public NStrokeStyle MarkBorderStyle { get; set; }
		public NFillStyle MarkFillStyle { get; set; }
	}

	public class NLegendData
	{
		public List<NLegendItemCellData> Items { get; } = new List<NLegendItemCellData>();
		public int ColCount { get; set; }
		public LegendExpandMode ExpandMode { get; set; }
	}

	public class NBorderStyle
	{
		public NLength Width { get; set; } = new NLength(1);
	}

	public class NLegend : NContentPanel
	{
		public NLegendData Data { get; } = new NLegendData();
		public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.White);
		public NBorderStyle HorizontalBorderStyle { get; } = new NBorderStyle();
		public NBorderStyle VerticalBorderStyle { get; } = new NBorderStyle();
		public NBorderStyle OuterTopBorderStyle { get; } = new NBorderStyle();
		public NBorderStyle OuterBottomBorderStyle { get; } = new NBorderStyle();
		public NBorderStyle OuterLeftBorderStyle { get; } = new NBorderStyle();
		public NBorderStyle OuterRightBorderStyle { get; } = new NBorderStyle();
		public LegendMode Mode { get; set; }
	}

	public class NLegendCollection : NChartElementCollection
	{
		public NLegend this[int index] { get { return (NLegend)m_items[index]; } }
		public void Add(NLegend legend) { m_items.Add(legend); }
	}

	public class NGuideline
	{
		/// <summary>
		/// The side is dropped in this stub and the targets are only stored, so no panel is
		/// aligned.
		/// </summary>
		public NGuideline(PanelSide side) { }
		public ArrayList Targets { get; } = new ArrayList();
	}

	public class NContentPanel
	{
		public bool Visible { get; set; } = true;
	}

	public class NRootPanel
	{
		public List<NGuideline> Guidelines { get; } = new List<NGuideline>();
	}

	/// <summary>What the chart control shows; printed by NPrintManager.</summary>
	public class NDocument
	{
		internal NDocument(NChartControl control) { Control = control; }
		internal NChartControl Control { get; private set; }
		public NRootPanel RootPanel { get; } = new NRootPanel();
	}

	public class NHitTestResult
	{
		public ChartElement ChartElement { get; internal set; }
		public NChart Chart { get; internal set; }
		public NSeriesBase Series { get; internal set; }
		public NLegendItemCellData LegendDataItem { get; internal set; }
	}
}
