/*
 * Maps X-12 ARIMA settings between a Specification and XML. An automatic model spec omits values
 * equal to its field initializers. A fixed ARIMA model is written either as integer orders or as
 * polynomial coefficient strings. XmlArimaSpec holds one AbstractXmlArimaModel, chosen by whether
 * the spec has parameters, plus an empty mean element. Its CopyTo builds a new ArimaSpec, lets the
 * model fill it through InitSpec, and then overrides MeanCorrection from that mean element.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.X12;
using System.Text;
using System;
using System.Globalization;
using CylaTec.Utilities;

namespace TSSXml.X12
{
	//
	// AbstractXmlArimaSpec
	//
	public abstract class AbstractXmlArimaSpec
	{
		public abstract void CopyTo(Specification spec);
		public static AbstractXmlArimaSpec Create(Specification spec)
		{
			// AutoModel takes precedence over Arima; null is returned when neither is set.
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
	[XmlType("autoModelSpecType", Namespace = "ec/tss.x12")]
	public class XmlAutoModelSpec : AbstractXmlArimaSpec
	{
		private const string NAME = "autoModelSpecType";

		/// <summary>
		/// Each Specified getter compares its field with the field's initializer, and each setter
		/// ignores input, so only non-default values are written. For example, a checkMu of true is
		/// omitted and a checkMu of false is written, while any absent element reads back as its
		/// initializer.
		/// </summary>
		[XmlElement]   public bool checkMu = true;
		[XmlIgnore] public bool checkMuSpecified { get { return !checkMu; } set { } }

		[XmlElement]   public bool mixed = true;
		[XmlIgnore] public bool mixedSpecified { get { return !mixed; } set { } }

		[XmlElement]   public bool balanced = false;
		[XmlIgnore] public bool balancedSpecified { get { return balanced; } set { } }

		[XmlElement]   public bool hr = false;
		[XmlIgnore] public bool hrSpecified { get { return hr; } set { } }

		[XmlElement]   public double cancel = 0.1;
		[XmlIgnore] public bool cancelSpecified { get { return !(cancel == 0.1); } set { } }

		[XmlElement]   public double fct = 1.0126582278481011;
		[XmlIgnore] public bool fctSpecified { get { return !(fct == 1.0126582278481011); } set { } }

		[XmlElement]   public double ljungbox = 0.95;
		[XmlIgnore] public bool ljungboxSpecified { get { return !(ljungbox == 0.95); } set { } }

		[XmlElement]   public double predcv = 0.14268;
		[XmlIgnore] public bool predcvSpecified { get { return !(predcv == 0.14268); } set { } }

		[XmlElement]   public double armaLimit = 1;
		[XmlIgnore] public bool armaLimitSpecified { get { return !(armaLimit == 1); } set { } }

		[XmlElement]   public double ub1 = 1.0416666666666667;
		[XmlIgnore] public bool ub1Specified { get { return !(ub1 == 1.0416666666666667); } set { } }

		[XmlElement]   public double ub2 = 0.88;
		[XmlIgnore] public bool ub2Specified { get { return !(ub2 == 0.88); } set { } }

		[XmlElement]   public double ubFinal = 1.05;
		[XmlIgnore] public bool ubFinalSpecified { get { return !(ubFinal == 1.05); } set { } }

		[XmlElement]   public bool acceptDef = false;
		[XmlIgnore] public bool acceptDefSpecified { get { return acceptDef; } set { } }


		public static XmlAutoModelSpec Create(AutoModelSpec s)
		{
			// Every field is copied here, and omission is decided later at write time by exact
			// double or bool equality with the initializers; for example, a CancelationLimit of
			// exactly 0.1 is not written.
			XmlAutoModelSpec aut = new XmlAutoModelSpec();
			aut.acceptDef = s.AcceptDefault;
			aut.balanced = s.Balanced;
			aut.cancel = s.CancelationLimit;
			aut.armaLimit = s.ArmaLimit;
			aut.checkMu = s.CheckMu;
			aut.fct = s.PercentRSE;
			aut.hr = s.HR;
			aut.ljungbox = s.LjungBoxLimit;
			aut.mixed = s.Mixed;
			aut.predcv = s.PercentReductionCV;
			aut.ub1 = s.InitialUnitRootLimit;
			aut.ub2 = s.FinalUnitRootLimit;
			aut.ubFinal = s.UnitRootLimit;

			return aut;
		}

		public override void CopyTo(Specification spec)
		{
			// Every field is copied, so elements missing from the XML take this class's
			// initializers rather than any AutoModelSpec constructor defaults; the result replaces
			// spec.AutoModel.
			AutoModelSpec auto = new AutoModelSpec();
			auto.AcceptDefault = acceptDef;
			auto.ArmaLimit = armaLimit;
			auto.Balanced = balanced;
			auto.CancelationLimit = cancel;
			auto.CheckMu = checkMu;
			auto.FinalUnitRootLimit = ub2;
			auto.HR = hr;
			auto.InitialUnitRootLimit = ub1;
			auto.LjungBoxLimit = ljungbox;
			auto.Mixed = mixed;
			auto.PercentReductionCV = predcv;
			auto.PercentRSE = fct;
			auto.UnitRootLimit = ubFinal;
			spec.AutoModel = auto;
		}
	}

	//
	// AbstractXmlArimaModel
	//
	public abstract class AbstractXmlArimaModel
	{
		/// <summary>
		/// Unlike CopyTo in the other classes, InitSpec fills an ArimaSpec supplied by the caller
		/// instead of replacing one.
		/// </summary>
		public abstract void InitSpec(ArimaSpec spec);
	}

	//
	// XmlArimaOrders
	//
	[XmlType("arimaOrdersType", Namespace = "ec/tss.x12")]
	public class XmlArimaOrders : AbstractXmlArimaModel
	{
		private const string NAME = "arimaOrdersType";
		[XmlElement] public bool mean;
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

		public override void InitSpec(ArimaSpec arima)
		{
			arima.P = p;
			arima.D = d;
			arima.Q = q;
			arima.BP = bp;
			arima.BD = bd;
			arima.BQ = bq;
			arima.MeanCorrection = mean;
		}
	}

	//
	// XmlArimaPolynomials
	//
	[XmlType("arimaPolynomialsType", Namespace = "ec/tss.lorsavan")]
	public class XmlArimaPolynomials : AbstractXmlArimaModel
	{
		/// <summary>
		/// The invariant culture keeps '.' as the decimal separator whatever the thread culture is,
		/// both in Write and in Read.
		/// </summary>
		public static readonly CultureInfo INFO = System.Globalization.CultureInfo.InvariantCulture;
		private const string NAME = "arimaPolynomialsType";
		[XmlElement] public bool mean;
		[XmlIgnore] public bool meanSpecified { get { return mean; } set { } }
		[XmlElement] public string phi;
		[XmlElement] public int d;
		[XmlElement] public string th;
		[XmlElement] public string bphi;
		[XmlElement] public int bd;
		[XmlElement] public string bth;

		public static XmlArimaPolynomials Create(ArimaSpec spec)
		{
			XmlArimaPolynomials p = new XmlArimaPolynomials();
			p.mean = spec.MeanCorrection;
			p.d = spec.D;
			p.bd = spec.BD;

			p.phi = Write(spec.Phi);
			p.th = Write(spec.Theta);
			p.bphi = Write(spec.BPhi);
			p.bth = Write(spec.BTheta);

			return p;
		}

		/// <summary>
		/// Produces space-separated values with an 'f' suffix on fixed parameters and 0 for null
		/// entries. For example, 0.5 fixed, then null, then -0.3 initial gives "0.5f 0 -0.3". A
		/// null array gives null, and an empty array gives an empty string.
		/// </summary>
		private static string Write(Parameter[] p)
		{
			if (p == null)
				return null;

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < p.Length; i++)
			{
				if (p[i] != null)
				{
					sb.Append(p[i].Value.ToString(INFO));
					if (p[i].Type == ParameterType.Fixed)
						sb.Append('f');
				}
				else
					sb.Append(0);
				if (i < p.Length - 1)
					sb.Append(' ');
			}
			return sb.ToString();
		}
		/// <summary>
		/// Each token has any trailing 'f' stripped to mark it Fixed; otherwise it becomes Initial.
		/// Reading "0.5f 0 -0.3" gives Fixed 0.5, Initial 0 and Initial -0.3, so a null entry
		/// written as 0 returns as an initial zero.
		/// </summary>
		public static Parameter[] Read(string s)
		{
			if (s == null)
				return null;
			
			List<Parameter> pl = new List<Parameter>();
			Tokenizer tokenizer = new Tokenizer(s);
			while (tokenizer.HasNextToken())
			{
				string tok = tokenizer.NextToken();
				bool fixedParameter = tok[tok.Length - 1] == 'f';
				if (fixedParameter)
					tok = tok.Substring(0, tok.Length - 1);
				double value = 0;
				// A single unparsable token makes the whole result null rather than a partial
				// array.
				if (!Double.TryParse(tok, NumberStyles.Any, INFO, out value))
					return null;
				else
					pl.Add(new Parameter(value, fixedParameter ? ParameterType.Fixed : ParameterType.Initial));
			}

			// Input that yields no tokens is returned as null, not as an empty array.
			if (pl.Count == 0)
				return null;
			else
				return pl.ToArray();
		}
		public override void InitSpec(ArimaSpec arima)
		{
			arima.MeanCorrection = mean;
			arima.Phi = Read(phi);
			arima.D = d;
			arima.Theta = Read(th);
			arima.BPhi = Read(bphi);
			arima.BD = bd;
			arima.BTheta = Read(bth);
		}
	}

	//
	// XmlArimaSpec
	//
	[XmlType("arimaSpecType", Namespace = "ec/tss.lorsavan")]
	public class XmlArimaSpec : AbstractXmlArimaSpec
	{
		private const string NAME = "arimaSpecType";

		/// <summary>
		/// The element name, spec or model, selects XmlArimaOrders or XmlArimaPolynomials on read,
		/// and the runtime type selects the name on write.
		/// </summary>
		[XmlElement("spec", typeof(XmlArimaOrders))]
		[XmlElement("model", typeof(XmlArimaPolynomials))]
		public AbstractXmlArimaModel model;

		[XmlElement] public XmlEmptyElement mean;


		public static XmlArimaSpec Create(ArimaSpec spec)
		{
			XmlArimaSpec arima = new XmlArimaSpec();

			// The mean element is present only when MeanCorrection is true; HasParameters decides
			// between polynomials and plain orders.
			if (spec.MeanCorrection)
				arima.mean = new XmlEmptyElement();
			if (spec.HasParameters)
				arima.model = XmlArimaPolynomials.Create(spec);
			else
				arima.model = XmlArimaOrders.Create(spec);

			return arima;
		}

		public override void CopyTo(Specification spec)
		{
			spec.Arima = new ArimaSpec();
			// model must be non-null, and the next line runs after InitSpec, so the mean element
			// of this outer class overrides any mean value the inner model set.
			model.InitSpec(spec.Arima);
			spec.Arima.MeanCorrection = mean != null;
		}
	}
}
