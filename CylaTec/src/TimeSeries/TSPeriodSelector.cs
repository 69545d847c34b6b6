using System;

namespace CylaTec.TimeSeries
{
	/// <summary>
	/// Describes a selection of periods in a time domain: all, none, the periods
	/// between two days, from/to a day, the first/last n periods, or all but the
	/// n first and the n last periods.
	/// </summary>
	[Serializable()]
	public class TSPeriodSelector : ICloneable
	{
		private TSPeriodSelectionType m_type = TSPeriodSelectionType.All;
		private Day m_d0 = Day.BEG, m_d1 = Day.END;
		private int m_n0, m_n1;

		public TSPeriodSelector()
		{
		}

		public TSPeriodSelector(TSPeriodSelector sel)
		{
			m_type = sel.m_type;
			m_d0 = sel.m_d0;
			m_d1 = sel.m_d1;
			m_n0 = sel.m_n0;
			m_n1 = sel.m_n1;
		}

		#region Properties

		public TSPeriodSelectionType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public Day D0
		{
			get { return m_d0; }
		}

		public Day D1
		{
			get { return m_d1; }
		}

		public int N0
		{
			get { return m_n0; }
		}

		public int N1
		{
			get { return m_n1; }
		}

		#endregion

		#region Selection

		public void All()
		{
			m_type = TSPeriodSelectionType.All;
		}

		public void None()
		{
			m_type = TSPeriodSelectionType.None;
		}

		public void Between(Day d0, Day d1)
		{
			m_type = TSPeriodSelectionType.Between;
			m_d0 = d0;
			m_d1 = d1;
		}

		public void From(Day d0)
		{
			m_type = TSPeriodSelectionType.From;
			m_d0 = d0;
		}

		public void To(Day d1)
		{
			m_type = TSPeriodSelectionType.To;
			m_d1 = d1;
		}

		public void First(int n0)
		{
			m_type = TSPeriodSelectionType.First;
			m_n0 = n0;
		}

		public void Last(int n1)
		{
			m_type = TSPeriodSelectionType.Last;
			m_n1 = n1;
		}

		public void Excluding(int n0, int n1)
		{
			m_type = TSPeriodSelectionType.Excluding;
			m_n0 = n0;
			m_n1 = n1;
		}

		/// <summary>
		/// The Update methods change one bound without changing the type of the selection.
		/// </summary>
		public void UpdateD0(Day d0)
		{
			m_d0 = d0;
		}

		public void UpdateD1(Day d1)
		{
			m_d1 = d1;
		}

		public void UpdateN0(int n0)
		{
			m_n0 = n0;
		}

		public void UpdateN1(int n1)
		{
			m_n1 = n1;
		}

		/// <summary>
		/// Gives the days bounds of a domain to the selection. Only the bounds that the current
		/// type does not use are changed.
		/// </summary>
		public void SetDomain(Day d0, Day d1)
		{
			if (m_type != TSPeriodSelectionType.From && m_type != TSPeriodSelectionType.Between)
				m_d0 = d0;
			if (m_type != TSPeriodSelectionType.To && m_type != TSPeriodSelectionType.Between)
				m_d1 = d1;
		}

		#endregion

		#region Object

		public object Clone()
		{
			return new TSPeriodSelector(this);
		}

		/// <summary>
		/// Two selectors are equal when they have the same type and the same bounds for that type.
		/// </summary>
		public static bool Equals(TSPeriodSelector l, TSPeriodSelector r)
		{
			object ol = l, or = r;
			if (ol == or)
				return true;
			if (ol == null || or == null)
				return false;
			if (l.m_type != r.m_type)
				return false;
			switch (l.m_type)
			{
				case TSPeriodSelectionType.Between:
					return l.m_d0 == r.m_d0 && l.m_d1 == r.m_d1;
				case TSPeriodSelectionType.From:
					return l.m_d0 == r.m_d0;
				case TSPeriodSelectionType.To:
					return l.m_d1 == r.m_d1;
				case TSPeriodSelectionType.First:
					return l.m_n0 == r.m_n0;
				case TSPeriodSelectionType.Last:
					return l.m_n1 == r.m_n1;
				case TSPeriodSelectionType.Excluding:
					return l.m_n0 == r.m_n0 && l.m_n1 == r.m_n1;
				default:
					return true;
			}
		}

		public override bool Equals(object obj)
		{
			return Equals(this, obj as TSPeriodSelector);
		}

		public override int GetHashCode()
		{
			return m_type.GetHashCode();
		}

		public override string ToString()
		{
			switch (m_type)
			{
				case TSPeriodSelectionType.All:
					return "All";
				case TSPeriodSelectionType.None:
					return "None";
				case TSPeriodSelectionType.Between:
					return "From " + m_d0.ToString() + " to " + m_d1.ToString();
				case TSPeriodSelectionType.From:
					return "From " + m_d0.ToString();
				case TSPeriodSelectionType.To:
					return "Until " + m_d1.ToString();
				case TSPeriodSelectionType.First:
					return "First " + m_n0 + " periods";
				case TSPeriodSelectionType.Last:
					return "Last " + m_n1 + " periods";
				case TSPeriodSelectionType.Excluding:
					return "All but first " + m_n0 + " and last " + m_n1 + " periods";
				default:
					return m_type.ToString();
			}
		}

		#endregion
	}
}
