/*
 * Builds the transposed many-series layout: one row per series and one column per period. The
 * series are loaded into a TSTable. The builder writes period headers across row 0, each tagged
 * with its year for GetYear, and series-name headers down column 0, then fills the cells.
 * Descending chronology reverses the column order instead of the row order. It is a stateless
 * singleton.
 */
using System.Collections.Generic;
using SourceGrid.Cells;
using TSGrid.Controller;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSGrid.Multi
{
	internal class ReversedBuilder : ITSGridBuilder
	{
		//for singleton implementation
		public static readonly ReversedBuilder Instance = new ReversedBuilder();

		private ReversedBuilder() { }

		#region ITSGridBuilder Members

		private void makeHeaders(AbstractTSGrid grid, TSCollection collection, TSTable table)
		{
			// Columns hold periods and rows hold series, the reverse of NormalBuilder. For
			// example, 2 series over 5 periods give 6 columns and 3 rows.
			grid.Columns.InsertRange(0, table.Domain.Length + 1);
			grid.Rows.InsertRange(0, table.SeriesCount + 1);
			grid.FixedColumns = 1;
			grid.FixedRows = 1;

			grid[0, 0] = new Header();
			grid[0, 0].AddController(DragDropController.Instance);

			if (grid.Chronology == Chronology.Ascending)
			{
				for (int y = grid.FixedColumns; y < grid.ColumnsCount; y++)
				{
					// Column y shows period Domain.Start + (y - 1), with its year stored in Tag.
					Header header = new Header(table.Domain.Start + y - grid.FixedColumns);
					header.Tag = (table.Domain.Start + y - grid.FixedColumns).Year;
					header.View = grid.HeaderRenderer;
					grid[0, y] = header;
				}

				for (int x = grid.FixedRows; x < grid.RowsCount; x++)
				{
					// Row x shows the series at collection index x - 1, matching the row offset
					// used by Select.
					Header header = new Header(collection.Elements()[x - grid.FixedColumns].Moniker.Name);
					header.View = grid.HeaderRenderer;
					header.AddController(DragDropController.Instance);
					grid[x, 0] = header;
				}
			}
			else
			{
				for (int y = grid.FixedColumns; y < grid.ColumnsCount; y++)
				{
					Header header = new Header(table.Domain.Start + y - grid.FixedColumns);
					header.Tag = (table.Domain.Start + y - grid.FixedColumns).Year;
					header.View = grid.HeaderRenderer;
					// With 6 columns, the first period goes to column 5 and the fifth period goes
					// to column 1.
					grid[0, grid.ColumnsCount - y] = header;
				}

				for (int x = grid.FixedRows; x < grid.RowsCount; x++)
				{
					Header header = new Header(collection.Elements()[x - grid.FixedColumns].Moniker.Name);
					header.View = grid.HeaderRenderer;
					header.AddController(DragDropController.Instance);
					grid[x, 0] = header;
				}
			}
		}

		private void fillGrid(AbstractTSGrid grid, TSTable table)
		{
			// The list is indexed as [series][period], like NormalBuilder, but series now map to
			// rows.
			List<List<Cell>> cells = createCells(grid, table);

			if (grid.Chronology == Chronology.Ascending)
			{
				for (int x = grid.FixedRows; x < grid.RowsCount; x++)
				{
					for (int y = grid.FixedColumns; y < grid.ColumnsCount; y++)
					{
						grid[x, y] = cells[x - grid.FixedRows][y - grid.FixedColumns];
					}
				}
			}
			else
			{
				for (int x = grid.FixedRows; x < grid.RowsCount; x++)
				{
					for (int y = grid.FixedColumns; y < grid.ColumnsCount; y++)
					{
						// With 6 columns, column 1 takes period 4, the last one, to match the
						// reversed headers.
						grid[x, y] = cells[x - grid.FixedRows][grid.ColumnsCount - 1 - y];
					}
				}
			}
		}

		private List<List<Cell>> createCells(AbstractTSGrid grid, TSTable table)
		{
			List<List<Cell>> rows = new List<List<Cell>>();

			for (int x = grid.FixedRows; x < grid.RowsCount; x++)
			{
				List<Cell> row = new List<Cell>();

				for (int y = grid.FixedColumns; y < grid.ColumnsCount; y++)
				{
					Cell cell;
					// The TSTable is queried as (period, series), so the column index comes first
					// here.
					if (table.DataInfo(y - grid.FixedColumns, x - grid.FixedRows) == TableInfo.Valid)
					{
						cell = new Cell(table.Data(y - grid.FixedColumns, x - grid.FixedRows));
					}
					else
					{
						cell = new Cell();
					}
					// The renderer is read once at build time, so a style change needs a redraw.
					cell.View = grid.CellRenderer;
					cell.AddController(TSGridCellController.Instance);
					row.Add(cell);
				}

				rows.Add(row);
			}

			return rows;
		}

		public void Create(AbstractTSGrid grid, TSCollection collection)
		{
			grid.Clear();
			TSTable table = new TSTable();

			int idx = 0;
			foreach (TS t in collection.Elements())
			{
				// Series are inserted in collection order, so row i + 1 holds collection index i.
				table.Insert(idx++, t.TSData);
			}
			// When the table has no domain, the grid is left cleared.
			if (table.Domain != null)
			{
				makeHeaders(grid, collection, table as TSTable);
				fillGrid(grid, table);
			}
		}

		#endregion
	}
}
