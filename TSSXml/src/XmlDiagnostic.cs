/*
 * Converts an SADiagnostic to and from XML attributes holding its value and its quality, and omits
 * the value attribute when it is NaN.
 */
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSXml
{
	[XmlType("diagnosticType", Namespace = "ec/tss.core")]
	public class XmlDiagnostic : IXmlConverter<SADiagnostic>, IXmlInfoConverter<SADiagnostic>
	{
		private const string NAME = "diagnosticType";

		/// <summary>
		/// The NaN initializer makes a missing value attribute read back as NaN.
		/// </summary>
		[XmlAttribute] public double value = double.NaN;
		[XmlIgnore] public bool valueSpecified { get { return !double.IsNaN(value); } set { } }
		[XmlAttribute] public SAQuality quality;
		
		public SADiagnostic Create()
		{
			return new SADiagnostic(value, quality);
		}
		public void Copy(SADiagnostic t)
		{
			value = t.Value;
			quality = t.Quality;
		}
	}
}
