// Stand-in for the commercial Nevron UI base (namespace Nevron.UI): the styles, paddings and popup
// settings the callers set on controls; kept as plain values.
using System.Drawing;
using Nevron.GraphicsCore;

namespace Nevron.UI
{
	public enum BorderStyle3D { Flat, Etched, ThinEmbedded }
	public enum ItemStyle { Standard, Truncated }
	public enum PopupPlacement { TopLeft, Center, ScreenCenter }
	public enum PopupSizeStyle { AutoSize, HostedControlSize, Resizable }
	public enum TextRenderMode { Default, GDI }

	public class NPadding
	{
		readonly int m_all;
		public NPadding(int all) { m_all = all; }
		public static implicit operator System.Windows.Forms.Padding(NPadding p) { return new System.Windows.Forms.Padding(p.m_all); }
	}

	public class NPopupAnimationInfo
	{
		/// <summary>The popup is shown without animation.</summary>
		public NPopupAnimationInfo(int steps, int interval, bool enabled, bool fade) { }
	}

	public class NStandard3DFrameStyle
	{
		public NStandard3DFrameStyle(BorderStyle3D style, Color c1, Color c2, Color c3, Color c4) { }
	}

	public class NThemeFontInfo
	{
		public NThemeFontInfo(string name, float size, FontStyleEx style) { }
	}
}
