/*
 * Builds an RTF table in memory and writes it out as RTF control words. Columns carry only widths,
 * and rows carry one ITextItem per cell plus optional decorators. Setting ColumnsCount, directly
 * or through Resize, rebuilds the columns and drops every row, so the column count must be set
 * before rows are added; AddRow returns null until then. Write emits one row definition built from
 * the column widths, then each row's cells in order, all inside one RTF group.
 */
using System.IO;
using System.Collections.Generic;

namespace CylaTec.RTFDocuments
{
    public class Table : ITextItem
    {
        /// <summary>
        /// Table row
        /// </summary>
        public class TableRow
        {
            /// <summary>
            /// Row cells
            /// </summary>
            public readonly ITextItem[] Items;
            /// <summary>
            /// Table row
            /// </summary>
            internal TableRow(int ncols)
            {
                // The cell array is sized once and starts with all cells null. WriteRow writes a
                // null cell as an empty cell.
                Items = new ITextItem[ncols];
            }
            /// <summary>
            /// RTF decorators
            /// </summary>
            public readonly RTFRow Header = new RTFRow();
        }

        /// <summary>
        /// RTF column attributes
        /// </summary>
        public class RTFColumn
        {
            /// <summary>
            /// Column width
            /// </summary>
            public int Width;
        }
        /// <summary>
        /// RTF Row attributes
        /// </summary>
        public class RTFRow
        {
            /// <summary>
            /// This stays null until the first Add, so WriteRow skips rows that have no decorators.
            /// </summary>
            internal List<ITextDecorator> decorators = null;

            /// <summary>
            /// Add decorator for row
            /// </summary>
            public void Add(ITextDecorator decorator)
            {
                if (decorators == null)
                    decorators = new List<ITextDecorator>();
                decorators.Add(decorator);
            }
        }
        /// <summary>
        /// Optimal size
        /// </summary>
        public bool autofit = false;
        /// <summary>
        /// Border on table
        /// </summary>
        public bool border = true;
        /// <summary>
        /// Distance between columns
        /// </summary>
        public int trgaph = 60;
        /// <summary>
        /// Default width
        /// </summary>
        public int defwith = 1500;

        List<TableRow> m_rows = new List<TableRow>();
        /// <summary>
        /// This stays null until ColumnsCount is set, and ColumnsCount reads 0 meanwhile.
        /// </summary>
        RTFColumn[] m_columns = null;

        /// <summary>
        /// Number of rows
        /// </summary>
        public int RowsCount
        {
            get { return m_rows.Count; }
        }

        /// <summary>
        /// Num. of columns
        /// </summary>
        public int ColumnsCount
        {
            get
            {
                if (m_columns != null)
                    return m_columns.Length;
                return 0;
            }
            set
            {
                // Any earlier column widths are replaced here.
                m_columns = new RTFColumn[value];
                for (int i =0; i<value; i++)
                {
                    RTFColumn c = new RTFColumn();
                    // The width is taken from defwith at this moment, so a later change to defwith
                    // does not affect columns already built.
                    c.Width = defwith;
                    m_columns[i] = c;
                }

                // Existing rows are dropped because their cell arrays were sized for the old
                // count, while WriteRow indexes cells up to the new column count.
                m_rows.Clear();
            }
        }

        /// <summary>
        /// Resize table
        /// </summary>
        public void Resize(int nrows, int ncols)
        {
            // Setting ColumnsCount clears the rows, so the table ends with exactly nrows rows. For
            // example, Resize(3, 2) gives two columns of width defwith and three rows of two null
            // cells each.
            ColumnsCount = ncols;
            for (int i=0; i<nrows; i++)
            {
                m_rows.Add(new TableRow(ncols));
            }
        }

        /// <summary>
        /// Access columns
        /// </summary>
        public ITextItem this[int row, int colum]
        {
            // An out-of-range row index makes the List throw ArgumentOutOfRangeException, and a
            // bad column index makes the array throw IndexOutOfRangeException.
            get { return m_rows[row].Items[colum]; }
            set { m_rows[row].Items[colum] = value; }
        }

