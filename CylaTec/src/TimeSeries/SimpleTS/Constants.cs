namespace CylaTec.TimeSeries.SimpleTS
{
    /// <summary>
    /// Constants shared by the time series classes and their XML forms.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// XML namespace of the core time series types.
        /// </summary>
        public const string XML_NS = "ec/tss.core";
    }
}
