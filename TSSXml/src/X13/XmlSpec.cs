/*
 * Serializes an X13 seasonal-adjustment Specification as an x13Spec XML document made of optional
 * sub-specification elements. Copy fills each element from a specification. Create builds a new
 * specification from those elements through CopyTo and may return a system specification instead.
 * Convert exposes Create through the base class.
 */
using System;
using CylaTec.SeasonalAdjustment.X13;
using System.Xml.Serialization;
using TSSXml.LORSAVAN;
using TSSXml.SA;

namespace TSSXml.X13 {
	[XmlType("x13SpecType", Namespace = "ec/tss.x13")]
	[XmlRoot("x13Spec", Namespace = "ec/tss.x13")]
	public class XmlSpec : AbstractXmlSASpecification, IXmlConverter<Specification> {
		private const string NAME = "x13SpecType";
		private const string RNAME = "x13Spec";

		[XmlElement]
		public XmlBasicSpec basicSpec;
		[XmlElement]
		public XmlTransformSpec transformSpec;
		[XmlElement]
		public XmlCalendarSpec calendarSpec;
		[XmlElement]
		public XmlRegressionSpec regressionSpec;
		[XmlElement]
		public XmlOutlierSpec outlierSpec;
		[XmlElement]
		public XmlEstimateSpec estimateSpec;
		[XmlElement]
		public XmlX11Spec x11Spec;

		public XmlSpec() { }

		public void CopyTo(Specification spec) {
			if (basicSpec != null)
				basicSpec.InitSpec(spec.Basic);

			if (transformSpec != null) {
				spec.Transform = new CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec();
				transformSpec.InitSpec(spec.Transform);
			}

			// The calendar element creates a fresh Regression spec, so it has to run before the
			// regression element. The regression element reuses that object and only sets
			// outliers, ramps, user variables and interventions on it.
			if (calendarSpec != null) {
				spec.Regression = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();
				calendarSpec.InitSpec(spec.Regression);
			}

			if (regressionSpec != null) {
				// If no calendar element was given, the regression element still needs a
				// Regression spec to fill.
				if (spec.Regression == null)
					spec.Regression = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();

				var rs = spec.Regression;
				rs.PreSpecifiedOutliers = regressionSpec.CreateOutliers();
				rs.Ramps = regressionSpec.CreateRamps();
				rs.UserDefinedVariables = regressionSpec.CreateVariables();
				rs.InterventionVariables = regressionSpec.CreateInterventions();
			}

			if (outlierSpec != null) {
				spec.Outlier = new CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec();
				outlierSpec.CopyTo(spec.Outlier);
			}

			if (estimateSpec != null) {
				spec.Estimate = new CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec();
				estimateSpec.CopyTo(spec.Estimate);
			}

			if (x11Spec != null) {
				spec.X11 = new CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec();
				x11Spec.CopyTo(spec.X11);
			}
		}

		public override CylaTec.SeasonalAdjustment.ISASpecification Convert() {
			return Create();
		}

		public Specification Create() {
			Specification s = new Specification();
			CopyTo(s);
			// When Specification.IsSystem finds a matching predefined specification, that instance
			// is returned instead of the new object.
			if (Specification.IsSystem(s, out Specification system))
				return system;
			return s;
		}

		public void Copy(Specification t) {
			basicSpec = XmlBasicSpec.Create(t.Basic);
			transformSpec = XmlTransformSpec.Create(t.Transform);
			calendarSpec = XmlCalendarSpec.Create(t.Regression);
			x11Spec = XmlX11Spec.Create(t.X11);

			// Regression content is split: calendar parts go to calendarSpec, while outliers,
			// ramps, interventions and user variables are collected here.
			regressionSpec = new XmlRegressionSpec();
			if (t.Regression != null) {
				regressionSpec.Add(t.Regression.PreSpecifiedOutliers);
				regressionSpec.Add(t.Regression.Ramps);
				regressionSpec.Add(t.Regression.InterventionVariables);
				regressionSpec.Add(t.Regression.UserDefinedVariables);
			}
			// An empty regression element is dropped so it is not serialized.
			if (regressionSpec.IsEmpty)
				regressionSpec = null;

			outlierSpec = XmlOutlierSpec.Create(t.Outlier);
			estimateSpec = XmlEstimateSpec.Create(t.Estimate);
		}
	}
}
