/*
 * Describes the transformations of a regression series as XML attributes: log transform,
 * interpolation, constant, prior factors, length-of-period adjustment and units.
 */
using System.Xml.Serialization;

using TSSXml.Calendar;

using REG = CylaTec.TimeSeries.SimpleTS.Regression;
using TS = CylaTec.TimeSeries.SimpleTS;

using Cal = TSSXml.Calendar;

namespace TSSXml.Regression
{
    public class XmlTransformations
    {
        [XmlAttribute]
        public bool logTransformed;

        [XmlAttribute]
        public Interpolation interpolation;

        [XmlAttribute]
        public double constant;

        [XmlAttribute]
        public bool permanentPrior;

        [XmlAttribute]
        public bool temporaryPrior;

        [XmlAttribute]
        public CylaTec.TimeSeries.SimpleTS.Calendars.LengthOfPeriodType adjust;

        /// <summary>
        /// Each Specified property keeps its attribute out of the XML while the value is at its
        /// default (none, 0, false or None); the setters ignore what the serializer passes.
        /// </summary>
        [XmlIgnore]
        public bool interpolationSpecified
        {
            get { return interpolation != Interpolation.none; }
            set { }
        }

        [XmlIgnore]
        public bool constantSpecified
        {
            get { return constant != 0; }
            set { }
        }

        [XmlIgnore]
        public bool permanentPriorSpecified
        {
            get { return permanentPrior; }
            set { }
        }

        [XmlIgnore]
        public bool temporaryPriorSpecified
        {
            get { return temporaryPrior; }
            set { }
        }

        [XmlIgnore]
        public bool adjustSpecified
        {
            get { return adjust != CylaTec.TimeSeries.SimpleTS.Calendars.LengthOfPeriodType.None; }
            set { }
        }

        /// <summary>
        /// units defaults to 1, so an absent attribute reads back as 1.
        /// </summary>
        [XmlAttribute]
        public double units = 1;

        [XmlAttribute]
        public bool unitsSpecified
        {
            get { return units != 1; }
            set { }
        }

        /// <summary>
        /// The transformations count as default whenever the log flag is off, regardless of the
        /// other fields.
        /// </summary>
        public bool IsDefault { get { return logTransformed == false; } }

        public enum Interpolation
        {
            /// <summary>
            /// none is the default value, for which no interpolation attribute is written.
            /// </summary>
            none,
            byreplacement,
            linear
        }
    }
}
