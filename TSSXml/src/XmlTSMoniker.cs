/*
 * Maps a time-series moniker to XML and back. The name becomes an attribute, and source and id
 * become elements. Create passes the three values to the TSMoniker constructor in source, id, name
 * order.
 */
using System.Xml.Serialization;
using TSSXml;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSXml
{
    [XmlType("tsMonikerType", Namespace = "ec/tss.core")]
    public class XmlTSMoniker : IXmlConverter<TSMoniker>, IXmlInfoConverter<TSMoniker>
    {
        const string NAME = "tsMonikerType";
        [XmlElement]
        public string source;
        [XmlElement]
        public string id;
        [XmlAttribute]
        public string name;

        #region IXmlConverter<TSMoniker> Members

        public TSMoniker Create()
        {
            return new TSMoniker(source, id, name);
        }

        #endregion

        #region IXmlInfoConverter<TSMoniker> Membres

        public void Copy(TSMoniker t)
        {
            name = t.Name;
            source = t.Source;
            id = t.Id;
        }

        #endregion

    }
}
