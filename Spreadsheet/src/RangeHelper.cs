using System;

namespace Spreadsheet;

public static class RangeHelper
{
    /// <summary>
    /// Creates a 2D array of CellValue with the same dimensions as the range.
    /// </summary>
    /// <param name="range">The range for which to create the array.</param>
    /// <returns>A 2D array of CellValue with the same dimensions as the range.</returns>
    public static CellValue[,] CreateArray(this IRange range)
    {
        return new CellValue[range.RowCount, range.ColumnCount];
    }

    /// <summary>
    /// Sets the values of a Range object using a provided data provider.
    /// </summary>
    /// <param name="range">The Range object to set values for.</param>
    /// <param name="dataProvider">The data provider function that provides the values for the range.</param>
    /// <returns>The Range object with the updated values.</returns>
    public static IRange SetValues(this IRange range, Func<int, int, CellValue> dataProvider)
    {
        // The whole block is built first and then written in one Values assignment. The provider
        // is called row by row, in row-major order.
        var values = range.CreateArray();
        for (var y = 0; y < range.RowCount; y++)
            for (var x = 0; x < range.ColumnCount; x++)
                values[y, x] = dataProvider(y, x);

        range.Values = values;
        return range;
    }
}
