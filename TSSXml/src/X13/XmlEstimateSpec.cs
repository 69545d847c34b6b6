using System;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace TSSXml.X13 {
	/// <summary>
	/// Likelihood limits of the RegArima estimation; each field is written only when it differs
	/// from the default of EstimateSpec.
	/// </summary>
	[XmlType("estimateSpecType", Namespace = "ec/tss.x13")]
	public class XmlEstimateSpec {
		private const string NAME = "estimateSpecType";

		[XmlElement]
		public ExactLikelihood likelihood = ExactLikelihood.Arma;
		[XmlIgnore]
		public bool likelihoodSpecified {
			get { return likelihood != ExactLikelihood.Arma; }
			set { }
		}

		[XmlElement]
		public int maxIter = EstimateSpec.DEF_MAXITER;
		[XmlIgnore]
		public bool maxIterSpecified {
			get { return maxIter != EstimateSpec.DEF_MAXITER; }
			set { }
		}

		[XmlElement]
		public double tol = EstimateSpec.DEF_TOL;
		[XmlIgnore]
		public bool tolSpecified {
			get { return tol != EstimateSpec.DEF_TOL; }
			set { }
		}

		/// <summary>
		/// Returns null for a null or default spec, which EstimateSpec.Equals treats alike.
		/// </summary>
		public static XmlEstimateSpec Create(EstimateSpec spec) {
			if (spec == null || spec.IsDefault)
				return null;
			XmlEstimateSpec xspec = new XmlEstimateSpec();
			xspec.likelihood = spec.Likelihood;
			xspec.maxIter = spec.MaxIter;
			xspec.tol = spec.Tol;
			return xspec;
		}

		public void CopyTo(EstimateSpec spec) {
			spec.Likelihood = likelihood;
			spec.MaxIter = maxIter;
			spec.Tol = tol;
		}
	}
}
