using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// The positions come as a List&lt;int&gt; rather than an array.
    /// </summary>
    public interface ITSDataInterpolator
    {
        /// <summary>
        /// Performs the interpolation of the missing values of the timeseries. 
        /// </summary>
        /// <param name="data">The timeseries.</param>
        /// <param name="missingpos">An array containg the zero based missing positions.</param>
        /// <returns>True if successful. Otherwise false.</returns>
        bool Interpolate(TSData data, List<int> missingpos);

    }
}
