using System;

namespace Spreadsheet;

/// <summary>
/// Represents an Excel workbook. Calling Dispose will close the associated file.
/// </summary>
public interface IBook : IDisposable
{
    /// <summary>
    /// Gets a sheet by integer index
    /// </summary>
    /// <param name="index">sheet index</param>
    /// <returns>the zero-base sheet</returns>
    ISheet this[int index] { get; }

    /// <summary>
    /// Creates and returns a new sheet.
    /// </summary>
    /// <param name="index">The integer index</param>
    /// <returns></returns>
    ISheet CreateSheet(int index);

    /// <summary>
    /// Deletes a sheet.
    /// </summary>
    /// <param name="index">the sheet index</param>
    void DeleteSheet(int index);

    /// <summary>
    /// Returns the number of sheets in the book.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the index of a sheet at the given sheetName.
    /// </summary>
    /// <param name="sheetName">the sheet name</param>
    /// <returns></returns>
    int IndexOf(string sheetName);

    /// <summary>
    /// Closes the book without disposing the instance.
    /// </summary>
    void Close();
}
