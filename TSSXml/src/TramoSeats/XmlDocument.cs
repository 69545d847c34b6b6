/*
 * Converts a TramoSeatsDocument to and from the "tramoseatsDoc" XML root, which holds an optional
 * name, series, specification and context. On read, Create rebuilds the context first so it can be
 * attached to the specification. It then creates the series through TSFactory and locks the
 * document. Copy does the reverse and takes a frozen snapshot of the series.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using TSSXml.Regression;

namespace TSSXml.TramoSeats
{
    [XmlRootAttribute("tramoseatsDoc", Namespace = "ec/tss.tramoseats")]
    [XmlTypeAttribute("tramoseatsDocType", Namespace = "ec/tss.tramoseats")]
    public class XmlDocument : IXmlConverter<TramoSeatsDocument>, IXmlInfoConverter<TramoSeatsDocument>
    {

        private const string NAME="tramoseatsDocType";
        private const string RNAME="tramoseatsDoc";

        [XmlElement]
        public XmlTSContext context;
        [XmlElement]
        public XmlTS ts;
        [XmlElement]
        public XmlSpec spec;
        [XmlAttribute]
        public string name;

        public TramoSeatsDocument Create()
        {
            TramoSeatsDocument rslt;
            // Without a name attribute, the document's parameterless constructor is used.
            if (name == null)
                rslt = new TramoSeatsDocument();
            else
                rslt = new TramoSeatsDocument(name);

            TSContext tsc = null;
            if (context != null)
                tsc = context.Create();
            if (spec != null)
            {
                Specification xspec = new Specification();
                spec.CopyTo(xspec);
                // The context is attached after CopyTo, so it is set even if CopyTo assigns its
                // own, and it is null when the XML has no context element.
                xspec.Context = tsc;
                rslt.Specification = xspec;
            }
            if (ts != null)
            {
                TSInformation ti = ts.Create();
                rslt.TS = TSFactory.Instance.CreateTS(ti.Moniker, ti.MetaData, ti.Data);
            }
            // Every document rebuilt from XML comes back locked.
            rslt.IsLocked = true;
            return rslt;
        }



        public void Copy(TramoSeatsDocument t)
        {

            // Cleared first so that a document with no series leaves no series from an earlier
            // Copy.
            ts = null;
            TS ats = t.TS;
            if (ats != null)
            {
                ts = new XmlTS();
                ts.Copy(new TSInformation(ats.Freeze(), TSInformationType.All));
            }
            // Requires t.Specification to be non-null, as it is dereferenced here and just below.
            spec = new XmlSpec();
            spec.Copy(t.Specification);

            if (t.Specification.Context != null)
            {
                context = new XmlTSContext();
                context.Copy(t.Specification.Context);
            }
            name = t.Name;
        }
    }
}
