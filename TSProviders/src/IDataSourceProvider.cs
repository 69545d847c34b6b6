using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSProviders {

    /// <summary>
    /// A collection of data sources that can list the series ids in each source.
    /// </summary>
    public interface IDataSourceProvider<DS_ID> : IExtCollection<DS_ID> {
        /// <summary>
        /// Converts a series id into a moniker for the toolkit.
        /// </summary>
        TSMoniker ToMoniker(Id id);
        IList<Id> GetIdentifiers(DS_ID id);
    }

    public interface IExtCollection<DS_ID> : ICollection<DS_ID> {
        /// <summary>
        /// Event fired when an element is added to the collection.
        /// </summary>
        event Action<DS_ID> Added;

        /// <summary>
        /// Fired when an element is taken out of the collection.
        /// </summary>
        event Action<DS_ID> Removed;
        /// <summary>
        /// Fired after the collection is emptied.
        /// </summary>
        event Action Cleared;
    }
}
