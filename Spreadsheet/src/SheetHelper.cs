using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Spreadsheet;

public static class SheetHelper
{
    /// <summary>
    /// Not anchored and case-sensitive. The first uppercase-letters-then-digits run anywhere in the
    /// name is used, so "xB12y" reads as B12 and lowercase "b12" is rejected.
    /// </summary>
    private static readonly Regex cellNamePattern = new Regex(@"([A-Z]+)(\d+)");

    #region Get Cells and Ranges

    /// <summary>
    /// Retrieves a cell from the sheet based on the specified name using A1 format
    /// </summary>
    /// <param name="sheet">The sheet to retrieve the cell from.</param>
    /// <param name="name">The name of the cell to retrieve.</param>
    /// <returns>The cell with the specified name.</returns>
    /// <exception cref="ArgumentException">Thrown when the cell name is invalid.</exception>
    public static ICell GetCell(this ISheet sheet, string name)
    {
        var match = cellNamePattern.Match(name);

        if (!match.Success)
        {
            throw new ArgumentException(string.Format("Invalid cell name \'{0}\'", name));
        }

        // The A1 row is 1-based while the sheet indexer is 0-based, so "B12" maps to row 11,
        // column 1. A digit run too large for Int32 throws OverflowException.
        return sheet[
            Convert.ToInt32(match.Groups[2].Value) - 1,
            GetColumnIndex(match.Groups[1].Value)];
    }

    /// <summary>
    /// Retrieves a range of cells between the specified start and end cells from a sheet.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="start">The start cell.</param>
    /// <param name="stop">The end cell.</param>
    /// <returns>The range of cells between the specified start and end cells.</returns>
    public static IRange GetRange(this ISheet sheet, ICell start, ICell stop)
    {
        // The corner order is passed through as given, so the ISheet implementation must handle a
        // stop that lies before the start.
        return sheet[start.Row, start.Column, stop.Row, stop.Column];
    }

    /// <summary>
    /// Retrieves a range of cells from a sheet based on the provided start and stop cell names using A1 format
    /// </summary>
    /// <param name="sheet">The sheet from which to retrieve the range.</param>
    /// <param name="start">The start cell name.</param>
    /// <param name="stop">The stop cell name.</param>
    /// <returns>The range of cells between the start and stop cells.</returns>
    public static IRange GetRange(this ISheet sheet, string start, string stop)
    {
        return GetRange(sheet, GetCell(sheet, start), GetCell(sheet, stop));
    }

    /// <summary>
    /// Retrieves the cells in a specific row of the sheet.
    /// </summary>
    /// <param name="sheet">The sheet to retrieve the row from.</param>
    /// <param name="row">The index of the row to retrieve.</param>
    /// <returns>An IEnumerable collection of cells in the specified row.</returns>
    public static IEnumerable<ICell> GetRow(this ISheet sheet, int row)
    {
        // The cells are yielded lazily, so ColumnCount is read again on each step of the loop.
        for (var column = 0; column < sheet.ColumnCount; column++)
            yield return sheet[row, column];
    }

    /// <summary>
    /// Retrieves the cells of a specific column from a sheet.
    /// </summary>
    /// <param name="sheet">The sheet to retrieve the column from.</param>
    /// <param name="column">The index of the column to retrieve.</param>
    /// <returns>An IEnumerable of cells in the specified column.</returns>
    public static IEnumerable<ICell> GetColumn(this ISheet sheet, int column)
    {
        for (var row = 0; row < sheet.RowCount; row++)
            yield return sheet[row, column];
    }

    #endregion

    #region Move

    /// <summary>
    /// Retrieves the name of a cell in a spreadsheet based on its row and column indices using A1 format.
    /// </summary>
    /// <param name="row">The index of the row.</param>
    /// <param name="column">The index of the column.</param>
    /// <returns>The name of the cell.</returns>
    public static string GetCellName(int row, int column)
    {
        return string.Concat(GetColumnName(column), row + 1);
    }

    /// <summary>
    /// Retrieves the column name based on the given index using A1 format.<br/>
    /// 
    /// The column name is calculated by converting the given index to a base-26 number system.
    /// Each number in the base-26 system is mapped to a corresponding character.
    /// The resulting string is returned.
    /// </summary>
    /// <param name="column">The index of the column.</param>
    /// <returns>The column name.</returns>
    private static string GetColumnName(int column)
    {
        // Bijective base 26 with no zero digit: index 0 is A, 25 is Z, 26 is AA. For column 27,
        // dividend 28 gives remainder 1 ('B'), then dividend 1 gives 'A', so the name is "AB".
        var dividend = column + 1;
        var name = string.Empty;
        while (dividend > 0)
        {
            var remainder = (dividend - 1) % 26;
            // 65 is the code for 'A', so remainders 0 to 25 map to A through Z.
            name = Convert.ToChar(65 + remainder) + name;
            dividend = (dividend - remainder) / 26;
        }

        return name;
    }

