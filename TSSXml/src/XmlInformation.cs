/*
 * Converts named information items and whole information sets to and from XML. Two static
 * type-keyed maps choose an IXmlMapper: FromXmlMap is keyed by XML class when reading, ToXmlMap by
 * domain type when writing. An XmlInformation pairs a name with one object whose runtime type
 * picks its element name, and XmlInformationSet holds a list of them, with nested sets stored
 * through the "subset" element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CylaTec.Information;
using CylaTec.TimeSeries;
using CylaTec.Data;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using RegItem = CylaTec.Information.RegItem;

namespace TSSXml
{
    public class XmlInformation
    {
        /// <summary>
        /// Filled once by the static constructor; lookups use the exact runtime type, so a subclass
        /// of a registered type is not found.
        /// </summary>
        internal static Dictionary<Type, IXmlMapper> FromXmlMap = new Dictionary<Type, IXmlMapper>();
        internal static Dictionary<Type, IXmlMapper> ToXmlMap = new Dictionary<Type, IXmlMapper>();

        static XmlInformation()
        {
            // One DummyMapper instance serves every primitive and primitive-array entry in both
            // maps.
            DummyMapper Dummy = new DummyMapper();
            FromXmlMap.Add(typeof(double), Dummy);
            FromXmlMap.Add(typeof(int), Dummy);
            FromXmlMap.Add(typeof(string), Dummy);
            FromXmlMap.Add(typeof(bool), Dummy);
            FromXmlMap.Add(typeof(double[]), Dummy);
            FromXmlMap.Add(typeof(int[]), Dummy);
            FromXmlMap.Add(typeof(string[]), Dummy);
            ToXmlMap.Add(typeof(double), Dummy);
            ToXmlMap.Add(typeof(int), Dummy);
            ToXmlMap.Add(typeof(string), Dummy);
			ToXmlMap.Add(typeof(bool), Dummy);
			ToXmlMap.Add(typeof(double[]), Dummy);
			ToXmlMap.Add(typeof(int[]), Dummy);
			ToXmlMap.Add(typeof(string[]), Dummy);

            // Each converter mapper is registered under its XML type for reading and its domain
            // type for writing, so one object serves both directions.
            XmlConverterMapper<XmlInformationSet, InformationSet> suSet = new XmlConverterMapper<XmlInformationSet,InformationSet>();
            FromXmlMap.Add(typeof(XmlInformationSet), suSet);
            ToXmlMap.Add(typeof(InformationSet), suSet);

            XmlConverterMapper<XmlTSData, TSData> ds = new XmlConverterMapper<XmlTSData, TSData>();
            FromXmlMap.Add(typeof(XmlTSData), ds);
            ToXmlMap.Add(typeof(TSData), ds);

            XmlConverterMapper<XmlParameters, Parameter[]> ps = new XmlConverterMapper<XmlParameters, Parameter[]>();
            FromXmlMap.Add(typeof(XmlParameters), ps);
            ToXmlMap.Add(typeof(Parameter[]), ps);

            XmlConverterMapper<XmlParameter, Parameter> p = new XmlConverterMapper<XmlParameter, Parameter>();
            FromXmlMap.Add(typeof(XmlParameter), p);
            ToXmlMap.Add(typeof(Parameter), p);

            XmlConverterMapper<XmlDiagnostic, SADiagnostic> diag = new XmlConverterMapper<XmlDiagnostic, SADiagnostic>();
            FromXmlMap.Add(typeof(XmlDiagnostic), diag);
            ToXmlMap.Add(typeof(SADiagnostic), diag);

            XmlConverterMapper<XmlTSMoniker, TSMoniker> m = new XmlConverterMapper<XmlTSMoniker, TSMoniker>();
            FromXmlMap.Add(typeof(XmlTSMoniker), m);
            ToXmlMap.Add(typeof(TSMoniker), m);

            XmlConverterMapper<TSSXml.Regression.XmlRegItem, RegItem> regitem = new XmlConverterMapper<TSSXml.Regression.XmlRegItem, RegItem>();
            FromXmlMap.Add(typeof(TSSXml.Regression.XmlRegItem), regitem);
            ToXmlMap.Add(typeof(RegItem), regitem);

            XmlConverterMapper<XmlStatisticalTest, StatisticalTest> st = new XmlConverterMapper<XmlStatisticalTest, StatisticalTest>();
            FromXmlMap.Add(typeof(XmlStatisticalTest), st);
            ToXmlMap.Add(typeof(StatisticalTest), st);
        }

        /// <summary>
        /// Returns null when there is no value or its type is not registered. An enum written as
        /// its name comes back as a plain string, since the string mapper handles it.
        /// </summary>
        public Information<object> ToInformation()
        {
            if (information == null)
                return null;
            IXmlMapper mapper;
            if (FromXmlMap.TryGetValue(information.GetType(), out mapper))
            {
                return new Information<object>(name, mapper.FromXml(information));
            }
            return null;
        }

        /// <summary>
        /// Enums have no map entry and are stored as their name text through the "string" element;
        /// any other unregistered type gives null, which XmlInformationSet.Copy then skips.
        /// </summary>
        public static XmlInformation Create<T>(Information<T> info)
        {
            IXmlMapper mapper;
            if (ToXmlMap.TryGetValue(info.Value.GetType(), out mapper))
            {
                return new XmlInformation(info.Name, mapper.ToXml(info.Value));
            }
            else if (info.Value.GetType().IsEnum)
            {
                // ToString on an enum gives its member name, e.g. a value Foo is stored as "Foo".
                return new XmlInformation(info.Name, info.Value.ToString());
            }
            else
                return null;
        }

        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public XmlInformation()
        {
        }

        public XmlInformation(string name, object value)
        {
            this.name = name;
            information = value;
        }

        /// <summary>
        /// Written as an XML attribute of the item element.
        /// </summary>
        [XmlAttribute]
        public string name;
        /// <summary>
        /// XmlSerializer picks the element name from the value's runtime type, e.g. a double 1.5
        /// becomes &lt;double&gt;1.5&lt;/double&gt;, and on reading the element name sets the type;
        /// a value of a type missing from this list cannot be serialized.
        /// </summary>
        [XmlElement("string", typeof(string))]
        [XmlElement("strings", typeof(string[]))]
        [XmlElement("double", typeof(double))]
        [XmlElement("doubles", typeof(double[]))]
        [XmlElement("integer", typeof(int))]
        [XmlElement("integers", typeof(int[]))]
        [XmlElement("boolean", typeof(bool))]
        [XmlElement("tsdata", typeof(XmlTSData))]
        [XmlElement("params", typeof(XmlParameters))]
        [XmlElement("param", typeof(XmlParameter))]
        [XmlElement("diagnostic", typeof(XmlDiagnostic))]
        [XmlElement("moniker", typeof(XmlTSMoniker))]
        [XmlElement("regitem", typeof(TSSXml.Regression.XmlRegItem))]
        [XmlElement("subset", typeof(XmlInformationSet))]
        [XmlElement("statisticaltest", typeof(XmlStatisticalTest))]
        public object information;
    }

    /// <summary>
    /// Typed "informationSetType" when nested and rooted "informationSet" when serialized alone.
    /// </summary>
    [XmlType("informationSetType", Namespace = XmlConstants.DRANOMEX)]
    [XmlRoot("informationSet", Namespace = XmlConstants.DRANOMEX)]
    public class XmlInformationSet : IXmlConverter<InformationSet>, IXmlInfoConverter<InformationSet>
    {
        private const string NAME = "informationSetType";
        private const string RNAME = "informationSet";

        [XmlElement]
        public XmlInformation[] item;

        /// <summary>
        /// A missing item list gives an empty set.
        /// </summary>
        public InformationSet Create()
        {
            InformationSet info = new InformationSet();
            if (item != null)
            {
                for (int i = 0; i < item.Length; ++i)
                {
                    // Each item's ToInformation result, null included, is passed to Add in
                    // document order.
                    info.Add(item[i].ToInformation());
                }
            }
            return info;
        }

        /// <summary>
        /// Entries come from Select&lt;object&gt;. The array is sized for all of them, then filled
        /// in order with those Create can convert; e.g. five entries with two unconvertible leave
        /// nitems at 3.
        /// </summary>
        public void Copy(InformationSet t)
        {
            IList<Information<object>> infos = t.Select<object>();
            int nitems = 0;
            item = new XmlInformation[infos.Count];
            foreach (Information<object> info in infos)
            {
                XmlInformation i = XmlInformation.Create(info);
                if (i != null)
                {
                    item[nitems++] = i;
                }
            }
            // Trims to the filled length so the array holds no null slots, e.g. five slots become
            // three.
            if (nitems < item.Length)
            {
                XmlInformation[] tmp = new XmlInformation[nitems];
                Array.Copy(item, tmp, tmp.Length);
                item = tmp;
            }
        }
    }
}
