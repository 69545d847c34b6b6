/*
 * Values used by IWKSElement.State; Undefined is 0, so a field that was never set reads as
 * Undefined.
 */
namespace Demetra
{
	internal enum WKState
	{
		Undefined = 0,
		New = 1,
		Modified = 2,
		Processed = 3,
		Refreshed = 4,
		Output = 5,
		Saved = 6
	}
}
