/*
 * Shows a TSPeriodSelector in a property grid and decides which of its fields are visible from its
 * selection type. The grid's SelectionType enum maps to TSPeriodSelectionType by numeric cast, so
 * both enums must keep the same values. Changing Type reruns UpdateInfo, and RefreshProperties.All
 * makes the grid re-read every property, so the shown set follows the new type.
 */
using System;
using System.ComponentModel;
using CylaTec.TimeSeries;
using CylaTec;

namespace PrileRix
{
	public class TSPeriodSelectorProperties : ProxyTypeDescriptor<TSPeriodSelector>
	{
		private bool m_readonly;

		public enum SelectionType : int
		{
			All=1,
			From=2,
			To=3,
			Between=4,
			Last=5,
			First=6,
			Excluding=7
		}

		/// <summary>
		/// Casts by underlying value: for example, SelectionType.Between (4) becomes the library
		/// value numbered 4. None is the only value refused.
		/// </summary>
		public static SelectionType Convert(TSPeriodSelectionType type)
		{
			if(type == TSPeriodSelectionType.None)
			{
				// None has no grid counterpart, so it is rejected rather than cast into an
				// undefined value.
				throw new TSException("Invalid option in time span");
			}

			return (SelectionType)type;
		}

		/// <summary>
		/// No check is made here, so any SelectionType value passes through as its number.
		/// </summary>
		public static TSPeriodSelectionType Convert(SelectionType type)
		{
			return (TSPeriodSelectionType)type;
		}

		public override string ToString()
		{
			return Core.ToString();
		}

		/// <summary>
		/// Every property gets the same read-only flag ro. UpdateInfo runs last, so visibility
		/// matches the selector's current type from the start.
		/// </summary>
		public TSPeriodSelectorProperties(TSPeriodSelector sel,bool ro) : base(sel)
		{
			m_readonly=ro;
            CustomTSSPropertyInformation cspi;
			int i=1;
			cspi=Information("Type");
			cspi.Position=i++;
			cspi.IsReadOnly=m_readonly;
			cspi=Information("Start");
			cspi.Position=i++;
			cspi.IsReadOnly=m_readonly;
			cspi=Information("End");
			cspi.Position=i++;
			cspi.IsReadOnly=m_readonly;
			cspi=Information("First");
			cspi.Position=i++;
			cspi.IsReadOnly=m_readonly;
			cspi=Information("Last");
			cspi.Position=i;
			cspi.IsReadOnly=m_readonly;

			UpdateInfo();
		}

		/// <summary>
		/// Keeps only the fields the current type uses: Start and End for Between, First and Last
		/// for Excluding, a single field for From, To, First or Last, and none for All. Used fields
		/// get Reset and unused ones are made non-browsable. A type not listed, such as None,
		/// leaves the flags unchanged.
		/// </summary>
		private void UpdateInfo()
		{
			CustomTSSPropertyInformation cspiStart=Information("Start");
			CustomTSSPropertyInformation cspiEnd=Information("End");
			CustomTSSPropertyInformation cspiFirst=Information("First");
			CustomTSSPropertyInformation cspiLast=Information("Last");

			switch(Core.Type)
			{
				case TSPeriodSelectionType.Between:
					cspiStart.Reset();
					cspiEnd.Reset();
					cspiFirst.IsBrowsable=false;
					cspiLast.IsBrowsable=false;
					break;
				case TSPeriodSelectionType.Excluding:
					cspiFirst.Reset();
					cspiLast.Reset();
					cspiStart.IsBrowsable=false;
					cspiEnd.IsBrowsable=false;
					break;
				case TSPeriodSelectionType.First:
					cspiFirst.Reset();
					cspiLast.IsBrowsable=false;
					cspiStart.IsBrowsable=false;
					cspiEnd.IsBrowsable=false;
					break;
				case TSPeriodSelectionType.From:
					cspiFirst.IsBrowsable=false;
					cspiLast.IsBrowsable=false;
					cspiStart.Reset();
					cspiEnd.IsBrowsable=false;
					break;
				case TSPeriodSelectionType.Last:
					cspiFirst.IsBrowsable=false;
					cspiLast.Reset();
					cspiStart.IsBrowsable=false;
					cspiEnd.IsBrowsable=false;
					break;
				case TSPeriodSelectionType.To:
					cspiFirst.IsBrowsable=false;
					cspiLast.IsBrowsable=false;
					cspiStart.IsBrowsable=false;
					cspiEnd.Reset();
					break;
				case TSPeriodSelectionType.All:
					cspiFirst.IsBrowsable=false;
					cspiLast.IsBrowsable=false;
					cspiStart.IsBrowsable=false;
					cspiEnd.IsBrowsable=false;
					break;
			}

		}

		#region PropertyGridItems


		[Browsable(false)]
		public bool IsReadOnly
		{
			get
			{
				return this.m_readonly;
			}
		}

		[DisplayName("Selection type")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(TSPeriodSelectionType.All)]
		public SelectionType Type
		{
			get
			{
				return Convert(Core.Type);
			}
			set
			{
				// UpdateInfo must follow the assignment because it reads Core.Type to pick the
				// visible fields.
				Core.Type=Convert(value);
				UpdateInfo();
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public DateTime Start
		{
			get
			{
				return Core.D0.ToDateTime();
			}
			set
			{
				// The DateTime is turned into a Day and handed to UpdateD0 rather than assigned to
				// a field.
				Core.UpdateD0(new Day(value));
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public DateTime End
		{
			get
			{
				return Core.D1.ToDateTime();
			}
			set
			{
				Core.UpdateD1(new Day(value));
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public int First
		{
			get
			{
				return Core.N0;
			}
			set
			{
				Core.UpdateN0(value);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public int Last
		{
			get
			{
				return Core.N1;
			}
			set
			{
				Core.UpdateN1(value);
			}
		}
		#endregion
	}
}
