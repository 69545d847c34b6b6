// Stand-in for the commercial Nevron graphics core (namespace Nevron.GraphicsCore): plain value types for
// lengths, sizes, ranges, fill and stroke styles, holding what the callers set; painting reads them.
using System;
using System.Drawing;

namespace Nevron.GraphicsCore
{
	public enum BoundsMode { None, Fit, Fill, Stretch }
	public enum FontStyleEx { Regular, Bold, Italic, Underline, Strikeout }
	public enum GradientStyle { Horizontal, Vertical }
	public enum GradientVariant { Variant1, Variant2, Variant3, Variant4 }
	public enum LinePattern { Solid, Dot, Dash, DashDot, DashDotDot, Dot1, Square2 }
	public enum NGraphicsUnit { Pixel, Point }
	public enum NRelativeUnit { ParentPercentage }
	public enum PointShape { Bar, Cross, XCross, Sphere, Star4 }

	/// <summary>A length in pixels, or a percentage of the parent when Relative.</summary>
	public struct NLength
	{
		public static readonly NLength Empty = new NLength(0);
		internal float Value;
		internal bool Relative;
		public NLength(float value) { Value = value; Relative = false; }
		/// <summary>
		/// The unit is ignored, so points count as pixels here, unlike Nevron.
		/// </summary>
		public NLength(float value, NGraphicsUnit unit) { Value = value; Relative = false; }
		public NLength(float value, NRelativeUnit unit) { Value = value; Relative = true; }
		/// <summary>Pixels, with a relative length taken as a percentage of parent.</summary>
		internal float ToPixels(float parent) { return Relative ? Value * parent / 100f : Value; }
	}

	public class NPointL
	{
		internal NLength X, Y;
		public NPointL(NLength x, NLength y) { X = x; Y = y; }
	}

	public class NSizeL
	{
		internal NLength Width, Height;
		public NSizeL(NLength width, NLength height) { Width = width; Height = height; }
	}

	public class NSize
	{
		internal int Width, Height;
		public NSize(int width, int height) { Width = width; Height = height; }
	}

	public class NRange1DD
	{
		public double Begin, End;
		public NRange1DD(double begin, double end) { Begin = begin; End = end; }
	}

	public class NArgbColor
	{
		internal Color Color;
		public NArgbColor(byte a, byte r, byte g, byte b) { Color = Color.FromArgb(a, r, g, b); }
	}

	public abstract class NFillStyle
	{
		internal float TransparencyPercent;
		public void SetTransparencyPercent(float percent) { TransparencyPercent = percent; }
		/// <summary>The colour painting uses, with the transparency applied.</summary>
		internal abstract Color GetPaintColor();
		protected Color Apply(Color c) { return Color.FromArgb((int)(c.A * (100 - TransparencyPercent) / 100f), c); }
	}

	public class NColorFillStyle : NFillStyle
	{
		public Color Color;
		public NColorFillStyle() { Color = Color.White; }
		public NColorFillStyle(Color color) { Color = color; }
		internal override Color GetPaintColor() { return Apply(Color); }
	}

	public class NGradientFillStyle : NFillStyle
	{
		readonly NArgbColor m_begin;
		/// <summary>
		/// This stub keeps only the begin colour and paints it flat, ignoring style, variant and
		/// end colour; Nevron paints a gradient between the two.
		/// </summary>
		public NGradientFillStyle(GradientStyle style, GradientVariant variant, NArgbColor begin, NArgbColor end) { m_begin = begin; }
		internal override Color GetPaintColor() { return Apply(m_begin.Color); }
	}

	public class NStrokeStyle
	{
		public Color Color = Color.Black;
		public NLength Width = new NLength(1);
		public LinePattern Pattern;
		public NStrokeStyle() { }
		public NStrokeStyle(Color color) { Color = color; }
		public NStrokeStyle(int width, Color color, LinePattern pattern, int factor, int pixel) { Width = new NLength(width); Color = color; Pattern = pattern; }
	}
}
