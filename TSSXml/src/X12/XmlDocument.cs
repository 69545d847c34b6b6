/*
 * Converts an X12 seasonal-adjustment document to and from XML: an optional name, an optional
 * time-series context, the input series and the X12 specification. Create rebuilds the document,
 * attaches the context to the specification and locks the result. Copy stores a frozen copy of the
 * series with all its information, together with the specification, its context and the name.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using TSSXml.Regression;
using TSSXml.SA;
using SAS = CylaTec.SeasonalAdjustment;
using REG = CylaTec.TimeSeries.SimpleTS.Regression;
using TS = CylaTec.TimeSeries.SimpleTS;

namespace TSSXml.X12
{
    /// <summary>
    /// The namespace is written as a literal here rather than taken from a Constants field.
    /// </summary>
    [XmlRootAttribute("x12Doc", Namespace = "ec/tss.x12")]
    [XmlTypeAttribute("x12DocType", Namespace = "ec/tss.x12")]
    public class XmlDocument : IXmlConverter<SAS.SAProcessing.X12Document>
    {
        const string NAME = "x12DocType";
        const string RNAME = "x12Doc";

        [XmlElement]
        public XmlTSContext context;
        [XmlElement]
        public XmlTS ts;
        [XmlElement]
        public XmlSpec spec;
        [XmlAttributeAttribute]
        public string name;

        public SAS.SAProcessing.X12Document Create()
        {

            SAS.SAProcessing.X12Document doc;

            // Without a name attribute the parameterless document constructor is used.
            if (name == null)
            {
                doc = new SAS.SAProcessing.X12Document();
            }
            else
            {
                doc = new SAS.SAProcessing.X12Document(name);
            }
            REG.TSContext cxt = null;
            if (context != null)
            {
                cxt = context.Create();
            }

            if (spec != null)
            {
                SAS.X12.Specification s = new SAS.X12.Specification();
                spec.CopyTo(s);
                // The context is attached only when a spec element exists; without one, a context
                // element is read but not used.
                s.Context = cxt;
                doc.Specification = s;
            }

            if (ts != null)
            {
                TS.Series.TSInformation info = ts.Create();

                // The series is rebuilt through the shared factory from the moniker, metadata and
                // data read back from XML.
                doc.TS = TS.Series.TSFactory.Instance.CreateTS(info.Moniker, info.MetaData, info.Data);
            }
            // Every document returned by Create is locked, whether or not it has a series or a
            // specification.
            doc.IsLocked = true;
            return doc;
        }

        public void Copy(SAS.SAProcessing.X12Document t)
        {

            ts = null;
            TS.Series.TS s = t.TS;
            // A document without series writes no series element.
            if( s != null )
            {
                ts = new XmlTS();
                // The result of Freeze is wrapped with TSInformationType.All, so the XML stores
                // the full information set rather than the data alone.
                ts.Copy(new TS.Series.TSInformation(s.Freeze(), TS.Series.TSInformationType.All ));
            }

            spec = new XmlSpec();
            // t.Specification must be non-null here, since its Context is read right after.
            spec.Copy(t.Specification);

            if (t.Specification.Context != null)
            {
                context = new XmlTSContext();
                context.Copy(t.Specification.Context);
            }
            // The name is copied last and may be null, in which case no name attribute is written
            // and Create later uses the unnamed constructor.
            name = t.Name;
        }
    }
}
