/*
 * Selects one of three moniker fields: name, source or id.
 */
namespace NPrileRix
{
	public enum MonikerField
	{
		Name,
		Source,
		Id
	}
}
