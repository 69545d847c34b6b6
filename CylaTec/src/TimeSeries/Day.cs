/*
 * Represents a calendar day as one integer, the count of days since 1 January 1970, so equality,
 * ordering, hashing, subtraction and adding days are plain integer operations. Constructors turn a
 * year, a zero-based month and a zero-based day into that count through Calc. Calc checks its
 * input with the verify overloads and throws TSException for a year outside 1000–3000, a bad month
 * or a bad day. Year, month and text are read back through DateTime, while the weekday comes from
 * the count modulo 7.
 */
using System;

namespace CylaTec.TimeSeries
{
    [Serializable]
    public struct Day : IComparable, IComparable<Day>, IEquatable<Day>
    {
        /// <summary>
        /// Negative for days before 1970; every comparison and arithmetic member works on this
        /// value alone.
        /// </summary>
        readonly int m_day; 
        static readonly DateTime g_day0 = new DateTime(1970,1,1);
	
        public Day( Day d ) { m_day = d.m_day; }

        /// <summary>
        /// Month and day are both zero-based, as BEG and END show.
        /// </summary>
        public Day(int year,Month month,int day)
        { m_day=Calc(year,(int)month,day); }

        public Day(DateTime d) 
        {
            // DateTime counts months and days from 1, so both are shifted to the zero-based form;
            // the time of day is ignored.
            m_day = Calc(d.Year, d.Month-1, d.Day-1);
        }

        public bool IsWorkingDay
        {
            get
            {
                int d = (m_day - g_dayofweek_start) % 7;
                if (d < 0) d += 7;
                // DayOfWeek numbers Sunday 0 and Saturday 6, so only those two are excluded.
                return d != 0 && d != 6;
            }
        }

        public DayOfWeek DayOfWeek
        {
            get
            {
                // Day 0, 1 January 1970, was a Thursday: (0-3)%7 is -3 in C#, whose remainder
                // keeps the dividend's sign, and adding 7 gives 4, which is DayOfWeek.Thursday.
                int d = (m_day - g_dayofweek_start) % 7;
                if (d < 0) d += 7;
                return (DayOfWeek) d;
            }
        }

        public int Year
        {
            get { return ToDateTime().Year; }
        }

        public Month Month
        {
            // Converts DateTime's 1–12 month to the zero-based Month.
            get { return (Month)ToDateTime().Month-1; }
        }

        public static Day Today
        {
            get {return new Day( DateTime.Today );}
        }

        public static bool operator ==(Day l, Day r) 
        {
            return l.m_day == r.m_day;
        }
        
        public static bool operator <(Day d0, Day d1) 
        {
            return d0.m_day < d1.m_day;
        }
        
        public static bool operator <=(Day d0, Day d1) 
        {
            return d0.m_day <= d1.m_day;
        }

        public static bool operator >(Day d0, Day d1) 
        {
            return d0.m_day > d1.m_day;
        }

        public static bool operator >=(Day d0, Day d1) 
        {
            return d0.m_day >= d1.m_day;
        }

        public static bool operator !=(Day l, Day r) 
        {
            return l.m_day != r.m_day;
        }

        /// <summary>
        /// True when dt falls on this day, at any time of day; a year outside 1000–3000 makes Calc
        /// throw.
        /// </summary>
        public bool Contains( DateTime dt ) 
        {
            return m_day == Calc( dt.Year, dt.Month-1, dt.Day-1) ;
        }

        public override bool Equals(object obj)
        {
            return obj != null && (obj is Day) && m_day == ((Day)obj).m_day;
        }

        public override int GetHashCode()
        {
            return m_day;
        }

        public int Difference(Day day)
        {
            return m_day-day.m_day; 
        }

        public static int operator -(Day d0,Day d1)
        { return d0.m_day-d1.m_day; }

        public static int Subtract(Day d0,Day d1)
        { return d0.m_day-d1.m_day; }

        /// <summary>
        /// Uses the internal constructor, so the sum is not checked against BEG and END.
        /// </summary>
        public static Day operator +(Day day,int nDays)
        { return new Day(day.m_day+nDays); }

        public static Day Add(Day day,int nDays)
        {    return new Day(day.m_day+nDays); }
        
        public DateTime ToDateTime()
        {
            return g_day0.AddDays(m_day);
        }

