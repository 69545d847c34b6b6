using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSXml
{
    /// <summary>
    /// One series: its moniker as attributes, with optional metadata and data. Only what the
    /// information carries is written, so a series known by its moniker alone is an empty element.
    /// </summary>
    [XmlRoot("ts", Namespace = XmlConstants.DRANOMEX)]
    [XmlType("tsType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlTS : IXmlConverter<TSInformation>, IXmlInfoConverter<TSInformation>
    {
        private const string NAME = "tsType";
        private const string RNAME = "ts";

        [XmlElement]
        public XmlMetaData metadata;
        [XmlElement]
        public XmlTSData tsdata;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string source;
        [XmlAttribute]
        public string identifier;

        /// <summary>
        /// The information is UserDefined, so it reports data and metadata only when the elements
        /// were present.
        /// </summary>
        public TSInformation Create()
        {
            TSMoniker moniker = new TSMoniker(source, identifier, name);
            TSInformation info = new TSInformation(moniker, TSInformationType.UserDefined);
            if (metadata != null)
                info.MetaData = metadata.Create();
            if (tsdata != null)
                info.Data = tsdata.Create();
            return info;
        }

        /// <summary>
        /// Empty metadata is left out, like in XmlTSCollection.
        /// </summary>
        public void Copy(TSInformation t)
        {
            source = t.Moniker.Source;
            identifier = t.Moniker.Id;
            name = t.Moniker.Name;
            if (t.HasMetaData && t.MetaData != null && t.MetaData.Dictionary.Count > 0)
            {
                metadata = new XmlMetaData();
                metadata.Copy(t.MetaData);
            }
            else
                metadata = null;
            if (t.HasData && t.Data != null)
            {
                tsdata = new XmlTSData();
                tsdata.Copy(t.Data);
            }
            else
                tsdata = null;
        }
    }
}
