/*
 * Converts ARIMA and linear filter models to and from XML-serializable objects that hold their
 * filter coefficients as formatted strings. Each class's Create parses those strings with
 * XmlFormatter.Read, promotes the numbers into filter objects and builds the model. Copy goes the
 * other way, writing coefficient arrays out with XmlFormatter.Write. A string that is absent or
 * fails to parse gives a null filter. An array with fewer than two coefficients is not written, so
 * its field keeps its earlier value.
 */
namespace TSSXml.Arima {
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using CylaTec.Arima;
	using CylaTec.Maths;
	using CylaTec.Utilities;
	using CylaTec.Maths.Matrices;
	using CylaTec.Maths.LinearFilters;

	#region ArimaModel
	[XmlType("arimaModelType", Namespace = "ec/tss.arima")]
	[XmlRoot("arimaModel", Namespace = "ec/tss.arima")]
	public class XmlArimaModel : IXmlConverter<ArimaModel>, IXmlInfoConverter<ArimaModel>{
		private const string NAME = "arimaModelType";
		private const string RNAME = "arimaModel";

		[XmlAttribute]
		public string name;
		[XmlElement]
		public string ar;
		[XmlElement]
		public string differencing;
		[XmlElement]
		public string ma;
		[XmlElement]
		public double innovationVariance;

		/// <summary>
		/// Each polynomial is parsed on its own, so a missing ma leaves th null while ar and
		/// differencing are still read. innovationVariance is passed as is, which is 0 when the
		/// element is absent.
		/// </summary>
		public ArimaModel Create() {
			BFilter a = null, d = null, th = null;
			if (ar != null) {
				List<double> l = new List<double>();
				if (XmlFormatter.Read(l, ar))
					a = BFilter.Promote(l.ToArray());
			}
			if (differencing != null) {
				List<double> l = new List<double>();
				if (XmlFormatter.Read(l, differencing))
					d = BFilter.Promote(l.ToArray());
			}
			if (ma != null) {
				List<double> l = new List<double>();
				if (XmlFormatter.Read(l, ma))
					th = BFilter.Promote(l.ToArray());
			}
			return new ArimaModel(a, d, th, innovationVariance);
		}
		public void Copy(ArimaModel t) {
			// The length check skips one-coefficient arrays such as [1]. On a fresh object ar then
			// stays null, and Create later rebuilds a null filter for it.
			double[] coeffs = t.StationaryAR.Coefficients;
			if ((coeffs != null) && (coeffs.Length > 1))
				ar=XmlFormatter.Write(coeffs);
			coeffs = t.NonStationaryAR.Coefficients;
			if ((coeffs != null) && (coeffs.Length > 1))
				differencing=XmlFormatter.Write(coeffs);
			coeffs = t.MA.Coefficients;
			if ((coeffs != null) && (coeffs.Length > 1))
				ma=XmlFormatter.Write(coeffs);
			innovationVariance = t.InnovationVariance;
		}
	}
	#endregion ArimaModel

	#region LinearModel
	[XmlRoot("linearModel", Namespace = "ec/tss.arima")]
	[XmlType("linearModelType", Namespace = "ec/tss.arima")]
	public class XmlLinearModel : IXmlConverter<LinearModel>, IXmlInfoConverter<LinearModel>{
		private const string NAME = "linearModelType";
		private const string RNAME = "linearModel";

		[XmlAttribute]
		public string name;
		[XmlElement]
		public string bar;
		[XmlElement]
		public string far;
		[XmlElement]
		public string ma;
		[XmlAttribute]
		public int lb;
		[XmlElement]
		public double innovationVariance;

		public LinearModel Create() {
			FFilter f = null;
			BFilter b = null;
			FiniteFilter c = null;
			if (bar != null) {
				List<double> l = new List<double>();
				if (XmlFormatter.Read(l, bar))
					b = BFilter.Promote(l.ToArray());
			}
			if (far != null) {
				List<double> l = new List<double>();
				if (XmlFormatter.Read(l, far))
					f = FFilter.Promote(l.ToArray());
			}
			if (ma != null) {
				List<double> l = new List<double>();
				if (XmlFormatter.Read(l, ma))
					c = FiniteFilter.Promote(l.ToArray(), lb);
			}
			RFilter r = new RFilter(c, b, f);
			return new LinearModel(r, innovationVariance);
		}
		public void Copy(LinearModel t) {
			// The denominators are read only when the filter is an RFilter; for any other filter,
			// bar and far are left untouched. The numerator weights and lb below are copied in
			// every case.
			RFilter f = t.Filter as RFilter;
			double[] coeffs;
			if (f != null) {
				coeffs = ((BFilter)f.RBFilter.Denominator).Coefficients;
				if ((coeffs != null) && (coeffs.Length > 1))
					bar = XmlFormatter.Write(coeffs);
				coeffs = ((FFilter)f.RFFilter.Denominator).Coefficients;
				if ((coeffs != null) && (coeffs.Length > 1))
					far = XmlFormatter.Write(coeffs);
			}
			IFiniteFilter num = t.Filter.Numerator;
			coeffs = num.Weights;
			if ((coeffs != null) && (coeffs.Length > 1))
				ma = XmlFormatter.Write(coeffs);
			lb = num.LBound;
			innovationVariance = t.InnovationVariance;
		}
	}
	#endregion LinearModel
}
