/*
 * Wraps national calendar definitions and their four kinds of holiday rule in editable objects for
 * a property-grid style editor, and converts them back. The NationalCalendarProperties constructor
 * sorts a provider's events by day type into four arrays of per-day wrappers. ToProvider rebuilds
 * a NationalCalendar by asking each wrapper for a SpecialDayEvent. Each wrapper holds its own
 * ValidityPeriod and attaches it to the rebuilt event only when a start or end is set. Name checks
 * go through CalendarManagerProperties.Instance, and each one allows the action when no instance
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries;

namespace PrileRix.Calendars
{
    /// <summary>
    /// Properties for a <see cref="SpecialCalendarDay"/> element.
    /// </summary>
    [DisplayName("Pre-specified calendar day")]
    public class SpecialCalendarDayProperties : CustomTSSTypeDescriptor
    {
        /// <summary>
        /// m_offset starts at 0, so a new entry means the event day itself; m_event starts as
        /// NewYear from the parameterless constructor.
        /// </summary>
        private DayEvent m_event;
        private int m_offset;
        private ValidityPeriod m_validity;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SpecialCalendarDayProperties()
        {
            m_event = DayEvent.NewYear;
            m_validity = new ValidityPeriod();
            // Both constructors call this after setting the fields, so the grid shows Event,
            // Offset, Validity in the same order however the object was built.
            InitProperties();
        }

        public override string ToString()
        {
            // Builds the summary text, for example NewYear with offset 2 and no validity bounds
            // gives "NewYear + 2".
            StringBuilder builder = new StringBuilder();

            builder.Append(m_event);
            if (m_offset > 0) builder.Append(" + ").Append(m_offset);
            // A negative offset is printed with its sign flipped, so -3 reads "NewYear - 3" rather
            // than "NewYear + -3"; zero adds nothing.
            if (m_offset < 0) builder.Append(" - ").Append(-m_offset);
            // The bracketed period is added only when at least one bound is specified, so an
            // open-ended period leaves the text unchanged.
            if (m_validity.IsEndSpecified || m_validity.IsStartSpecified) builder.Append(" [").Append(m_validity).Append(']');

            return builder.ToString();
        }

        /// <summary>
        /// Creates a new instance from a defintion.
        /// </summary>
        /// <param name="t">The source.</param>
        public SpecialCalendarDayProperties(SpecialCalendarDay t, ValidityPeriod validity)
        {
            m_event = t.Event;
            m_offset = t.Offset;
            // A null period becomes an empty one so the later IsStartSpecified/IsEndSpecified
            // checks never see null; otherwise start and end go into a new object, so this wrapper
            // never holds the event's own ValidityPeriod instance.
            if (validity == null) m_validity = new ValidityPeriod();
            else m_validity = new ValidityPeriod(validity.Start, validity.End);
            InitProperties();
        }

        /// <summary>
        /// Converts to a Special Day.
        /// </summary>
        /// <returns>The Special day.</returns>
        public SpecialDayEvent ToSpecialDay()
        {
            SpecialDayEvent result = new SpecialDayEvent(new SpecialCalendarDay(m_event, m_offset));
            // An empty period is not attached, so the result keeps whatever period SpecialDayEvent
            // gives by default; when attached, m_validity itself is assigned, not a copy.
            if (m_validity.IsStartSpecified || m_validity.IsEndSpecified)
                result.ValidityPeriod = m_validity;
            return result;
        }

        /// <summary>
        /// Update position for properties in right order.
        /// </summary>
        private void InitProperties()
        {
            // Positions count up from 1 in call order, so Event gets 1, Offset 2 and Validity 3;
            // Information looks up the property name, not the display name.
            int idx = 1;

            CustomTSSPropertyInformation fldEvent = Information("Event");
            fldEvent.Position = idx++;

            CustomTSSPropertyInformation fldOffset = Information("Offset");
            fldOffset.Position = idx++;

            CustomTSSPropertyInformation fldValidity = Information("Validity");
            fldValidity.Position = idx++;
        }

        /// <summary>
        /// Event.
        /// </summary>
        [DisplayName("Event")]
        public DayEvent Event
        {
            get { return m_event; }
            set { m_event = value; }
        }

        /// <summary>
        /// Offset.
        /// </summary>
        [DisplayName("Offset")]
        [Description("If the offset is not 0, the considered day is identified by its position related to the event: day = event + offset")]
        [System.ComponentModel.DefaultValue(0)]
        public int Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        /// <summary>
        /// Validity.
        /// </summary>
        [DisplayName("Validity period")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ValidityPeriodProperties Validity
        {
            // Each read wraps the current m_validity in a new ValidityPeriodProperties, and
            // assigning the property does nothing, so edits can reach this day only through the
            // m_validity object handed to that wrapper.
            get { return new ValidityPeriodProperties(m_validity); }
            set { }
        }
    }

    /// <summary>
    /// Properties for a <see cref="EasterRelatedDay"/> element.
    /// </summary>
    [DisplayName("Easter related day")]
    public class EasterDayProperties : CustomTSSTypeDescriptor
    {
        /// <summary>
        /// Only the offset is stored here; the anchor is always Easter, so there is no event field.
        /// </summary>
        private int m_offset;
        private ValidityPeriod m_validity;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public EasterDayProperties()
        {
            // Offset stays 0, so a new entry means Easter Sunday's own position with no validity
            // bounds.
            m_validity = new ValidityPeriod();
            InitProperties();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            // The text starts with the fixed word "Easter", so offset 5 with no bounds gives
            // "Easter + 5" and offset -2 gives "Easter - 2".
            builder.Append("Easter");
            if (m_offset > 0) builder.Append(" + ").Append(m_offset);
            if (m_offset < 0) builder.Append(" - ").Append(-m_offset);
            if (m_validity.IsEndSpecified || m_validity.IsStartSpecified) builder.Append(" [").Append(m_validity).Append(']');

            return builder.ToString();
        }

        /// <summary>
        /// Creates a new instance from a defintion.
        /// </summary>
        /// <param name="t">The source.</param>
        public EasterDayProperties(EasterRelatedDay t, ValidityPeriod validity)
        {
            m_offset = t.Offset;
            // As in the other wrappers, null becomes an empty period and a non-null one is copied
            // into a new object.
            if (validity == null) m_validity = new ValidityPeriod();
            else m_validity = new ValidityPeriod(validity.Start, validity.End);
            InitProperties();
        }

        /// <summary>
        /// Converts to a Special Day.
        /// </summary>
        /// <returns>The Special day.</returns>
        public SpecialDayEvent ToSpecialDay()
        {
            // The rebuilt day carries only the offset; the validity rule matches the other
            // wrappers.
            SpecialDayEvent result = new SpecialDayEvent(new EasterRelatedDay(m_offset));
            if (m_validity.IsStartSpecified || m_validity.IsEndSpecified)
                result.ValidityPeriod = m_validity;
            return result;
        }

        /// <summary>
        /// Gives Offset position 1 and Validity position 2.
        /// </summary>
        private void InitProperties()
        {
            int idx = 1;

            CustomTSSPropertyInformation fldOffset = Information("Offset");
            fldOffset.Position = idx++;

            CustomTSSPropertyInformation fldValidity = Information("Validity");
            fldValidity.Position = idx++;
        }

        [DisplayName("Offset")]
        [Description("If the offset is not 0, the considered day is identified by its position related to the event: day = event + offset")]
        [System.ComponentModel.DefaultValue(0)]
        public int Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        [DisplayName("Validity period")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ValidityPeriodProperties Validity
        {
            // Same read-only pattern as the other Validity properties: a fresh wrapper per read,
            // assignment ignored.
            get { return new ValidityPeriodProperties(m_validity); }
            set { }
        }
    }

    /// <summary>
    /// Properties for a <see cref="FixedDay"/> element.
    /// </summary>
    [DisplayName("Fixed day")]
    public class FixedDayProperties : CustomTSSTypeDescriptor
    {
        /// <summary>
        /// m_day holds the day of the month counted from 1, while FixedDay is built with it minus
        /// one.
        /// </summary>
        private Month m_month;
        private int m_day;
        private ValidityPeriod m_validity;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public FixedDayProperties()
        {
            // Defaults to the first of January with no validity bounds.
            m_day = 1;
            m_month = Month.January;
            m_validity = new ValidityPeriod();
            InitProperties();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            // Only day and month are shown, so the defaults give "1-January"; unlike the other
            // wrappers, the validity period never appears here.
            builder.Append(m_day).Append('-').Append(m_month);

            return builder.ToString();
        }

        /// <summary>
        /// Creates a new instance from a defintion.
        /// </summary>
        /// <param name="t">The source.</param>
        public FixedDayProperties(FixedDay t, ValidityPeriod validity)
        {
            m_month = t.Month;
            // The definition's day is shifted up by one for display, so a FixedDay with Day 0
            // shows as 1; ToSpecialDay subtracts the one again, and both conversions have to
            // change together.
            m_day = t.Day + 1;
            if (validity == null) m_validity = new ValidityPeriod();
            else m_validity = new ValidityPeriod(validity.Start, validity.End);
            InitProperties();
        }

        /// <summary>
        /// Converts to a Special Day.
        /// </summary>
        /// <returns>The Special day.</returns>
        public SpecialDayEvent ToSpecialDay()
        {
            // Converts back to FixedDay's numbering, for example Day 25 with December becomes
            // FixedDay(24, December); Day is not range checked, so a grid value of 0 passes -1.
            SpecialDayEvent result = new SpecialDayEvent(new FixedDay(m_day-1, m_month));
            if (m_validity.IsStartSpecified || m_validity.IsEndSpecified)
                result.ValidityPeriod = m_validity;
            return result;
        }

        private void InitProperties()
        {
            int idx = 1;

            // Orders the grid as Month, Day, Validity.
            CustomTSSPropertyInformation fldMonth = Information("Month");
            fldMonth.Position = idx++;

            CustomTSSPropertyInformation fldDay = Information("Day");
            fldDay.Position = idx++;

            CustomTSSPropertyInformation fldValidity = Information("Validity");
            fldValidity.Position = idx++;
        }

        /// <summary>
        /// Day of the month (starts at 1).
        /// </summary>
        [DisplayName("Day of the month")]
        [System.ComponentModel.DefaultValue(1)]
        public int Day
        {
            // Any integer is accepted; nothing here checks it against the month's length.
            get { return m_day; }
            set { m_day = value; }
        }

        /// <summary>
        /// Month.
        /// </summary>
        [DisplayName("Month")]
        [System.ComponentModel.DefaultValue(CylaTec.TimeSeries.Month.January)]
        public Month Month
        {
            get { return m_month; }
            set { m_month = value; }
        }

        [DisplayName("Validity period")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ValidityPeriodProperties Validity
        {
            get { return new ValidityPeriodProperties(m_validity); }
            set { }
        }
    }

    /// <summary>
    /// Properties for a <see cref="FixedWeekDay"/> element.
    /// </summary>
    [DisplayName("Fixed week day")]
    public class FixedWeekDayProperties : CustomTSSTypeDescriptor
    {
        private Month m_month;
        /// <summary>
        /// m_week is passed through to FixedWeekDay unchanged, with no shift like the one FixedDay
        /// applies to its day.
        /// </summary>
        private int m_week;
        private DayOfWeek m_day;
        private ValidityPeriod m_validity;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public FixedWeekDayProperties()
        {
            // Defaults to the first Monday of January with no validity bounds.
            m_day = DayOfWeek.Monday;
            m_month = Month.January;
            m_week = 1;
            m_validity = new ValidityPeriod();
            InitProperties();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            // The week number is left out of the text, so week 1 and week 3 Mondays of January
            // both read "Monday-January".
            builder.Append(m_day).Append('-').Append(m_month);

            return builder.ToString();
        }

        /// <summary>
        /// Creates a new instance from a defintion.
        /// </summary>
        /// <param name="t">The source.</param>
        public FixedWeekDayProperties(FixedWeekDay t, ValidityPeriod validity)
        {
            // Month, week and day of week are copied as they are; the validity handling matches
            // the other wrappers.
            m_month = t.Month;
            m_week = t.Week;
            m_day = t.DayOfWeek;
            if (validity == null) m_validity = new ValidityPeriod();
            else m_validity = new ValidityPeriod(validity.Start, validity.End);
            InitProperties();
        }

        /// <summary>
        /// Converts to a Special Day.
        /// </summary>
        /// <returns>The Special day.</returns>
        public SpecialDayEvent ToSpecialDay()
        {
            // FixedWeekDay takes its arguments as week, day of week, month, which is not the order
            // the fields are declared in.
            SpecialDayEvent result = new SpecialDayEvent(new FixedWeekDay(m_week, m_day, m_month));
            if (m_validity.IsStartSpecified || m_validity.IsEndSpecified)
                result.ValidityPeriod = m_validity;
            return result;
        }

        private void InitProperties()
        {
            int idx = 1;

            // Orders the grid as Month, Week, Day, Validity.
            CustomTSSPropertyInformation fldMonth = Information("Month");
            fldMonth.Position = idx++;

            CustomTSSPropertyInformation fldWeek = Information("Week");
            fldWeek.Position = idx++;

            CustomTSSPropertyInformation fldDay = Information("Day");
            fldDay.Position = idx++;

            CustomTSSPropertyInformation fldValidity = Information("Validity");
            fldValidity.Position = idx++;
        }

        /// <summary>
        /// Day of the week.
        /// </summary>
        [DisplayName("Day of the week")]
        [System.ComponentModel.DefaultValue(1)]
        public DayOfWeek Day
        {
            get { return m_day; }
            set { m_day = value; }
        }

        /// <summary>
        /// Week in the month (starts at 1).
        /// </summary>
        [DisplayName("Week of the month")]
        [System.ComponentModel.DefaultValue(1)]
        public int Week
        {
            // Not range checked; the value reaches FixedWeekDay as typed.
            get { return m_week; }
            set { m_week = value; }
        }

        /// <summary>
        /// Month.
        /// </summary>
        [DisplayName("Month")]
        [System.ComponentModel.DefaultValue(CylaTec.TimeSeries.Month.January)]
        public Month Month
        {
            get { return m_month; }
            set { m_month = value; }
        }

        [DisplayName("Validity period")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ValidityPeriodProperties Validity
        {
            get { return new ValidityPeriodProperties(m_validity); }
            set { }
        }
    }

    /// <summary>
    /// Properties for a <see cref="NationalCalendarProvider"/> element.
    /// </summary>
    [DisplayName("National calendar")]
    public class NationalCalendarProperties : CustomTSSTypeDescriptor, IManaged, ICalendarCreator
    {
        /// <summary>
        /// Stays null when no calendar manager exists at construction, and ToString then shows "New
        /// calendar".
        /// </summary>
        private string m_name;

        public override string ToString()
        {
            if (m_name != null)
                return m_name;
            else
                return "New calendar";
        }

        /// <summary>
        /// Pre-specified holiday.
        /// </summary>
        private SpecialCalendarDayProperties[] m_sdays = new SpecialCalendarDayProperties[0];
        /// <summary>
        /// Easter holidays.
        /// </summary>
        private EasterDayProperties[] m_edays = new EasterDayProperties[0];
        /// <summary>
        /// Fixed holidays.
        /// </summary>
        private FixedDayProperties[] m_fdays = new FixedDayProperties[0];
        /// <summary>
        /// Fixed week day holidays.
        /// </summary>
        private FixedWeekDayProperties[] m_wdays = new FixedWeekDayProperties[0];

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public NationalCalendarProperties()
        {
            // When a manager exists, the new calendar gets a name from NextValidName in its
            // definitions.
            if (CalendarManagerProperties.Instance != null)
                m_name = CalendarManagerProperties.Instance.Definitions.NextValidName();
            InitProperties();
        }

        /// <summary>
        /// Creates a new instance from a defintion.
        /// </summary>
        /// <param name="name">The source.</param>
        public NationalCalendarProperties(string name, NationalCalendarProvider calendar)
        {
            m_name = name;
            // Events are collected into growing lists first because the number of each kind is
            // only known after the loop.
            List<SpecialCalendarDayProperties> longsdays = new List<SpecialCalendarDayProperties>();
            List<EasterDayProperties> longedays = new List<EasterDayProperties>();
            List<FixedDayProperties> longfdays = new List<FixedDayProperties>();
            List<FixedWeekDayProperties> longwdays = new List<FixedWeekDayProperties>();
            // Each event is tested against the four day types in turn, and the first match wins;
            // an event matching none of them is not kept. For example, two fixed days and one
            // Easter day give FixedDays length 2, EasterDays length 1 and the other arrays empty.
            foreach (SpecialDayEvent evt in calendar.Events)
            {
                SpecialCalendarDay cald = evt.Day as SpecialCalendarDay;
                if (cald != null)
                    longsdays.Add(new SpecialCalendarDayProperties(cald, evt.ValidityPeriod));
                else
                {
                    EasterRelatedDay erd = evt.Day as EasterRelatedDay;
                    if (erd != null)
                        longedays.Add(new EasterDayProperties(erd, evt.ValidityPeriod));
                    else
                    {
                        FixedDay fixd = evt.Day as FixedDay;
                        if (fixd != null)
                            longfdays.Add(new FixedDayProperties(fixd, evt.ValidityPeriod));
                        else
                        {
                            FixedWeekDay fixwd = evt.Day as FixedWeekDay;
                            if (fixwd != null)
                                longwdays.Add(new FixedWeekDayProperties(fixwd, evt.ValidityPeriod));
                        }
                    }
                }
            }

            m_edays = longedays.ToArray();
            m_fdays = longfdays.ToArray();
            m_sdays = longsdays.ToArray();
            m_wdays = longwdays.ToArray();

            // Unlike the parameterless constructor, this one also calls UpdateProperties, so a
            // loaded calendar whose name is linked opens with Name read-only.
            InitProperties();
            UpdateProperties();
        }

        /// <summary>
        /// Converts to a calendar provider.
        /// </summary>
        /// <returns>The provider.</returns>
        public NationalCalendarProvider ToProvider()
        {
            // Events are added grouped as Easter, fixed, pre-specified, then week-day rules, so a
            // load and convert round trip can change the order of the provider's events.
            NationalCalendar calendar = new NationalCalendar();
            foreach (EasterDayProperties edp in m_edays)
                calendar.Add(edp.ToSpecialDay());
            foreach (FixedDayProperties fdp in m_fdays)
                calendar.Add(fdp.ToSpecialDay());
            foreach (SpecialCalendarDayProperties sdp in m_sdays)
                calendar.Add(sdp.ToSpecialDay());
            foreach (FixedWeekDayProperties wdp in m_wdays)
                calendar.Add(wdp.ToSpecialDay());
            return new NationalCalendarProvider(calendar);
        }

        /// <summary>
        /// Update position for properties in right order.
        /// </summary>
        private void InitProperties()
        {
            // Name, SpecialDays, EasterDays and FixedDays get positions 1 to 4; FixedWeekDays gets
            // none and is hidden from the grid.
            int idx = 1;

            CustomTSSPropertyInformation fldName = Information("Name");
            fldName.Position = idx++;

            CustomTSSPropertyInformation fldSpecialDays = Information("SpecialDays");
            fldSpecialDays.Position = idx++;

            CustomTSSPropertyInformation fldEasterDays = Information("EasterDays");
            fldEasterDays.Position = idx++;

            CustomTSSPropertyInformation fldFixedDays = Information("FixedDays");
            fldFixedDays.Position = idx++;
        }

        /// <summary>
        /// Only ever sets the Name field read-only; nothing here clears the flag once the name is
        /// no longer linked.
        /// </summary>
        public void UpdateProperties()
        {
            CustomTSSPropertyInformation fldName = Information("Name");

            if (CalendarManagerProperties.Instance != null
                && CalendarManagerProperties.Instance.Definitions.IsLinked(m_name))
                fldName.IsReadOnly = true;
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            // Setting the name changes only this field; the manager checks below use whatever
            // m_name is current when they run.
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Pre-specified holiday (holiday without constraints).
        /// </summary>
        [DisplayName("Pre-specified holidays")]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public SpecialCalendarDayProperties[] SpecialDays
        {
            // The arrays are handed out and taken in by reference, so changes to the returned
            // array's elements show up in ToProvider.
            get { return m_sdays; }
            set { m_sdays = value; }
        }

        /// <summary>
        /// Easter holidays.
        /// </summary>
        [DisplayName("Easter related days")]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public EasterDayProperties[] EasterDays
        {
            get { return m_edays; }
            set { m_edays = value; }
        }

        /// <summary>
        /// Fixed holidays.
        /// </summary>
        [DisplayName("Fixed days")]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public FixedDayProperties[] FixedDays
        {
            get { return m_fdays; }
            set { m_fdays = value; }
        }

 
        /// <summary>
        /// Fixed week day holidays.
        /// </summary>
        [Browsable(false)]
        public FixedWeekDayProperties[] FixedWeekDays
        {
            // Hidden from the grid but still filled by the constructor and written out by
            // ToProvider, so week-day rules survive a round trip.
            get { return m_wdays; }
            set { m_wdays = value; }
        }

        #region IManaged Membres

        [Browsable(false)]
        IManaged IManaged.Owner
        {
            // Calendars report no owner.
            get { return null; }
        }

        public bool CanAdd(IManaged owner)
        {
            // With no manager, adding is always allowed; otherwise it is refused when the
            // definitions already hold this name.
            if (CalendarManagerProperties.Instance == null) return true;
            return !CalendarManagerProperties.Instance.Definitions.Contains(m_name);
        }

        public void Add(IManaged owner)
        {
            // Registers the name with a null second argument; the calendar itself reaches the
            // manager only through Add(CalendarManager).
            if (CalendarManagerProperties.Instance != null)
                CalendarManagerProperties.Instance.Definitions.Add(m_name, null);
        }

        [Browsable(false)]
        public bool CanRemove
        {
            get
            {
                // Removal is allowed without a manager, and otherwise blocked while the name is
                // linked.
                if (CalendarManagerProperties.Instance == null) return true;
                return !CalendarManagerProperties.Instance.Definitions.IsLinked(m_name);
            }
        }

        public void Remove()
        {
            // Removes only the name from the definitions; this object's day arrays are untouched.
            if (CalendarManagerProperties.Instance != null)
                CalendarManagerProperties.Instance.Definitions.Remove(m_name);
        }

        /// <summary>
        /// Returns false when Depend(name, m_name) is true, so a dependency is refused when the
        /// definitions report one already exists in that form.
        /// </summary>
        public bool CanDependOn(string name)
        {
            if (CalendarManagerProperties.Instance == null) return true;
            return !CalendarManagerProperties.Instance.Definitions.Depend(name, m_name);
        }

        /// <summary>
        /// No validation is done; every calendar passes the check.
        /// </summary>
        bool IManaged.Check()
        {
            return true;
        }

        #endregion // IManaged Membres

        #region ICalendarCreator Membres

        public void Add(CalendarManager manager)
        {
            // Builds a new provider from the current arrays each time and stores it in the manager
            // under m_name, so later edits need another call to take effect.
            NationalCalendarProvider calendar = ToProvider();
            manager.Set(m_name, calendar);
        }

        #endregion
    }
}
