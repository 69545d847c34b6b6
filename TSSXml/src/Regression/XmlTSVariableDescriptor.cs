using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    /// <summary>
    /// A user regression variable referred to by name, with its lags and the component it is
    /// allocated to.
    /// </summary>
    [XmlType("tsVariableDescriptorType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlTSVariableDescriptor : IXmlConverter<TSVariableDescriptor>, IXmlInfoConverter<TSVariableDescriptor>
    {
        private const string NAME = "tsVariableDescriptorType";

        [XmlAttribute]
        public string name;
        [XmlElement]
        public int firstLag;
        [XmlElement]
        public int lastLag;
        [XmlElement]
        public ComponentType effect;

        /// <summary>
        /// Lags of 0 (no lag) and the default component are not written.
        /// </summary>
        [XmlIgnore]
        public bool firstLagSpecified
        {
            get { return firstLag != 0 || lastLag != 0; }
            set { }
        }

        [XmlIgnore]
        public bool lastLagSpecified
        {
            get { return firstLag != 0 || lastLag != 0; }
            set { }
        }

        [XmlIgnore]
        public bool effectSpecified
        {
            get { return effect != default(ComponentType); }
            set { }
        }

        public TSVariableDescriptor Create()
        {
            TSVariableDescriptor desc = new TSVariableDescriptor(name);
            desc.SetLags(firstLag, lastLag);
            desc.Effect = effect;
            return desc;
        }

        public void Copy(TSVariableDescriptor t)
        {
            name = t.Name;
            firstLag = t.FirstLag;
            lastLag = t.LastLag;
            effect = t.Effect;
        }
    }
}
