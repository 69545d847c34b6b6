using System;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Ramadan effect: the share of the days of Ramadan (9th month of the arithmetical Islamic
    /// calendar, 30 days) that fall in each period.
    /// </summary>
    public class RamadanVariable : AbstractSingleTSVariable, IMovingHoliday
    {
        private const int LENGTH = 30;
        private static readonly DateTime g_epoch = new DateTime(622, 7, 19);

        public RamadanVariable()
        {
        }

        /// <summary>
        /// First day of Ramadan of the given Islamic year (arithmetical calendar: months of 30
        /// and 29 days alternately, 11 leap years in 30).
        /// </summary>
        private static DateTime RamadanStart(int hyear)
        {
            int days = (hyear - 1) * 354 + (3 + 11 * hyear) / 30 + 8 * 30 - 4;
            return g_epoch.AddDays(days);
        }

        public override void Data(TSPeriod start, RC data)
        {
            data.Set(0);
            int n = data.Length;
            if (n == 0)
                return;
            int freq = start.Frequency;
            DateTime d0 = start.FirstDay.ToDateTime(), d1 = (start + (n - 1)).LastDay.ToDateTime();
            // Islamic years are about 354.37 days long
            int h = (int)((d0 - g_epoch).TotalDays / 354.367) - 1;
            if (h < 1)
                h = 1;
            for (; ; ++h)
            {
                DateTime rs = RamadanStart(h);
                if (rs > d1)
                    break;
                for (int k = 0; k < LENGTH; ++k)
                {
                    int pos = new TSPeriod(freq, rs.AddDays(k)) - start;
                    if (pos >= 0 && pos < n)
                        data[pos] = data[pos] + 1.0 / LENGTH;
                }
            }
        }

        public override string Description
        {
            get { return "Ramadan"; }
        }

        public override bool IsSignificant(TSDomain domain)
        {
            return domain.Frequency > 1;
        }

        public override ComponentType Component
        {
            get { return ComponentType.CalendarEffect; }
        }

        public override object Clone()
        {
            return new RamadanVariable();
        }

        public override bool Equals(AbstractSingleTSVariable other)
        {
            return other is RamadanVariable;
        }
    }
}
