/*
 * Defines two IXmlMapper implementations. DummyMapper passes objects through unchanged in both
 * directions. StringMapper writes an object's ToString text but returns the XML value as is, so
 * reading yields that string rather than the original type.
 */
namespace TSSXml
{
	using System.Xml.Serialization;
	using CylaTec;
	
	using CylaTec.Arima;
	using CylaTec.SeasonalAdjustment.LORSAVAN;
	using CylaTec.TimeSeries;
	using CylaTec.TimeSeries.SimpleTS.Regression;
	using CylaTec.TimeSeries.SimpleTS.Series;
	using CylaTec.TimeSeries.SimpleTS.Calendars;
	using TSSXml.Arima;
	using TSSXml.SA;
	using TSSXml.LORSAVAN;
	using TSSXml.X13;

	#region Abstract mapping classes
	#pragma warning disable 0660,0661
	internal class DummyMapper : IXmlMapper {
		public object FromXml(object xml) {
			return xml;
		}
		public object ToXml(object impl) {
			return impl;
		}
	}
	#pragma warning restore 0660,0661
	internal class StringMapper : IXmlMapper
	{
		public object FromXml(object xml)
		{
			return xml;
		}
		public object ToXml(object impl)
		{
			return impl.ToString();
		}
	}
	#endregion Abstract mapping classes
}
