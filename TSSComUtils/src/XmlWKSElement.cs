/*
 * Holds the XML form of one workspace entry. XmlWorkspace uses file when it is set, and otherwise
 * uses name with an xml extension.
 */
using System.Xml;
using System.Xml.Serialization;

namespace TSSComUtils
{
	[XmlType("demetraItemType", Namespace="ec/tss.demetra")]
	public class XmlWKSElement
	{
		const string NAME = "demetraItemType";

		[XmlElement()]
		public string name;
		[XmlElement()]
		public string file;

		[XmlAttribute()]
		public bool readOnly;
	}
}
