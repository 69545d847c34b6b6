/*
 * Shows which holidays a workspace calendar counts, as a read-only table with one row per period
 * and one column per holiday. Create wires a property grid over the view settings to a data grid.
 * Each edited setting rebuilds the table through Fill, which asks the calendar for the holidays of
 * the chosen day type over the chosen domain.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using Nevron.UI.WinForm.Controls;
using TSSAdvancedUI;

namespace Demetra
{
	/// <summary>
	/// Document window showing one calendar of the workspace: the view settings (frequency, start,
	/// length, day type) and, for each period of that domain, the holidays the calendar counts on
	/// each day of the chosen type.
	/// </summary>
	internal class NUICalendar : NUIDocument
	{
		readonly ICalendarProvider m_calendar;
		readonly CalendarViewProperties m_props = new CalendarViewProperties();
		readonly DataGridView m_grid = new DataGridView();

		private NUICalendar(string name, ICalendarProvider calendar, Control client)
			: base(name, -1, client)
		{
			m_calendar = calendar;
		}

		/// <summary>
		/// Builds the window around a split container, with the settings on the left and the table
		/// on the right, and fills the table once before returning.
		/// </summary>
		public static NUICalendar Create(string name, ICalendarProvider calendar)
		{
			SplitContainer split = new SplitContainer();
			split.Dock = DockStyle.Fill;
			NUICalendar ui = new NUICalendar(name, calendar, split);
			PropertyGrid pg = new PropertyGrid();
			pg.Dock = DockStyle.Fill;
			pg.SelectedObject = ui.m_props;
			pg.PropertyValueChanged += delegate { ui.Fill(); };
			split.Panel1.Controls.Add(pg);
			ui.m_grid.Dock = DockStyle.Fill;
			ui.m_grid.ReadOnly = true;
			ui.m_grid.AllowUserToAddRows = false;
			split.Panel2.Controls.Add(ui.m_grid);
			ui.Fill();
			return ui;
		}

		private void Fill()
		{
			// Columns are rebuilt as well as rows, because their count follows the holiday list
			// returned for the current settings.
			m_grid.Rows.Clear();
			m_grid.Columns.Clear();
			TSDomain domain = m_props.Domain;
			DayOfWeekType dtype = m_props.DayType;
			IList<RC> holidays = m_calendar.Holidays(dtype, domain);
			// A null answer leaves the table fully empty, without even the period column.
			if (holidays == null)
				return;
			m_grid.Columns.Add("period", "Period");
			for (int j = 0; j < holidays.Count; ++j)
				m_grid.Columns.Add("c" + j, m_calendar.GetDescription(dtype, j));
			for (int i = 0; i < domain.Length; ++i)
			{
				object[] row = new object[holidays.Count + 1];
				row[0] = domain[i].ToString();
				for (int j = 0; j < holidays.Count; ++j)
					row[j + 1] = i < holidays[j].Length ? holidays[j][i] : double.NaN;
				m_grid.Rows.Add(row);
			}
		}
	}
}
