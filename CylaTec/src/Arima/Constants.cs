/*
 * Defines one constant: the XML namespace string of the Arima package.
 */
namespace CylaTec.Arima
{
	public static class Constants
	{
		public const string XML_NS = "ec/tss.arima";
	}
}
