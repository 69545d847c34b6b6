/*
 * Lays out the first series of a collection as a year-by-period table, with one column per
 * calendar year, one row per period within a year, and an empty corner header. Create clears the
 * grid and, only when that series has valid data, calls makeHeaders to size and label the grid. It
 * then calls fillGrid, which builds the value cells through createCells and places them. In both
 * steps the grid's Chronology decides whether years run left to right or right to left, while
 * period rows keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using TSGrid.Controller;
using SourceGrid.Cells;

namespace TSGrid.Single
{
    /// <summary>
    /// Builds grid building from observation to forecast
    /// </summary>
    class ReversedBuilder : ITSGridBuilder
    {
        private ReversedBuilder()
        {
            /*
             * INTENTIONNALY EMPTY
            */
        }

        public static readonly ReversedBuilder Instance = new ReversedBuilder();

        private void makeHeaders(AbstractTSGrid grid, TS serie)
        {
            grid.ColumnsCount = 0;
            grid.RowsCount = 0;

            // One fixed header column plus one per year spanned, so a start in 2000 and a last
            // period in 2002 give 2002 - 2000 + 2 = 4 columns.
            grid.Columns.InsertRange(0, serie.TSData.LastPeriod.Year - serie.TSData.Start.Year + 2);
            // One fixed header row plus one row per period of the year, so frequency 12 gives 13
            // rows.
            grid.Rows.InsertRange(0, serie.TSData.Frequency + 1);

            grid.FixedColumns = 1;
            grid.FixedRows = 1;

            ICell cornerCell = new Header();

            grid[0, 0] = cornerCell;
            cornerCell.AddController(DragDropController.Instance);
            if (grid.Chronology == Chronology.Ascending)
            {
                for (int i = grid.FixedColumns; i < grid.ColumnsCount; i++)
                {
                    ColumnHeader columnHeader = new ColumnHeader(serie.TSData.Start.Year + i - 1);
                    columnHeader.Tag = serie.TSData.Start.Year + i - 1;
                    columnHeader.AutomaticSortEnabled = false;
                    columnHeader.View = grid.HeaderRenderer;
                    grid[0, i] = columnHeader;
                }

                for (int i = grid.FixedRows; i < grid.RowsCount; i++)
                {
                    RowHeader header = new RowHeader(TSPeriod.FormatShortPeriod(serie.TSData.Frequency, i - 1));
                    header.View = grid.HeaderRenderer;
                    grid[i, 0] = header;
                }
            }
            else
            {
                for (int i = grid.FixedColumns; i < grid.ColumnsCount; i++)
                {
                    ColumnHeader columnHeader = new ColumnHeader(serie.TSData.Start.Year + i - 1);
                    columnHeader.Tag = serie.TSData.Start.Year + i - 1;
                    columnHeader.AutomaticSortEnabled = false;
                    columnHeader.View = grid.HeaderRenderer;
                    // Mirrors the year order: with 4 columns, i = 1 (the first year) goes to
                    // column 3 and i = 3 (the last year) goes to column 1.
                    grid[0, grid.ColumnsCount - i] = columnHeader;
                }

                for (int i = grid.FixedRows; i < grid.RowsCount; i++)
                {
                    RowHeader header = new RowHeader(TSPeriod.FormatShortPeriod(serie.TSData.Frequency, i - 1));
                    header.View = grid.HeaderRenderer;
                    grid[i, 0] = header;
                }
            }
        }

        private void fillGrid(AbstractTSGrid grid, TS serie)
        {
            List<List<Cell>> cells = createCells(grid, serie);
            if (grid.Chronology == Chronology.Ascending)
            {
                for (int colnum = grid.FixedColumns; colnum < grid.ColumnsCount; colnum++)
                {
                    for (int rownum = grid.FixedRows; rownum < grid.RowsCount; rownum++)
                    {
                        // The year lists in cells start at index 0 in year order, so the first
                        // data column takes the first year.
                        grid[rownum, colnum] = cells[colnum - grid.FixedColumns][rownum - grid.FixedRows];
                    }
                }
            }
            else
            {
                for (int colnum = grid.FixedColumns; colnum < grid.ColumnsCount; colnum++)
                {
                    for (int rownum = grid.FixedRows; rownum < grid.RowsCount; rownum++)
                    {
                        // Reads the year lists from the end to match the mirrored headers: with 4
                        // columns, column 1 takes cells[2] (the last year) and column 3 takes
                        // cells[0].
                        grid[rownum, colnum] = cells[grid.ColumnsCount - 1 - colnum][rownum - grid.FixedRows];
                    }
                }
            }
        }

        private List<List<Cell>> createCells(AbstractTSGrid grid, TS serie)
        {
            List<List<Cell>> cells = new List<List<Cell>>();
            // Starts below zero by the start period's position, so with a positive position the
            // leading cells of the first year column, before the series begins, stay empty.
            int serieIndex = -serie.TSData.Start.Position;
            TSTable table = new TSTable();
            // Wraps the series as column 0 of a table so its values and their validity can be read
            // by index.
            table.Insert(0, serie.TSData);
            for (int colnum = grid.FixedColumns; colnum < grid.ColumnsCount; colnum++)
            {
                List<Cell> rows = new List<Cell>();
                for (int rownum = grid.FixedRows; rownum < grid.RowsCount; rownum++)
                {
                    Cell cell = null;
                    // Indices before the start or past the last observation give blank cells, and
                    // so do observations the table does not mark as Valid.
                    if (serieIndex < 0 || serieIndex >= table.Domain.Length)
                    {
                        cell = new Cell();
                    }
                    else
                    {
                        if (table.DataInfo(serieIndex, 0) == TableInfo.Valid)
                        {
                            cell = new Cell(table.Data(serieIndex, 0));
                        }
                        else
                        {
                            cell = new Cell();
                        }
                    }
                    cell.View = grid.CellRenderer;
                    cell.AddController(TSGridCellController.Instance);
                    rows.Add(cell);

                    // Advances once per row, so consecutive observations run down a year's column
                    // and continue at the top of the next one.
                    serieIndex++;
                }
                cells.Add(rows);
            }
            return cells;
        }

        #region ITSGridBuilder Membres

        public void Create(AbstractTSGrid grid, TSCollection collection)
        {
            grid.Clear();
            // An empty collection or a first series without valid data leaves the grid cleared and
            // empty, and series after the first are ignored.
            if (collection.Count > 0 && collection[0].HasData == TSStatus.Valid)
            {
                makeHeaders(grid, collection[0]);
                fillGrid(grid, collection[0]);
            }
        }

        #endregion
    }
}
