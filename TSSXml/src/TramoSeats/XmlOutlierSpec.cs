/*
 * XML form of the TramoSeats outlier settings. Create returns null when there are no outlier
 * types, so the element is then left out. Critical value, EML flag and the TC rate are written
 * only when they differ from their defaults (0, 0 and 0.7). CopyTo sets them on a new OutlierSpec
 * only in that same case, leaving the OutlierSpec's own defaults otherwise.
 */
using System;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Utilities;
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using CylaTec;
using CylaTec.Data;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using TSSXml.SA;

namespace TSSXml.TramoSeats
{
    [XmlTypeAttribute("outlierSpecType", Namespace = "ec/tss.tramoseats")]

    public class XmlOutlierSpec : AbstractXmlOutlierSpec, IXmlTramoSeatsSpec {

        private const string NAME="outlierSpecType";
        [XmlElement]
        public string types;
        [XmlElement]
        public double va;
        [XmlElement]
        public double tcrate=0.7;
        [XmlElement]
        public int imvx;

        static public XmlOutlierSpec Create(CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec spec)
        {
            if (spec == null)
                return null;
            OutlierType[] types = spec.Types;

            // With no types there is no outlier detection to describe, so null is returned and the
            // element is omitted.
            if (types == null || types.Length == 0)
                return null;

            XmlOutlierSpec xos = new XmlOutlierSpec();
            xos.types = AbstractXmlOutlierSpec.Convert(types);
            xos.va = spec.CriticalValue;

            xos.tcrate = spec.DeltaTC;

            // The span is stored through the base class, and CopyTo reads it back from span.
            xos.Initialize(spec.Span);

            // Stored as 1 or 0, and it is written only when 1.
            xos.imvx = spec.UseEML ? 1 : 0;
            return xos;
        }

        [XmlIgnore]
        public bool vaSpecified
        {
            get
            { return this.va != 0; }
            set { }
        }

        [XmlIgnore]
        public bool imvxSpecified
        {
            get
            { return this.imvx != 0; }
            set { }
        }

        [XmlIgnore]
        public bool tcrateSpecified
        {
            // A TC rate of exactly 0.7 counts as default and is not written.
            get
            { return this.tcrate != 0.7; }
            set { }
        }

        public void CopyTo(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec) 
        {
           
            CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec xspec = new CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec();
            if (this.span != null)
                xspec.Span = span.Create();
            xspec.Types = AbstractXmlOutlierSpec.Convert(types);
            if (this.tcrateSpecified)
                xspec.DeltaTC = tcrate;
            if (this.vaSpecified)
                xspec.CriticalValue = va;
            // Any nonzero imvx turns EML on.
            xspec.UseEML = ! (this.imvx == 0);

            // Replaces any outlier settings already on the spec.
            spec.Outlier=xspec;
        }

    }
}
