/*
 * Declares an XML type named revisionPolicy that carries no serialized fields.
 */
namespace TSSXml.SA
{
	using System.Xml.Serialization;

	[XmlType("revisionPolicy", Namespace = "ec/tss.sa")]
	public class XmlRevisionPolicy
	{
		private const string NAME = "revisionPolicy";
	}
}
