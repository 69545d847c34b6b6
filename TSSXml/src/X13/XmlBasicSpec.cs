using System;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace TSSXml.X13 {
	/// <summary>
	/// The span of the series used and whether the RegArima preprocessing runs.
	/// </summary>
	[XmlType("basicSpecType", Namespace = "ec/tss.x13")]
	public class XmlBasicSpec {
		private const string NAME = "basicSpecType";

		[XmlElement]
		public XmlPeriodSelection span;
		[XmlElement]
		public bool preprocessing = true;
		/// <summary>
		/// Written only when false, since true is the default.
		/// </summary>
		[XmlIgnore]
		public bool preprocessingSpecified {
			get { return !preprocessing; }
			set { }
		}

		/// <summary>
		/// Returns null for a null or default spec, so no element is written.
		/// </summary>
		public static XmlBasicSpec Create(BasicSpec spec) {
			if (spec == null || spec.IsDefault)
				return null;
			XmlBasicSpec xspec = new XmlBasicSpec();
			if (spec.Span.Type != CylaTec.TimeSeries.TSPeriodSelectionType.All) {
				xspec.span = new XmlPeriodSelection();
				xspec.span.Copy(spec.Span);
			}
			xspec.preprocessing = spec.UsePreprocessing;
			return xspec;
		}

		/// <summary>
		/// A missing span leaves the span of spec as it is.
		/// </summary>
		public void InitSpec(BasicSpec spec) {
			if (span != null)
				spec.Span = span.Create();
			spec.UsePreprocessing = preprocessing;
		}
	}
}
