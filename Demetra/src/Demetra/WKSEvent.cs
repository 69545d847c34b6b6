/*
 * Three event kinds, used as the argument type of the WKSChanged delegate.
 */
namespace Demetra
{
	internal enum WKSEvent
	{
		Activated,
		Load,
		Save
	}
}
