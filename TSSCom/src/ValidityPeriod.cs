/*
 * Exposes a library validity period, an optional start and end day, to COM, converting between
 * DateTime and Day. The static Create builds a fresh library period from any IValidityPeriod,
 * copying only the bounds that report themselves specified. The instance properties read and write
 * the wrapped period directly.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries;

namespace TSSCom
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IValidityPeriod))]
    public class ValidityPeriod : IValidityPeriod
    {
        private CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod m_instance;

        internal static CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod Create(IValidityPeriod x)
        {
            CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod d = new CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod();
            // Unspecified bounds are not assigned, so they keep whatever the new library period
            // holds by default.
            if (x.StartSpecified)
                d.Start = new CylaTec.TimeSeries.Day(x.Start);
            if (x.EndSpecified)
                d.End = new CylaTec.TimeSeries.Day(x.End);
            return d;

        }

        public ValidityPeriod()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod();
        }
        
        public ValidityPeriod(CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod instance)
        {
            this.m_instance = instance;
        }


        public DateTime Start
        {
            get
            {
                // The stored day is converted whether or not StartSpecified is true.
                return this.m_instance.Start.ToDateTime();
            }
            set
            {
                this.m_instance.Start = new CylaTec.TimeSeries.Day(value);
            }
        }

        public DateTime End
        {
            get
            {
                return this.m_instance.End.ToDateTime();
            }
            set
            {
                this.m_instance.End = new CylaTec.TimeSeries.Day(value);
            }
        }

        public bool StartSpecified
        {
            get
            {
                return this.m_instance.IsStartSpecified;
            }
            set
            {
                // Only false has an effect, resetting Start to Day.BEG; passing true changes
                // nothing.
                if (value == false)
                    this.m_instance.Start = CylaTec.TimeSeries.Day.BEG;
            }
        }

        public bool EndSpecified
        {
            get
            {
                return this.m_instance.IsEndSpecified;
            }
            set
            {
                // Likewise, false resets End to Day.END and true changes nothing.
                if (value == false)
                    this.m_instance.End = CylaTec.TimeSeries.Day.END;
            }
        }
        public override string ToString()
        {
            // The text comes from the wrapped library period.
            return this.m_instance.ToString();
        }
    }
}
