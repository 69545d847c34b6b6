/*
 * Maps SEATS specification settings to and from XML using explicit Specified flags. Copy writes a
 * value and sets its flag only when the value differs from a fixed comparison value. Create copies
 * only flagged values onto a new SeatsSpec and leaves its other properties as the constructor sets
 * them.
 */
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.Xml.Serialization;

namespace TSSXml.TramoSeats
{
    [XmlType("seatsSpecType", Namespace="ec/tss.tramoseats")]
    public class XmlSeatsSpec : IXmlConverter<SeatsSpec>, IXmlInfoConverter<SeatsSpec>
    {
        const string NAME = "seatsSpecType";
        [XmlElement]
        public double epsphi;
        /// <summary>
        /// These flags are plain fields, so XmlSerializer sets them to true when the matching
        /// element is read and leaves the element out when they are false.
        /// </summary>
        [XmlIgnore]
        public bool epsphiSpecified;
        [XmlElement]
        public double rmod;
        [XmlIgnore]
        public bool rmodSpecified;
        [XmlElement]
        public double xl;
        [XmlIgnore]
        public bool xlSpecified;
        [XmlElement]
        public bool forcemodel;
        [XmlIgnore]
        public bool forcemodelSpecified;

        #region IXmlConverter<SeatsSpec> Membres

        public SeatsSpec Create()
        {
            SeatsSpec spec = new SeatsSpec();
            if (epsphiSpecified)
                spec.SeasTolerance = epsphi;
            if (rmodSpecified)
                spec.TrendBoundary = rmod;
            if (xlSpecified)
                spec.XLBoundary = xl;
            if (forcemodelSpecified)
                spec.ForceModel =forcemodel;
            return spec;
        }

        #endregion

        #region IXmlInfoConverter<SeatsSpec> Membres

        public void Copy(SeatsSpec t)
        {
            // E.g. a SeasTolerance of 2 gives no epsphi element, while 1.5 writes epsphi as 1.5.
            if (t.SeasTolerance != 2)
            {
                epsphi = t.SeasTolerance;
                epsphiSpecified = true;
            }
            else
                epsphiSpecified = false;

            if (t.TrendBoundary != 0.5)
            {
                rmod = t.TrendBoundary;
                rmodSpecified = true;
            }
            else
                rmodSpecified = false;

            // xl is written when XLBoundary differs from 0.99.
            if (t.XLBoundary != 0.99)
            {
                xl = t.XLBoundary;
                xlSpecified = true;
            }
            // forcemodel is written, as false, only when ForceModel is false.
            if (!t.ForceModel)
            {
                forcemodel = t.ForceModel;
                forcemodelSpecified = true;
            }
            else
                forcemodelSpecified = false;
                
        }

        #endregion
    }
}
