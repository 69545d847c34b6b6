using System;

namespace Spreadsheet;

/// <summary>
/// A simple wrapper interface for a spreadsheet application that creates IBook instances.
/// </summary>
public interface ISpreadsheet : IDisposable
{
    /// <summary>
    /// Creates a new IBook instance that wraps the specified filename string.
    ///
    /// If the supplied filename is null, the new workbook will be unsaved.
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    IBook CreateBook(string? fileName);
}
