/*
 * Holds a start and an end as two string XML child elements.
 */
using System.Xml.Serialization;

namespace TSSXml.Regression {
	public struct XmlSeq {
		[XmlElement]
		public string start;
		[XmlElement]
		public string end;
	}
}
