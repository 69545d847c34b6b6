namespace Spreadsheet;

/// <summary>
/// Row and Column are 0-based, the same indices ISheet's indexer takes.
/// </summary>
public interface ICell
{
    /// <summary>
    /// Gets the base sheet of the cell.
    /// </summary>
    ISheet Sheet { get; }

    /// <summary>
    /// Gets the cell row.
    /// </summary>
    int Row { get; }

    /// <summary>
    /// Gets the cell column.
    /// </summary>
    int Column { get; }

    /// <summary>
    /// Gets or sets the cell value.
    /// </summary>
    CellValue Value { get; set; }

    /// <summary>
    /// Gets or sets the cell style.
    /// </summary>
    CellStyle Style { get; set; }
}
