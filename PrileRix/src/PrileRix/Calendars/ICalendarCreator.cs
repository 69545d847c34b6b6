/*
 * Declares an internal interface whose single method Add receives a CylaTec CalendarManager.
 */
namespace PrileRix.Calendars
{
    internal interface ICalendarCreator
    {
        void Add(CylaTec.TimeSeries.SimpleTS.Calendars.CalendarManager manager);
    }
}
