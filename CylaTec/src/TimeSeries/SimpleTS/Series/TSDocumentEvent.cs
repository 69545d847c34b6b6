/*
 * Identifies which part of a document changed: Name, Data, Spec, All or None.
 */
namespace CylaTec.TimeSeries.SimpleTS.Series
{
	public enum TSDocumentEvent
	{
		Name = 0,
		Data = 1,
		Spec = 2,
		All = 3,
		None = 4
	}
}
