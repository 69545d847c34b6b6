/*
 * XML forms of the TramoSeats ARIMA settings. XmlArimaSpec holds either explicit polynomials or
 * orders, chosen by whether the spec has parameters, plus an empty "mean" element whose presence
 * sets mean correction. XmlArimaPolynomials keeps each polynomial as a text list of coefficients.
 * Write and Read convert between Parameter arrays and that text using the invariant culture, so
 * files do not depend on locale.
 */
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.Xml;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Collections.Generic;
using CylaTec.Utilities;
using System;
using System.Text;
using System.Globalization;

namespace TSSXml.TramoSeats
{
    [XmlTypeAttribute("arimaPolynomialsType", Namespace = "ec/tss.tramoseats")] 
    public class XmlArimaPolynomials : AbstractXmlArimaModel {
        public static readonly CultureInfo INFO = CultureInfo.InvariantCulture;

        private const string NAME="arimaPolynomialsType";
        [XmlElement]
        public bool mean;
        [XmlElement]
        public string phi;
        [XmlElement]
        public int d;
        [XmlElement]
        public string th;
        [XmlElement]
        public string bphi;
        [XmlElement]
        public int bd;
        [XmlElement]
        public string bth;

        public static XmlArimaPolynomials Create(ArimaSpec spec) {
            XmlArimaPolynomials xarima = new XmlArimaPolynomials();
            xarima.mean = spec.MeanCorrection;
            xarima.d = spec.D;
            xarima.bd = spec.BD;
            xarima.phi=Write(spec.Phi);
            xarima.th = Write(spec.Theta);
            xarima.bphi = Write(spec.BPhi);
            xarima.bth = Write(spec.BTheta);
            return xarima;
        }

        /// <summary>
        /// The mean element is written only when true.
        /// </summary>
        [XmlIgnore]
        public bool meanSpecified {
            get { return  mean; }
            set { }
        }

        /// <summary>
        /// Replaces spec.Arima with a fresh ArimaSpec built only from this element's values.
        /// </summary>
        override public void CopyTo(Specification spec) {
            ArimaSpec xspec = new ArimaSpec();
            xspec.MeanCorrection = mean;
            xspec.Phi = InitParameters(phi);
            xspec.D = d;
            xspec.Theta = InitParameters(th);
            xspec.BPhi = InitParameters(bphi);
            xspec.BD = bd;
            xspec.BTheta = InitParameters(bth);
            spec.Arima = xspec;
         }

        private Parameter[] InitParameters(string s) {
            if (s == null)
                return null;
            return Read(s);
        }

        /// <summary>
        /// Coefficients are space-separated, and a fixed one gets an "f" suffix. For example, 0.5
        /// fixed and -0.3 estimated become "0.5f -0.3". A null entry is written as "0", which reads
        /// back as an estimated 0.
        /// </summary>
        private static string Write(Parameter[] p) {
            if (p == null)
                return null;
            StringBuilder builder = new StringBuilder();
            for (int i=0;i<p.Length;++i) {

                if (p[i] != null) {
                    builder.Append(p[i].Value.ToString(INFO));
                    if (p[i].Type == ParameterType.Fixed)
                        builder.Append('f');
                }
                else
                    builder.Append(0);

                if (i < p.Length - 1)
                    builder.Append(' ');
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns null if any token fails to parse or if there are no tokens, so a partly bad
        /// string loses the whole polynomial.
        /// </summary>
        static public Parameter[] Read(string s) {
            List<Parameter> l = new List<Parameter>();

            Tokenizer tokenizer = new Tokenizer(s);
            while (tokenizer.HasNextToken()) {
                string sv = tokenizer.NextToken();
                // A trailing "f" marks the value as Fixed and is stripped before parsing, so
                // "0.5f" gives a Fixed parameter of 0.5.
                bool fixedValue = (sv[sv.Length - 1]=='f');
                if (fixedValue)
                    sv = sv.Substring(0, sv.Length - 1);
                double v=0;
                if (!double.TryParse(sv, NumberStyles.Any, INFO, out v))
                    return null;
                l.Add(new Parameter(v, fixedValue?ParameterType.Fixed:ParameterType.Estimated));
            }

            if (l.Count == 0)
                return null;

            return l.ToArray();
        }
    }

    [XmlTypeAttribute("arimaSpecType", Namespace = "ec/tss.tramoseats")] 
    public class XmlArimaSpec : AbstractXmlArimaSpec {

        private const string NAME="arimaSpecType";
        [XmlElement]
        public XmlEmptyElement mean;
        [XmlElement(typeof(XmlArimaOrders), ElementName="spec")]
        [XmlElement(typeof(XmlArimaPolynomials), ElementName="model")]
        public AbstractXmlArimaModel model;

        public static XmlArimaSpec Create(ArimaSpec spec) {
            XmlArimaSpec xspec = new XmlArimaSpec();
            if (spec.MeanCorrection)
                xspec.mean = new XmlEmptyElement();
            // Specs with parameters are written as a "model" element with polynomials, and all
            // others as a "spec" element with orders.
            if (spec.HasParameters)
                xspec.model = XmlArimaPolynomials.Create(spec);
            else 
                xspec.model = XmlArimaOrders.Create(spec);

            return xspec;
        }

        /// <summary>
        /// Model must be non-null, and its CopyTo has to leave spec.Arima set because the next line
        /// dereferences it. The presence of the mean element then overrides any mean value the
        /// model wrote.
        /// </summary>
        override public void CopyTo(Specification spec) {
            model.CopyTo(spec);
            spec.Arima.MeanCorrection = ! (this.mean == null);
        }
    }
}
