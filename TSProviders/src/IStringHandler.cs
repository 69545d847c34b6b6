namespace TSProviders {
    /// <summary>
    /// This interface  handles string serialization for DataSource Ids.
    /// 1 - It serializes an array of strings into 1 string (Aggregate).
    /// 2 - It splits the 1 string into an array of strings.
    /// </summary>
    public interface IStringHandler {
        /// <summary>
        /// Aggregates the strings in o into one.
        /// </summary>
        /// <param name="o">Source strings.</param>
        /// <returns>Aggregated string.</returns>
        string Aggregate(string[] o);

        /// <summary>
        /// Splits the string o into an array of strings.
        /// </summary>
        /// <param name="o">String to split.</param>
        /// <returns>Split input.</returns>
        string[] Split(string o);
    }
}
