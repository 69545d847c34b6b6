namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    /// <summary>
    /// Concurrent is 0, so it is the default value.
    /// </summary>
    public enum DiagnosticsTarget
    {
        Concurrent = 0, // concurrent estimates
        Final = 1       // final estimates
    }
}
