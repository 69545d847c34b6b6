/*
 * Base for XML forms of seasonal-adjustment specifications (TramoSeats, X12 and X13). Create
 * dispatches on the runtime type of an ISASpecification to build the matching XmlSpec. Deserialize
 * works without knowing the format ahead of time: it tries each XmlSpec type in turn and returns
 * the first one that both parses and converts. Serialize writes whatever concrete subclass it is
 * called on.
 */
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.IO;
using System.Xml.Serialization;
using TSSXml.TramoSeats;
using CylaTec.SeasonalAdjustment.X12;
using TSSXml.X12;
using CylaTec.SeasonalAdjustment.X13;
using TSSXml.X13;

namespace TSSXml.SA
{
    abstract public class AbstractXmlSASpecification
    {
        [XmlAttribute]
        public string name;

        public abstract ISASpecification Convert();

        /// <summary>
        /// An unrecognized specification type, or null, yields null.
        /// </summary>
        static public AbstractXmlSASpecification Create(ISASpecification spec)
        {
            CylaTec.SeasonalAdjustment.TramoSeats.Specification atramo = spec as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
            if (atramo != null){
                TSSXml.TramoSeats.XmlSpec xspec = new TSSXml.TramoSeats.XmlSpec();
                xspec.Copy(atramo);
                return xspec;
            }
            CylaTec.SeasonalAdjustment.X12.Specification ax12 = spec as CylaTec.SeasonalAdjustment.X12.Specification;
            if (ax12 != null)
            {
                TSSXml.X12.XmlSpec xspec = new TSSXml.X12.XmlSpec();
                xspec.Copy(ax12);
                return xspec;
            }
            CylaTec.SeasonalAdjustment.X13.Specification ax13 = spec as CylaTec.SeasonalAdjustment.X13.Specification;
            if (ax13 != null)
            {
                TSSXml.X13.XmlSpec x13spec = new TSSXml.X13.XmlSpec();
                x13spec.Copy(ax13);
                return x13spec;
            }
            return null;
        }

        /// <summary>
        /// The whole stream is read into a string so that each format attempt can parse it again
        /// from the start.
        /// </summary>
        static public ISASpecification Deserialize(StreamReader reader)
        {
            // read all to start
            string txt = reader.ReadToEnd();
            return Deserialize(txt);
        }
        static public ISASpecification Deserialize(string txt)
        {
            // Convert sits inside the try, so a document that parses but fails to convert also
            // falls through to the next format.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TSSXml.TramoSeats.XmlSpec));
                TSSXml.TramoSeats.XmlSpec xspec = (TSSXml.TramoSeats.XmlSpec)serializer.Deserialize(new StringReader(txt));
                return xspec.Convert();
            }
            catch
            { }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TSSXml.X12.XmlSpec));
                TSSXml.X12.XmlSpec xspec = (TSSXml.X12.XmlSpec)serializer.Deserialize(new StringReader(txt));
                return xspec.Convert();
            }
            catch
            { }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TSSXml.X13.XmlSpec));
                TSSXml.X13.XmlSpec xspec = (TSSXml.X13.XmlSpec)serializer.Deserialize(new StringReader(txt));
                return xspec.Convert();
            }
            catch
            { }
            // Null means none of the three formats both parsed and converted.
            return null;
        }

        virtual public void Serialize(TextWriter writer)
        {
            // Uses the runtime type so that subclass fields and root attributes are written, not
            // just the base.
            XmlSerializer s = new XmlSerializer(this.GetType());
            s.Serialize(writer, this);
        }
    }
}
