// Stand-in for the SourceGrid grid control (namespaces SourceGrid, SourceGrid.Cells, .Views,
// .Controllers, .Exporter): a plain grid of cells with fixed header rows/columns, row/column/cell
// selection and cell controllers, painting each cell's text through its view.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace SourceGrid
{
	/// <summary>
	/// EnableSort and ColumnHeader.AutomaticSortEnabled are only stored in this stub, and clicking
	/// a column header never reorders rows, unlike SourceGrid, whose sortable column headers sort
	/// the grid when clicked.
	/// </summary>
	public enum CellOptimizeMode { None, ForRows, ForRowsCount }
	public enum GridSelectionMode { Cell, Row, Column }

	public struct Position
	{
		public Position(int row, int column) { Row = row; Column = column; }
		public int Row { get; private set; }
		public int Column { get; private set; }
		public static bool operator ==(Position a, Position b) { return a.Row == b.Row && a.Column == b.Column; }
		public static bool operator !=(Position a, Position b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is Position && this == (Position)obj; }
		public override int GetHashCode() { return Row * 397 ^ Column; }
	}

	/// <summary>A cell of a grid, as passed to views and controllers.</summary>
	public class CellContext
	{
		public CellContext(Grid grid, Position position)
		{
			Grid = grid;
			Position = position;
			Cell = grid[position.Row, position.Column];
		}
		public Grid Grid { get; private set; }
		public Position Position { get; private set; }
		public ICell Cell { get; private set; }
		public object Value { get { return Cell == null ? null : Cell.Value; } }
		public void Invalidate() { Grid.Invalidate(Grid.PositionToRectangle(Position)); }
	}

	/// <summary>The selected rows and columns.</summary>
	public class RangeRegion
	{
		readonly int[] m_rows, m_columns;
		internal RangeRegion(IEnumerable<int> rows, IEnumerable<int> columns) { m_rows = rows.ToArray(); m_columns = columns.ToArray(); }
		public int[] GetRowsIndex() { return m_rows; }
		public int[] GetColumnsIndex() { return m_columns; }
	}

	public class RangeRegionChangedEventArgs : EventArgs { }
	public delegate void RangeRegionChangedEventHandler(object sender, RangeRegionChangedEventArgs e);

	public class Selection
	{
		readonly Grid m_grid;
		readonly SortedSet<int> m_rows = new SortedSet<int>(), m_columns = new SortedSet<int>();
		internal Position Focus = new Position(-1, -1);
		internal Selection(Grid grid) { m_grid = grid; }

		public event RangeRegionChangedEventHandler SelectionChanged;

		public void ResetSelection(bool mantainFocus)
		{
			m_rows.Clear(); m_columns.Clear();
			if (!mantainFocus) Focus = new Position(-1, -1);
			Changed();
		}
		public void SelectRow(int row, bool select) { if (select) m_rows.Add(row); else m_rows.Remove(row); Changed(); }
		public void SelectColumn(int column, bool select) { if (select) m_columns.Add(column); else m_columns.Remove(column); Changed(); }
		public RangeRegion GetSelectionRegion()
		{
			// a selected cell counts for its row and its column
			var rows = m_rows.Concat(Focus.Row >= 0 && m_grid.SelectionMode == GridSelectionMode.Cell ? new[] { Focus.Row } : new int[0]).Distinct();
			var cols = m_columns.Concat(Focus.Column >= 0 && m_grid.SelectionMode == GridSelectionMode.Cell ? new[] { Focus.Column } : new int[0]).Distinct();
			return new RangeRegion(rows, cols);
		}
		internal bool IsSelected(int row, int column)
		{
			return m_rows.Contains(row) || m_columns.Contains(column) || (m_grid.SelectionMode == GridSelectionMode.Cell && Focus == new Position(row, column));
		}
		internal void Changed() { SelectionChanged?.Invoke(this, new RangeRegionChangedEventArgs()); m_grid.Invalidate(); }
	}

	/// <summary>The grid-wide controllers (kept in order; the grid's own mouse handling does their work).</summary>
	public class GridController
	{
		readonly List<IController> m_controllers = new List<IController> { StandardBehavior.Default, MouseSelection.Default, CellEventDispatcher.Default };
		/// <summary>
		/// Controllers added here are kept in a list but never called by this stub, unlike
		/// SourceGrid, which passes the grid's events to its grid-wide controllers; only
		/// controllers added to a single cell ever receive mouse calls here.
		/// </summary>
		public void AddController(IController controller) { m_controllers.Add(controller); }
		public void RemoveController(IController controller) { m_controllers.Remove(controller); }
	}

	/// <summary>The rows or the columns of a grid; each has a size in pixels.</summary>
	public class LineCollection
	{
		readonly Grid m_grid;
		readonly bool m_rows;
		internal readonly List<int> Sizes = new List<int>();
		internal LineCollection(Grid grid, bool rows) { m_grid = grid; m_rows = rows; }
		public int Count { get { return Sizes.Count; } }
		public void InsertRange(int index, int count)
		{
			Sizes.InsertRange(index, Enumerable.Repeat(m_rows ? 20 : 80, count));
			m_grid.InsertLines(m_rows, index, count);
		}
		public void Clear() { SetCount(0); }
		internal void SetCount(int count)
		{
			if (count > Count) InsertRange(Count, count - Count);
			else if (count < Count) { m_grid.RemoveLines(m_rows, count, Count - count); Sizes.RemoveRange(count, Count - count); }
		}
		internal int Offset(int index) { int s = 0; for (int i = 0; i < index; i++) s += Sizes[i]; return s; }
	}

	public class Grid : Control
	{
		readonly List<List<ICell>> m_cells = new List<List<ICell>>();
		ICell m_hovered;
		Position m_hoveredPos = new Position(-1, -1);

		public Grid()
		{
			DoubleBuffered = true;
			BackColor = SystemColors.Window;
			Rows = new LineCollection(this, true);
			Columns = new LineCollection(this, false);
			Selection = new Selection(this);
			Controller = new GridController();
		}

		public LineCollection Rows { get; private set; }
		public LineCollection Columns { get; private set; }
		public Selection Selection { get; private set; }
		public GridController Controller { get; private set; }
		public GridSelectionMode SelectionMode { get; set; }
		public int FixedRows { get; set; }
		public int FixedColumns { get; set; }
		public CellOptimizeMode OptimizeMode { get; set; }
		public bool EnableSort { get; set; }
		public string ToolTipText { get; set; }
		public int RowsCount { get { return Rows.Count; } set { Rows.SetCount(value); } }
		public int ColumnsCount { get { return Columns.Count; } set { Columns.SetCount(value); } }

		public ICell this[int row, int column]
		{
			get { return row < m_cells.Count && column < m_cells[row].Count ? m_cells[row][column] : null; }
			set { m_cells[row][column] = value; Invalidate(); }
		}

		internal void InsertLines(bool rows, int index, int count)
		{
			if (rows) m_cells.InsertRange(index, Enumerable.Range(0, count).Select(i => Enumerable.Repeat((ICell)null, ColumnsCount).ToList()));
			else foreach (var row in m_cells) row.InsertRange(index, Enumerable.Repeat((ICell)null, count));
			Invalidate();
		}

		internal void RemoveLines(bool rows, int index, int count)
		{
			if (rows) m_cells.RemoveRange(index, count);
			else foreach (var row in m_cells) row.RemoveRange(index, count);
			Invalidate();
		}

		public Rectangle PositionToRectangle(Position position)
		{
			if (position.Row < 0 || position.Column < 0 || position.Row >= RowsCount || position.Column >= ColumnsCount) return Rectangle.Empty;
			return new Rectangle(Columns.Offset(position.Column), Rows.Offset(position.Row), Columns.Sizes[position.Column], Rows.Sizes[position.Row]);
		}

		public List<int> GetVisibleRows(Rectangle area, bool includeFixed)
		{
			return Enumerable.Range(includeFixed ? 0 : FixedRows, Math.Max(0, RowsCount - (includeFixed ? 0 : FixedRows)))
				.Where(r => Rows.Offset(r) < area.Bottom && Rows.Offset(r) + Rows.Sizes[r] > area.Top).ToList();
		}

		public List<int> GetVisibleColumns(Rectangle area, bool includeFixed)
		{
			return Enumerable.Range(includeFixed ? 0 : FixedColumns, Math.Max(0, ColumnsCount - (includeFixed ? 0 : FixedColumns)))
				.Where(c => Columns.Offset(c) < area.Right && Columns.Offset(c) + Columns.Sizes[c] > area.Left).ToList();
		}

		Position PositionAt(Point p)
		{
			int row = -1, col = -1;
			for (int r = 0, y = 0; r < RowsCount; y += Rows.Sizes[r], r++) if (p.Y >= y && p.Y < y + Rows.Sizes[r]) row = r;
			for (int c = 0, x = 0; c < ColumnsCount; x += Columns.Sizes[c], c++) if (p.X >= x && p.X < x + Columns.Sizes[c]) col = c;
			return row < 0 || col < 0 ? new Position(-1, -1) : new Position(row, col);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;
			for (int r = 0; r < RowsCount; r++)
				for (int c = 0; c < ColumnsCount; c++)
				{
					var rect = PositionToRectangle(new Position(r, c));
					if (!rect.IntersectsWith(e.ClipRectangle)) continue;
					var cell = this[r, c];
					bool header = r < FixedRows || c < FixedColumns;
					var view = cell != null && cell.View != null ? cell.View : (header ? (Cells.Views.Cell)Cells.Views.Header.Default : Cells.Views.Cell.Default);
					var context = new CellContext(this, new Position(r, c));
					view.Paint(context, g, rect, header, !header && Selection.IsSelected(r, c));
				}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			var pos = PositionAt(e.Location);
			if (pos.Row < 0) return;
			if (e.Button == MouseButtons.Left)
			{
				if ((ModifierKeys & Keys.Control) == 0) Selection.ResetSelection(false);
				Selection.Focus = pos;
				if (SelectionMode == GridSelectionMode.Row && pos.Row >= FixedRows) Selection.SelectRow(pos.Row, true);
				else if (SelectionMode == GridSelectionMode.Column && pos.Column >= FixedColumns) Selection.SelectColumn(pos.Column, true);
				else Selection.Changed();
			}
			var cell = this[pos.Row, pos.Column];
			if (cell != null) foreach (var c in cell.Controllers) c.OnMouseDown(new CellContext(this, pos), e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			var pos = PositionAt(e.Location);
			var cell = pos.Row < 0 ? null : this[pos.Row, pos.Column];
			if (pos == m_hoveredPos) return;
			if (m_hovered != null) foreach (var c in m_hovered.Controllers) c.OnMouseLeave(new CellContext(this, m_hoveredPos), EventArgs.Empty);
			m_hovered = cell;
			m_hoveredPos = pos;
			if (cell != null) foreach (var c in cell.Controllers) c.OnMouseEnter(new CellContext(this, pos), EventArgs.Empty);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (m_hovered != null) foreach (var c in m_hovered.Controllers) c.OnMouseLeave(new CellContext(this, m_hoveredPos), EventArgs.Empty);
			m_hovered = null;
			m_hoveredPos = new Position(-1, -1);
		}
	}
}

namespace SourceGrid.Cells
{
	public interface ICell
	{
		object Value { get; set; }
		object Tag { get; set; }
		Views.Cell View { get; set; }
		IList<IController> Controllers { get; }
		void AddController(IController controller);
	}

	public class Cell : ICell
	{
		readonly List<IController> m_controllers = new List<IController>();
		public Cell() { }
		public Cell(object value) { Value = value; }
		public object Value { get; set; }
		public object Tag { get; set; }
		public Views.Cell View { get; set; }
		public IList<IController> Controllers { get { return m_controllers; } }
		public void AddController(IController controller) { m_controllers.Add(controller); }
	}

	public class Header : Cell
	{
		public Header() { }
		public Header(object value) : base(value) { }
	}

	public class ColumnHeader : Header
	{
		public ColumnHeader(object value) : base(value) { }
		public bool AutomaticSortEnabled { get; set; }
	}

	public class RowHeader : Header
	{
		public RowHeader(object value) : base(value) { }
	}
}

namespace SourceGrid.Cells.Views
{
	using DevAge.Drawing.VisualElements;

	/// <summary>How a cell is painted: background, then its text aligned by TextAlignment.</summary>
	public class Cell
	{
		public static readonly Cell Default = new Cell();
		public DevAge.Drawing.ContentAlignment TextAlignment { get; set; } = DevAge.Drawing.ContentAlignment.MiddleLeft;
		public BackgroundSolid Background { get; set; }
		/// <summary>The text to paint, set by PrepareVisualElementText.</summary>
		public TextGDI ElementText { get; } = new TextGDI();

		protected virtual void PrepareView(CellContext context) { }
		protected virtual void PrepareVisualElementText(CellContext context)
		{
			ElementText.Value = context.Value == null ? "" : context.Value.ToString();
		}

		internal void Paint(CellContext context, Graphics g, Rectangle rect, bool header, bool selected)
		{
			PrepareView(context);
			PrepareVisualElementText(context);
			var back = selected ? SystemColors.Highlight : Background != null ? Background.BackColor : header ? SystemColors.Control : SystemColors.Window;
			using (var b = new SolidBrush(back)) g.FillRectangle(b, rect);
			g.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			var a = (int)TextAlignment;
			var format = new StringFormat
			{
				Alignment = (StringAlignment)(a % 3),
				LineAlignment = (StringAlignment)(a / 3),
				Trimming = StringTrimming.EllipsisCharacter,
				FormatFlags = StringFormatFlags.NoWrap
			};
			var text = selected ? SystemColors.HighlightText : SystemColors.ControlText;
			using (var b = new SolidBrush(text)) g.DrawString(ElementText.Value, context.Grid.Font, b, new RectangleF(rect.X + 2, rect.Y, rect.Width - 4, rect.Height), format);
		}
	}

	public class Header : Cell
	{
		public static new readonly Header Default = new Header();
	}
}

namespace SourceGrid.Cells.Controllers
{
	public interface IController
	{
		void OnMouseDown(CellContext sender, MouseEventArgs e);
		void OnMouseEnter(CellContext sender, EventArgs e);
		void OnMouseLeave(CellContext sender, EventArgs e);
	}

	public class ControllerBase : IController
	{
		public virtual void OnMouseDown(CellContext sender, MouseEventArgs e) { }
		public virtual void OnMouseEnter(CellContext sender, EventArgs e) { }
		public virtual void OnMouseLeave(CellContext sender, EventArgs e) { }
	}

	/// <summary>The grid's standard behaviours, as controllers the grid holds (Grid does their work).</summary>
	public class StandardBehavior : ControllerBase
	{
		public static readonly StandardBehavior Default = new StandardBehavior();
	}

	public class MouseSelection : ControllerBase
	{
		public static readonly MouseSelection Default = new MouseSelection();
	}

	public class CellEventDispatcher : ControllerBase
	{
		public static readonly CellEventDispatcher Default = new CellEventDispatcher();
	}
}

namespace SourceGrid.Exporter
{
	/// <summary>Prints the grid's picture.</summary>
	public class GridPrintDocument : PrintDocument
	{
		readonly Grid m_grid;
		public GridPrintDocument(Grid grid) { m_grid = grid; }
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			using (var bmp = new Bitmap(Math.Max(1, m_grid.Width), Math.Max(1, m_grid.Height)))
			{
				m_grid.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
				e.Graphics.DrawImage(bmp, e.MarginBounds.Location);
			}
		}
	}
}
