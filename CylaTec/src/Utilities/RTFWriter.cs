using System.Collections.Generic;
using System.IO;

namespace CylaTec.Utilities
{
    /// <summary>
    /// Streams RTF control words straight to the TextWriter. The font and color tables are written
    /// only in Open, so AddFont and AddColor must come first.
    /// </summary>
    public class RTFWriter
    {
        public class RTFColor
        {
            public int red;
            public int green;
            public int blue;

            public RTFColor(int r, int g, int b)
            {
                this.red = r;
                this.green = g;
                this.blue = b;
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

        public class RTFRow
        {
            public bool border = true;
            public bool autofit;
            public int trgaph = 60;
            public int defcellwith = 1500;
            private List<RTFCell> m_cells = new List<RTFCell>();

            public RTFCell AddCell() 
            {
                return AddCell(defcellwith);
            }

            /// <summary>
            /// pos is the cumulative right edge in twips. Widths 1500, 1500 and 2000 give cellx
            /// values 1500, 3000 and 5000.
            /// </summary>
            public RTFCell AddCell(int width) 
            {
                RTFCell c = new RTFCell();
                if (m_cells.Count == 0)
                    c.pos = width;
                else
                    c.pos = m_cells[m_cells.Count - 1].pos + width;
                // Copies the row's current border setting, so changing border later does not
                // affect cells already added.
                c.border = this.border;
                m_cells.Add(c);
                return c;
            }

            public IList<RTFCell> Cells
            {
                get { return m_cells.AsReadOnly(); }
            }
        }

        public class RTFCell
        {
            public bool border;
            public int pos;
        }

        private List<RTFColor> m_colors = new List<RTFColor>();
        private List<RTFFont> m_fonts = new List<RTFFont>();
        private readonly TextWriter m_writer;

        public RTFWriter(TextWriter writer)
        {
            m_writer = writer;
        }

        public TextWriter WTextWriter
        {
            get { return m_writer; }
        }

        public RTFWriter AddText(string txt)
        {
            if (txt != null)
                m_writer.Write(txt.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}"));
            return this;
        }

        public RTFWriter AddText(object obj)
        {
            if (obj != null)
                m_writer.Write(obj);
            return this;
        }

        public RTFWriter NewLine()
        {
            m_writer.Write("\\line ");
            return this;
        }

        public RTFWriter NewLine(int n)
        {
            for (int i = 0; i < n; i++)
                m_writer.Write("\\line ");
            return this;
        }

        public RTFWriter StartParagraph()
        {
            return this.StartParagraph(false);
        }

        public RTFWriter StartParagraph(bool cell)
        {
            m_writer.Write("\\pard ");
            if (cell)
                m_writer.Write("\\intbl ");
            return this;
        }

        public RTFWriter EndParagraph()
        {
            m_writer.Write("\\par ");
            return this;
        }

        public RTFWriter StartItem()
        {
            m_writer.Write('{');
            return this;
        }

        public RTFWriter EndItem()
        {
            m_writer.Write('}');
            return this;
        }

        public RTFWriter StartRow(RTFRow row)
        {
            m_writer.Write("\\trowd ");
            if (row.autofit)
                m_writer.Write("\\trautofit1 ");
            if (row.trgaph > 0)
            {
                m_writer.Write("\\trgaph");
                m_writer.Write(row.trgaph);
                m_writer.Write(' ');
            }
            if (row.border)
            {
                m_writer.Write("\\trbrdrt \\brdrs \\brdrw10 ");
                m_writer.Write("\\trbrdrl \\brdrs \\brdrw10 ");
                m_writer.Write("\\trbrdrb \\brdrs \\brdrw10 ");
                m_writer.Write("\\trbrdrr \\brdrs \\brdrw10 ");
            }
            // Cell definitions are written in order of addition, as the increasing cellx positions
            // require.
            foreach (RTFCell cell in row.Cells)
            {
                if (cell.border)
                {
                    m_writer.Write("\\clbrdrt \\brdrs \\brdrw10 ");
                    m_writer.Write("\\clbrdrl \\brdrs \\brdrw10 ");
                    m_writer.Write("\\clbrdrb \\brdrs \\brdrw10 ");
                    m_writer.Write("\\clbrdrr \\brdrs \\brdrw10 ");
                }
                // A cell with no positive position gets no cellx.
                if (cell.pos > 0)
                {
                    m_writer.Write("\\cellx");
                    m_writer.Write(cell.pos);
                    m_writer.Write(' ');
                }
            }
            return this;
        }

        public RTFWriter EndRow()
        {
            m_writer.Write("\\row ");
            m_writer.WriteLine();
            return this;
        }

        public RTFWriter NextCell()
        {
            m_writer.Write("\\cell ");
            return this;
        }

        /// <summary>
        /// Font indices from AddFont start at 1, while RTF \f numbers start at 0, hence the - 1.
        /// </summary>
        public RTFWriter SetFont(int ifont)
        {
            m_writer.Write("\\f");
            m_writer.Write(ifont - 1);
            m_writer.Write(' ');
            return this;
        }

        public RTFWriter SetBold(bool bold)
        {
            if (bold)
                m_writer.Write("\\b ");
            else
                m_writer.Write("\\b0 ");
            return this;
        }

        public RTFWriter SetItalic(bool italic)
        {
            if (italic)
                m_writer.Write("\\i ");
            else
                m_writer.Write("\\i0 ");
            return this;
        }

        public RTFWriter SetUnderline(bool underline)
        {
            if (underline)
                m_writer.Write("\\ul ");
            else
                m_writer.Write("\\ulnone ");
            return this;
        }

        /// <summary>
        /// Sets a new font color.
        /// </summary>
        /// <param name="ifontcolor">Defines the color's index in the color table.</param>
        /// <returns></returns>
        public RTFWriter SetFontColor(int ifontcolor)
        {
            // The color table starts with an empty entry, so the 1-based indices from AddColor map
            // directly onto \cf.
            m_writer.Write("\\cf");
            m_writer.Write(ifontcolor);
            m_writer.Write(' ');
            return this;
        }

        /// <summary>
        /// Sets a new backgroung color.
        /// </summary>
        /// <param name="ibackcolor">Defines the color's index in the color table.</param>
        /// <returns></returns>
        public RTFWriter SetBackColor(int ibackcolor)
        {
            m_writer.Write("\\highlight");
            m_writer.Write(ibackcolor);
            m_writer.Write(' ');
            return this;
        }

        public RTFWriter SetFontSize(int hpoints)
        {
            m_writer.Write("\\fs");
            m_writer.Write(hpoints);
            m_writer.Write(' ');
            return this;
        }

        /// <summary>
        /// Sets a new font formatting.
        /// </summary>
        /// <param name="ifont">Defines the font's index in the font table. Zero or negative values does not change the font.</param>
        /// <param name="fontSize">Sets a new font size. Zero or negative values does not change the font size.</param>
        /// <param name="ifontcolor">Defines the font color's index in the color table. 
        /// Zero or negative values does not change the font color.</param>
        /// <param name="ibackcolor">Defines the background color's index in the color table. 
        /// Zero or negative values does not change the font bakcground color.</param>
        /// <param name="bold">Defines if the font must use bold. When <i>false</i> ignore
        /// previews bold formating.</param>
        /// <param name="underline">Defines if the font must use underline. When <i>false</i> ignore
        /// previews underline formating.</param>
        /// <param name="italic">Defines if the font must use italic. When <i>false</i> ignore
        /// previews italic formating.</param>
        /// <returns></returns>
        public RTFWriter SetFormatting(int ifont, int fontSize, int ifontcolor, int ibackcolor, bool bold, bool underline, bool italic)
        {
            // Only positive values are written. False flags emit nothing, so earlier bold, italic
            // or underline stay in effect until ResetFormatting.
            if (ifont > 0)
            {
                m_writer.Write("\\f");
                m_writer.Write(ifont - 1);
                m_writer.Write(' ');
            }
            if (fontSize > 0)
            {
                m_writer.Write("\\fs");
                m_writer.Write(fontSize);
                m_writer.Write(' ');
            }
            if (ibackcolor > 0)
            {
                m_writer.Write("\\highlight");
                m_writer.Write(ibackcolor);
                m_writer.Write(' ');
            }
            if (ifontcolor > 0)
            {
                m_writer.Write("\\cf");
                m_writer.Write(ifontcolor);
                m_writer.Write(' ');
            }
            if (bold)
                m_writer.Write("\\b ");
            if (italic)
                m_writer.Write("\\i ");
            if (underline)
                m_writer.Write("\\ul ");
            return this;
        }

        public RTFWriter ResetFormatting()
        {
            m_writer.Write("\\plain ");
            return this;
        }

        /// <summary>
        /// Adds a font and returns its index.
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        public int AddFont(RTFFont font)
        {
            m_fonts.Add(font);
            // Returns a 1-based index, which SetFont and SetFormatting expect.
            return m_fonts.Count;
        }

        /// <summary>
        /// Adds a color and returns it's index.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public int AddColor(RTFColor color)
        {
            m_colors.Add(color);
            // Returns a 1-based index, which matches the empty first entry of the color table.
            return m_colors.Count;
        }

        /// <summary>
        /// Adds a new RTF color.
        /// </summary>
        /// <param name="red">The red component varying from 0 to 255.</param>
        /// <param name="green">The green component varying from 0 to 255.</param>
        /// <param name="blue">The blue component varying from 0 to 255.</param>
        /// <returns></returns>
        public int AddColor(int red, int green, int blue)
        {
            m_colors.Add(new RTFColor(red, green, blue));
            return m_colors.Count;
        }

        /// <summary>
        /// This must be called after every AddFont and AddColor, because the tables are written
        /// only here. Close must pair with it.
        /// </summary>
        public void Open()
        {
            m_writer.Write('{');
            this.WriteHeader();
        }

        public void Close()
        {
            m_writer.Write('}');
        }

        private void WriteHeader()
        {
            m_writer.Write("\\rtf1\\ansi\\deff0\\deflang1033\\deftab708\\windowctrl");
            this.WriteFonts();
            this.WriteColors();
            this.WriteStyles();
        }

        private void WriteStyles()
        {
        }

        private void WriteColors()
        {
            // The leading ';' makes an empty entry 0, which is the "auto" color.
            m_writer.Write("{\\colortbl ;");
            for (int i = 0; i < m_colors.Count; i++)
            {
                m_writer.Write("\\red");
                m_writer.Write(m_colors[i].red);
                m_writer.Write("\\green");
                m_writer.Write(m_colors[i].green);
                m_writer.Write("\\blue");
                m_writer.Write(m_colors[i].blue);
                m_writer.Write(";");
            }
            m_writer.Write('}');
        }

        private void WriteFonts()
        {
            m_writer.Write("{\\fonttbl");
            // With no fonts registered, a single default font is emitted as f0.
            if (m_fonts.Count == 0)
                m_writer.Write("{\\f0\\Arial;}");
            else
            {
                for (int i = 0; i < m_fonts.Count; i++)
                {
                    m_writer.Write("{\\f");
                    m_writer.Write(i);
                    m_writer.Write('\\');
                    m_writer.Write(m_fonts[i].family);
                    m_writer.Write(";}");
                }
            }

            m_writer.Write('}');
        }
    }
}
