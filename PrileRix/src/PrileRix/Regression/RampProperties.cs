/*
 * Holds an editable start and end day for building a Ramp regression variable in a property grid.
 * Each setter moves the other bound when needed, so start never falls after end.
 */
using System;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.ComponentModel;
using CylaTec.TimeSeries;

namespace PrileRix.Regression
{
    public class RampProperties : CustomTSSTypeDescriptor
    {
        private Day m_start;
        private Day m_end;

        public RampProperties()
        {
            // A new ramp starts and ends today, a zero-length span.
            m_start = Day.Today;
            m_end = Day.Today;
            InitSpec();
        }

        public RampProperties(Ramp rp)
        {
            m_start = rp.Start;
            m_end = rp.End;
            InitSpec();
        }

        private void InitSpec()
        {
            int pos = 1;
            CustomTSSPropertyInformation inf;

            // Start is placed before End in the grid, at positions 1 and 2.
            inf = Information("Start");
            inf.Position = pos++;

            inf = Information("End");
            inf.Position = pos++;
        }

        public Ramp ToRamp()
        {
            return new Ramp(new Day(m_start), new Day(m_end)); 
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Displayed as "start - end", using Day's own text form.
            sb.Append(m_start).Append(" - ").Append(m_end);

            return sb.ToString();
        }

        [RefreshProperties(RefreshProperties.All)]
        public DateTime Start
        {
            get { return m_start.ToDateTime(); }
            set 
            { 
                // Moving start past end drags end along: setting start three days after end makes
                // both equal. RefreshProperties makes the grid redisplay End.
                m_start = new Day(value);
                if (m_start > m_end)
                    m_end = m_start;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public DateTime End
        {
            get { return m_end.ToDateTime(); }
            set 
            { 
                // Symmetric to Start: an end before start pulls start back to the same day.
                m_end = new Day(value);
                if (m_start > m_end)
                    m_start = m_end;

            }
        }
    }
}
