/*
 * Lays out the first series of a collection as a year-by-period table with one fixed header row of
 * period labels, one fixed header column of years, and one cell per period. Create clears the
 * grid, makeHeaders sizes and labels it, and fillGrid places the cells that createCells builds in
 * row-major order. With descending chronology, year rows are written bottom-up so the latest year
 * comes first.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Controllers;

namespace TSGrid.Single
{
	internal class NormalBuilder : ITSGridBuilder
	{
		private NormalBuilder()
		{
		}

		/// <summary>
		/// Sizes the grid from the series: one column per period plus the header column, and one
		/// row per calendar year spanned plus the header row. For example, a monthly series from
		/// 2000 to mid-2002 gives 13 columns and 2002 - 2000 + 2 = 4 rows.
		/// </summary>
		private void makeHeaders(AbstractTSGrid grid, TS serie)
		{
			grid.ColumnsCount = 0;
			grid.RowsCount = 0;
			grid.Columns.InsertRange(0, serie.TSData.Frequency+1);
			grid.Rows.InsertRange(0, serie.TSData.LastPeriod.Year - serie.TSData.Start.Year + 2);
			grid.FixedColumns = 1;
			grid.FixedRows = 1;
			grid[0, 0] = new SourceGrid.Cells.Header();
			// The corner header cell carries the drag-and-drop controller.
			grid[0, 0].AddController(TSGrid.Controller.DragDropController.Instance);
			if (grid.Chronology == Chronology.Ascending)
			{
				for (int n = grid.FixedColumns; n < grid.ColumnsCount; n++)
				{
					ColumnHeader ch = new ColumnHeader(TSPeriod.FormatShortPeriod(serie.TSData.Frequency, n-1));
					ch.AutomaticSortEnabled = false;
					ch.View = grid.HeaderRenderer;
					grid[0, n] = ch;
				}
				for (int n = grid.FixedRows; n < grid.RowsCount; n++)
				{
					RowHeader cr = new RowHeader(serie.TSData.Start.Year + n - grid.FixedRows);
					cr.Tag = serie.TSData.Start.Year + n - grid.FixedRows;
					cr.View = grid.HeaderRenderer;
					grid[n, 0] = cr;
				}
			}
			else
			{
				for (int n = grid.FixedColumns; n < grid.ColumnsCount; n++)
				{
					ColumnHeader ch = new ColumnHeader(TSPeriod.FormatShortPeriod(serie.TSData.Frequency, n-1));
					ch.AutomaticSortEnabled = false;
					ch.View = grid.HeaderRenderer;
					grid[0, n] = ch;
				}
				for (int n = grid.FixedRows; n < grid.RowsCount; n++)
				{
					RowHeader cr = new RowHeader(serie.TSData.Start.Year + n - grid.FixedRows);
					cr.Tag = serie.TSData.Start.Year + n - grid.FixedRows;
					cr.View = grid.HeaderRenderer;
					// Descending order mirrors the rows: n = 1 goes to row RowsCount - 1, and n =
					// RowsCount - 1 goes to row 1.
					grid[(grid.RowsCount - n), 0] = cr;
				}
			}
		}

		private void fillGrid(AbstractTSGrid grid, TS serie)
		{
			List<List<SourceGrid.Cells.Cell>> c = createCells(grid, serie);
			if (grid.Chronology == Chronology.Ascending)
			{
				for (int i = grid.FixedRows; i < grid.RowsCount; i++)
					for (int j = grid.FixedColumns; j < grid.ColumnsCount; j++)
						grid[i, j] = c[i - grid.FixedRows][j - grid.FixedColumns];
			}
			else
			{
				for (int i = grid.FixedRows; i < grid.RowsCount; i++)
					for (int j = grid.FixedColumns; j < grid.ColumnsCount; j++)
						grid[i, j] = c[(grid.RowsCount-1) - i][j - grid.FixedColumns];
			}
		}

		private List<List<SourceGrid.Cells.Cell>> createCells(AbstractTSGrid grid, TS serie)
		{
			List<List<SourceGrid.Cells.Cell>> l = new List<List<SourceGrid.Cells.Cell>>();
			// The counter starts negative so that observation 0 lands in the period column of the
			// series start. For example, if Start.Position is 2, the first two cells of the first
			// year stay empty.
			int position = -serie.TSData.Start.Position;
			TSTable t = new TSTable();
			t.Insert(0,serie.TSData);
			for (int i = grid.FixedRows; i < grid.RowsCount; i++)
			{
				List<SourceGrid.Cells.Cell> r=new List<SourceGrid.Cells.Cell>();
				for (int j = grid.FixedColumns; j < grid.ColumnsCount; j++)
				{
					SourceGrid.Cells.Cell cell=null;
					// Cells before the start, after the end of the data, or with an invalid value
					// are created empty but keep the same renderer and controller.
					if (position < 0 || position >= t.Domain.Length)
						cell = new SourceGrid.Cells.Cell();
					else
						cell = t.DataInfo(position, 0) == TableInfo.Valid ? new SourceGrid.Cells.Cell(t.Data(position, 0)) : new SourceGrid.Cells.Cell();
					cell.View = grid.CellRenderer;
					cell.AddController(TSGrid.Controller.TSGridCellController.Instance);
					r.Add(cell);
					position++;
				}
				l.Add(r);
			}
			return l;
		}

		#region ITSGridBuilder Members

		/// <summary>
		/// Only the first series is shown; if the collection is empty or that series has no valid
		/// data, the grid is simply left cleared.
		/// </summary>
		public void Create(AbstractTSGrid grid, TSCollection collection)
		{
			grid.Clear();
			if (collection.Count > 0 && collection[0].HasData == TSStatus.Valid)
			{
				makeHeaders(grid, collection[0]);
				fillGrid(grid, collection[0]);
			}
		}

		#endregion

		public static readonly NormalBuilder Instance = new NormalBuilder();
	}
}
