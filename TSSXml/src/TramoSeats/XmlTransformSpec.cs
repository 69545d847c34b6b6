/*
 * Maps the TRAMO-SEATS series transformation (auto, log or level) and an optional estimation span
 * between TransformSpec and XML. AbstractXmlTransform.Create picks the subclass from the
 * transformation function. XmlTransformSpec wraps that subclass together with the span. On read,
 * XmlTransformSpec.CopyTo lets the subclass build a fresh TransformSpec first and then attaches
 * the span. This order matters because every subclass CopyTo replaces spec.Transform, which would
 * drop a span set earlier.
 */
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.TramoSeats;
using TSSXml.SA;

namespace TSSXml.TramoSeats
{
	//
	// AbstractXmlTransform
	//
	public abstract class AbstractXmlTransform : IXmlTramoSeatsSpec
	{
		public abstract void CopyTo(Specification spec);
		public static AbstractXmlTransform Create(TransformSpec spec)
		{
			if (spec == null)
				return null;
			// Any function other than Auto or Log is written as level.
			if (spec.Function == CylaTec.TransformationFunction.Auto)
			{
				XmlAuto auto = new XmlAuto();
				auto.fct = spec.Fct;
				return auto;
			}
			else if (spec.Function == CylaTec.TransformationFunction.Log)
			{
				return new XmlLog();
			}
			else
			{
				return new XmlLevel();
			}
		}
	}

	//
	// XmlAuto
	//
	[XmlType("autoTransformSpecType", Namespace = "ec/tss.tramoseats")]
	public class XmlAuto : AbstractXmlTransform, IXmlAuto, IXmlTransformSpec
	{
		private const string NAME = "autoTransformSpecType";

		/// <summary>
		/// With the initializer and the Specified getter together, an fct of 1 is omitted on write,
		/// and an absent element reads back as 1.
		/// </summary>
		[XmlElement] public double fct = 1;
		[XmlIgnore] public bool fctSpecified { get { return fct != 1; } set { } }

		public override void CopyTo(Specification spec)
		{
			// The auto form carries both the function and fct into a new TransformSpec.
			spec.Transform = new TransformSpec();
			spec.Transform.Function = CylaTec.TransformationFunction.Auto;
			spec.Transform.Fct = this.fct;
		}
	}
	// XmlLog
	//
	[XmlType("logTransformSpecType", Namespace = "ec/tss.tramoseats")]
	public class XmlLog : AbstractXmlTransform, IXmlLog, IXmlTransformSpec
	{
		private const string NAME = "logTransformSpecType";

		public override void CopyTo(Specification spec)
		{
			// Only the function is set; the other fields keep TransformSpec defaults.
			spec.Transform = new TransformSpec();
			spec.Transform.Function = CylaTec.TransformationFunction.Log;
		}
	}

	//
	// XmlLevel
	//
	[XmlType("levelTransformSpecType", Namespace = "ec/tss.tramoseats")]
	public class XmlLevel : AbstractXmlTransform, IXmlLevel, IXmlTransformSpec
	{
		private const string NAME = "levelTransformSpecType";

		/// <summary>
		/// Level replaces spec.Transform with a default TransformSpec, so a prior transform is not kept.
		/// </summary>
		public override void CopyTo(Specification spec)
		{
			spec.Transform = new TransformSpec();
		}
	}

	//
	// XmlTransformSpec
	//
	[XmlType("transformSpecType", Namespace = "ec/tss.tramoseats")]
	public class XmlTransformSpec : IXmlTramoSeatsSpec
	{
		private const string NAME = "transformSpecType";
		[XmlElement] public XmlPeriodSelection span;
		/// <summary>
		/// On write, the runtime type of transform picks the element name; on read, the element
		/// name picks which subclass is created.
		/// </summary>
		[XmlElement("level", typeof(XmlLevel))]
		[XmlElement("auto", typeof(XmlAuto))]
		[XmlElement("log", typeof(XmlLog))]
		public AbstractXmlTransform transform;

		public static XmlTransformSpec Create(TransformSpec spec)
		{
			AbstractXmlTransform transform = AbstractXmlTransform.Create(spec);
			if (transform == null)
				return null;

			XmlTransformSpec tspec = new XmlTransformSpec();
			tspec.transform = transform;

			// A span of type All is omitted, so on read the Span of the new TransformSpec is left
			// as built.
			if (spec.Span.Type != CylaTec.TimeSeries.TSPeriodSelectionType.All)
			{
				tspec.span = new XmlPeriodSelection();
				tspec.span.Copy(spec.Span);
			}
			return tspec;
		}

		public void CopyTo(Specification spec)
		{
			// transform must be set, meaning one of the level, auto or log elements was present,
			// and this call must come before the span is attached.
			transform.CopyTo(spec);

			// check for period selection
			if (span != null)
			{
				// A TransformSpec is made here if none exists to hold the span.
				if (spec.Transform == null)
					spec.Transform = new TransformSpec();
				spec.Transform.Span = span.Create();
			}
		}
	}
}
