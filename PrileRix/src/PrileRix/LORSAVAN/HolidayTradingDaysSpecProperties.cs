/*
 * Shows the trading-days part of a RegressionSpec in a property grid as three entries (trading-day
 * option, length of period and holiday set), each read and written directly on Core.TradingDays.
 * The constructor stores the read-only and preadjust flags and then calls UpdateDescriptors, which
 * orders the entries and sets their locks. Setting Holidays runs UpdateDescriptors again. With
 * preadjust on, the trading-day setter refuses Td and Td1Coef by throwing before anything is
 * stored.
 */
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace PrileRix.LORSAVAN
{
    /// <summary>
    /// Trading-days options combined with a chosen holiday set.
    /// </summary>
    [DefaultProperty("TradingDayOption")]
    public class HolidayTradingDaysSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        /// <summary>
        /// When true, UpdateDescriptors locks all three entries.
        /// </summary>
        private bool m_readonly;
        /// <summary>
        /// When true, Td and Td1Coef are refused and Length of period is locked.
        /// </summary>
        private bool m_preadjust;
        
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        public HolidayTradingDaysSpecProperties(RegressionSpec spec, bool ro, bool preadjust) : base(spec)
        {
            m_readonly = ro;
            m_preadjust = preadjust;
            // This must come after both assignments, because UpdateDescriptors reads both flags.
            UpdateDescriptors();
        }

        private void UpdateDescriptors()
        {
            // The owner's properties are refreshed first when an owner is attached. With no owner,
            // only this object's entries are set.
            if (Owner != null)
                Owner.UpdateProperties();

            // Positions count up from 1 in the order below: Trading days is 1, Length of period is
            // 2 and Holidays is 3.
            int pos = 1;
            CustomTSSPropertyInformation inf;

            inf = Information("TradingDayOption");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly;

            // Locked under preadjustment as well as read-only mode.
            inf = Information("LengthOfPeriod");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly || m_preadjust;

            inf = Information("Holidays");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly;
        }

        public override string ToString()
        {
            return "";
        }

        [DefaultValue(TradingDaysOption.None)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Defines the trading days regression variable(s) used in the RegArima model")]
        [DisplayName("Trading days")]
        public TradingDaysOption TradingDayOption
        {
            get { return Core.TradingDays.TDOption; }
            set 
            {
                // The check runs before the assignment, so a refused value leaves the stored
                // option unchanged. None and the other options pass through.
                if (m_preadjust)
                {
                    if (value == TradingDaysOption.Td || value == TradingDaysOption.Td1Coef)
                        throw new CylaTec.SeasonalAdjustment.LORSAVAN.LORSAVANException("td option incompatible with the chosen preadjustment");
                }


                Core.TradingDays.TDOption = value; 
            }
        }

        [DefaultValue(LengthOfPeriodOption.None)]
        [Description("Defines a separate length of period regression variable in the RegArima model")]
        [DisplayName("Length of period")]
        public LengthOfPeriodOption LengthOfPeriod
        {
            get { return Core.TradingDays.LPOption; }
            set { Core.TradingDays.LPOption = value; }
        }



        [Description("Specific holidays")]
        [TypeConverter(typeof(Calendars.DefaultCalendarListConverter))]
        [DisplayName("Holidays")]
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.All)]
        public string Holidays
        {
            get 
            {
                // Any stored value other than the DUMMY marker, including null, is returned
                // unchanged.
                string h =  Core.TradingDays.Holidays; 
                // The DUMMY placeholder is shown as a prompt instead of its raw value.
                if (h == TradingDaysSpecProperties.DUMMY)
                    return "<to set>";
                return h;
            }
            set 
            { 
                // The value is stored as picked; the converter supplies the allowed names.
                Core.TradingDays.Holidays = value;
                // This re-runs the owner refresh and resets positions and locks after a holiday
                // change.
                UpdateDescriptors();
            }
        }

    }
}
