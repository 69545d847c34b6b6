/*
 * Enumeration with two values, Log and Level, used for SAItem priority.
 */
namespace TSSAdvancedUI
{
	public enum SAItemPriorityDefinition
	{
		Log,
		Level
	}
}
