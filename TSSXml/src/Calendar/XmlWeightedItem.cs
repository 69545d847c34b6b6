using System.Xml.Serialization;

namespace TSSXml.Calendar
{
    /// <summary>
    /// One part of a composite calendar: the name of a calendar and its weight.
    /// </summary>
    [XmlType("weightedItemType", Namespace = "ec/tss.core")]
    public class XmlWeightedItem
    {
        const string NAME = "weightedItemType";
        [XmlElement]
        public string item;
        [XmlElement]
        public double weight = 1;
    }
}
