/*
 * Lists the ten kinds of element change passed to WKSElementChanged handlers.
 */
namespace Demetra
{
	internal enum WKSElementEvent
	{
		State,
		New,
		Delete,
		Exclude,
		Name,
		Content,
		Document,
		Load,
		Save,
		Default
	}
}
