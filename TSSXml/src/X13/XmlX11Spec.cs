using System;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace TSSXml.X13 {
	/// <summary>
	/// The X11 decomposition settings. Each field is written only when it differs from the
	/// default of a new X11Spec, and a missing element reads back as that default.
	/// </summary>
	[XmlType("x11SpecType", Namespace = "ec/tss.x13")]
	public class XmlX11Spec {
		private const string NAME = "x11SpecType";

		[XmlElement]
		public DecompositionMode mode;
		[XmlIgnore]
		public bool modeSpecified {
			get { return mode != DecompositionMode.Undefined; }
			set { }
		}

		/// <summary>
		/// One element per seasonal filter; a single filter applies to every period.
		/// </summary>
		[XmlElement("seasonalMA")]
		public SeasonalFilter[] seasonalMA;

		[XmlElement]
		public double lsigma = X11Spec.DEF_LSIGMA;
		[XmlIgnore]
		public bool lsigmaSpecified {
			get { return lsigma != X11Spec.DEF_LSIGMA; }
			set { }
		}

		[XmlElement]
		public double usigma = X11Spec.DEF_USIGMA;
		[XmlIgnore]
		public bool usigmaSpecified {
			get { return usigma != X11Spec.DEF_USIGMA; }
			set { }
		}

		[XmlElement]
		public int trendMA;
		[XmlIgnore]
		public bool trendMASpecified {
			get { return trendMA != 0; }
			set { }
		}

		[XmlElement]
		public CalendarSigma calendarSigma = CalendarSigma.None;
		[XmlIgnore]
		public bool calendarSigmaSpecified {
			get { return calendarSigma != CalendarSigma.None; }
			set { }
		}

		[XmlElement("sigmaVec")]
		public bool[] sigmaVec;

		[XmlElement]
		public bool true7Term;
		[XmlIgnore]
		public bool true7TermSpecified {
			get { return true7Term; }
			set { }
		}

		[XmlElement]
		public bool useForecast = true;
		[XmlIgnore]
		public bool useForecastSpecified {
			get { return !useForecast; }
			set { }
		}

		/// <summary>
		/// Returns null only for a null spec: a default X11 part is still written, because a
		/// specification without X11 differs from one with the default X11.
		/// </summary>
		public static XmlX11Spec Create(X11Spec spec) {
			if (spec == null)
				return null;
			XmlX11Spec xspec = new XmlX11Spec();
			xspec.mode = spec.Mode;
			xspec.seasonalMA = spec.SeasonalMA;
			xspec.lsigma = spec.LSigma;
			xspec.usigma = spec.USigma;
			xspec.trendMA = spec.TrendMA;
			xspec.calendarSigma = spec.CalendarSigma;
			xspec.sigmaVec = spec.SigmaVec;
			xspec.true7Term = spec.True7Term;
			xspec.useForecast = spec.UseForecast;
			return xspec;
		}

		/// <summary>
		/// A missing seasonalMA list leaves the filters of spec as they are.
		/// </summary>
		public void CopyTo(X11Spec spec) {
			spec.Mode = mode;
			if (seasonalMA != null)
				spec.SeasonalMA = seasonalMA;
			spec.LSigma = lsigma;
			spec.USigma = usigma;
			spec.TrendMA = trendMA;
			spec.CalendarSigma = calendarSigma;
			spec.SigmaVec = sigmaVec;
			spec.True7Term = true7Term;
			spec.UseForecast = useForecast;
		}
	}
}
