namespace Spreadsheet;

/// <summary>
/// Specifies CellValue types
/// </summary>
public enum CellValueType
{
    /// <summary>
    /// Empty is the first member, so it is the default value of this enum.
    /// </summary>
    Empty,

    Label,

    Number,

    Bool,

    Error,

    DateTime,
    Formula
}
