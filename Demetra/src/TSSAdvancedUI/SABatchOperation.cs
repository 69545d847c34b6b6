/*
 * Four batch operation kinds, used as the argument of SABatchEvent handlers.
 */
namespace TSSAdvancedUI
{
	public enum SABatchOperation
	{
		Add,
		Remove,
		Modify,
		Refresh
	}
}
