/*
 * RTF formatting items. Each one writes a single control word to a TextWriter, ending with a space
 * so that the following text is not read as part of the word. The font and color items carry table
 * indexes. Bold, italic and underline choose between an "on" word and an explicit "off" word, so
 * either state can be forced inside a group.
 */
using System.IO;

namespace CylaTec.RTFDocuments
{
	public class FontFamily : ITextDecorator, ITextItem
	{
		/// <summary>
		/// ifont is the 1-based index returned by Document.AddFont; RTF \f numbers start at 0.
		/// </summary>
		public FontFamily(int ifont)
		{
			m_iFont = ifont;
		}
		private int m_iFont;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			writer.Write(@"\f");
			// For example, ifont 3 writes \f2.
			writer.Write(m_iFont - 1);
			writer.Write(' ');
		}
		#endregion
	}
	public class FontSize : ITextDecorator, ITextItem
	{
		public FontSize(double pts)
		{
			this.m_pt = pts;
		}
		private double m_pt;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			writer.Write(@"\fs");
			// RTF \fs counts half-points, and the cast truncates. 10.5 pt writes \fs21, while 10.3
			// pt writes \fs20.
			writer.Write(((int)(m_pt*2)));
			writer.Write(' ');
		}
		#endregion
	}
	public class Bold : ITextDecorator, ITextItem
	{
		public Bold(bool bold)
		{
			m_bold = bold;
		}
		private bool m_bold;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			if (m_bold)
				writer.Write(@"\b ");
			else
				writer.Write(@"\b0 ");
		}
		#endregion
	}
	public class Italic : ITextDecorator, ITextItem
	{
		public Italic(bool italic)
		{
			m_italic = italic;
		}

		private bool m_italic;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			if (m_italic)
				writer.Write(@"\i ");
			else
				writer.Write(@"\i0 ");
		}
		#endregion
	}
	public class Underline : ITextDecorator, ITextItem
	{
		public Underline(bool underline)
		{
			m_underline = underline;
		}

		private bool m_underline;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			if (m_underline)
				writer.Write(@"\ul ");
			else
				writer.Write(@"\ulnone ");
		}
		#endregion
	}
	public class ForeColor : ITextDecorator, ITextItem
	{
		public ForeColor(int iColor)
		{
			m_iColor = iColor;
		}
		private int m_iColor;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			writer.Write(@"\cf");
			// Unlike FontFamily, the index is written unchanged, so the caller passes the 0-based
			// color table position.
			writer.Write(m_iColor);
			writer.Write(' ');
		}
		#endregion
	}
	public class BackColor : ITextDecorator, ITextItem
	{
		public BackColor(int iColor)
		{
			m_iColor = iColor;
		}
		private int m_iColor;
		#region ITextDecorator implementation
		public void Write(TextWriter writer)
		{
			writer.Write(@"\highlight");
			// \highlight takes a color table index, which is written unchanged as with ForeColor.
			writer.Write(m_iColor);
			writer.Write(' ');
		}
		#endregion
	}

}
