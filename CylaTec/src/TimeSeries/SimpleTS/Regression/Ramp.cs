using System;
using System.Linq;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// variable that models a ramp - either up or down.
    /// </summary>
    /// <remarks>
    /// The ramp is defined by its two end points.
    /// 
    /// The ramp is -1 up to start, rises linearly between start and end
    /// and is 0 from end on.
    /// </remarks>
    public class Ramp : AbstractSingleTSVariable, IEquatable<Ramp>, ITSRegVariable
    {
        private readonly Day m_start;
        private readonly Day m_end;

        /// <summary>
        /// construct a ramp given its day endpoints.
        /// </summary>
        /// <param name="start">Starting date</param>
        /// <param name="end">Ending date</param>
        public Ramp(Day start, Day end)
        {
            // A ramp whose start and end fall on the same day is allowed.
            if (end < start)
                throw new TSException("Invalid Ramp");

            m_start = start;
            m_end = end;
        }

        /// <summary>
        /// The starting day of the ramp
        /// </summary>
        public Day Start
        {
            get { return m_start; }
        }

        /// <summary>
        /// The ending day of the ramp.
        /// </summary>
        public Day End
        {
            get { return m_end; }
        }

        /// <summary>
        /// determine if the ramps start and end day are equal
        /// </summary>
        /// <param name="other">other ramp to compare to</param>
        /// <returns>true if equal, false if not</returns>
        public override bool Equals(AbstractSingleTSVariable other)
        {
            Ramp ramp = other as Ramp;
            if (ramp == null)
                return false;

            return m_start == ramp.m_start && m_end == ramp.m_end;
        }

        /// <summary>
        /// Returns the data for the ramp for a give start date and number of data points
        /// </summary>
        /// <param name="start">Starting time</param>
        /// <param name="data">data filled in with ramp data.</param>
        public override void Data( TSPeriod start, RC data)
        {
            // Period offsets of the two end days relative to the first data point; they may be
            // negative or fall past the data.
            int whichstart = new TSPeriod(start.Frequency, m_start.ToDateTime()) - start;
            int whichend = new TSPeriod(start.Frequency, m_end.ToDateTime()) - start;

            // When both end days fall in the same period the ramp is zero throughout.
            if ( whichend == whichstart )
            {
                data.Set(0);
            }
            else
            {
                // Points up to and including the start period are -1.
                if (whichstart >= 0)
                    data.Range(0, Math.Min(whichstart + 1, data.Length)).Set(-1);
                
                if (whichend < data.Length)
                    data.Range(Math.Max(whichend, 0), data.Length).Set(0);

                // Linear part between the end points: with start at 0 and end at 4 the points 1 to
                // 3 are -0.75, -0.5 and -0.25.
                int mn = Math.Max(whichstart+1, 0);
                int mx = Math.Min(whichend, data.Length);
                double dist = whichend - whichstart;
                for (int i = mn; i < mx; i++)
                    data[i] = (i - whichstart) / dist - 1;
            }
        }

        /// <summary>
        /// Return this ramps description for printing
        /// </summary>
        public override string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("rp:").Append(m_start).Append('-').Append(m_end);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Check for significance of this ramp in the given time domain.
        /// </summary>
        /// <param name="domain">time domain used for this check</param>
        /// <returns>true if this ramp has data in the domain, false if ramp is outside the domain.</returns>
        public override bool IsSignificant(TSDomain domain)
        {
            // The ramp counts only when it ends after the first period's last day and starts
            // before the last period's first day.
            Day forr = domain.LastPeriod.FirstDay;
            Day backr = domain.Start.LastDay;
            return (m_end > backr && m_start < forr);
        }

        /// <summary>
        /// Ramp is a trend component.
        /// </summary>
        public override ComponentType Component
        {
            get { return ComponentType.Trend; }
        }

        /// <summary>
        /// Clone this ramp
        /// </summary>
        /// <returns>A duplicate copy of this ramp.</returns>
        public override object Clone()
        {
            return new Ramp(Start, End);
        }

        public bool Equals(Ramp ramp)
        {
            return ramp != null && m_start == ramp.m_start && m_end == ramp.m_end;
        }
    }
}
