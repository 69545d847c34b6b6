// Stand-in for the commercial Nevron chart control (namespace Nevron.Chart.WinForm; NPrintManager in
// Nevron.Chart): a WinForms control that paints each chart's line series as lines, bar series as bars,
// area series as filled areas and point series as dots (System.Drawing in OnPaint), in a frame labelled
// with its value ranges; the interactive tools are kept in the controller and do nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
	/// <summary>Prints the chart control's picture.</summary>
	public class NPrintManager
	{
		readonly NDocument m_document;
		readonly PrintDocument m_print = new PrintDocument();
		public NPrintManager(NDocument document)
		{
			m_document = document;
			m_print.PrintPage += (s, e) =>
			{
				var c = m_document.Control;
				using (var bmp = new Bitmap(Math.Max(1, c.Width), Math.Max(1, c.Height)))
				{
					c.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
					e.Graphics.DrawImage(bmp, e.MarginBounds.Location);
				}
			};
		}
		public void ShowPrintDialog() { using (var d = new PrintDialog { Document = m_print }) if (d.ShowDialog() == DialogResult.OK) m_print.Print(); }
		public void ShowPrintPreview() { using (var d = new PrintPreviewDialog { Document = m_print }) d.ShowDialog(); }
		public void ShowPageSetupDialog() { using (var d = new PageSetupDialog { Document = m_print }) d.ShowDialog(); }
	}
}

namespace Nevron.Chart.WinForm
{
	[Flags]
	public enum MouseAction { None = 0, Click = 1, MouseDrag = 2 }

	[Serializable]
	public class NState { }

	public class NTool { }
	public class NAxisScrollTool : NTool { }
	public class NDataCursorTool : NTool { }
	public class NDataPanTool : NTool { }
	public class NSelectorTool : NTool { }

	public class NDataZoomTool : NTool
	{
		public int MinSelectedAreaSize { get; set; }
		/// <summary>Never raised: the stand-in does not zoom.</summary>
		public event EventHandler EndDrag;
	}

	public class NTooltipTool : NTool
	{
		public int AutoPopDelay { get; set; }
		public int InitialDelay { get; set; }
		public int ReshowDelay { get; set; }
	}

	public class NController
	{
		public List<NTool> Tools { get; } = new List<NTool>();
		public List<NChart> Selection { get; } = new List<NChart>();
	}

	public class NBackgroundStyle
	{
		public NFillStyle FillStyle { get; set; }
	}

	/// <summary>Saves the control's picture to a file the user picks.</summary>
	public class NImageExporter
	{
		readonly Control m_control;
		internal NImageExporter(Control control) { m_control = control; }
		public void ShowDialog()
		{
			using (var d = new SaveFileDialog { Filter = "PNG image|*.png" })
			{
				if (d.ShowDialog() != DialogResult.OK) return;
				using (var bmp = new Bitmap(Math.Max(1, m_control.Width), Math.Max(1, m_control.Height)))
				{
					m_control.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
					bmp.Save(d.FileName, System.Drawing.Imaging.ImageFormat.Png);
				}
			}
		}
	}

	public class NChartCollection : NChartElementCollection
	{
		public NChart this[int index] { get { return (NChart)m_items[index]; } }
		public void Add(NChart chart) { m_items.Add(chart); }
		internal IEnumerable<NChart> All { get { return m_items.OfType<NChart>(); } }
	}

	public class NChartControl : Control
	{
		public NChartControl()
		{
			DoubleBuffered = true;
			BackColor = Color.White;
			Charts.Add(new NCartesianChart());
			Legends.Add(new NLegend());
			Document = new NDocument(this);
			ImageExporter = new NImageExporter(this);
		}

		public NChartCollection Charts { get; } = new NChartCollection();
		public NLabelCollection Labels { get; } = new NLabelCollection();
		public NLegendCollection Legends { get; } = new NLegendCollection();
		public NDocument Document { get; private set; }
		public NController Controller { get; } = new NController();
		public NBackgroundStyle BackgroundStyle { get; } = new NBackgroundStyle();
		public NImageExporter ImageExporter { get; private set; }
		public NState State { get; set; }
		public bool AutoRefresh { get; set; }
		public Keys[] InputKeys { get; set; }

