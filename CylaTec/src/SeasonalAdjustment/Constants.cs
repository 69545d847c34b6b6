namespace CylaTec.SeasonalAdjustment
{
    /// <summary>
    /// Xml namespace of the seasonal adjustment documents (the "sa" namespace of the Xml layer).
    /// </summary>
    public static class Constants
    {
        public const string XML_NS = "ec/tss.sa";
    }
}
