using System.Text;

namespace CylaTec.Utilities
{
    /// <summary>
    /// HTMLStream is a class that handles a stream of text to be outputed in HTML format. Basically
    /// this class has methods to facilitate the writing of of an HTML document.
    /// </summary>
    public class HTMLStream
    {
        /// <summary>
        /// All output builds up in memory until ToString is called.
        /// </summary>
        private StringBuilder m_builder = new StringBuilder();
        private int m_border = 1;

        public HTMLStream() { }

        /// <summary>
        /// Adds a text.
        /// </summary>
        /// <param name="txt">The text to be added.</param>
        public void AddText(string txt)
        {
            // Text is added unescaped, so markup in txt passes straight into the HTML.
            m_builder.Append(txt);
        }

        /// <summary>
        /// Adds a text.
        /// </summary>
        /// <param name="obj">The text to be added.</param>
        public void AddText(object obj)
        {
            m_builder.Append(obj);
        }

        /// <summary>
        /// Adds a break (&lt;br/&gt;).
        /// </summary>
        public void AddBreak()
        {
            m_builder.Append("<br/>");
        }

        /// <summary>
        /// Adds a horizontal rule (&lt;hr/&gt;).
        /// </summary>
        public void AddHorizontalRule()
        {
            m_builder.Append("<hr/>");
        }

        /// <summary>
        /// Adds a referenced anchor (&lt;a href=#<i>anchor</i>&gt;<i>text</i>&lt;/a&gt;).
        /// </summary>
        /// <param name="anchor">The reference anchor.</param>
        /// <param name="text">The text to be attached to the anchor.</param>
        public void AddAnchorRef(string anchor, string text)
        {
            // Anchor values are not quoted or escaped. Names with spaces or '>' will end the
            // attribute early.
            m_builder.Append("<a href=#")
                     .Append(anchor)
                     .Append('>')
                     .Append(text)
                     .Append("</a>");
        }

        /// <summary>
        /// Adds an anchor (&lt;a name=<i>anchor</i>&gt;<i>text</i>&lt;/a&gt;).
        /// </summary>
        /// <param name="anchor">The anchor.</param>
        /// <param name="text">The text to be attached to the anchor.</param>
        public void AddAnchor(string anchor, string text)
        {
            // Not quoted either, same as AddAnchorRef.
            m_builder.Append("<a name=")
                     .Append(anchor)
                     .Append('>')
                     .Append(text)
                     .Append("</a>");
        }

        /// <summary>
        /// Adds a header of specific level (&lt;h.../&gt;).
        /// </summary>
        /// <param name="level">The level of the header. Permitted values are 1 to 6</param>
        /// <param name="txt">The header text.</param>
        public void AddHeader(int level, string txt)
        {
            // Clamped so only h1 to h6 are emitted. For example, 0 becomes h1 and 9 becomes h6.
            if (level < 1) level = 1;
            if (level > 6) level = 6;
            m_builder.Append("<h")
                     .Append(level)
                     .Append('>')
                     .Append(txt)
                     .Append("</h")
                     .Append(level)
                     .Append('>');
        }

        /// <summary>
        /// Adds a matrix to the stream.
        /// </summary>
        /// <param name="header">The matrix's header. <i>null</i> if not defined.</param>
        /// <param name="table">The matrix to be added.</param>
        public void AddTable(string[] header, string[,] table)
        {
            m_builder.Append("<table border=")
                     .Append(m_border)
                     .Append('>');
            if (header != null)
            {
                // Header cells are written as td inside a th element, not inside a tr row.
                m_builder.Append("<th>");
                for (int i = 0; i < header.Length; i++)
                    m_builder.Append("<td >")
                             .Append(header[i])
                             .Append("</td>");
                m_builder.Append("</th>");
            }
            // Every row gets GetLength(1) cells, so the table is always rectangular.
            for (int i = 0; i < table.GetLength(0); i++)
            {
                m_builder.Append("<tr>");
                    for (int j = 0; j < table.GetLength(1); j++)
                    {
                        m_builder.Append("<td>")
                                 .Append(table[i,j])
                                 .Append("</td>");
                    }
                m_builder.Append("</tr>");
            }
            m_builder.Append("</table>");
        }

        /// <summary>
        /// Gets or sets the border size. The default is one.
        /// </summary>
        public int Border
        {
            get { return m_border; }
            set { m_border = value; }
        }

        public override string ToString()
        {
            return m_builder.ToString();
        }
    }
}
