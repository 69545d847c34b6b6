/*
 * Shows the trading-days and length-of-period choices of a RegressionSpec in a property grid,
 * reading and writing them directly on Core.TradingDays. The constructor keeps the read-only and
 * preadjust flags, then calls UpdateDescriptors to place Trading days first and Length of period
 * second and to set their locks. Under preadjust, the trading-day setter throws for Td and
 * Td1Coef, so only the other options can be stored.
 */
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;

namespace PrileRix.LORSAVAN
{
    /// <summary>
    /// Predefined trading-days and length-of-period options.
    /// </summary>
    [DefaultProperty("TradingDayOption")]
    public class PredefinedTradingDaysSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        /// <summary>
        /// When true, UpdateDescriptors locks both entries.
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

        public PredefinedTradingDaysSpecProperties(RegressionSpec spec, bool ro, bool preadjust) : base(spec)
        {
            m_readonly = ro;
            m_preadjust = preadjust;

            // This must follow the flag assignments, since the locks are computed from them.
            UpdateDescriptors();
        }

        private void UpdateDescriptors()
        {
            // The owner is refreshed only when one is attached.
            if (Owner != null)
                Owner.UpdateProperties();

            // Trading days gets position 1 and Length of period gets position 2.
            int pos = 1;
            CustomTSSPropertyInformation inf;

            inf = Information("TradingDayOption");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly;

            inf = Information("LengthOfPeriod");
            inf.Position = pos++;
            // Length of period is also locked when preadjust is set.
            inf.IsReadOnly = m_readonly || m_preadjust;
        }

        public override string ToString()
        {
            return "";
        }

        [DefaultValue(TradingDaysOption.Td)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Defines the trading days regression variable(s) used in the RegArima model")]
        [DisplayName("Trading days")]
        public TradingDaysOption TradingDayOption
        {
            get { return Core.TradingDays.TDOption; }
            set
            {

                // The check comes before the assignment, so a refused value leaves the stored
                // option as it was.
                if (m_preadjust)
                {
                    // With preadjustment, the WorkingDays and WorkingDays7 options are rejected
                    // with an exception, which the grid reports as an invalid value.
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
            // This setter has no preadjust check. The lock set in UpdateDescriptors is what keeps
            // the value from being edited in the grid in that mode.
            set { Core.TradingDays.LPOption = value; }
        }


    }
}
