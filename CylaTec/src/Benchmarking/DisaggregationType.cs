using System;

namespace CylaTec.Benchmarking
{
    /// <summary>
    /// Disaggregation of the levels or of the logarithms of the series
    /// </summary>
    public enum DisaggregationType
    {
        Level,
        Log
    }
}
