/*
 * Writes an RTF document. Write wraps, in one outer brace pair, the header (control words, font
 * table, color table and an empty style section) followed by the TextBlocks content. The AddFont
 * and AddColor calls only fill the lists that the header reads, so they must come before Write.
 */
using System.Collections.Generic;
using System.IO;

namespace CylaTec.RTFDocuments
{
	public class Document : TextBlocks
	{
		public Document() : base() {	}

		public override void Write(TextWriter writer)
		{
			writer.Write('{');
			WriteHeader(writer);
			writer.WriteLine();
			base.Write(writer);
			writer.Write('}');
		}

		/// <summary>
		/// Returns the number of fonts after adding, so the first font added returns 1.
		/// </summary>
		public int AddFont(RTFFont font)
		{
			m_fonts.Add(font);
			return m_fonts.Count;
		}
		public int AddFont(string font)
		{
			RTFFont f = new RTFFont(font);
			m_fonts.Add(f);
			return m_fonts.Count;
		}
		/// <summary>
		/// Returns the count after adding. This equals the color's index in \colortbl, because
		/// WriteColors puts an empty entry at index 0, so the first color added is index 1.
		/// </summary>
		public int AddColor(RTFColor color)
		{
			m_colors.Add(color);
			return m_colors.Count;
		}
		public int AddColor(int red, int green, int blue)
		{
			RTFColor color = new RTFColor(red, green, blue);
			m_colors.Add(color);
			return m_colors.Count;
		}


		private void WriteHeader(TextWriter writer)
		{
			writer.Write(@"\rtf1\ansi\deff0\deflang1033\deflang1036\deftab708\windowctrl");
			
			WriteFonts(writer);
			WriteColors(writer);
			WriteStyles(writer);

		}

		private void WriteStyles(TextWriter writer)
		{
		}

		private void WriteColors(TextWriter writer)
		{
			// The bare ';' is the empty entry that takes color index 0.
			writer.Write(@"{\colortbl ;");
			for (int i = 0; i < m_colors.Count; ++i)
			{
				writer.Write(@"\red");
				writer.Write(m_colors[i].red);
				writer.Write(@"\green");
				writer.Write(m_colors[i].green);
				writer.Write(@"\blue");
				writer.Write(m_colors[i].blue);
				writer.Write(';');
			}
			writer.Write('}');
		}

		private void WriteFonts(TextWriter writer)
		{

			writer.Write(@"{\fonttbl");
			
			// With no fonts added, a single \f0 entry is written so that \deff0 still refers to a
			// font.
			if (m_fonts.Count == 0)
			{
				writer.Write(@"{\f0\Arial;}");
			}
			else
			{
				for (int i = 0; i < m_fonts.Count; ++i)
				{
					writer.Write(@"{\f");
					writer.Write(i);
					writer.Write('\\');
					writer.Write(m_fonts[i].family);
					writer.Write(";}");
				}
			}
			writer.Write('}');		
		}



		public class RTFColor
		{
			public int red;
			public int green;
			public int blue;

			public RTFColor(int r, int g, int b)
			{
				red = r;
				green = g;
				blue = b;
			}
		}

		public class RTFFont
		{
			public string family;

			public RTFFont(string family)
			{
				this.family = family;
			}
		}


		List<RTFColor> m_colors = new List<RTFColor>();
		List<RTFFont> m_fonts = new List<RTFFont>();
	}
}
