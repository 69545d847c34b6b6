/*
 * Maps TRAMO-SEATS ARIMA settings between a Specification and XML, either as an automatic model
 * search spec or as fixed ARIMA orders. Create picks the XML form from whichever part of the
 * specification is set. Each XML class writes itself back with CopyTo, which replaces the matching
 * Specification property with a freshly built object.
 */
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace TSSXml.TramoSeats
{
	//
	// AbstractXmlArimaSpec
	//
	public abstract class AbstractXmlArimaSpec : IXmlTramoSeatsSpec
	{
		public abstract void CopyTo(Specification spec);
		public static AbstractXmlArimaSpec Create(Specification spec)
		{
			// AutoModel is checked first, so when both are set only the auto model is written;
			// when neither is set, the result is null.
			if (spec.AutoModel != null)
				return XmlAutoModelSpec.Create(spec.AutoModel);
			else if (spec.Arima != null)
				return XmlArimaSpec.Create(spec.Arima);
			return null;
		}
	}

	//
	// XmlAutoModelSpec
	//
	[XmlType("autoModelSpecType", Namespace = "ec/tss.tramoseats")]
	public class XmlAutoModelSpec : AbstractXmlArimaSpec
	{
		private const string NAME = "autoModelSpecType";

		/// <summary>
		/// XmlSerializer writes each element only when its matching Specified flag is true, and
		/// sets the flag when it reads the element, so the flag records whether the value was
		/// given.
		/// </summary>
		[XmlElement] public double pcr;
		[XmlIgnore] public bool pcrSpecified;
		[XmlElement] public double ub1;
		[XmlIgnore] public bool ub1Specified;

		[XmlElement] public double ub2  ;
		[XmlIgnore] public bool ub2Specified;

		[XmlElement] public double cancel;
		[XmlIgnore] public bool cancelSpecified;

		[XmlElement] public double tsig ;
		[XmlIgnore] public bool tsigSpecified;

		[XmlElement] public double pc ;
		[XmlIgnore] public bool pcSpecified;
		
		public static XmlAutoModelSpec Create(AutoModelSpec s)
		{
			XmlAutoModelSpec aut = new XmlAutoModelSpec();
			// Only values that differ exactly from 0.95, 0.97, 0.88, 0.1, 1 and 0.12 are marked;
			// for example, a Pcr of 0.95 leaves pcr out of the XML.
			if (s.Pcr != 0.95)
			{
				aut.pcr = s.Pcr;
				aut.pcrSpecified = true;
			}
			if (s.Ub1 != 0.97)
			{
				aut.ub1 = s.Ub1;
				aut.ub1Specified = true;
			}
			if (s.Ub2 != 0.88)
			{
				aut.ub2 = s.Ub2;
				aut.ub2Specified = true;
			}
			if (s.Cancel != 0.1)
			{
				aut.cancel = s.Cancel;
				aut.cancelSpecified = true;
			}
			if (s.Tsig != 1)
			{
				aut.tsig = s.Tsig;
				aut.tsigSpecified = true;
			}
			if (s.Pc != 0.12)
			{
				aut.pc = s.Pc;
				aut.pcSpecified = true;
			}

			return aut;
		}

		public override void CopyTo(Specification trspec)
		{
			// Unspecified fields keep whatever the AutoModelSpec constructor sets, and the new
			// object replaces any earlier AutoModel.
			AutoModelSpec auto = new AutoModelSpec();
			if (pcrSpecified)
				auto.Pcr = pcr;
			if (ub1Specified)
				auto.Ub1 = ub1;
			if (ub2Specified)
				auto.Ub2 = ub2;
			if (cancelSpecified)
				auto.Cancel = cancel;
			if (tsigSpecified)
				auto.Tsig = tsig;
			if (pcSpecified)
				auto.Pc = pc;
			trspec.AutoModel = auto;
		}
	}

	//
	// AbstractXmlArimaModel
	//
	public abstract class AbstractXmlArimaModel : IXmlTramoSeatsSpec
	{
		public abstract void CopyTo(Specification spec);
	}

	//
	// XmlArimaOrders
	//
	[XmlType("arimaOrdersType", Namespace = "ec/tss.tramoseats")]
	public class XmlArimaOrders : AbstractXmlArimaModel
	{
		private const string NAME = "arimaOrdersType";
		[XmlElement] public bool mean;
		/// <summary>
		/// The getter ties the flag to the value and the setter ignores input, so mean is written
		/// only when true, and an absent element reads back as false.
		/// </summary>
		[XmlIgnore] public bool meanSpecified { get { return mean; } set { } }
		[XmlElement] public int p;
		[XmlElement] public int d;
		[XmlElement] public int q;
		[XmlElement] public int bp;
		[XmlElement] public int bd;
		[XmlElement] public int bq;

		public static XmlArimaOrders Create(ArimaSpec spec)
		{
			XmlArimaOrders order = new XmlArimaOrders();
			order.mean = spec.MeanCorrection;
			order.p = spec.P;
			order.d = spec.D;
			order.q = spec.Q;
			order.bp = spec.BP;
			order.bd = spec.BD;
			order.bq = spec.BQ;
			return order;
		}

		/// <summary>
		/// All orders are copied unconditionally into a new ArimaSpec that replaces spec.Arima.
		/// </summary>
		public override void CopyTo(Specification spec)
		{
			ArimaSpec arima = new ArimaSpec();
			arima.MeanCorrection = mean;
			arima.P = p;
			arima.D = d;
			arima.Q = q;
			arima.BP = bp;
			arima.BD = bd;
			arima.BQ = bq;
			spec.Arima = arima;
		}
	}
}
