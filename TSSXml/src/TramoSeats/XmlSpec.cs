/*
 * XML form of a TRAMO-SEATS specification, split into transform, outlier, ARIMA model, calendar,
 * regression, estimation and decomposition parts. Create builds a new specification, lets each
 * present part write into it through CopyTo, and then returns the matching system specification
 * instead when IsSystem finds one. Copy goes the other way: it creates each part from a
 * specification and drops the regression, estimation and decomposition parts when they would be
 * empty or default. Convert exposes Create through the common seasonal-adjustment base type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using TSSXml.SA;

using SAS = CylaTec.SeasonalAdjustment;
using TRS = CylaTec.SeasonalAdjustment.TramoSeats;
using ARIMA = CylaTec.Arima;
using TS = CylaTec.TimeSeries.SimpleTS;
using REG = CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.TramoSeats
{
    #region Interface
    [XmlRoot("tramoseatsSpec", Namespace = TRS.Constants.XML_NS)]
    [XmlType("tramoseatsSpecType", Namespace = TRS.Constants.XML_NS)]
    public class XmlSpec : AbstractXmlSASpecification, IXmlConverter<TRS.Specification>
    {
        const string NAME = "tramoseatsSpecType";
        const string RNAME = "tramoseatsSpec";
        
        [XmlElement]
        public XmlTransformSpec transformSpec;
        [XmlElement]
        public XmlOutlierSpec outlierSpec;
        /// <summary>
        /// The element name chooses between an automatic model selection spec and an explicit ARIMA
        /// spec.
        /// </summary>
        [XmlElement("autoModelSpec", Type = typeof(XmlAutoModelSpec))]
        [XmlElement("arimaSpec", Type = typeof(XmlArimaSpec))]
        public AbstractXmlArimaSpec modelSpec;
        [XmlElement]
        public XmlCalendarSpec calendarSpec;
        [XmlElement]
        public XmlRegressionSpec regressionSpec;
        [XmlElement]
        public XmlEstimateSpec estimateSpec;
        [XmlElement]
        public XmlSeatsSpec decompositionSpec;

        public XmlSpec()
        { }

        /// <summary>
        /// Parts are applied in a fixed order, and any part missing from the XML leaves the
        /// matching settings of spec unchanged, so CopyTo can be applied onto a specification that
        /// already holds values.
        /// </summary>
        public void CopyTo(TRS.Specification spec)
        {
            if (transformSpec != null)
            {
                transformSpec.CopyTo(spec);
            }
            if (outlierSpec != null)
            {
                outlierSpec.CopyTo(spec);
            }
            if (modelSpec != null)
            {
                modelSpec.CopyTo(spec);
            }
            if (regressionSpec != null)
            {
                // A regression spec is created when needed; the cast expects any existing
                // Regression to be a TRAMO-SEATS RegressionSpec and throws otherwise.
                if (spec.Regression == null)
                {
                    spec.Regression = new TRS.RegressionSpec();
                }

                TRS.RegressionSpec s = (TRS.RegressionSpec)spec.Regression;
                // The four lists replace whatever the spec held; they are not merged with it.
                s.PreSpecifiedOutliers = regressionSpec.CreateOutliers();
                s.InterventionVariables = regressionSpec.CreateInterventions();
                s.Ramps = regressionSpec.CreateRamps();
                s.UserDefinedVariables = regressionSpec.CreateVariables();
            }
            if (calendarSpec != null)
            {
                calendarSpec.CopyTo(spec);
            }
            if (estimateSpec != null)
            {
                // Estimation and decomposition settings are replaced by newly created objects
                // rather than updated.
                spec.Estimate = estimateSpec.Create();
            }
            if (decompositionSpec != null)
            {
                spec.Seats = decompositionSpec.Create();
            }
        }

        public override SAS.ISASpecification Convert()
        {
            return Create();
        }

        public TRS.Specification Create()
        {
            TRS.Specification ret = new TRS.Specification();
            CopyTo(ret);
            TRS.Specification s;
            // When the built specification matches a predefined system specification, the instance
            // returned by IsSystem is used instead of the new one.
            if (TRS.Specification.IsSystem(ret, out s))
            {
                return s;
            }

            return ret;
        }

        public void Copy(TRS.Specification t)
        {
            transformSpec = XmlTransformSpec.Create(t.Transform);
            outlierSpec = XmlOutlierSpec.Create(t.Outlier);
            modelSpec = AbstractXmlArimaSpec.Create(t);

            // Calendar settings are read from the regression part of the source specification.
            calendarSpec = XmlCalendarSpec.Create(t.Regression);
            regressionSpec = new XmlRegressionSpec();
            // All four regression lists are gathered into one XmlRegressionSpec, which is set back
            // to null if nothing was added.
            if (t.Regression != null)
            {
                regressionSpec.Add(t.Regression.PreSpecifiedOutliers);
                regressionSpec.Add(t.Regression.Ramps);
                regressionSpec.Add(t.Regression.UserDefinedVariables);
                regressionSpec.Add(t.Regression.InterventionVariables);
            }
            if (regressionSpec.IsEmpty)
            {
                regressionSpec = null;
            }
            // Estimation settings are written only when present and not default; decomposition
            // settings are written whenever present.
            if (t.Estimate != null && !t.Estimate.IsDefault)
            {
                estimateSpec = new XmlEstimateSpec();
                estimateSpec.Copy(t.Estimate);
            }
            if (t.Seats != null)
            {
                decompositionSpec = new XmlSeatsSpec();
                decompositionSpec.Copy(t.Seats);
            }
        }

    }
    #endregion
}