		/// <summary>The data point or series drawn nearest (within 4 pixels) to the point, else the plot area or background.</summary>
		public NHitTestResult HitTest(int x, int y)
		{
			// Only the background, the plot area and data points are told apart here, so Series is
			// set only for a data point and LegendDataItem is never set. The Nevron control also
			// reports axes, titles and legend items.
			var result = new NHitTestResult { ChartElement = ChartElement.ChartBackground };
			foreach (var chart in Charts.All.Where(c => c.Visible))
			{
				if (!chart.PlotBounds.Contains(x, y)) continue;
				result.Chart = chart;
				result.ChartElement = ChartElement.PlotArea;
				foreach (var s in chart.Series.All)
				{
					foreach (var p in Points(chart, s))
					{
						bool hit = s is NBarSeries ? Math.Abs(p.X - x) <= BarWidth(chart, (NBarSeries)s) / 2 && y >= Math.Min(p.Y, Baseline(chart)) && y <= Math.Max(p.Y, Baseline(chart))
							: Math.Abs(p.X - x) <= 4 && Math.Abs(p.Y - y) <= 4;
						if (hit) { result.ChartElement = ChartElement.DataPoint; result.Series = s; return result; }
					}
				}
			}
			return result;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			var back = BackgroundStyle.FillStyle;
			g.Clear(back != null ? back.GetPaintColor() : BackColor);
			float top = 4;
			foreach (var label in Labels.All.Where(l => l.Visible && !string.IsNullOrEmpty(l.Text)))
			{
				var size = g.MeasureString(label.Text, Font);
				g.DrawString(label.Text, Font, Brushes.Black, (Width - size.Width) / 2, top);
				top += size.Height;
			}
			foreach (var chart in Charts.All.Where(c => c.Visible))
				PaintChart(g, chart, top);
			base.OnPaint(e);
		}

		void PaintChart(Graphics g, NChart chart, float top)
		{
			RectangleF r;
			if (chart.Location != null && chart.Size != null)
				r = new RectangleF(chart.Location.X.ToPixels(Width), chart.Location.Y.ToPixels(Height), chart.Size.Width.ToPixels(Width), chart.Size.Height.ToPixels(Height));
			else
				r = new RectangleF(50, top + 10, Width - 70, Height - top - 40);
			if (r.Width <= 1 || r.Height <= 1) return;
			chart.PlotBounds = r;
			chart.XRange = Range(chart, true);
			chart.YRange = Range(chart, false);

			if (chart.BackgroundFillStyle != null)
				using (var b = new SolidBrush(chart.BackgroundFillStyle.GetPaintColor())) g.FillRectangle(b, r);
			g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
			DrawRangeLabels(g, chart, r);

			var state = g.Save();
			g.SetClip(r);
			foreach (var s in chart.Series.All.OfType<NBarSeries>())
			{
				float w = BarWidth(chart, s), y0 = Baseline(chart);
				using (var b = new SolidBrush(s.FillStyle.GetPaintColor()))
					foreach (var p in Points(chart, s))
						g.FillRectangle(b, p.X - w / 2, Math.Min(p.Y, y0), w, Math.Abs(p.Y - y0));
			}
			foreach (var s in chart.Series.All.OfType<NAreaSeries>())
			{
				float y0 = Baseline(chart);
				var pts = Points(chart, s).Where(p => !float.IsNaN(p.Y)).ToList();
				if (pts.Count < 2) continue;
				pts.Insert(0, new PointF(pts[0].X, y0));
				pts.Add(new PointF(pts[pts.Count - 1].X, y0));
				using (var b = new SolidBrush(s.FillStyle.GetPaintColor())) g.FillPolygon(b, pts.ToArray());
			}
			foreach (var s in chart.Series.All.Where(x => !(x is NBarSeries) && !(x is NAreaSeries)))
			{
				var pts = Points(chart, s).ToList();
				if (s is NPointSeries)
				{
					float size = ((NPointSeries)s).Size.ToPixels(r.Width);
					using (var b = new SolidBrush(s.FillStyle.GetPaintColor()))
						foreach (var p in pts) g.FillRectangle(b, p.X - size / 2, p.Y - size / 2, size, size);
					continue;
				}
				using (var pen = new Pen(s.BorderStyle.Color, Math.Max(1f, s.BorderStyle.Width.Value)))
				{
					pen.DashStyle = s.BorderStyle.Pattern == LinePattern.Solid ? DashStyle.Solid : s.BorderStyle.Pattern == LinePattern.Dash ? DashStyle.Dash : DashStyle.Dot;
					// a missing value (NaN) breaks the line
					var run = new List<PointF>();
					foreach (var p in pts.Concat(new[] { new PointF(float.NaN, float.NaN) }))
					{
						if (float.IsNaN(p.Y) || float.IsNaN(p.X)) { if (run.Count > 1) g.DrawLines(pen, run.ToArray()); run.Clear(); }
						else run.Add(p);
					}
				}
			}
			g.Restore(state);
			// OnBeforePaint is never called in this stub, and OnAfterPaint gets null in place of
			// the panel. The Nevron control passes the panel being painted to both.
			if (chart.PaintCallback != null) chart.PaintCallback.OnAfterPaint(null, new NPanelPaintEventArgs(g));
		}

