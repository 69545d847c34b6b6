/*
 * Maps a LORSAVAN TransformSpec to one of three XML element types and back: auto, log or level.
 * AbstractXmlTransform.Create picks the subtype from spec.Function. Each subtype's CopyTo writes
 * its values back into a TransformSpec the caller supplies. XmlTransformSpec wraps the chosen
 * subtype as a single polymorphic child element, and InitSpec forwards to it. Optional elements
 * follow the XmlSerializer "xxxSpecified" pattern, so values equal to their defaults are left out
 * of the output.
 */
using System;
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using TSSXml.SA;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries;
using CylaTec;

namespace TSSXml.LORSAVAN
{
    abstract public class AbstractXmlTransform
    {
        abstract public void CopyTo(TransformSpec spec);

        /// <summary>
        /// Auto and Log go to their own classes, and every other function falls to XmlLevel.Create,
        /// which returns null unless the function is None.
        /// </summary>
        static public AbstractXmlTransform Create(TransformSpec spec)
        {
            if (spec == null)
                return null;
            if (spec.Function == TransformationFunction.Auto)
                return XmlAuto.Create(spec);
            else if (spec.Function == TransformationFunction.Log)
                return XmlLog.Create(spec);

            return XmlLevel.Create(spec);
        }
    }

    [XmlTypeAttribute("autoTransformSpecType", Namespace="ec/tss.lorsavan")] 
    public class XmlAuto : AbstractXmlTransform, IXmlAuto, IXmlTransformSpec 
    {
        private const string NAME="autoTransformSpecType";
        [XmlElement]
        public LengthOfPeriodType adjust;
        /// <summary>
        /// The value -2 acts as the default: it is not written, and a missing element deserializes
        /// back to -2.
        /// </summary>
        [XmlElement]
        public double aicDiff = -2;

        static public new XmlAuto Create(TransformSpec spec)
        {
            if (spec.Function != TransformationFunction.Auto)
                return null;
            XmlAuto rslt = new XmlAuto();
            rslt.aicDiff = spec.AICDiff;
            rslt.adjust = spec.Adjust;
            return rslt;
        }

        /// <summary>
        /// The setter is empty, so the serializer's attempt to record presence on read is
        /// discarded, and the getter alone decides what is written.
        /// </summary>
        [XmlIgnore]
        public bool aicDiffSpecified
        {
            get
            { return aicDiff != -2; }
            set { }
        }

        /// <summary>
        /// The adjust element is omitted when it is None, so reading it back yields the enum
        /// default.
        /// </summary>
        [XmlIgnore]
        public bool adjustSpecified
        {
            get
            { return adjust != LengthOfPeriodType.None; }
            set { }
        }

        override public void CopyTo(TransformSpec spec)
        {
            spec.Function = TransformationFunction.Auto;
            spec.AICDiff = aicDiff;
            spec.Adjust = adjust;
        }
    }

    [XmlTypeAttribute("logTransformSpecType", Namespace="ec/tss.lorsavan")] 
    public class XmlLog : AbstractXmlTransform, IXmlLog, IXmlTransformSpec
    {
        private const string NAME="logTransformSpecType";
        [XmlElement]
        public string permanentPrior;
        [XmlElement]
        public string temporaryPrior;
        [XmlElement]
        public LengthOfPeriodType adjust;

        static public new XmlLog Create(TransformSpec spec)
        {
            if (spec.Function != TransformationFunction.Log)
                return null;
            XmlLog rslt = new XmlLog();
            rslt.adjust = spec.Adjust;
            // Only the Data string of each prior factor is stored, and a null factor leaves its
            // element out.
            if (spec.PermanentPriorFactor != null)
                rslt.permanentPrior = spec.PermanentPriorFactor.Data;
            if (spec.TemporaryPriorFactor != null)
                rslt.temporaryPrior = spec.TemporaryPriorFactor.Data;
            return rslt;
        }

        [XmlIgnore]
        public bool adjustSpecified
        {
            get
            { return adjust != LengthOfPeriodType.None; }
            set { }
        }

        override public void CopyTo(TransformSpec spec)
        {
            spec.Function = TransformationFunction.Log;
            spec.Adjust = adjust;
            // Priors are rebuilt with a Product operation whatever operation the original spec
            // used.
            if (permanentPrior != null)
                spec.PermanentPriorFactor = new PriorFactorSpec(permanentPrior, OperationType.Product);
            if (temporaryPrior != null)
                spec.TemporaryPriorFactor = new PriorFactorSpec(temporaryPrior, OperationType.Product);
        }
    }


    [XmlTypeAttribute("levelTransformSpecType", Namespace="ec/tss.lorsavan")] 
    public class XmlLevel : AbstractXmlTransform, IXmlLevel, IXmlTransformSpec
    {
        private const string NAME="levelTransformSpecType";
        [XmlElement]
        public string permanentPrior;
        [XmlElement]
        public string temporaryPrior;

        /// <summary>
        /// Returns null for any Function other than None, which makes AbstractXmlTransform.Create
        /// return null for such specs.
        /// </summary>
        static public new XmlLevel Create(TransformSpec spec)
        {
            if (spec.Function != TransformationFunction.None)
                return null;
            XmlLevel rslt = new XmlLevel();
            if (spec.PermanentPriorFactor != null)
                rslt.permanentPrior = spec.PermanentPriorFactor.Data;
            if (spec.TemporaryPriorFactor != null)
                rslt.temporaryPrior = spec.TemporaryPriorFactor.Data;
            return rslt;
        }

        /// <summary>
        /// Only the prior factors are copied, and Function and Adjust on the target spec are not
        /// assigned here.
        /// </summary>
        override public void CopyTo(TransformSpec spec)
        {
            if (permanentPrior != null)
                spec.PermanentPriorFactor = new PriorFactorSpec(permanentPrior, OperationType.Product);
            if (temporaryPrior != null)
                spec.TemporaryPriorFactor = new PriorFactorSpec(temporaryPrior, OperationType.Product);
        }

    }

    [XmlTypeAttribute("transformSpecType", Namespace="ec/tss.lorsavan")] 
    public class XmlTransformSpec
    {
        private const string NAME="transformSpecType";
        [XmlElement]
        public double constant;
        /// <summary>
        /// The element name selects the concrete class on read: level, log or auto.
        /// </summary>
        [XmlElement(typeof(XmlLevel), ElementName="level")]
        [XmlElement(typeof(XmlLog), ElementName="log")]
        [XmlElement(typeof(XmlAuto), ElementName="auto")]
        public AbstractXmlTransform transform;

        /// <summary>
        /// Constant is written only when nonzero.
        /// </summary>
        [XmlIgnore]
        public bool constantSpecified
        {
            get
            { return this.constant != 0; }
            set { }
        }

        /// <summary>
        /// Returns null when the spec is null or no subtype accepts its Function, so callers must
        /// check before use.
        /// </summary>
        static public XmlTransformSpec Create( TransformSpec spec)
        {
            AbstractXmlTransform trs = AbstractXmlTransform.Create(spec);
            if (trs == null)
                return null;
            XmlTransformSpec rslt = new XmlTransformSpec();
            rslt.transform = trs;
            return rslt;
        }

        /// <summary>
        /// Requires transform to be non-null, as it is after Create or after reading a document
        /// that contains one of the three elements.
        /// </summary>
        public void InitSpec( TransformSpec spec)
        {
            transform.CopyTo(spec);
        }

    }
}
