namespace Spreadsheet;

/// <summary>
/// Indices are 0-based. The four-index range takes inclusive corners, which is why callers pass
/// start + count - 1.
/// </summary>
public interface ISheet
{
    /// <summary>
    /// Gets or sets the name of the Sheet.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets the number of rows in the sheet.
    /// </summary>
    int RowCount { get; }

    /// <summary>
    /// Gets the number of columns in the sheet.
    /// </summary>
    int ColumnCount { get; }

    /// <summary>
    /// Gets a single Cell from the Sheet.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <returns>The <see cref="ICell"/>.</returns>
    ICell this[int row, int column] { get; }

    /// <summary>
    /// Gets a Range from the Sheet using 0-base index values.
    /// </summary>
    /// <param name="row1">The first row.</param>
    /// <param name="column1">The first column.</param>
    /// <param name="row2">The last row.</param>
    /// <param name="column2">The last column.</param>
    /// <returns>The <see cref="IRange"/>.</returns>
    IRange this[int row1, int column1, int row2, int column2] { get; }
}
