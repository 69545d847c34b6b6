namespace TSSXml.LORSAVAN
{
    /// <summary>
    /// Namespace of the XML forms shared by the X12 and X13 specifications.
    /// </summary>
    public static class LORSAVANConstants
    {
        public const string XML_NS = XmlConstants.LORSAVAN;
    }
}
