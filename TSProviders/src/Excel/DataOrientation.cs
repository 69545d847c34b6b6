namespace TSProviders.Excel {
    /// <summary>
    /// Orientation of the data inside the Excel sheet.
    /// </summary>
    public enum DataOrientation {
        /// <summary>
        /// Dates run along the first column.
        /// </summary>
        DATEROW,
        /// <summary>
        /// Dates run along the header row.
        /// </summary>
        DATECOLUMN
    };
}
