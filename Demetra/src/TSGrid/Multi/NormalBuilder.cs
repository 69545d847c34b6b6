/*
 * Builds the many-series layout with one column per series and one row per period. All series are
 * loaded into a TSTable, which aligns them on a common domain. The builder then writes a header
 * row of series names and a header column of periods, each period header tagged with its year, and
 * fills the data cells. With descending chronology the rows are filled in reverse period order. It
 * is a stateless singleton shared by all grids.
 */
using System.Collections.Generic;
using SourceGrid.Cells;
using TSGrid.Controller;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSGrid.Multi
{
	internal class NormalBuilder : ITSGridBuilder
	{
		//for singleton implementation
		public static readonly NormalBuilder Instance = new NormalBuilder();

		private NormalBuilder() { }

		#region ITSGridBuilder Members

		private void makeHeaders(AbstractTSGrid grid, TSCollection collection, TSTable table)
		{
			// One extra column and one extra row for the headers. For example, 3 series over 12
			// periods give 4 columns and 13 rows.
			grid.Columns.InsertRange(0, table.SeriesCount + 1);
			grid.Rows.InsertRange(0, table.Domain.Length + 1);
			grid.FixedColumns = 1;
			grid.FixedRows = 1;

			// The corner header also takes the drag-drop controller, like the series headers.
			grid[0, 0] = new Header();
			grid[0, 0].AddController(DragDropController.Instance);

			if (grid.Chronology == Chronology.Ascending)
			{
				for (int x = grid.FixedColumns; x < grid.ColumnsCount; x++)
				{
					// Column x shows the series at collection index x - 1.
					Header header = new Header(collection.Elements()[x - grid.FixedColumns].Moniker.Name);
					header.View = grid.HeaderRenderer;
					header.AddController(DragDropController.Instance);
					grid[0, x] = header;
				}

				for (int y = grid.FixedRows; y < grid.RowsCount; y++)
				{
					// Row y shows period Domain.Start + (y - 1). Its year goes into Tag, where
					// GetYear reads it.
					Header header = new Header(table.Domain.Start + y - grid.FixedColumns);
					header.Tag = (table.Domain.Start + y - grid.FixedColumns).Year;
					header.View = grid.HeaderRenderer;
					grid[y, 0] = header;
				}
			}
			else
			{
				for (int x = grid.FixedColumns; x < grid.ColumnsCount; x++)
				{
					Header header = new Header(collection.Elements()[x - grid.FixedColumns].Moniker.Name);
					header.View = grid.HeaderRenderer;
					header.AddController(DragDropController.Instance);
					grid[0, x] = header;
				}

				for (int y = grid.FixedRows; y < grid.RowsCount; y++)
				{
					Header header = new Header(table.Domain.Start + y - grid.FixedColumns);
					header.Tag = (table.Domain.Start + y - grid.FixedColumns).Year;
					header.View = grid.HeaderRenderer;
					// Reverses the rows: with 13 rows, the first period goes to row 12 and the
					// twelfth period goes to row 1.
					grid[grid.RowsCount - y, 0] = header;
				}
			}
		}

		private void fillGrid(AbstractTSGrid grid, TSTable table)
		{
			// The list is indexed as [series][period].
			List<List<Cell>> cells = createCells(grid, table);

			if (grid.Chronology == Chronology.Ascending)
			{
				for (int x = grid.FixedColumns; x < grid.ColumnsCount; x++)
				{
					for (int y = grid.FixedRows; y < grid.RowsCount; y++)
					{
						grid[y, x] = cells[x - grid.FixedColumns][y - grid.FixedRows];
					}
				}
			}
			else
			{
				for (int x = grid.FixedColumns; x < grid.ColumnsCount; x++)
				{
					for (int y = grid.FixedRows; y < grid.RowsCount; y++)
					{
						// Matches the reversed headers: with 13 rows, row 1 takes period 11, the
						// last one, and row 12 takes period 0.
						grid[y, x] = cells[x - grid.FixedColumns][grid.RowsCount - 1 - y];
					}
				}
			}
		}

		private List<List<Cell>> createCells(AbstractTSGrid grid, TSTable table)
		{
			List<List<Cell>> rows = new List<List<Cell>>();

			for (int x = grid.FixedColumns; x < grid.ColumnsCount; x++)
			{
				List<Cell> row = new List<Cell>();

				for (int y = grid.FixedRows; y < grid.RowsCount; y++)
				{
					Cell cell;
					// Only cells marked Valid get a value. Other cells stay empty but still
					// receive the renderer and the controller.
					if (table.DataInfo(y - grid.FixedRows, x - grid.FixedColumns) == TableInfo.Valid)
					{
						cell = new Cell(table.Data(y - grid.FixedRows, x - grid.FixedColumns));
					}
					else
					{
						cell = new Cell();
					}
					// The renderer is read once at build time, which is why the RenderStyle setter
					// must redraw.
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
				// Series are inserted in collection order, so table column i is collection index
				// i, which Select and SelectedTS rely on.
				table.Insert(idx++, t.TSData);
			}
			// When the table has no domain, the grid is left cleared with no headers.
			if (table.Domain != null)
			{
				makeHeaders(grid, collection, table as TSTable);
				fillGrid(grid, table);
			}
		}

		#endregion
	}
}
