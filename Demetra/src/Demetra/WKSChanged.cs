/*
 * Declares WKSChanged, a delegate that receives one WKSEvent value.
 */
namespace Demetra
{
	internal delegate void WKSChanged(WKSEvent ev);
}
