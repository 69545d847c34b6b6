/*
 * Holds the editable settings of a chained calendar (a name, two component calendar names and a
 * break day) and keeps the shared registry at CalendarManagerProperties.Instance.Definitions in
 * step with them. Name changes go through Rename, and setting First or Second re-registers the
 * list built by Dependencies. The IManaged members ask the same registry whether this entry may be
 * added, removed or depended on. Every registry call is skipped when no Instance exists. Add turns
 * the settings into a ChainedCalendarProvider, looking each component up by name in a
 * CalendarManager.
 */
using System;
using System.Collections.Generic;

using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;

using System.ComponentModel;
using System.Drawing.Design;

namespace PrileRix.Calendars
{
	[DisplayName("Chained calendar")]
	public class ChainedCalendarProperties : CustomTSSTypeDescriptor, IManaged, ICalendarCreator
	{
		private string m_name = null;
		/// <summary>
		/// Both names start equal, so a fresh instance fails Check until First or Second is
		/// changed.
		/// </summary>
		private string m_first = "Default";
		private string m_second = "Default";
		private Day m_break;

		public override string ToString()
		{
			// The placeholder shows when no name was assigned, for example when the parameterless
			// constructor ran without a registry.
			return m_name == null ? "New calendar" : m_name;
		}

		//----------------------------------------------
		// Constructor and initialisation
		//----------------------------------------------

		public ChainedCalendarProperties()
		{
			if (CalendarManagerProperties.Instance != null)
			{
				m_name = CalendarManagerProperties.Instance.Definitions.NextValidName();
			}
			InitProperties();
		}

		public ChainedCalendarProperties(string name, string first, string second, Day br)
		{
			m_name = name;
			m_first = first;
			m_second = second;
			m_break = br;

			InitProperties();
			// Only this constructor applies the read-only rule, because only here is the name
			// known before properties are set up.
			UpdateProperties();
		}

		private void InitProperties()
		{
			// Positions run 1 to 4 in the order Name, First, Break, Second, so Break is listed
			// between the two calendars.
			int n = 1;

			CustomTSSPropertyInformation i_name = Information("Name");
			i_name.Position = n++;

			CustomTSSPropertyInformation i_first = Information("First");
			i_first.Position = n++;

			CustomTSSPropertyInformation i_break = Information("Break");
			i_break.Position = n++;

			CustomTSSPropertyInformation i_second = Information("Second");
			i_second.Position = n++;
		}

		public void UpdateProperties()
		{
			CustomTSSPropertyInformation i_name = Information("Name");
			if (CalendarManagerProperties.Instance != null && CalendarManagerProperties.Instance.Definitions.IsLinked(m_name))
			{
				i_name.IsReadOnly = true;
			}
		}

		//----------------------------------------------
		// Properties
		//----------------------------------------------

		public string Name
		{
			get { return m_name; }
			set
			{
				// A failed Rename throws before m_name changes, so the old name stays registered.
				// Without a registry any name is accepted.
				if (CalendarManagerProperties.Instance != null && !CalendarManagerProperties.Instance.Definitions.Rename(m_name, value))
				{
					throw new TSException("Name already in use");
				}
				m_name = value;
			}
		}


		public string[] Dependencies()
		{
			// Null names are dropped. For example, First "A" with Second null gives {"A"}, and two
			// nulls give null rather than an empty array.
			if (m_first == null && m_second == null)
			{
				return null;
			}
			else if (m_first == null)
			{
				return new string[] { m_second };
			}
			else if (m_second == null)
			{
				return new string[] { m_first };
			}
			else
			{
				return new string[] { m_first, m_second };
			}
		}

		[TypeConverter(typeof(CalendarListConverter))]
		public string First
		{
			get { return m_first; }
			set
			{
				m_first = value;
				if (CalendarManagerProperties.Instance != null)
				{
					CalendarManagerProperties.Instance.Definitions.SetDependencies(m_name, Dependencies());
				}
			}
		}

		[TypeConverter(typeof(CalendarListConverter))]
		public string Second
		{
			get { return m_second; }
			set
			{
				m_second = value;
				if (CalendarManagerProperties.Instance != null)
				{
					CalendarManagerProperties.Instance.Definitions.SetDependencies(m_name, Dependencies());
				}
			}
		}

		public DateTime Break
		{
			get { return m_break.ToDateTime(); }
			set { m_break = new Day(value); }
		}

		//----------------------------------------------
		// Implementation of IManaged
		//----------------------------------------------

		[Browsable(false)]
		IManaged IManaged.Owner { get { return null; } }

		bool IManaged.CanAdd(IManaged owner)
		{
			// Adding is allowed only when the name is not already registered.
			return CalendarManagerProperties.Instance == null || !CalendarManagerProperties.Instance.Definitions.Contains(m_name);
		}

		void IManaged.Add(IManaged owner)
		{
			if (CalendarManagerProperties.Instance != null)
			{
				// Registers the name with its current dependencies; they are updated when First or
				// Second changes.
				CalendarManagerProperties.Instance.Definitions.Add(m_name, Dependencies());
			}
		}

		[Browsable(false)]
		bool IManaged.CanRemove
		{
			// Removal is refused while the registry reports this name as linked.
			get { return CalendarManagerProperties.Instance == null || !CalendarManagerProperties.Instance.Definitions.IsLinked(m_name); }
		}

		void IManaged.Remove()
		{
			if (CalendarManagerProperties.Instance != null)
			{
				CalendarManagerProperties.Instance.Definitions.Remove(m_name);
			}
		}

		bool IManaged.CanDependOn(string name)
		{
			// A dependency on name is refused whenever Depend(name, m_name) returns true.
			return CalendarManagerProperties.Instance == null || !CalendarManagerProperties.Instance.Definitions.Depend(name, m_name);
		}

		bool IManaged.Check()
		{
			// Check fails when both names are equal, including when both are null.
			return m_first != m_second;
		}

		//----------------------------------------------
		// Calendar creation
		//----------------------------------------------

		public void Add(CalendarManager manager)
		{
			ChainedCalendarProvider cal = new ChainedCalendarProvider();

			// A null name leaves that slot of the provider unset.
			if (m_first != null)
			{
				cal.First = manager[m_first];
			}
			if (m_second != null)
			{
				cal.Second = manager[m_second];
			}
			cal.Break = m_break;

			// The provider is stored under this calendar's current name.
			manager.Set(m_name, cal);
		}
	}
}
