using System;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// Inherits IDisposable, so owners should dispose providers.
    /// </summary>
    public interface ITSProvider : IDisposable
    { 
        bool IsAvailable { get; }
        /// <summary>
        /// TSAsyncMode values are explicit; Dynamic is 99.
        /// </summary>
        TSAsyncMode AsyncMode { get; }
        String Source { get; }

        /// <summary>
        /// Query the information subset of the time series collection object.
        /// </summary>
        bool QueryTSCollection(TSMoniker collection, TSInformationType info);
        
        /// <summary>
        /// Set the information subset of the given time series collection object.
        /// </summary>
        bool Get(TSCollectionInformation collection);

        /// <summary>
        /// Query the information subset of the time series object.
        /// </summary>
        bool QueryTS(TSMoniker ts, TSInformationType type);
        
        /// <summary>
        /// Set the information subset of the time series object.
        /// </summary>
        bool Get(TSInformation ts);
        
        /// <summary>
        /// Clears the cache of the time series provider.
        /// </summary>
        void ClearCache();

    }

}
