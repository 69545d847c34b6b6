namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    /// <summary>
    /// Xml namespace of the Tramo-Seats documents.
    /// </summary>
    public static class Constants
    {
        public const string XML_NS = "ec/tss.tramoseats";
    }
}
