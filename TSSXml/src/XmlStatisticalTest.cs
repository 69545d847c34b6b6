/*
 * Converts a StatisticalTest to and from XML elements holding its description, its value and its
 * p-value.
 */
using System.Xml.Serialization;
using CylaTec.Information;

namespace TSSXml
{
	[XmlType("statisticalTestType", Namespace = "ec/tss.core")]
	public class XmlStatisticalTest : IXmlConverter<StatisticalTest>, IXmlInfoConverter<StatisticalTest>
	{
		private const string NAME = "statisticalTestType";

		[XmlElement] public string description;
		[XmlElement] public double value = 0;
		[XmlElement] public double pvalue;

		/// <summary>
		/// Both numbers are always written, so the round trip passes them to the constructor as
		/// they were stored.
		/// </summary>
		public StatisticalTest Create()
		{
			return new StatisticalTest(description, value, pvalue);
		}
		public void Copy(StatisticalTest t)
		{
			description = t.Description;
			value = t.Value;
			pvalue = t.PValue;
		}
	}
}
