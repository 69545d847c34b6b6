namespace Spreadsheet;

/// <summary>
/// An interface for ranges of cells in a Sheet.
/// </summary>
public interface IRange
{
    /// <summary>
    /// Gets the first cell in the range that was used when the range was created.
    /// </summary>
    ICell Start { get; }

    /// <summary>
    /// Gets the number of columns in the range.
    /// </summary>
    int ColumnCount { get; }

    /// <summary>
    /// Gets the number of rows in the range.
    /// </summary>
    int RowCount { get; }

    /// <summary>
    /// Gets or sets the values for the range in a 2D array.
    /// </summary>
    CellValue[,] Values { get; set; }
}
