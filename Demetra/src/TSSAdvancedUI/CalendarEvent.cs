/*
 * Declares CalendarEvent, a delegate with no arguments and no return value.
 */
namespace TSSAdvancedUI
{
	public delegate void CalendarEvent();
}
