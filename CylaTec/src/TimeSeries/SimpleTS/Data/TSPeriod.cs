using System;
using System.Text;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
	/* Implementation notes:
	 *
	 * WARNING :: this time series implementation is NOT aware of daylight savings time!!!
	 */
	public class TSPeriod : IComparable, IComparable<TSPeriod>, IEquatable<TSPeriod>
	{

		#region fields

		/**
		 * Frequency.
		 */
		private int m_freq;

		/**
		 * Period index which is frequency dependant.
		 */
		private int m_id;

		#endregion

		/**
		 * \brief Test on frequency.
		 * \param freq Frequency to test.
		 * \exception TSException TSException.InvalidFreq Wrong frequency.
		 */
		public static void CheckFrequency(int freq)
		{
			// Only divisors of 12 pass: 1, 2, 3, 4, 6 and 12. Every period therefore spans a whole
			// number of months, and 12 / m_freq is exact everywhere below.
			if (freq <= 0 || 12 % freq != 0)
				throw new TSException(TSException.InvalidFreq);
		}

		#region Constructors

		/**
		 * \brief Initialize to monthly frequency.
		 */
		public TSPeriod()
		{
			// m_id stays 0, which is the first month of 1970.
			m_freq = 12;
		}

		/**
		 * \brief Initialize to a given frequency.
		 * \param frequency Frequency.
		 * \exception TSException TSException.InvalidFreq Wrong frequency.
		 */
		public TSPeriod(int frequency)
		{
			CheckFrequency(frequency);
			m_freq = frequency;
		}

		/**
		 * \brief Initialize to a given frequency and set YEAR and POSITION.
		 * \param frequency Frequency.
		 * \param year Year.
		 * \param pos Position.
		 * \exception TSException TSException.InvalidFreq Wrong frequency.
		 * \exception TSException TSException.InvalidPeriod Wrong period.
		 */
		public TSPeriod(int frequency, int year, int pos)
		{
			CheckFrequency(frequency);
			m_freq = frequency;
			// Set ignores a year outside [1000, 3000]. In that case m_id stays 0, the first period
			// of 1970.
			Set(year, pos);
		}

		/**
		 * \brief Initialize to a given frequency and set m_id
		 * \param frequency Frequency.
		 * \param date Date to set.
		 * \see Set
		 * \exception TSException TSException.InvalidFreq Wrong frequency.
		 */
		public TSPeriod(int frequency, DateTime date)
		{
			CheckFrequency(frequency);
			m_freq = frequency;
			Set(date);
		}

		/**
		 * \brief Copy constructor.
		 * \param p Time series period to copy.
		 */
		public TSPeriod(TSPeriod p)
		{
			m_freq = p.m_freq;
			m_id = p.m_id;
		}

		/** 
		 * \brief Initialize a period at a different frequenc.
		 * \param frequency New frequency.
		 * \param p Original period.
		 * \exception TSException TSException.InvalidFreq Wrong frequency.
		 * \exception TSException TSException.IncompatibleFreq Cannot convert period from original to new frequency.
		 */
		public TSPeriod(int frequency, TSPeriod p)
		{
			CheckFrequency(frequency);
			// Only conversion to an equal or coarser frequency is allowed.
			if (frequency > p.m_freq)
				throw new TSException(TSException.IncompatibleFreq);
			m_freq = frequency;
			// Rescales by integer division, rounded down. For example, monthly id 5 (June 1970) at frequency 4
			// gives 20 / 12 = 1, the second quarter of 1970; monthly id -1 (December 1969) gives -1.
			int num = p.m_id * this.m_freq;
			m_id = num >= 0 ? num / p.m_freq : -((p.m_freq - 1 - num) / p.m_freq);
		}

		#endregion

		/**
		 * \brief Cloning.
		 */
		public object Clone()
		{
			return new TSPeriod(this);
		}

		#region Place in Time

		/**
		 * \brief Get frequency.
		 * \return Frequency.
		 */
		public int Frequency
		{
			get
			{
				return m_freq;
			}
		}

		/**
		 * \brief Get year.
		 * \return Year.
		 */
		public int Year
		{
			get
			{
				// m_id counts periods from period 0 of 1970. Integer division truncates toward
				// zero, so negative ids are shifted by one first: at frequency 4, id -1 gives 1969
				// and id -5 gives 1968.
				if (m_id >= 0)
					return (1970 + m_id / m_freq);
				return (1970 - 1 + (1 + m_id) / m_freq);
			}
		}

		/**
		 * \brief Get position.
		 * \return Position.
		 */
		public int Position
		{
			get
			{
				if (m_id >= 0)
					return m_id % m_freq;
				// Wraps negative ids into 0..m_freq-1. At frequency 4, id -1 gives 3 and id -4
				// gives 0.
				return (m_freq - 1 + (1 + m_id) % m_freq);
			}
		}

		/**
		 * \brief Set year and position.
		 * \brief year 4 digits year.
		 * \brief placeinyear 0 <= placeinyear < m_freq.
		 * Does nothing if the year falls outside [1000, 3000].
		 * \exception TSException TSException.InvalidPeriod.
		 */
		public void Set(int year, int placeinyear)
		{
			// A year outside this range leaves m_id unchanged and throws nothing.
			if (year < 1000 || year > 3000)
				return;
			if (placeinyear < 0 || placeinyear >= m_freq)
				throw new TSException(TSException.InvalidPeriod);
			m_id = CalcId(m_freq, year, placeinyear);
		}

		/**
		 * \brief Set m_id according to a date.
		 * \param date Date.
		 */
		public void Set(DateTime date)
		{
			// The month is mapped to its period within the year, and day and time are ignored. At
			// frequency 4, August gives (8 - 1) / 3 = 2.
			m_id = (date.Year - 1970) * m_freq + (date.Month - 1) / (12 / m_freq);
		}

        public void Set(Day day)
        {
            DateTime dt = day.ToDateTime();
            m_id = (dt.Year - 1970) * m_freq + (dt.Month - 1) / (12 / m_freq);
        }

		#endregion

		#region Attributes

		/**
		 * \brief Test if period is before a given date.
		 * \param date Date to test against.
		 * \return True if this period is entirely before date. False otherwise.
		 */
		public bool IsBefore(DateTime date)
		{
			TSPeriod pd = new TSPeriod(m_freq);
			pd.Set(date);
			// True only when date falls in a later period. A date inside this period gives false.
			return pd.m_id > m_id;
		}

		public bool IsBefore(Day day)
		{

			return (this.LastDay < day);
		}

		/**
		 * \brief Test if period is after a given date.
		 * \param date Date to test against.
		 * \return True if this period is entirely after date. False otherwise.
		 */
		public bool IsAfter(DateTime date)
		{
			TSPeriod pd = new TSPeriod(m_freq);
			pd.Set(date);
			return pd.m_id < m_id;
		}

		public bool IsAfter(Day day)
		{
			return (this.FirstDay > day);
		}

		/**
		 * \brief Test if this period is completely contained by p.
		 * \param p Period to test.
		 * \return True if this period is completely contained within p.
		 */
		public bool IsInside(TSPeriod p)
		{
			// A coarser period spans more months than p, so it cannot fit inside it.
			if (m_freq < p.m_freq)
				return false;
			if (m_freq == p.m_freq)
				return (m_id == p.m_id);
			// Both periods become month offsets from 1970 and are compared as month ranges. A
			// quarter with id 1 covers months 3..5, which lies inside the year with id 0 covering
			// months 0..11.
			int id1 = m_id * 12 / m_freq;
			int id2 = p.m_id * 12 / p.m_freq;
			if (id1 < id2)
				return false;
			return ((id1 + 12 / m_freq) <= (id2 + 12 / p.m_freq));
		}

		public override bool Equals(object obj)
		{
			TSPeriod p = obj as TSPeriod;
			if (p == null)
				return false;
            return (m_freq == p.m_freq && m_id == p.m_id);
		}

        public static bool operator == (TSPeriod l, TSPeriod r)
        {
            // Casts to object so the null checks do not call this operator again.
            if ((object)l == null)
                return ((object)r == null);
            if ((object)r == null)
                return false;
            return l.Equals(r);
        }

        public static bool operator != (TSPeriod l, TSPeriod r)
        {
            if ((object)l == null)
                return ((object)r != null);
            if ((object)r == null)
                return true;
            return (!l.Equals(r));
        }
		/**
		 * \brief Test if a period contains a date.
		 * \return True if this period contains a date (i.e. If it's the period that date belongs to).
		 */
		public bool Contains(DateTime dt)
		{
			TSPeriod tmp = new TSPeriod(m_freq);
			tmp.Set(dt);
			return tmp.m_id == m_id;
		}

		#endregion

		#region Operators on Periods

		/**
		 * \brief Calculate the difference of two periods.
		 * \param p Period to subtract.
		 * \return Integer difference: nPeriods = this - p.
		 * \exception TSException TSException.IncompatibleFreq.
		 */
		public int Minus(TSPeriod p)
		{
			if (m_freq != p.m_freq)
				throw new TSException(TSException.IncompatibleFreq);
			return m_id - p.m_id;
		}

		public Day FirstDay
		{
			get
			{
				int perMonth = 12 / m_freq;
				// The month is a 0-based index and the day argument starts at 0, matching
				// NDaysByMonth - 1 in LastDay.
				return new Day(this.Year, (Month)(perMonth * this.Position), 0);
			}
		}

		public Day LastDay
		{
			get
			{
				int year = this.Year;
				int perMonth = 12 / m_freq;
				// Index of the last month of the period. Quarterly position 2 gives 2 * 3 + 3 - 1
				// = 8, September.
				int nMonth = this.Position * perMonth + perMonth - 1;
				return new Day(year, (Month)nMonth, Day.NDaysByMonth(year, (Month)nMonth) - 1);
			}
		}

		/**
		 * \brief Get representation of the middle of the period in time.
		 * \return DateTime mid period.
		 * The middle of the period is a hypothetical instant in time in the middle of the period, so its components
		 * Day, Hour, Minutes and Seconds have no real value, and so are not guaranteed to be accurate.
		 */
		public DateTime Middle
		{
			get
			{
				int perMonth = 12 / m_freq; // Number of months per period
				int year = Year;
				int start = Position;
				long s = CalcStartMonth(year, start * perMonth);
				long e = CalcEndMonth(year, start * perMonth + perMonth - 1);
				// Averages the ticks of midnight on the first day and midnight on the last day, so
				// the end point is the start of the last day. A yearly period in a 365-day year
				// gives midnight 182 days after January 1.
				return new DateTime((s + e) / 2);
			}
		}

		#endregion

		#region Object Functions

		public int CompareTo(object obj)
		{
			// Anything that is not a TSPeriod is passed on as null.
			TSPeriod p = obj as TSPeriod;
			return (CompareTo(p));
		}

		public static bool operator <(TSPeriod lp, TSPeriod rp)
		{
			return lp.CompareTo(rp) < 0;
		 }

        public static bool operator >(TSPeriod lp, TSPeriod rp)
        {
            return lp.CompareTo(rp) > 0;
        }

        public static bool operator <=(TSPeriod lp, TSPeriod rp)
		{
			return lp.CompareTo(rp) <= 0;
		 }

        public static bool operator >=(TSPeriod lp, TSPeriod rp)
        {
            return lp.CompareTo(rp) >= 0;
        }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(32);
			int pos = Position; 
			int year = Year; 
			// Frequencies 2 to 4 get a Roman numeral, 6 and 12 get a 1-based number, and 1 gets
			// the year alone. Quarterly position 2 reads "III-" followed by the year.
			switch (m_freq) 
			{ 
				case 2: 
				case 3: 
				case 4: 
					switch (pos) 
					{ 
						case 0: 
							sb.Append('I'); 
							break; 
						case 1: 
							sb.Append("II"); 
							break; 
						case 2: 
							sb.Append("III"); 
							break; 
						case 3: 
							sb.Append("IV"); 
							break; 
						default: 
							break; 
					} 
					sb.Append('-'); 
					break;
			case 6: 
			case 12: 
				sb.Append(1 + pos).Append('-'); 
				break; 
			case 5: 
			default: 
				break; 
			}
			sb.Append(year);
			return sb.ToString();
		}

		#endregion

		#region Period operators

		/**
		 * \brief Forward moving operator.
		 * \param nperiods Number of periods to move forward (nperiods < 0 indicate a backward move).
		 */
		public void Move(int nperiods)
		{
			// There is no range check, so the year may leave the [1000, 3000] range that Set
			// enforces.
			m_id += nperiods;
		}

		/**
		 * \brief Substracts a time series period.
		 * \return Time period delta (distance from time points).
		 * \see Minus
		 */
		public static int operator -(TSPeriod p0, TSPeriod p1)
		{
			return p0.Minus(p1);
		}

		public static int Subtract(TSPeriod p0, TSPeriod p1)
		{
			return p0 - p1;
		}


		/**
		 * \brief Backward moving operator.
		 * \param n Value of backward move.
		 * \return A copy of the time series period backward moved n periods.
         * \see Move
         */
        public static TSPeriod operator - (TSPeriod p0, int n)
		{
			TSPeriod p = new TSPeriod(p0);
			p.Move(-n);
			return p;
		}

		public static TSPeriod Subtract(TSPeriod p0, int n)
		{
			return p0 - n;
		}

		/**
		 * \brief Forward moving operator.
		 * \param p0 Time series period to move forward.
		 * \param n Value of forward move.
		 * \return A copy of the time series period forward moved n periods.
		 * \see Move
		 */
		public static TSPeriod operator +(TSPeriod p0, int n)
		{
			TSPeriod p = new TSPeriod(p0);
			p.Move(n);
			return p;
		}

		public static TSPeriod Add(TSPeriod p0, int n)
		{
			return p0 + n;
		}

        public override int GetHashCode()
        {
            // Frequency is left out, so periods with the same id at different frequencies share a
            // hash. Equals still tells them apart.
            return m_id.GetHashCode();
        }

        public string PeriodString
        {
            get
            {
                return FormatPeriod(m_freq, Position);
            }

        }

        public static string FormatPeriod(int freq, int pos)
        {
            if (freq == 12)
                return ((Month)pos).ToString();
            if (freq == 1 || freq == 0)
                return "";
            StringBuilder sb = new StringBuilder();
            // Frequency 6 falls to the default and gets 'P', the same as 3. Position 1 gives "P2".
            switch (freq)
            {
                case 4:
                    sb.Append('Q');
                    break;
                case 2:
                    sb.Append('H');
                    break;
                case 3:
                default:
                    sb.Append('P');
                    break;
            }
            sb.Append(pos+1);
            return sb.ToString();
        }

        public static string FormatShortPeriod(int freq, int pos)
        {
            // pos must be 0..11 here.
            if (freq == 12)
                return g_sm[pos];
            return FormatPeriod(freq, pos);
        }

        private static string[] g_sm = new string[12] { 
                                                    "jan", 
                                                    "feb", 
                                                    "mar", 
                                                    "apr", 
                                                    "may", 
                                                    "jun",
                                                    "jul",
                                                    "aug",
                                                    "sep",
                                                    "oct",
                                                    "nov",
                                                    "dec" 
        };

        #endregion
        #region IComparable<TSPeriod> Members

        /**
         * \brief Compare two periods.
         * Periods of the same frequency are compared by index; otherwise
         * the sorting is done first on LastDay, then on FirstDay.
         */
        public int CompareTo(TSPeriod other)
        {
            // Across frequencies this never returns 0, since two such periods cannot share both
            // their first and last day. A final quarter sorts after the year that ends with it.
            if (other.m_freq == this.m_freq)
                return (this.m_id.CompareTo(other.m_id));
            int n;
            n = this.LastDay.CompareTo(other.LastDay);
            if (n == 0)
                return (this.FirstDay.CompareTo(other.FirstDay));
            return n;
        }

        #endregion

        #region IEquatable<TSPeriod> Members

        public bool Equals(TSPeriod other)
        {
            if ((object)other == null)
                return false;
            return this.m_freq == other.m_freq && this.m_id == other.m_id;
        }

        #endregion

        #region Making periods constants
        /**
         * Internal constructor.
         * No frequency sanity check is done, and the time is not truncated. Internal use only.
         */
        internal TSPeriod(int frequency, int id)
		{
			// Neither the frequency nor the id is checked, and CheckFrequency is skipped.
			m_freq = frequency;
			m_id = id;
		}
        internal int Id
        {
            get
            {
                return m_id;
            }
        }

        internal static int CalcId(int freq, int year, int placeinyear)
        {
            // For example, frequency 4, year 1971 and position 2 give 4 + 2 = 6.
            return (year - 1970) * freq + placeinyear;
        }

        internal static long CalcStartMonth(int year, int month)
        {
            DateTime dt = new System.DateTime(year, month + 1	/*0 is january, not 1 as required by the constructor*/, 1/*First day of month*/);
            return dt.Ticks;
        }

        internal static long CalcEndMonth(int year, int month)
        {
            int nDays = Day.NDaysByMonth(year, (Month)month);
            // NDaysByMonth gives the day count, used here as the 1-based last day of the month.
            DateTime dt = new System.DateTime(year, month + 1	/*0 is january, not 1 as required by the constructor*/, nDays);
            return dt.Ticks;
        }
        #endregion
    }
}
