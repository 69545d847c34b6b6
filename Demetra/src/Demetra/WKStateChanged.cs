/*
 * Declares a delegate that receives an IWKSElement and its new WKState.
 */
namespace Demetra
{
	internal delegate void WKStateChanged(IWKSElement element, WKState newstate);
}
