namespace TSProviders {
    /// <summary>
    /// Represents an immutable class designed to create/deserialize datasources and identifiers.
    /// </summary>
    /// <typeparam name="P">Properties Type.</typeparam>
    /// <typeparam name="DS_ID">DataSource Id type</typeparam>
    public interface IDataSourceFactory<DS_ID, P> {
        /// <summary>
        /// Generates a new properties instance.
        /// </summary>
        /// <returns>P instance</returns>
        P CreateProperties();

        /// <summary>
        /// Converts properties into dataSource Id
        /// </summary>
        /// <param name="properties">Properties</param>
        /// <returns>Data source id</returns>
        DS_ID ToId(P properties);

        /// <summary>
        /// Converts a data source id into the properties.
        /// </summary>
        /// <param name="id">Id instance.</param>
        /// <returns>Properties</returns>
        P ToProperties(DS_ID id);

        /// <summary>
        /// Parses a DS_ID from an input ( <see cref="string.ToString"/> ).
        /// </summary>
        /// <param name="input">A string serialized by <see cref="string.ToString"/>.</param>
        /// <param name="id">Out param.</param>
        /// <returns>If parse succeed.</returns>
        bool TryParse(string input, out DS_ID id);

        /// <summary>
        /// Serializes a DS_ID into a string.
        /// </summary>
        /// <param name="id">DS_ID.</param>
        /// <returns>String.</returns>
        string ToString(DS_ID id);

        /// <summary>
        /// Serializes DS_ID into human readable format.
        /// </summary>
        /// <param name="id">DS_ID.</param>
        /// <returns>Human readable DS_ID.</returns>
        string ToLabel(DS_ID id);
    }
}
