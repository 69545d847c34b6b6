/*
 * Abstract XML calendar form that registers itself in a CalendarManager.
 */
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.Calendar
{
    public abstract class AbstractXmlCalendar
    {
        public abstract bool AddTo(CalendarManager manager);
    }
}