        /// <summary>
        /// Access column
        /// </summary>
        public RTFColumn Column(int i)
        {
            return m_columns[i];
        }
        /// <summary>
        /// Access row
        /// </summary>
        /// 
        public TableRow Row(int i)
        {
            return m_rows[i];
        }
        /// <summary>
        /// Add new row
        /// </summary>
        /// 
        public TableRow AddRow()
        {
            // With no columns defined, no row is created and null is returned.
            if (m_columns == null)
                return null;
            TableRow row = new TableRow(m_columns.Length);
            m_rows.Add(row);
            return row;
        }


        /// <summary>
        /// Write RTF table to writer
        /// </summary>
        public void Write(TextWriter writer)
        {
            // A paragraph break comes first, then a group holding the single row definition
            // followed by every row.
            writer.Write("\\par {");
            WriteHeader(writer);
            for (int i=0; i<m_rows.Count; i++)
            {
                WriteRow(writer, i);
            }
            writer.Write('}');
        }

        /// <summary>
        /// Header for table
        /// </summary>
        void WriteHeader(TextWriter writer)
        {
            // With no columns, no row definition is written, but the rows still are.
            if (m_columns == null || m_rows == null)
                return;

            // The \trowd row definition is written once, ahead of all rows, rather than before
            // each row.
            writer.Write("\\trowd ");

            if (autofit)
                writer.Write("\\trautofit1 ");

            // A value of zero or less leaves out the \trgaph word entirely.
            if (trgaph > 0)
            {
                writer.Write("\\trgaph");
                writer.Write(trgaph);
                writer.Write(' ');
            }

            if (border)
            {
                writer.Write("\\trbrdrt \\brdrs \\brdrw10 ");
                writer.Write("\\trbrdrl \\brdrs \\brdrw10 ");
                writer.Write("\\trbrdrb \\brdrs \\brdrw10 ");
                writer.Write("\\trbrdrr \\brdrs \\brdrw10 ");
            }

            // \cellx takes the right edge of a cell, not its width, so the widths are summed. For
            // example, widths 1500, 1500 and 2000 give \cellx1500, \cellx3000 and \cellx5000.
            int wit = 0;
            for (int i=0; i<m_columns.Length; i++)
            {
                if (border)
                {
                    writer.Write("\\clbrdrt \\brdrs \\brdrw10 ");
                    writer.Write("\\clbrdrl \\brdrs \\brdrw10 ");
                    writer.Write("\\clbrdrb \\brdrs \\brdrw10 ");
                    writer.Write("\\clbrdrr \\brdrs \\brdrw10 ");
                }

                // A column whose width is zero or less writes no \cellx, but its border words are
                // still written.
                if (m_columns[i].Width > 0)
                {
                    wit += m_columns[i].Width;
                    writer.Write("\\cellx");
                    writer.Write(wit);
                    writer.Write(' ');
                }
            }
        }
        /// <summary>
        /// Write row
        /// </summary>
        void WriteRow(TextWriter writer, int row)
        {
            // \intbl marks the paragraph as part of the table.
            writer.Write("{\\pard \\intbl ");
            TableRow r = m_rows[row];
            // Decorators are written before the first cell, so they come ahead of all of the row's
            // cell text.
            if (r.Header.decorators != null)
            {
                foreach (ITextDecorator dec in r.Header.decorators)
                    dec.Write(writer);
            }
            for (int i=0; i<m_columns.Length; i++)
            {
                if (r.Items[i] != null) 
                    r.Items[i].Write(writer);
                // \cell is written even for a null item, so later cells keep their column
                // positions.
                writer.Write("\\cell ");
            }
            // \row closes the row, and the brace closes the group opened for it.
            writer.Write("\\row}");
            writer.WriteLine();
        }
    }
}
