/*
 * Builds the XML view of a seasonal ARIMA stochastic component from a model and its optional
 * estimation. The view holds an optional mean parameter, a regular block and, for series with
 * seasonal periodicity, a seasonal block.
 */
using System;

using System.Xml.Serialization;

using REG = CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
	[XmlTypeAttribute("sarimaStochasticComponentType", Namespace=CylaTec.TimeSeries.SimpleTS.Constants.XML_NS)]
    public class XmlSArimaStochasticComponent : AbstractXmlStochasticComponent
    { const string NAME = "sarimaStochasticComponentType";

        [XmlElement]
        public XmlParameter mean;

        [XmlElement]
        public XmlBjAtom regular;

        [XmlElement]
        public XmlBjAtom seasonal;

        public XmlSArimaStochasticComponent(REG.SArimaStochasticComponent impl, REG.IRegressionModelEstimation estimation)
        {
            // The mean element exists only when mean correction is on; without an estimation, or
            // when the estimation has no mean, the parameter is written with its default values.
            if (impl.MeanCorrection)
            {
                REG.Parameter parameter = new CylaTec.TimeSeries.SimpleTS.Regression.Parameter();
                if (estimation != null)
                {
                    CylaTec.Eco.Regression.CoefficientEstimation coeff = estimation.Mean;
                    if (coeff != null)
                    {
                        parameter.Value = coeff.Value;
                        parameter.Stde = coeff.Stdev;
                        // Marking the parameter as estimated records that its value and standard
                        // error came from the estimation.
                        parameter.Type = REG.ParameterType.Estimated;
                    }
                }

                mean = new XmlParameter();
                mean.Copy(parameter);
            }

            regular = new XmlBjAtom();
            // Frequency 0 keeps the frequency element of the regular block out of the XML, since
            // XmlBjAtom writes it only when above 1.
            regular.frequency = 0;

            // Differencing can be present
            regular.differencing = impl.D;

            // AR and MA lists are written only when the model returns non-null arrays; a null
            // array leaves the element absent.
            REG.Parameter[] par = impl.Phi;
            if (par != null)
            {
                regular.ar = new XmlParameters();
                regular.ar.Copy(par);
            }

            par = impl.Theta;
            if (par != null)
            {
                regular.ma = new XmlParameters();
                regular.ma.Copy(par);
            }

            int freq = impl.S;

            // A seasonal block is written only when the periodicity is above 1, for example S = 12
            // for monthly data; with S = 1 no seasonal AR, MA or differencing is written.
            if (freq > 1)
            {
                seasonal = new XmlBjAtom();
                seasonal.frequency = freq;

                // Differencing can be present
                seasonal.differencing = impl.BD;

                par = impl.BPhi;
                if (par != null)
                {
                    seasonal.ar = new XmlParameters();
                    seasonal.ar.Copy(par);
                }

                par = impl.BTheta;
                if (par != null)
                {
                    seasonal.ma = new XmlParameters();
                    seasonal.ma.Copy(par);
                }
            }
        }
    }
}
