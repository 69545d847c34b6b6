/*
 * Supports the XML form of outlier settings. A base class holds an optional period selection, and
 * helpers turn outlier-type arrays into space-separated names and back. A family of period-tagged
 * outlier definitions is also provided. AbstractXmlOutlierDefinition.Create picks the subclass
 * that matches the outlier type and stores the formatted period. The Definition property reverses
 * this by parsing the period and pairing it with the type fixed by the subclass.
 */
namespace TSSXml.SA
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Xml.Serialization;
	using CylaTec;
	using CylaTec.TimeSeries;
	using CylaTec.Utilities;
	using CylaTec.TimeSeries.SimpleTS.Data;
	using CylaTec.TimeSeries.SimpleTS.Regression;
	using CylaTec.Maths;
	using CylaTec.Maths.Matrices;

	public abstract class AbstractXmlOutlierSpec{
		[XmlElement]
		public XmlPeriodSelection span;

		#region Methods
		/// <summary>
		/// A null selector leaves span unchanged rather than clearing it.
		/// </summary>
		public void Initialize(TSPeriodSelector sel) {
			if (sel != null) {
				span = new XmlPeriodSelection();
				span.Copy(sel);
			}
		}

		/// <summary>
		/// Joins the enum names with single spaces, so [AO, LS] becomes "AO LS". Null and empty
		/// arrays both give null.
		/// </summary>
		public static string Convert(OutlierType[] types)
		{
			if (types == null || types.Length == 0)
				return null;
			StringBuilder builder = new StringBuilder();
			builder.Append(types[0]);
			for (int i = 1; i < types.Length; ++i)
				builder.Append(' ').Append(types[i]);
			return builder.ToString();
		}

		/// <summary>
		/// Each token is looked up by reflection as a public field of OutlierType, which is how
		/// enum members are exposed. The lookup is case-sensitive, and tokens that match no member
		/// are dropped, so "AO XX LS" gives [AO, LS]. Only a null string gives null.
		/// </summary>
		public static OutlierType[] Convert(string str)
		{
			if (str == null) return null;
			Tokenizer tokenizer = new Tokenizer(str);
			List<OutlierType> list=new List<OutlierType>();
			while (tokenizer.HasNextToken())
			{
				string s = tokenizer.NextToken();
				Type t = typeof(OutlierType);
				System.Reflection.FieldInfo fi = t.GetField(s);
				if (fi != null)
					list.Add((OutlierType)fi.GetValue(null));
			}
			return list.ToArray();
		}
		#endregion Methods
	}

	#region mapping outliers
	public abstract class AbstractXmlOutlierDefinition {
		[XmlAttribute]
		public string period;

		/// <summary>
		/// Parses period on every read and returns a new OutlierDefinition each time.
		/// </summary>
		public OutlierDefinition Definition {
			get {
				TSPeriod p = XmlFormatter.ReadPeriod(period);
				return new OutlierDefinition(p, Type);
			}
		}

		public static AbstractXmlOutlierDefinition Create(OutlierDefinition def) {
			AbstractXmlOutlierDefinition xOutDef = null;
			// Only AO, LS, TC and SO have XML classes; any other type returns null with no period
			// written.
			switch (def.Type) {
				case OutlierType.AO:
					xOutDef = new XmlAODefinition();
					break;
				case OutlierType.LS:
					xOutDef = new XmlLSDefinition();
					break;
				case OutlierType.TC:
					xOutDef = new XmlTCDefinition();
					break;
				case OutlierType.SO:
					xOutDef = new XmlSODefinition();
					break;
			}
			if (xOutDef != null)
				xOutDef.period = XmlFormatter.Write(def.Position);
			return xOutDef;
		}

		/// <summary>
		/// Each concrete subclass fixes this value, so on reading the XML element type alone
		/// decides the outlier type.
		/// </summary>
		protected abstract OutlierType Type { get; }
	}

	[XmlType("aoType", Namespace = "ec/tss.sa")]
	public  class XmlAODefinition : AbstractXmlOutlierDefinition {
		private const string NAME = "aoType";
		protected override OutlierType Type {
			get {
				return OutlierType.AO;
			}
		}
	}

	[XmlType("lsType", Namespace = "ec/tss.sa")]
	public  class XmlLSDefinition : AbstractXmlOutlierDefinition {
		private const string NAME = "lsType";
		protected override OutlierType Type {
			get {
				return OutlierType.LS;
			}
		}
	}

	[XmlType("tcType", Namespace = "ec/tss.sa")]
	public  class XmlTCDefinition : AbstractXmlOutlierDefinition {
		private const string NAME = "tcType";
		protected override OutlierType Type {
			get {
				return OutlierType.TC;
			}
		}
	}

	[XmlType("soType", Namespace = "ec/tss.sa")]
	public  class XmlSODefinition : AbstractXmlOutlierDefinition {
		private const string NAME = "soType";
		protected override OutlierType Type {
			get {
				return OutlierType.SO;
			}
		}
	}
	#endregion mapping outliers
}
