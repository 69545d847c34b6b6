/*
 * Declares two enums that the XML serializer writes as ec/tss.core types.
 */
using System.Xml.Serialization;

namespace TSSXml.Calendar {
	[XmlType("lpType", Namespace = "ec/tss.core")]
	public enum LPOption {
		None,
		LengthOfPeriod,
		LeapYear
	}
	[XmlType("tdType", Namespace = "ec/tss.core")]
	public enum TDOption {
		None,
		TradingDays,
		WorkingDays
	}
}
