using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    /// <summary>
    /// This class contains a set of utility functions related to calendar.
    /// </summary>
    public class CalendarUtilities
    {
        /// <summary>
        ///     * Finds the first day of the specified month and year that is an specified
        ///     * day of the week.
        ///
        /// 
        ///      * @param day : day of the week
        ///      * @param year : year
        ///      * @param month : month
        ///      * @return
        ///     
        /// </summary>
        public static Day FirstWeekDay(System.DayOfWeek day, int year, Month month)
        {
            // Works on the monthly period of the given month. The offset to the wanted weekday is
            // taken modulo 7 in 0..6. For example, a month that starts on a Thursday (4) with
            // Monday (1) wanted gives -3 + 7 = 4, so the result is the 5th.
            TSPeriod per = new TSPeriod(12);
            per.Set(year, (int) month);
            Day fday = per.FirstDay;
            int wd = (int) day;
            int fwd = (int) fday.DayOfWeek;
            int ndays = wd - fwd;
            if (ndays < 0)
            {
                ndays += 7;
            }

            if (ndays != 0)
            {
                fday += ndays;
            }
            return fday;
        }


        /// <summary>
        ///     *
        ///     * @param domain
        ///     * @return
        ///     * 
        ///     * This method returns trading days counts for each weekday over one month
        ///     * or quarter. For example, if the result is [0][2]=5 and [2][2]=4, it
        ///     * means there is 5 Mondays and 4 Wednesdays in the third quarter of
        ///     * "domain" parameter
        ///     
        /// </summary>
        public static int[][] TradingDays(TSDomain domain)
        {
            // Returns an array indexed [weekday][period]. Weekday indices follow the (isdates - 4)
            // % 7 convention, and each period length is taken from the next period start, which is
            // why nl + 1 start dates are needed.
            int[][] bnbdays = new int[7][];
            int nl = domain.Length;
            int[] isdates = new int[nl + 1];


            /** current and last shifted date */
            TSPeriod period1 = domain[0];
            // Periods are mapped onto months: quarterly data gives ishift = 3, so quarter q starts
            // at month position q*3. The frequency must divide 12.
            int ishift = 12 / period1.Frequency;
            TSPeriod per1 = new TSPeriod(12);
            per1.Set(period1.Year, period1.Position*ishift);

            /** isdates are the starts of the periods in Day format */
            for (int i = 0; i < isdates.Length; ++i)
            {
                isdates[i] = Day.Calc(per1.Year, per1.Position, 0);
                per1.Move(ishift);
            }


            for (int i = 0; i < 7; i++)
            {
                bnbdays[i] = new int[nl];
            }

            for (int i = 0; i < nl; ++i)
            {
                /** bdate = begin date of the month */
                int bdate = (isdates[i] - 4)%7;

                /** length of month */
                int mlen = isdates[i + 1] - isdates[i];

                if (bdate < 0)
                {
                    bdate += 7;
                }
                for (int j = 0; j < 7; ++j)
                {
                    /** ndate = day offset of j-percal from begin of the month */
                    int ndate = j - bdate;

                    if (ndate < 0)
                    {
                        ndate += 7;
                    }
                    // Counts the occurrences of a weekday whose first occurrence is ndate days in.
                    // For example, a 31-day month with ndate = 2 gives 1 + 28/7 = 5.
                    bnbdays[j][i] = 1 + (mlen - 1 - ndate)/7;
                }
            }
            return bnbdays;
        }

        /// <summary>
        /// Calculates the number of a weekday in each month or quarter.
        /// </summary>
        ///
        /// <param name="domain"> A calendar domain of days.
        /// </param>
        /// <param name="day"> A day of week.
        /// </param>
        /// <returns> The number of occurence of "day" parameter in each interval
        /// of "domain".
        /// </returns>
        public static int[] DaysCount(TSDomain domain, System.DayOfWeek day)
        {
            // Same computation as TradingDays, for a single weekday given as a System.DayOfWeek
            // value.
            int nl = domain.Length;
            int[] bnbdays = new int[nl];

            int[] isdates = new int[nl + 1];

            /** current and last shifted date */
            TSPeriod period1 = domain[0];
            int ishift = 12 / period1.Frequency;

            TSPeriod per1 = new TSPeriod(12);
            per1.Set(period1.Year, period1.Position*ishift);

            
            /** isdates are the starts of the periods in Day format */
            for (int i = 0; i < isdates.Length; ++i)
            {
                isdates[i] = Day.Calc(per1.Year, per1.Position, 0);
                per1.Move(ishift);
            }

            for (int i = 0; i < nl; ++i)
            {
                /** bdate = begin date of the month */
                int bdate = (isdates[i] - 4)%7;

                /** length of month */
                int mlen = isdates[i + 1] - isdates[i];

                if (bdate < 0)
                {
                    bdate += 7;
                }
                int nwkd = (int) day;

                /** ndate = day offset of j-percal from begin of the month */
                int ndate = nwkd - bdate;

                if (ndate < 0)
                {
                    ndate += 7;
                }
                bnbdays[i] = 1 + (mlen - 1 - ndate)/7;
            }
            return bnbdays;
        }

        /// <summary>
        /// Calculates the number of days in each month or quarter.
        /// </summary>
        ///
        /// <param name="domain">  A calendar domain of days.
        /// </param>
        /// <returns> The number of days in each interval of "domain".
        /// </returns>
        public static int[] DaysCount(TSDomain domain)
        {
            int nl = domain.Length;
            int[] bnbdays = new int[nl];
            int[] isdates = new int[nl + 1];


            /** current and last shifted date */
            TSPeriod period1 = domain[0];
            int ishift = 12 / period1.Frequency;

            TSPeriod per1 = new TSPeriod(12);
            per1.Set(period1.Year, period1.Position*ishift);

            /** isdates are the starts of the periods in Day format */
            for (int i = 0; i < isdates.Length; ++i)
            {
                isdates[i] = Day.Calc(per1.Year, per1.Position, 0);
                per1.Move(ishift);
            }


            for (int i = 0; i < nl; ++i)
            {
                /** length of month */
                int mlen = isdates[i + 1] - isdates[i];
                bnbdays[i] = mlen;
            }

            return bnbdays;
        }

        /// <summary>
        /// Computes the easter day of the specified year (Gregorian calendar).
        /// </summary>
        public static Day Easter(int y)
        {
            int c = y/100,
                n = y%19,
                e = (c - 15)/2 + 202 - 11*n;

            switch (c)
            {
                case 21:
                case 24:
                case 25:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 34:
                case 35:
                case 38:
                    e--;
                    break;
                case 33:
                case 36:
                case 37:
                case 39:
                case 40:
                    e -= 2;
                    break;
            }
            e %= 30;

            int h = e + 21;
            if (e == 29)
            {
                h--;
            }
            if (e == 28 && n > 10)
            {
                h--;
            }
            // For negative h - 19 this result is negative as well, because C# % keeps the sign.
            int i = (h - 19)%7;
            int l = (40 - c)%4;
            if (l == 3)
            {
                l++;
            }
            if (l > 1)
            {
                l++;
            }
            e = y%100;
            int j = (e + e/4)%7;
            int k = (20 - i - l - j)%7 + 1;
            int m = h + k;

            // m counts from 1 March. Values above 31 fall in April, where m = 32 gives day offset
            // 0.
            if (m > 31)
            {
                return new Day(y, Month.April, m - 32);
            }
            return new Day(y, Month.March, m - 1);
        }

        /// <summary>
        /// This function returns, for a specified calendar domain, the weekday of the day preceding the
        /// first day of each period.
        /// </summary>
        ///
        /// <param name="domain"> the calendar domain.
        /// </param>
        /// <returns> the weekday index of the 'last+1' day per period. For example, if the result is 2,
        /// it means the day preceding the first of the period is a Tuesday.
        /// 
        /// </returns>
        public static int[] LastDay(TSDomain domain)
        {
            int nl = domain.Length;
            int[] bnbdays = new int[nl];

            /** current and last shifted date */
            TSPeriod perj = domain[0];
            perj.Move(1);
            int ishift = 12 / perj.Frequency;
            TSPeriod per1 = new TSPeriod(12);
            per1.Set(perj.Year, perj.Position*ishift);

            for (int i = 0; i < bnbdays.Length; ++i)
            {
                int j = Day.Calc(per1.Year, per1.Position, 0);
                

                // Uses a -5 offset, one less than the -4 used for period starts, which gives the
                // weekday of the preceding day.
                j = (j - 5)%7;

                if (j < 0)
                {
                    j += 7;
                }

                bnbdays[i] = j;
                per1.Move(ishift);
            }

            return bnbdays;
        }

        /// <summary>
        /// Fills the buffer with the leap year effect of the periods starting at "start":
        /// 0.75 for the leap periods of leap years, -0.25 for those of other years, 0 elsewhere.
        /// </summary>
        public static void LeapYear(TSPeriod start, RC buffer)
        {
            buffer.Set(0.0);
            TSDomain domain = new TSDomain(start, buffer.Length);
            int shift = 0;
            if (start.Frequency == 12)
            {
                shift = 1;
            }

            int frq = start.Frequency;
            int ibeg = shift - start.Position;
            if (ibeg < 0)
            {
                ibeg += frq;
            }
            for (; ibeg < buffer.Length; ibeg += frq)
            {
                if (Day.IsLeap(domain[ibeg].Year))
                {
                    buffer[ibeg] = 0.75;
                }
                else
                {
                    buffer[ibeg] = -0.25;
                }
            }
        }

        /// <summary>
        /// These method calculates lengths of periods starting at 'start'.
        /// Lengths are returned in the buffer.
        /// 
        /// L = L0 - 365.25/frequency where L0 is the number of days in the period
        /// </summary>
        public static void LengthOfPeriod(TSPeriod start, RC buffer)
        {
            // Gives the deviation from the mean period length. For example, monthly data gives
            // ref1 = 30.4375, so a 31-day month gives 0.5625.
            int[] l = DaysCount(new TSDomain(start, buffer.Length));
            double ref1 = 365.25/start.Frequency;
            for (int i = 0; i < l.Length; ++i)
            {
                buffer[i] = l[i] - ref1;
            }
        }

        /// <summary>
        /// Applies (back=false) or removes (back=true) the length-of-period transformation. This
        /// transformation converts the data for periods of different lengths length into data which
        /// are comparable with the data of periods of length 1.
        ///
        /// </summary>
        /// <param name="kind">  : Variable length, as defined in Calendar Variables
        /// </param>
        public static void Transform(LengthOfPeriodType kind, TSData data, bool back)
        {
            // Full length-of-period scaling multiplies every value by ref1 / ndays (by ndays /
            // ref1 when back is true); the other kind rescales only the February-holding periods.
            if (kind == LengthOfPeriodType.LengthofPeriod)
            {
                int[] ndays = DaysCount(data.Domain);
                double ref1 = 365.25/data.Frequency;
                if (back)
                {
                    for (int i = 0; i < ndays.Length; ++i)
                    {
                        data[i] = data[i]*(ndays[i]/ref1);
                    }
                }
                else
                {
                    for (int i = 0; i < ndays.Length; ++i)
                    {
                        data[i] = data[i]*(ref1/ndays[i]);
                    }
                }
            }
            else
            {
                TSDomain domain = data.Domain;
                int shift = 0;
                if (data.Frequency == 12)
                {
                    shift = 1;
                }
                int frq = data.Frequency;
                int ibeg = shift - domain[0].Position;
                if (ibeg < 0)
                {
                    ibeg += frq;
                }
                int nd = 0;
                // nd is the non-leap length of the period holding February: 28 for monthly data,
                // otherwise the sum of the first 12/frq month lengths. For example, quarterly data
                // gives 90.
                if (frq == 12)
                {
                    nd = 28;
                }
                else
                {
                    int m0 = 12/frq;
                    for (int i = 0; i < m0; ++i)
                    {
                        nd += Day.MonthDays[i];
                    }
                }
                // Ratio of the actual length to the mean length. For example, monthly data gives
                // 29/28.25 ≈ 1.0265 in leap years and 28/28.25 ≈ 0.9912 otherwise.
                double ccoeff = (nd + 1)/(nd + 0.25);
                double ccoeff2 = (nd)/(nd + 0.25);
                if (back)
                {
                    while (ibeg < domain.Length)
                    {
                        if (Day.IsLeap(domain[ibeg].Year))
                        {
                            data[ibeg] = data[ibeg]*ccoeff;
                        }
                        else
                        {
                            data[ibeg] = data[ibeg]*ccoeff2;
                        }
                        ibeg += frq;
                    }
                }
                else
                {
                    for (; ibeg < domain.Length; ibeg += frq)
                    {
                        if (Day.IsLeap(domain[ibeg].Year))
                        {
                            data[ibeg] = data[ibeg]/ccoeff;
                        }
                        else
                        {
                            data[ibeg] = data[ibeg]/ccoeff2;
                        }
                    }
                }


            }
        }


        /// <summary>
        /// Calculates the Log(Jacobian) of the length of periods transformation.
        /// The transformation itself is defined in Transform.
        /// </summary>
        /// <param name="kind">  : the transformation type
        /// </param>
        /// <param name="domain">  : the calendar domain 
        /// </param>
        /// <param name="back">  : true for the adjusout, false for the prior-adjustement 
        /// </param>
        /// <returns> : log of the jacobian of the transformation 
        /// </returns>
        public static double LogJacobian(LengthOfPeriodType kind, TSDomain domain, bool back)
        {
            double j = 0;

            if (kind == LengthOfPeriodType.LengthofPeriod)
            {
                int[] ndays = DaysCount(domain);
                double ref1 = 365.25/domain.Frequency;
                if (back)
                {
                    for (int i = 0; i < ndays.Length; ++i)
                    {
                        double x = ndays[i]/ref1;
                        j += System.Math.Log(x);
                    }
                }
                else
                {
                    for (int i = 0; i < ndays.Length; ++i)
                    {
                        double x = ref1/ndays[i];
                        j += System.Math.Log(x);
                    }
                }
            }
            else
            {
                int shift = 0;
                if (domain.Frequency == 12)
                {
                    shift = 1;
                }
                int frq = domain.Frequency;
                int ibeg = shift - domain[0].Position;
                if (ibeg < 0)
                {
                    ibeg += frq;
                }
                int nd = 0;
                if (frq == 12)
                {
                    nd = 28;
                }
                else
                {
                    int m0 = 12/frq;
                    for (int i = 0; i < m0; ++i)
                    {
                        nd += Day.MonthDays[i];
                    }
                }
                double ccoeff = (nd + 1)/(nd + 0.25);
                double ccoeff2 = (nd)/(nd + 0.25);
                double lccoeff = System.Math.Log(ccoeff);
                double lccoeff2 = System.Math.Log(ccoeff2);
                if (back)
                {
                    while (ibeg < domain.Length)
                    {
                        if (Day.IsLeap(domain[ibeg].Year))
                        {
                            j += lccoeff;
                        }
                        else
                        {
                            j += lccoeff2;
                        }
                        ibeg += frq;
                    }
                }
                else
                {
                    for (; ibeg < domain.Length; ibeg += frq)
                    {
                        if (Day.IsLeap(domain[ibeg].Year))
                        {
                            j -= lccoeff;
                        }
                        else
                        {
                            j -= lccoeff2;
                        }
                    }
                }
            }

            return j;
        }

        /// <summary>
        /// Builds EasterFreq, the share of Easter on each date from 22 March to 25 April (35
        /// slots). It runs the same rule as Easter over 40000 years; 2.5e-05 is 1/40000, so the
        /// shares add up to 1.
        /// </summary>
        static CalendarUtilities()
        {
            // Easter distribution represents the number of occurences of 
            // Easter between 1583 and 41582 (ie 40000 years of Gregorian 
            // calendar).
            int[] n = new int[35];

            for (int year = 1583; year < 41583; ++year)
            {
                int c = year/100,
                    b = year%19,
                    e = (c - 15)/2 + 202 - 11*b;

                switch (c)
                {
                    case 21:
                        // fall through
                    case 24:
                        // fall through
                    case 25:
                        // fall through
                    case 27:
                        // fall through
                    case 28:
                        // fall through
                    case 29:
                        // fall through
                    case 30:
                        // fall through
                    case 31:
                        // fall through
                    case 32:
                        // fall through
                    case 34:
                        // fall through
                    case 35:
                        // fall through
                    case 38:
                        e--;
                        break;
                    case 33:
                        // fall through
                    case 36:
                        // fall through
                    case 37:
                        // fall through
                    case 39:
                        // fall through
                    case 40:
                        e -= 2;
                        break;
                }
                e %= 30;

                int f = e + 21;
                if (e == 29)
                {
                    f--;
                }
                if (e == 28 && b > 10)
                {
                    f--;
                }
                int g = (f - 19)%7;
                int d = (40 - c)%4;
                if (d == 3)
                {
                    d++;
                }
                if (d > 1)
                {
                    d++;
                }
                e = year%100;
                int h = (e + e/4)%7;
                int k = (20 - g - d - h)%7 + 1;

                int l = f + k;
                // l runs from 22 (22 March) to 56 (25 April), so l - 22 indexes 0..34.
                n[l - 22]++;
            }
            // computes the probabilities
            EasterFreq = new double[35];
            for (int i = 0; i < 35; ++i)
            {
                EasterFreq[i] = (2.5e-05)*n[i];
            }
        }

        public static readonly double[] EasterFreq;
    }
}
