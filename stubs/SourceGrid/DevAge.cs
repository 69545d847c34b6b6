// Stand-in for the DevAge drawing library that comes with SourceGrid (namespaces DevAge.Drawing and
// DevAge.Drawing.VisualElements): text alignment, cell borders and backgrounds the grid paints with.
using System.Drawing;

namespace DevAge.Drawing
{
	public enum ContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

	public enum RectanglePartType { None, ContentArea, LeftBorder, TopBorder, RightBorder, BottomBorder }

	public class BorderLine
	{
		public BorderLine(Color color, int width) { Color = color; Width = width; }
		public Color Color { get; private set; }
		public int Width { get; private set; }
	}

	/// <summary>The borders of a rectangle: the vertical one left and right, the horizontal one top and bottom.</summary>
	public class RectangleBorder
	{
		readonly BorderLine m_horizontal, m_vertical;
		public RectangleBorder(BorderLine horizontal, BorderLine vertical) { m_horizontal = horizontal; m_vertical = vertical; }

		/// <summary>Which border (or the content) of the rectangle the point is on; distanceFromBorder is its distance from that border.</summary>
		public RectanglePartType GetPointPartType(Rectangle rect, Point point, out float distanceFromBorder)
		{
			distanceFromBorder = 0;
			if (!rect.Contains(point)) return RectanglePartType.None;
			int left = point.X - rect.Left, right = rect.Right - 1 - point.X, top = point.Y - rect.Top, bottom = rect.Bottom - 1 - point.Y;
			if (left < m_vertical.Width) { distanceFromBorder = left; return RectanglePartType.LeftBorder; }
			if (right < m_vertical.Width) { distanceFromBorder = right; return RectanglePartType.RightBorder; }
			if (top < m_horizontal.Width) { distanceFromBorder = top; return RectanglePartType.TopBorder; }
			if (bottom < m_horizontal.Width) { distanceFromBorder = bottom; return RectanglePartType.BottomBorder; }
			return RectanglePartType.ContentArea;
		}
	}
}

namespace DevAge.Drawing.VisualElements
{
	/// <summary>A background of one colour.</summary>
	public class BackgroundSolid
	{
		public BackgroundSolid(Color color) { BackColor = color; }
		public Color BackColor { get; set; }
	}

	/// <summary>The text a view paints.</summary>
	public class TextGDI
	{
		public string Value { get; set; }
	}
}
