/*
 * Converts regression parameters to and from XML, each with an optional value, type and standard
 * error. The Specified flags tell the serializer which of these to write. XmlParameters wraps an
 * array of them as coef elements.
 */
using System;
using System.Xml.Serialization;

using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml {
	[XmlType("paramType", Namespace = "ec/tss.core")]
	public class XmlParameter : IXmlConverter<Parameter> {
		private const string NAME = "paramType";

        [XmlAttribute] public string name;
        [XmlAttribute] public ParameterType type;
        [XmlIgnore] public bool typeSpecified;

        [XmlElement] public double value;
        [XmlIgnore] public bool valueSpecified;

        [XmlElement] public double stde;
        [XmlIgnore] public bool stdeSpecified;

        /// <summary>
        /// tstat is only ever written, and its setter discards input. For example, value 2 and stde
        /// 0.5 give 4.
        /// </summary>
        [XmlElement] public double tstat {
            get { return value != 0 ? value / stde : 0d; }
            set { }
        }
        /// <summary>
        /// It is written only when a standard error exists, so no division by zero reaches the XML.
        /// </summary>
        [XmlIgnore] public bool tstatSpecified {
            get {
                return stde != 0;
            }
            set { }
        }

		public Parameter Create() {
			Parameter p = new Parameter();
            if (valueSpecified)
                p.Value = value;

            if (stdeSpecified)
                p.Stde = stde;

            // With no explicit type, a nonzero standard error implies Estimated; otherwise the
            // Parameter keeps its default type.
            if (typeSpecified)
                p.Type = type;
            else if (stde != 0)
                p.Type = ParameterType.Estimated;

            return p;
		}

        public void Copy(Parameter t) {
            // Undefined parameters leave every field unset, so only an empty element is written.
            if(t.Type == ParameterType.Undefined)
                return;

            valueSpecified = true;
            // The type is written only when it is not the one implied by the standard error:
            // Estimated when the error is nonzero, Fixed when it is zero.
            if ((t.Stde != 0 && t.Type != ParameterType.Estimated) || (t.Stde == 0 && t.Type != ParameterType.Fixed)) {
                this.type = t.Type;
                typeSpecified = true;
            }
            this.value = t.Value;
            if (t.Stde != 0) {
                this.stde = t.Stde;
                stdeSpecified = true;
            }
        }
    }

	[XmlType("paramsType", Namespace = "ec/tss.core")]
	public class XmlParameters : IXmlConverter<Parameter[]> {
		private const string NAME = "paramsType";

		[XmlElement("coef")]
		public XmlParameter[] parameters;

		public Parameter[] Create() {
			if (parameters == null)
				return null;

			int n = parameters.Length;
			var ps = new Parameter[n];
			// Null entries stay null in the result, so positions stay aligned.
			for (int i = 0; i < n; i++)
				if (parameters[i] != null)
					ps[i] = parameters[i].Create();
			return ps;
		}

        public void Copy(Parameter[] t) {
            parameters = null;
            if (t == null)
                return;

            int n = t.Length;
            // An empty array is stored as null, so it reads back as null rather than as an empty
            // array.
            if (n == 0)
                return;

            parameters = new XmlParameter[n];
            for (int i = 0; i < n; i++) {
                parameters[i] = new XmlParameter();
                parameters[i].Copy(t[i]);
            }
        }
    }
}