		void DrawRangeLabels(Graphics g, NChart chart, RectangleF r)
		{
			Func<NAxis, double, string> text = (axis, v) => axis.ScaleConfigurator.LabelValueFormatter != null ? axis.ScaleConfigurator.LabelValueFormatter.FormatValue(v) : v.ToString("G4");
			var xa = chart.Axis(StandardAxis.PrimaryX);
			var ya = chart.Axis(StandardAxis.PrimaryY);
			if (ya.Visible)
			{
				var s = text(ya, chart.YRange.End); g.DrawString(s, Font, Brushes.Black, r.Left - g.MeasureString(s, Font).Width - 2, r.Top);
				s = text(ya, chart.YRange.Begin); g.DrawString(s, Font, Brushes.Black, r.Left - g.MeasureString(s, Font).Width - 2, r.Bottom - Font.Height);
			}
			if (xa.Visible)
			{
				g.DrawString(text(xa, chart.XRange.Begin), Font, Brushes.Black, r.Left, r.Bottom + 2);
				var s = text(xa, chart.XRange.End); g.DrawString(s, Font, Brushes.Black, r.Right - g.MeasureString(s, Font).Width, r.Bottom + 2);
			}
		}

		static double X(NSeries s, int i)
		{
			var xy = s as NXYScatterSeries;
			return xy != null && xy.UseXValues && i < xy.XValues.Count ? xy.XValues.Get(i) : i;
		}

		/// <summary>The x or y range of the chart: the axis view's range where set, else the data's (bars keep 0 in it).</summary>
		static NRange1DD Range(NChart chart, bool horizontal)
		{
			double min = double.PositiveInfinity, max = double.NegativeInfinity;
			foreach (var s in chart.Series.All)
				for (int i = 0; i < s.Values.Count; i++)
				{
					double v = horizontal ? X(s, i) : s.Values.Get(i);
					if (double.IsNaN(v) || double.IsInfinity(v)) continue;
					min = Math.Min(min, v); max = Math.Max(max, v);
					if (!horizontal && (s is NBarSeries || s is NAreaSeries)) { min = Math.Min(min, 0); max = Math.Max(max, 0); }
				}
			if (horizontal && chart.Series.All.OfType<NBarSeries>().Any()) { min -= 0.5; max += 0.5; }
			if (min > max) { min = 0; max = 1; }
			if (min == max) { min -= 1; max += 1; }
			var view = chart.Axis(horizontal ? StandardAxis.PrimaryX : StandardAxis.PrimaryY).View as NRangeAxisView;
			if (view != null && view.Range != null)
			{
				if (view.UseRangeBeginValue) min = view.Range.Begin;
				if (view.UseRangeEndValue) max = view.Range.End;
			}
			return new NRange1DD(min, max);
		}

		static IEnumerable<PointF> Points(NChart chart, NSeries s)
		{
			var xa = chart.Axis(StandardAxis.PrimaryX);
			var ya = chart.Axis(StandardAxis.PrimaryY);
			for (int i = 0; i < s.Values.Count; i++)
				yield return new PointF(xa.TransformScaleToModel(false, X(s, i)), ya.TransformScaleToModel(false, s.Values.Get(i)));
		}

		static float Baseline(NChart chart)
		{
			var y = chart.YRange;
			return chart.Axis(StandardAxis.PrimaryY).TransformScaleToModel(false, Math.Max(y.Begin, Math.Min(0, y.End)));
		}

		/// <summary>The bar width set in pixels, else a share of the space per point.</summary>
		static float BarWidth(NChart chart, NBarSeries s)
		{
			if (s.BarWidth.Value > 0) return s.BarWidth.ToPixels(chart.PlotBounds.Width);
			int n = Math.Max(1, s.Values.Count);
			int bars = Math.Max(1, chart.Series.All.OfType<NBarSeries>().Count());
			return Math.Max(1f, chart.PlotBounds.Width / n * 0.8f / bars);
		}
	}
}
