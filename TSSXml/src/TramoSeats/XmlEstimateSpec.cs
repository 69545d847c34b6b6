/*
 * Converts estimation settings to and from XML. The eml, tol and ubp fields start at true, 0.0001
 * and 0.96, and each *Specified property is computed from its field, so a value is written only
 * when it differs from that default. The empty setters let XmlSerializer assign the flags without
 * effect.
 */
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Information;

namespace TSSXml.TramoSeats
{
    [XmlType("estimateSpecType", Namespace = XmlConstants.TRAMOSEATS)]
    public class XmlEstimateSpec : IXmlConverter<EstimateSpec>, IXmlInfoConverter<EstimateSpec>
    {
        private const string NAME = "estimateSpecType";
        
        [XmlElement]
        public bool eml = true;

        [XmlIgnore]
        public bool emlSpecified
        {
            get { return !eml; }
            set { }
        }

        [XmlElement]
        public double tol = 0.0001;

        [XmlIgnore]
        public bool tolSpecified 
        {
            // An exact floating comparison: only a tol of exactly 0.0001 counts as the default.
            get { return !(tol == .0001); }
            set { }
        }

        [XmlElement]
        public double ubp = 0.96;

        [XmlIgnore]
        public bool ubpSpecified
        {
            get { return !(ubp == .96); }
            set { }
        }


        #region IXmlConverter<EstimateSpec> Members

        public EstimateSpec Create()
        {
            EstimateSpec spec = new EstimateSpec();
            // Only non-default fields are applied; others keep whatever EstimateSpec sets on
            // construction.
            if (emlSpecified)
                spec.UseEML = eml;
            if (tolSpecified)
                spec.Tol = tol;
            if (ubpSpecified)
                spec.Ubp = ubp;
            return spec;
        }

        /// <summary>
        /// All three values are copied; on writing, the Specified properties then drop those equal
        /// to the field defaults, e.g. ubp 0.96 is omitted.
        /// </summary>
        public void Copy(EstimateSpec t)
        {
            eml = t.UseEML;
            tol = t.Tol;
            ubp = t.Ubp;
        }

        #endregion
    }
}