        public int CompareTo(object obj)
        {
            // The unboxing cast throws when obj is not a Day.
            Day day = (Day)obj;
            if (m_day < day.m_day) return (-1);
            else if (m_day > day.m_day) return 1;
            else return 0;
        }

        public int CompareTo(Day other)
        {
            if (m_day < other.m_day) return (-1);
            else if (m_day > other.m_day) return 1;
            else return 0;
        }

        public bool Equals(Day other)
        {
            return this.m_day == other.m_day;
        }

        public override string ToString()
        {
            DateTime dt = g_day0.AddDays(m_day);
            return dt.ToShortDateString();
        }

        // Constructors

        internal Day( int day ) { m_day=day; }
	
        // Internal methods

        internal int Id { get { return m_day; } }
        
        public static bool IsLeap(int year)
        {
            return  ((((year)%4 == 0) && ((year)%100 != 0)) || ((year)%400 == 0)); 
        }

        public static int NDaysByMonth( int year, Month month )
        {
            if( month == TimeSeries.Month.February && IsLeap( year ) )
                return 29;
            return MonthDays[(int)month];
        }

        internal static int verify( int year )
        {
            if(year <1000||year>3000) throw new TSException("Invalid year");
            return year;
        }
	
        internal static bool verify(int year,int month,int day)
        { 
          year=verify(year);
          if(month<0||month>11)   
            throw new TSException("Invalid month");
          bool isleap=( year&3 )==0&& ((year%100)!=0 || year%400==0); // Leap year?
          int nDays=MonthDays[month];
          // Day 28 is the 29th in zero-based form, so a leap February gets its extra day only when
          // that day is the one being checked.
          if(isleap && day==28 && month==(int)TimeSeries.Month.February) nDays++;
          if( day < 0 || day >= nDays)
            throw new TSException("Invalid day");
          return isleap; 
        }
	
        internal static int Calc(int year,int month,int day)
        {
          year=verify(year); // Check
          bool isleap=verify(year,month,day); 
          // Counts days from a year-0 origin: 365 per year, the Gregorian leap days via
          // year/4-year/100+year/400, the earlier months and the zero-based day. year/4 already
          // counts this year's leap day, which has not been reached before March, hence the
          // decrement. Example: 1 March 1972 gives 719780+493-19+4+59 = 720317, and less 719527
          // that is 790, which equals 730+31+29.
          int d=(((year*365)+(year/4)-(year/100)+(year/400))+CumulatedMonthDays[month])+day;
          if(month < (int)TimeSeries.Month.March)
          {
            if(isleap) d--;   // Compensate leap days before Feb,29
          }
          // D719527 is the same sum for 1 January 1970, 719050+492-19+4, so that date maps to 0.
          return d - D719527;
        }

        /// <summary>
        /// ndays is the zero-based day of the year, which already counts 29 February, so a leap
        /// year is always decremented. Example: 1972 with ndays 60 gives 720258+60-719527-1 = 790,
        /// the same as Calc gives for 1 March 1972.
        /// </summary>
        public static int CalcDays(int year,int ndays)
        {
          year=verify(year);               
          if(year < 0 || year > 9999) throw new TSException("Invalid year");
          bool isleap=IsLeap(year);
          int nDays=(isleap) ? 366 : 365;
          if(ndays < 0 || ndays >= nDays) throw new TSException("Invalid day");
          int d=(((year*365)+(year/4)-(year/100)+(year/400))+ndays) - D719527;
          if(isleap) return d-1;
          return d;
        }

        // CumulatedMonthDays[m] = total number of days on months [Jan,...,m-1].
        internal static readonly int[] MonthDays = new int[]{31,28,31,30,31,30,31,31,30,31,30,31};
        /// <summary>
        /// Holds 13 entries, but Calc indexes only 0–11, after verify has checked the month.
        /// </summary>
        internal static readonly int[] CumulatedMonthDays =  new int[]{0,31,59,90,120,151,181,212,243,273,304,334,365}; // Number of days since Jan 1st

        /// <summary>
        /// 1 January 1000 and, below, 31 December 2999, since days are zero-based.
        /// </summary>
        public static readonly Day BEG = new Day(1000,TimeSeries.Month.January,0);
        public static readonly Day END = new Day(2999,TimeSeries.Month.December,30);
        internal const int D719527 = 719527;    // (((1970*365)+492-18+4)+0)-1 = 719527;  // 1/1/70

        internal const int g_dayofweek_start = 3;
    }
}
