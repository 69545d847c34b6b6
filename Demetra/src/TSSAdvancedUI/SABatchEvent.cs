/*
 * Declares SABatchEvent, a delegate that receives one SABatchOperation value.
 */
namespace TSSAdvancedUI
{
	public delegate void SABatchEvent(SABatchOperation op);
}
