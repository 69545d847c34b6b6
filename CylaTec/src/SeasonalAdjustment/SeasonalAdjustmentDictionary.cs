namespace CylaTec.SeasonalAdjustment
{
    /// <summary>
    /// Tags used when creating seasonal decomposition.
    /// </summary>
    /// <remarks>
    /// Tags used when creating seasonal decomposition.
    /// </remarks>
    public class SeasonalAdjustmentDictionary
    {

        /// <summary>
        /// Labels describing a decomposition: method, frequency, span with its start, end and
        /// count.
        /// </summary>
        public const string I_METHOD = "method";

        public const string I_FREQ = "frequency";

        public const string I_DECOMPOSITION = "decomposition";

        public const string I_SPAN = "span";

        public const string I_START = "start";

        public const string I_END = "end";

        public const string I_N = "n";
    }
}
