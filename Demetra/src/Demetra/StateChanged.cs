/*
 * Declares StateChanged, a delegate that receives a new WKState value.
 */
namespace Demetra
{
	internal delegate void StateChanged(WKState newstate);
}
