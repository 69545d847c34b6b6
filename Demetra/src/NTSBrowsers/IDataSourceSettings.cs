using System.Collections.Generic;

namespace NTSBrowsers
{
    /// <summary>
    /// Groups the data source browser's choices. StarredIds is replaced as a whole through its
    /// setter, not edited item by item.
    /// </summary>
    public interface IDataSourceSettings
    {
        /// <summary>
        /// Gets or sets the latest sources selected by the user.
        /// </summary>
        /// <remarks>
        /// Format: source name-separator or source name-separator-id
        /// </remarks>
        string Latest { get; set; }
        /// <summary>
        /// Gets or set a value indicating whether to show full tree or simplified.
        /// </summary>
        bool SimplifyTree { get; set; }
        /// <summary>
        /// Gets or sets the starred ids.
        /// </summary>
        IEnumerable<string> StarredIds { get; set; }
    }
}
