using System;

namespace Spreadsheet;

public static class CellHelper
{
    /// <summary>
    /// Retrieves the name of the cell based on its Row and Column indexes.<br/>
    /// The name is determined using A1 format.
    /// </summary>
    /// <param name="cell">The cell for which to retrieve the name.</param>
    /// <returns>The name of the cell.</returns>
    public static string GetName(this ICell cell)
    {
        return SheetHelper.GetCellName(cell.Row, cell.Column);
    }

    /// <summary>
    /// Returns the cell that lies the specified number of rows and columns away from the given cell.
    /// </summary>
    /// <param name="cell">The cell to start from.</param>
    /// <param name="i">The number of rows to move by.</param>
    /// <param name="j">The number of columns to move by.</param>
    /// <returns>The cell at the new position.</returns>
    public static ICell Goto(this ICell cell, int i, int j)
    {
        // This method does no bounds check of its own; an out-of-range target is left to the sheet
        // indexer.
        return cell.Sheet[cell.Row + i, cell.Column + j];
    }

    /// <summary>
    /// Sets the value of a cell.
    /// </summary>
    /// <param name="cell">The cell to set the value for.</param>
    /// <param name="value">The value to set.</param>
    /// <returns>The cell with the updated value.</returns>
    public static ICell SetValue(this ICell cell, CellValue value)
    {
        cell.Value = value;
        return cell;
    }

    /// <summary>
    /// Sets the value of a range of cells with the provided 2D array.
    /// The size of the array determines the rows and columns of the range.
    /// </summary>
    /// <param name="cell">The starting cell for the range.</param>
    /// <param name="values">The 2D array containing the values to set.</param>
    /// <returns>The starting cell of the range.</returns>
    public static ICell SetValues(this ICell cell, CellValue[,] values)
    {
        return SetValues(cell, values.GetLength(0), values.GetLength(1), (i, j) => values[i, j]);
    }

    /// <summary>
    /// Sets the values of a range of cells in a sheet.
    /// </summary>
    /// <param name="cell">The starting cell of the range.</param>
    /// <param name="rows">The number of rows in the range.</param>
    /// <param name="columns">The number of columns in the range.</param>
    /// <param name="dataProvider">A function that provides the values for each cell in the range.</param>
    /// <returns>The starting cell of the range.</returns>
    public static ICell SetValues(this ICell cell, int rows, int columns, Func<int, int, CellValue> dataProvider)
    {
        // Spans rows by columns starting at this cell, with inclusive end indices, so rows 2 and
        // columns 3 from A1 covers A1:C2. A zero count makes the end index fall before the start.
        return cell.Sheet[cell.Row, cell.Column, cell.Row + rows - 1, cell.Column + columns - 1].SetValues(dataProvider).Start;
    }

    /// <summary>
    /// Sets the values of a row in a sheet.
    /// </summary>
    /// <param name="cell">The starting cell of the row.</param>
    /// <param name="count">The number of cells to set.</param>
    /// <param name="dataProvider">The data provider function.</param>
    /// <returns>The first cell in the row.</returns>
    public static ICell SetRowValues(this ICell cell, int count, Func<int, CellValue> dataProvider)
    {
        // Puts a single row; the provider gets the column offset only.
        return cell.SetValues(1, count, (i, j) => dataProvider(j));
    }

    /// <summary>
    /// Sets the values of a row in the spreadsheet.
    /// </summary>
    /// <param name="cell">The cell corresponding to the start of the row.</param>
    /// <param name="values">The values to set.</param>
    /// <returns>The cell corresponding to the start of the row.</returns>
    public static ICell SetRowValues(this ICell cell, params CellValue[] values)
    {
        // Each params and typed-array overload relies on an implicit conversion to CellValue for
        // its element type.
        return cell.SetRowValues(values.Length, l => values[l]);
    }

    /// <summary>
    /// Sets the values of a row in a sheet using an array of double values.
    /// </summary>
    /// <param name="cell">The starting cell of the row.</param>
    /// <param name="data">The array of double values to set.</param>
    /// <returns>The starting cell of the row.</returns>
    public static ICell SetRowValues(this ICell cell, double[] data)
    {
        return cell.SetRowValues(data.Length, l => data[l]);
    }

    /// <summary>
    /// Sets the values of a row in a sheet based on the specified cell and data array.
    /// </summary>
    /// <param name="cell">The cell from which to start setting the row values.</param>
    /// <param name="data">The array containing the values to set.</param>
    /// <returns>The starting cell of the row.</returns>
    public static ICell SetRowValues(this ICell cell, DateTime[] data)
    {
        return cell.SetRowValues(data.Length, l => data[l]);
    }

    /// <summary>
    /// Sets the values of a row in a sheet using the specified cell and data.
    /// </summary>
    /// <param name="cell">The starting cell of the row.</param>
    /// <param name="data">The data to be set in the row.</param>
    /// <returns>The cell representing the starting cell of the row.</returns>
    public static ICell SetRowValues(this ICell cell, string[] data)
    {
        return cell.SetRowValues(data.Length, l => data[l]);
    }

    /// <summary>
    /// Sets the values of a column in a sheet.
    /// </summary>
    /// <param name="cell">The starting cell of the column.</param>
    /// <param name="count">The number of cells to set.</param>
    /// <param name="dataProvider">The data provider function.</param>
    /// <returns>The first cell in the column.</returns>
    public static ICell SetColumnValues(this ICell cell, int count, Func<int, CellValue> dataProvider)
    {
        // Puts a single column; the provider gets the row offset only.
        return cell.SetValues(count, 1, (i, j) => dataProvider(i));
    }

    /// <summary>
    /// Sets the values of a column in a sheet.
    /// </summary>
    /// <param name="cell">The starting cell of the column.</param>
    /// <param name="values">The values to set in the column.</param>
    /// <returns>The starting cell of the column.</returns>
    public static ICell SetColumnValues(this ICell cell, params CellValue[] values)
    {
        return cell.SetColumnValues(values.Length, i => values[i]);
    }

    /// <summary>
    /// Sets the values of a column in the spreadsheet using the given array of double values.
    /// </summary>
    /// <param name="cell">The ICell instance representing the starting cell of the column.</param>
    /// <param name="data">The array of double values to set.</param>
    /// <returns>The ICell instance representing the starting cell of the modified column.</returns>
    public static ICell SetColumnValues(this ICell cell, double[] data)
    {
        return cell.SetColumnValues(data.Length, i => data[i]);
    }

    /// <summary>
    /// Sets the values of a column in a sheet based on the provided cell and array of dates.
    /// </summary>
    /// <param name="cell">The starting cell of the column.</param>
    /// <param name="data">The array of dates to populate the column with.</param>
    /// <returns>The starting cell of the column.</returns>
    public static ICell SetColumnValues(this ICell cell, DateTime[] data)
    {
        return cell.SetColumnValues(data.Length, i => data[i]);
    }

    /// <summary>
    /// Sets the values of a column in a sheet using the specified cell and a string array.
    /// </summary>
    /// <param name="cell">The initial cell of the column.</param>
    /// <param name="data">The string array containing the values to set.</param>
    /// <returns>The starting cell of the column.</returns>
    public static ICell SetColumnValues(this ICell cell, string[] data)
    {
        return cell.SetColumnValues(data.Length, i => data[i]);
    }
}
