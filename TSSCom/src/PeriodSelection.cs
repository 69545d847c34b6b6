/*
 * Exposes a toolkit period selector to COM and turns COM selections back into toolkit selectors. A
 * COM client picks a period by calling a selection method such as Between or Last. It reads the
 * result back through read-only properties. Dates go in as DateTime converted to Day, and come out
 * through ToDateTime. The static Create builds a fresh selector by replaying the COM object's type
 * with the matching dates or counts.
 */
using System;
using CylaTec.TimeSeries;
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ITSPeriodSelection))]
	public class PeriodSelection : ITSPeriodSelection
	{
		/// <summary>
		/// Held by reference, so a selector passed to the second constructor is changed directly by
		/// the selection methods below.
		/// </summary>
		private TSPeriodSelector m_instance;

		/// <summary>
		/// Builds a toolkit selector from the COM fields that match the selection type. Only those
		/// fields are read.
		/// </summary>
		public static CylaTec.TimeSeries.TSPeriodSelector Create(ITSPeriodSelection sel)
		{
			if (sel == null)
				return null;
			CylaTec.TimeSeries.TSPeriodSelector result = new CylaTec.TimeSeries.TSPeriodSelector();
			// Any Type value not listed below leaves result as the newly constructed selector,
			// with no error raised.
			switch (sel.Type)
			{
				case TSPeriodSelectionType.All:
					result.All();
					break;
				case TSPeriodSelectionType.None:
					result.None();
					break;
				case TSPeriodSelectionType.Between:
					// D0 gives the start and D1 the end of the range.
					result.Between(new Day(sel.D0), new Day(sel.D1));
					break;
				case TSPeriodSelectionType.Excluding:
					// Excluding uses N0 and N1 together.
					result.Excluding(sel.N0, sel.N1);
					break;
				case TSPeriodSelectionType.First:
					result.First(sel.N0);
					break;
				case TSPeriodSelectionType.From:
					result.From(new Day(sel.D0));
					break;
				case TSPeriodSelectionType.Last:
					// LastN reads N1, not N0.
					result.Last(sel.N1);
					break;
				// ToDay reads D1. FromDay reads D0.
				case TSPeriodSelectionType.To:
					result.To(new Day(sel.D1));
					break;
			}
			return result;
		}
		public PeriodSelection()
		{
			m_instance = new TSPeriodSelector();
		}
		public PeriodSelection(TSPeriodSelector instance)
		{
			m_instance = instance;
		}
		#region ITSPeriodSelection Members

		/// <summary>
		/// There are no setters. Type, dates and counts change only through the selection methods
		/// below.
		/// </summary>
		TSPeriodSelectionType ITSPeriodSelection.Type
		{
			get { return m_instance.Type; }
		}

		DateTime ITSPeriodSelection.D0
		{
			get { return m_instance.D0.ToDateTime(); }
		}

		DateTime ITSPeriodSelection.D1
		{
			get { return m_instance.D1.ToDateTime(); }
		}

		int ITSPeriodSelection.N0
		{
			get { return m_instance.N0; }
		}

		int ITSPeriodSelection.N1
		{
			get { return m_instance.N1; }
		}

		void ITSPeriodSelection.All()
		{
			m_instance.All();
		}

		void ITSPeriodSelection.None()
		{
			m_instance.None();
		}

		/// <summary>
		/// Both dates are converted to Day before the call, the same conversion the static Create
		/// uses.
		/// </summary>
		void ITSPeriodSelection.Between(DateTime d0, DateTime d1)
		{
			m_instance.Between(new Day(d0), new Day(d1));
		}

		void ITSPeriodSelection.From(DateTime d0)
		{
			m_instance.From(new Day(d0));
		}

		void ITSPeriodSelection.To(DateTime d1)
		{
			m_instance.To(new Day(d1));
		}

		void ITSPeriodSelection.First(int n0)
		{
			m_instance.First(n0);
		}

		void ITSPeriodSelection.Last(int n1)
		{
			m_instance.Last(n1);
		}

		void ITSPeriodSelection.Excluding(int n0, int n1)
		{
			m_instance.Excluding(n0, n1);
		}

		ITSPeriodSelection ITSPeriodSelection.Clone()
		{
			// The clone copies the selector, so later edits do not affect the source.
			return new PeriodSelection(new TSPeriodSelector(m_instance));
		}

		#endregion
		/// <summary>
		/// Delegates to the toolkit selector, so the text format is defined there.
		/// </summary>
		public override string ToString()
		{
			return m_instance.ToString();
		}
	}
}
