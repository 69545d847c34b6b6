/*
 * Maps an X12 Specification to XML and back. CopyTo applies each present section onto a target,
 * and Copy fills the sections from a specification, leaving default ones null. Create runs CopyTo
 * on a new specification, then returns the matching predefined one when IsSystem finds it.
 */
using System;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.X12;
using TSSXml.LORSAVAN;
using TSSXml.SA;

namespace TSSXml.X12
{
	/// <summary>
	/// XML mapping of an X12 specification. Each section left null is not written and is not
	/// applied on reload; the model section is written as autoModelSpec or arimaSpec.
	/// </summary>
	[XmlType("x12SpecType", Namespace = "ec/tss.x12")]
	[XmlRoot("x12Spec", Namespace = "ec/tss.x12")]
	public class XmlSpec : AbstractXmlSASpecification, IXmlConverter<Specification>
	{
		private const string NAME = "x12SpecType";
		private const string RNAME = "x12Spec";

		[XmlElement]
		public X13.XmlBasicSpec basicSpec;
		[XmlElement]
		public XmlTransformSpec transformSpec;
		/// <summary>
		/// The element name is chosen by the runtime type of modelSpec, so only these two
		/// subclasses can be written.
		/// </summary>
		[XmlElement("autoModelSpec", Type = typeof(XmlAutoModelSpec))]
		[XmlElement("arimaSpec", Type = typeof(XmlArimaSpec))]
		public AbstractXmlArimaSpec modelSpec;
		[XmlElement]
		public XmlCalendarSpec calendarSpec;
		[XmlElement]
		public XmlRegressionSpec regressionSpec;
		[XmlElement]
		public XmlOutlierSpec outlierSpec;
		[XmlElement]
		public X13.XmlEstimateSpec estimateSpec;
		[XmlElement]
		public X13.XmlX11Spec x11Spec;

		public XmlSpec() { }

		public void CopyTo(Specification spec)
		{
			// The basic section is filled into the existing spec.Basic, while each later section
			// gets a fresh object before being filled.
			if (basicSpec != null)
				basicSpec.InitSpec(spec.Basic);

			if (transformSpec != null)
			{
				spec.Transform = new CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec();
				transformSpec.InitSpec(spec.Transform);
			}

			// Sets either AutoModel or Arima; the setters of Specification clear the other one.
			if (modelSpec != null)
				modelSpec.CopyTo(spec);

			// Calendar settings start a fresh regression spec, so they are applied before the
			// regression variables below, which add to it.
			if (calendarSpec != null)
			{
				spec.Regression = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();
				calendarSpec.InitSpec(spec.Regression);
			}

			if (regressionSpec != null)
			{
				// Without a calendar section, the regression spec already on the target is kept.
				// The four lists below then replace its outliers, ramps, user variables and
				// interventions.
				if (spec.Regression == null)
					spec.Regression = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();

				var rs = spec.Regression;
				rs.PreSpecifiedOutliers = regressionSpec.CreateOutliers();
				rs.Ramps = regressionSpec.CreateRamps();
				rs.UserDefinedVariables = regressionSpec.CreateVariables();
				rs.InterventionVariables = regressionSpec.CreateInterventions();
			}

			if (outlierSpec != null)
			{
				spec.Outlier = new CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec();
				outlierSpec.CopyTo(spec.Outlier);
			}

			if (estimateSpec != null)
			{
				spec.Estimate = new CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec();
				estimateSpec.CopyTo(spec.Estimate);
			}

			if (x11Spec != null)
			{
				spec.X11 = new CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec();
				x11Spec.CopyTo(spec.X11);
			}
		}

		public override CylaTec.SeasonalAdjustment.ISASpecification Convert()
		{
			return Create();
		}

		public Specification Create()
		{
			Specification s = new Specification();
			CopyTo(s);
			Specification system;
			// Callers may therefore get the predefined specification instead of the one just
			// built.
			if (Specification.IsSystem(s, out system))
				return system;
			return s;
		}

		public void Copy(Specification t)
		{
			// The shown helpers return null for a missing part, and XmlBasicSpec and
			// XmlEstimateSpec also do so for a default one, so those elements are not written.
			basicSpec = X13.XmlBasicSpec.Create(t.Basic);
			transformSpec = XmlTransformSpec.Create(t.Transform);
			modelSpec = AbstractXmlArimaSpec.Create(t);
			// Calendar settings are taken from inside the regression spec, while the other
			// regression lists go to regressionSpec below.
			calendarSpec = XmlCalendarSpec.Create(t.Regression);
			x11Spec = X13.XmlX11Spec.Create(t.X11);

			regressionSpec = new XmlRegressionSpec();
			if (t.Regression != null)
			{
				regressionSpec.Add(t.Regression.PreSpecifiedOutliers);
				regressionSpec.Add(t.Regression.Ramps);
				regressionSpec.Add(t.Regression.InterventionVariables);
				regressionSpec.Add(t.Regression.UserDefinedVariables);
			}
			// A regression spec with no outliers, ramps or variables gives no element at all.
			if (regressionSpec.IsEmpty)
				regressionSpec = null;

			outlierSpec = XmlOutlierSpec.Create(t.Outlier);
			estimateSpec = X13.XmlEstimateSpec.Create(t.Estimate);
		}
	}
}
