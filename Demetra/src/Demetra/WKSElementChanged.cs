/*
 * Declares a delegate that receives an IWKSElement together with the WKSElementEvent kind that
 * applies to it.
 */
namespace Demetra
{
	internal delegate void WKSElementChanged(IWKSElement element, WKSElementEvent ev);
}