    /// <summary>
    /// Retrieves the column index of a given column name using A1 format.
    /// </summary>
    /// <param name="column">The column name.</param>
    /// <returns>The column index.</returns>
    private static int GetColumnIndex(string column)
    {
        var index = 0;
        // Each letter counts 1 to 26 (char minus 64). For "AB": 1*26 + 2 = 28, minus 1 gives index
        // 27. Only uppercase A to Z is valid input.
        for (var i = 0; i < column.Length; i++)
            index = index * 26 + column[i] - 64;

        return index - 1;
    }

    #endregion

    /// <summary>
    /// Returns an inverted view of the sheet where rows and columns are swapped.<br/>
    /// 
    /// The returned view is backed by the original sheet.
    /// Cells, ranges, rows, and columns are inverted.
    /// </summary>
    /// <param name="sheet">The original sheet.</param>
    /// <returns>The inverted sheet.</returns>
    public static ISheet Inv(this ISheet sheet)
    {
        // Inverting twice returns the original sheet instead of stacking wrappers.
        if (sheet is InvSheet)
        {
            return ((InvSheet)sheet).sheet;
        }

        return new InvSheet(sheet);
    }

    #region Classes

    /// <summary>
    /// A live, transposed view: every read and write goes through to the wrapped sheet, and nothing
    /// is copied.
    /// </summary>
    private sealed class InvSheet : ISheet
    {
        internal readonly ISheet sheet;

        public InvSheet(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public string Name
        {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }

        public int RowCount
        {
            get { return sheet.ColumnCount; }
        }

        public int ColumnCount
        {
            get { return sheet.RowCount; }
        }

        public ICell this[int row, int column]
        {
            get
            {
                // The row and column arguments are swapped for the inner sheet. The wrapper cell
                // reports this view as its Sheet, so Goto and the other helpers keep working in
                // transposed coordinates.
                return new InvCell(this, sheet[column, row]);
            }
        }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            // Both corners are transposed, so the inner range covers the same cells.
            get { return new InvRange(this, sheet[column1, row1, column2, row2]); }
        }
    }

    private sealed class InvCell : ICell
    {
        private readonly ISheet invSheet;
        private readonly ICell cell;

        public InvCell(ISheet invSheet, ICell cell)
        {
            this.invSheet = invSheet;
            this.cell = cell;
        }

        public ISheet Sheet
        {
            get { return invSheet; }
        }

        public int Row
        {
            get { return cell.Column; }
        }

        public int Column
        {
            get { return cell.Row; }
        }

        public CellValue Value
        {
            get { return cell.Value; }
            set { cell.Value = value; }
        }

        public CellStyle Style
        {
            get { return cell.Style; }
            set { cell.Style = value; }
        }
    }

    private sealed class InvRange : IRange
    {
        private readonly ISheet invSheet;
        private readonly IRange range;

        public InvRange(ISheet invSheet, IRange range)
        {
            this.invSheet = invSheet;
            this.range = range;
        }

        public ICell Start
        {
            get { return new InvCell(invSheet, range.Start); }
        }

        public int ColumnCount
        {
            get { return range.RowCount; }
        }

        public int RowCount
        {
            get { return range.ColumnCount; }
        }

        /// <summary>
        /// The getter transposes the inner array into this view's shape.
        /// </summary>
        public CellValue[,] Values
        {
            get
            {
                var values = range.Values;
                var inv = new CellValue[RowCount, ColumnCount];
                for (var row = 0; row < RowCount; row++)
                    for (var column = 0; column < ColumnCount; column++)
                        inv[row, column] = values[column, row];

                return inv;
            }
            set
            {
                // The setter expects the value in the view's shape, RowCount by ColumnCount, and
                // transposes it back to the inner range's shape before writing.
                var inv = new CellValue[range.RowCount, range.ColumnCount];
                for (var row = 0; row < range.RowCount; row++)
                    for (var column = 0; column < range.ColumnCount; column++)
                        inv[row, column] = value[column, row];

                range.Values = inv;
            }
        }
    }

    #endregion
}
