/*
 * Declares a delegate that receives the old calendar string first and the new one second.
 */
namespace TSSAdvancedUI
{
	public delegate void CalendarChangedEvent(string oldcalendar, string newcalendar);
}
