/*
 * XML form of the dependent series in a regression model, holding its original data, the
 * transformations applied and the transformed data. The converting constructor reads the series
 * builder to set the transformation fields, and writes transformed data only when the
 * transformations are not default.
 */
using System;
using TSSXml.Calendar;

using System.Xml.Serialization;
using TSSXml.X12;
using TSSXml.SA;

using REG=CylaTec.TimeSeries.SimpleTS.Regression;
using TS=CylaTec.TimeSeries.SimpleTS;

using Cal = TSSXml.Calendar;

namespace TSSXml.Regression
{
    [XmlTypeAttribute("yType", Namespace=TS.Constants.XML_NS)]
    public class XmlSeries
    {
        const string NAME = "yType";
        [XmlElement]
        public XmlTransformations transformations;
        [XmlElement]
        public XmlTSData originalData;
        [XmlElement]
        public XmlTSData transformedData;

        public XmlSeries()
        {
        }

        public XmlSeries(REG.Series y)
        {
            originalData = new XmlTSData();
            originalData.Copy(y.OriginalData);
            transformations = new XmlTransformations();

            // Each builder step that is set switches on its matching attribute; steps that are not
            // set keep the defaults, which the Specified properties keep out of the XML.
            if (y.Builder.Const!=null) transformations.constant = y.Builder.Const.Value;
            if (y.Builder.PermanentPriorFactor != null)
                transformations.permanentPrior = true;
            if (y.Builder.TemporaryPriorFactor != null)
                transformations.temporaryPrior = true;
            if (y.Builder.Adjust != null)
                transformations.adjust = y.Builder.Adjust.Type;
            if (y.Builder.Units != null)
                transformations.units = y.Builder.Units.Value;
            if (y.Builder.Log != null)
                transformations.logTransformed = true;
            // The interpolation method is recorded only when the original data has missing values.
            // An averaging interpolator is written as linear and a constant one as byreplacement;
            // any other kind leaves none.
            if (y.OriginalData.Values.HasMissingValues)
            {
                REG.AverageInterpolator li = y.Builder.Interpolator as REG.AverageInterpolator;
                if (li != null)
                {
                    transformations.interpolation = XmlTransformations.Interpolation.linear;
                }
                else
                {
                    REG.ConstInterpolator ri = y.Builder.Interpolator as REG.ConstInterpolator;
                    if (ri != null)
                    {
                        transformations.interpolation = XmlTransformations.Interpolation.byreplacement;
                    }
                }
            }
            // IsDefault looks only at logTransformed, so a series that is not log-transformed gets
            // neither a transformations element nor transformed data, whatever other steps were
            // recorded above.
            if (transformations.IsDefault)
            {
                transformations = null;
            }
            else
            {
                transformedData = new XmlTSData();
                transformedData.Copy(y.TransformedData);
            }
        }
    }
}
