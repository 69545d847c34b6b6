/*
 * Describes composite calendars for a property grid and registers them with a calendar manager.
 * WeightedCalendar pairs a calendar name with a weight and sends dependency checks to its owning
 * composite. CompositeCalendarProperties holds an array of them. Whenever
 * CalendarManagerProperties.Instance exists, it keeps that registry's Definitions in step with its
 * name and dependencies; without it, registry steps are skipped and the registry checks pass. Its
 * Add method finally builds a CompositeCalendarProvider from the named calendars and stores it in
 * the manager under its own name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace PrileRix.Calendars
{
    [DisplayName("weighted calendar")]
    public class WeightedCalendar : CustomTSSTypeDescriptor, IManaged
    {
        /// <summary>
        /// Set by IManaged.Add or by the composite's list constructor; CanDependOn defers to it.
        /// </summary>
        internal IManaged m_owner=null;

        private double m_w = 1;
        private string m_name = "Default";

        public WeightedCalendar()
        {
        }

        public WeightedCalendar(string name, double w)
        {
            m_name = name;
            m_w = w;
        }

        public double Weight
        {
            get { return m_w; }
            set { m_w = value; }
        }

        [TypeConverter(typeof(CalendarListConverter))]
        public string Calendar
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // A new instance gives "Default [1]"; the weight is formatted with the current
            // culture.
            sb.Append(m_name).Append(" [").Append(m_w).Append(']');
            return sb.ToString();
        }

#region IManaged Members

        [Browsable(false)]
        IManaged IManaged.Owner
        {
            get { return m_owner; }
        }

        [Browsable(false)]
        public string Name
        {
            get { return m_name; }
        }

        bool IManaged.CanAdd(IManaged owner)
        {
            return true;
        }

        void IManaged.Add(IManaged owner)
        {
            m_owner = owner;
        }

        [Browsable(false)]
        bool IManaged.CanRemove
        {
            get { return true; }
        }

        void IManaged.Remove()
        {
            
        }

        bool IManaged.CanDependOn(string name)
        {
            // Without an owner any calendar may be chosen; otherwise the owning composite decides.
            return m_owner == null || m_owner.CanDependOn(name);
        }

        bool IManaged.Check()
        {
            // A weight of zero or below fails validation.
            return m_w > 0;
        }

#endregion

    }

    [DisplayName("Composite calendar")]
    public class CompositeCalendarProperties : CustomTSSTypeDescriptor, IManaged, ICalendarCreator
    {
        private string m_name;
        
        public override string ToString()
        {
            if (m_name!=null)
                return m_name;
            return "New calendar";
        }

        private WeightedCalendar[] m_items = new WeightedCalendar[0];

        public CompositeCalendarProperties()
        {
            // Takes the next free name from the registry; without one the name stays null and
            // ToString shows "New calendar".
            if (CalendarManagerProperties.Instance!=null)
                m_name = CalendarManagerProperties.Instance.Definitions.NextValidName();

            InitProperties();
        }


        public CompositeCalendarProperties(string name, IList<WeightedCalendar> wcals)
        {
            m_name = name;

            m_items = wcals.ToArray();
            // Pointing each item's owner here routes the items' dependency checks through this
            // composite's registry check.
            for (int i = 0; i < m_items.Length; i++)
                m_items[i].m_owner = this;

            InitProperties();

            UpdateProperties();
        }

        private void InitProperties()
        {
            int position = 1;

            CustomTSSPropertyInformation p = Information("Name");
            p.Position = position++;
        }

        public void UpdateProperties()
        {
            CustomTSSPropertyInformation nameinfo = Information("Name");
            // A name the registry reports as linked is made read-only in the grid.
            if (CalendarManagerProperties.Instance != null && CalendarManagerProperties.Instance.Definitions.IsLinked(m_name))
                nameinfo.IsReadOnly = true;
        }

        public string Name
        {
            get { return m_name; }
            set 
            {
                // When the registry refuses the rename, the exception leaves m_name unchanged;
                // without a registry any name is taken.
                if (CalendarManagerProperties.Instance != null && !CalendarManagerProperties.Instance.Definitions.Rename(m_name, value))
                    throw new CylaTec.TimeSeries.TSException("Name already in use");
                
                m_name = value;
            }
        }

        public string[] Dependencies()
        {
            // Null, not an empty array, when there are no items; items "A" and "B" give { "A", "B"
            // } in item order, with duplicates kept.
            if (m_items != null && m_items.Length > 0)
            {
                List<string> deps = new List<string>();
                for (int i = 0; i < m_items.Length; i++)
                    deps.Add(m_items[i].Calendar);
                
                return deps.ToArray();
            }
            return null;
        }

        [Editor(typeof(CustomArrayEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public WeightedCalendar[] Calendars
        {
            get { return m_items; }
            set 
            {
                m_items = value;
                // Replacing the array re-registers this calendar's dependencies under its current
                // name.
                if ( CalendarManagerProperties.Instance != null )
                    CalendarManagerProperties.Instance.Definitions.SetDependencies(m_name, Dependencies());
            }
        }

#region IManaged Members

        [Browsable(false)]
        IManaged IManaged.Owner
        {
            get { return null; }
        }

        bool IManaged.CanAdd(IManaged owner)
        {
            // A composite can join only under a name the registry does not yet hold.
            return CalendarManagerProperties.Instance == null || !CalendarManagerProperties.Instance.Definitions.Contains(m_name);
        }

        void IManaged.Add(IManaged owner)
        {
            if ( CalendarManagerProperties.Instance != null )
                CalendarManagerProperties.Instance.Definitions.Add(m_name, Dependencies());
        }

        [Browsable(false)]
        bool IManaged.CanRemove
        {
            get { return CalendarManagerProperties.Instance == null || !CalendarManagerProperties.Instance.Definitions.IsLinked(m_name); }
        }

        void IManaged.Remove()
        {
            if (CalendarManagerProperties.Instance != null)
                CalendarManagerProperties.Instance.Definitions.Remove(m_name);
        }

        bool IManaged.CanDependOn(string name)
        {
            // A dependency on name is refused when the registry's Depend(name, m_name) is true.
            return CalendarManagerProperties.Instance == null || !CalendarManagerProperties.Instance.Definitions.Depend(name, m_name);
        }

        bool IManaged.Check()
        {
            // A composite needs at least two weighted calendars to be valid.
            return m_items != null && m_items.Length > 1;
        }

#endregion

#region ICalendarCreator members

        /// <summary>
        /// Creates a composite calendar. For this, it uses the other calendars to resolve, in the manager, the names in this
        /// properties.
        /// </summary>
        /// <param name="manager">Registry of calendars where it will look for calendar names that it uses (in this properties)</param>
        public void Add(CylaTec.TimeSeries.SimpleTS.Calendars.CalendarManager manager)
        {
            CylaTec.TimeSeries.SimpleTS.Calendars.CompositeCalendarProvider cal = new CompositeCalendarProvider();
            for (int i = 0; i < m_items.Length; i++)
            {
                string name = m_items[i].Name;
                double w = m_items[i].Weight;
                // Items without a name or with weight zero are skipped: items A at 2 and B at 0
                // give a provider holding A alone with weight 2. Each name is looked up in
                // manager, so the calendars it names need to be set there first.
                if (name!=null && w!=0d)
                    cal.Add(new CylaTec.WeightedItem<ICalendarProvider>(manager[name], w ));
            }
            manager.Set(m_name, cal);
        }

#endregion

    }
}
