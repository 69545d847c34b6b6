/*
 * Wraps a single time period, made of a frequency, a year and a position, for COM clients. It
 * translates between the 1-based period numbers COM callers use and the 0-based positions the
 * library stores. The static Create builds a library period from any ITSPeriod; TSDomain relies on
 * it, and Minus uses it to convert its argument.
 */
using System;
using System.Runtime.InteropServices;

using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ClassInterface(ClassInterfaceType.None), 
     ComDefaultInterface(typeof(ITSPeriod)), 
     ComVisible(true)]
    public class TSPeriod : ITSPeriod
    {
        private CylaTec.TimeSeries.SimpleTS.Data.TSPeriod m_instance;

        internal static CylaTec.TimeSeries.SimpleTS.Data.TSPeriod Create(ITSPeriod period)
        {
            if (period == null)
                return null;

            CylaTec.TimeSeries.SimpleTS.Data.TSPeriod p = new CylaTec.TimeSeries.SimpleTS.Data.TSPeriod(period.Frequency);
            // The 1-based COM period becomes a 0-based position: period 3 at frequency 4 sets
            // position 2.
            p.Set(period.Year, period.Period - 1);
            return p;
        }

        public TSPeriod()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Data.TSPeriod();
        }

        internal TSPeriod(CylaTec.TimeSeries.SimpleTS.Data.TSPeriod instance)
        {
            m_instance = instance;
        }

        int ITSPeriod.Frequency
        {
            get { return m_instance.Frequency; }
            // Builds a fresh period from the frequency alone, so the year and position held before
            // are not carried over.
            set { m_instance = new CylaTec.TimeSeries.SimpleTS.Data.TSPeriod(value); }
        }

        int ITSPeriod.Year
        {
            get { return m_instance.Year; }
        }

        int ITSPeriod.Period
        {
            // Adds 1 so that library position 0 reads as period 1.
            get { return (m_instance.Position + 1); }
        }

        string ITSPeriod.ToString()
        {
            return m_instance.ToString();
        }

        DateTime ITSPeriod.FirstDay
        {
            get { return m_instance.FirstDay.ToDateTime(); }
        }

        DateTime ITSPeriod.LastDay
        {
            get { return m_instance.LastDay.ToDateTime(); }
        }

        void ITSPeriod.SetDate(DateTime date)
        {
            m_instance.Set(date);
        }

        void ITSPeriod.Set(int year, int period)
        {
            // Subtracts 1 for the same 1-based to 0-based conversion that Create applies.
            m_instance.Set(year, period - 1);
        }

        ITSPeriod ITSPeriod.Clone()
        {
            // Copies the library period, so moving or setting the clone leaves this one unchanged.
            return new TSPeriod(new CylaTec.TimeSeries.SimpleTS.Data.TSPeriod(m_instance));
        }

        void ITSPeriod.Move(int nperiods)
        {
            m_instance.Move(nperiods);
        }

        int ITSPeriod.Minus(ITSPeriod period)
        {
            // The argument is converted through Create, so its frequency, year and period all come
            // from the COM object.
            CylaTec.TimeSeries.SimpleTS.Data.TSPeriod p = TSPeriod.Create(period);
            return m_instance.Minus(p);
        }
    }
}
