namespace Spreadsheet;

/// <summary>
/// Name-based helpers built on IBook. Without an index, sheets go in at position 0, before any
/// existing sheets.
/// </summary>
public static class BookHelper
{
    /// <summary>
    /// Creates a new sheet at the specified index with the specified name.
    /// </summary>
    /// <param name="book">The book to work with.</param>
    /// <param name="index">The index to create the new sheet at. The index represents the position of the new sheet in the book.</param>
    /// <param name="name">The name of the new sheet.</param>
    /// <returns>The newly created sheet.</returns>
    public static ISheet CreateSheet(this IBook book, int index, string name)
    {
        // The name is set only after creation, so the sheet briefly exists with whatever default
        // name the book gives it.
        var sheet = book.CreateSheet(index);
        sheet.Name = name;
        return sheet;
    }

    /// <summary>
    /// Creates a new sheet at the first position with the specified name.
    /// </summary>
    /// <param name="book">The book to create the sheet in.</param>
    /// <param name="name">The name of the new sheet.</param>
    /// <returns>The new sheet.</returns>
    public static ISheet CreateSheet(this IBook book, string name)
    {
        return book.CreateSheet(0, name);
    }

    /// <summary>
    /// Creates a new sheet at the first position.
    /// </summary>
    /// <param name="book">The book to work with.</param>
    /// <returns>The created sheet.</returns>
    public static ISheet CreateSheet(this IBook book)
    {
        return book.CreateSheet(0);
    }

    /// <summary>
    /// Deletes a sheet from a book.
    /// </summary>
    /// <param name="book">The book in which the sheet is to be deleted.</param>
    /// <param name="name">The name of the sheet to be deleted.</param>
    public static void DeleteSheet(this IBook book, string name)
    {
        // Deletes whatever index IndexOf returns. A name that is not found goes straight to
        // DeleteSheet, and its result depends on the book implementation.
        book.DeleteSheet(book.IndexOf(name));
    }
}
