using System;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Easter effect: the share of the Duration days before Easter (Easter excluded) that fall in
    /// each period. With the default mean correction, the long-term mean of that share (computed
    /// from the distribution of the Easter dates) is removed, so that the variable has no
    /// seasonal mean.
    /// </summary>
    public class EasterVariable : AbstractSingleTSVariable, IMovingHoliday, IEquatable<EasterVariable>
    {
        private int m_dur = 6;
        private bool m_meancorrection = true;

        public EasterVariable()
        {
        }

        public EasterVariable(EasterVariable var)
        {
            m_dur = var.m_dur;
            m_meancorrection = var.m_meancorrection;
        }

        /// <summary>
        /// Number of days before Easter with an effect.
        /// </summary>
        public int Duration
        {
            get { return m_dur; }
            set { m_dur = value; }
        }

        public bool UseDefaultMeanCorrection
        {
            get { return m_meancorrection; }
            set { m_meancorrection = value; }
        }

        #region AbstractSingleTSVariable

        public override void Data(TSPeriod start, RC data)
        {
            int freq = start.Frequency;
            int mpp = 12 / freq;
            double[] mean = m_meancorrection ? MeanEffect(freq) : null;
            TSPeriod p = new TSPeriod(start);
            for (int i = 0; i < data.Length; ++i, p.Move(1))
            {
                int year = p.Year;
                Day easter = CalendarUtilities.Easter(year);
                int n = 0;
                for (int k = 1; k <= m_dur; ++k)
                {
                    Day d = easter + (-k);
                    int m = (int)d.Month;
                    if (d.Year == year && m / mpp == p.Position)
                        ++n;
                }
                double v = (double)n / m_dur;
                if (mean != null)
                    v -= mean[p.Position];
                data[i] = v;
            }
        }

        /// <summary>
        /// Long-term mean of the share of the effect in each period of the year. EasterFreq gives
        /// the probability of Easter on each day from March 22 (index 0) to April 25.
        /// </summary>
        private double[] MeanEffect(int freq)
        {
            int mpp = 12 / freq;
            double[] mean = new double[freq];
            double[] pe = CalendarUtilities.EasterFreq;
            for (int i = 0; i < pe.Length; ++i)
            {
                // days from March 1 (0) of Easter
                int e = 21 + i;
                for (int k = 1; k <= m_dur; ++k)
                {
                    int o = e - k;
                    // month (0-based) of the day: February before March 1, April after March 31
                    int m = o < 0 ? 1 : (o < 31 ? 2 : 3);
                    mean[m / mpp] += pe[i] / m_dur;
                }
            }
            return mean;
        }

        public override string Description
        {
            get { return "Easter [" + m_dur + "]"; }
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
            return new EasterVariable(this);
        }

        public override bool Equals(AbstractSingleTSVariable other)
        {
            return Equals(other as EasterVariable);
        }

        public bool Equals(EasterVariable var)
        {
            return var != null && var.m_dur == m_dur && var.m_meancorrection == m_meancorrection;
        }

        #endregion
    }
}
