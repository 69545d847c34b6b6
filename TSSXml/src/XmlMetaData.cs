/*
 * Maps MetaData's string dictionary to and from an array of name/value property elements.
 */
using System.Collections.Generic;
using CylaTec.Utilities;
using System.Xml.Serialization;
using CylaTec;

namespace TSSXml
{
    [XmlRoot("metaData", Namespace = "ec/tss.core")]
    [XmlTypeAttribute("metaDataType", Namespace = "ec/tss.core")]
    public class XmlMetaData : IXmlConverter<MetaData>, IXmlInfoConverter<MetaData>
    {
        private const string NAME="metaDataType";
        private const string RNAME="metaData";
        [XmlElement("property")]
        public XmlProperty[] properties;

        public MetaData Create()
        {
            MetaData md = new MetaData();
            Initialize(md);
            return md;
        }

        public void Initialize(MetaData rslt)
        {
            // The target is cleared first, so after the call it holds exactly the XML properties,
            // or nothing when there are none.
            rslt.Clear();
            if (properties == null)
                return;
            for (int i = 0; i < properties.Length; ++i)
                rslt.Dictionary.Add(properties[i].name, properties[i].value);
        }

        public void Copy(MetaData t)
        {
            int n = t.Dictionary.Count;
            // An empty dictionary returns early and leaves properties as it was, which is null on
            // a new object, so no property elements are written.
            if (n == 0)
                return;
            properties = new XmlProperty[n];
            int i = 0;
            foreach (KeyValuePair<string, string> kv in t.Dictionary)
            {
                properties[i].name = kv.Key;
                properties[i].value = kv.Value;
                ++i;
            }
        }
    }
}
