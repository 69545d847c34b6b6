/*
 * Exposes the user-defined trading-day variable list for a property grid. The UDUMMY placeholder
 * in the spec is shown as an empty list, and an empty edit is stored back as the placeholder.
 * Names are chosen through the modal UIUserVariablesEditor.
 */
using System.Drawing.Design;
using System.ComponentModel;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Regression;


namespace PrileRix.LORSAVAN
{
    public class UserTradingDaysSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        private bool m_readonly;

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        public UserTradingDaysSpecProperties(RegressionSpec spec, bool ro) : base(spec)
        {
            m_readonly = ro;            
            // Only this one row exists, so it alone takes the read-only flag.
            Information("UserVariables").IsReadOnly = m_readonly;
        }

        public override string ToString()
        {
            return "";
        }

        [DisplayName("Items")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [Editor(typeof(Regression.UIUserVariablesEditor), typeof(UITypeEditor))]
        [DefaultValue(null)]
        [Description("User variables")]
        public string[] UserVariables
        {
            get 
            {
                string[] vars = Core.TradingDays.UserVariables;
                // This is a reference comparison, so only the shared placeholder instance is shown
                // as empty; the grid never displays "Dummy".
                if (vars == TradingDaysSpecProperties.UDUMMY)
                    return new string[] { };
                                    
                return vars;
            }
            set 
            {
                // Null or empty stores the placeholder instead of null. UserVariables stays
                // non-null, so TradingDaysSpecProperties still infers the user-defined kind when
                // rebuilt.
                if (value == null || value.Length == 0)
                {
                    Core.TradingDays.UserVariables = TradingDaysSpecProperties.UDUMMY;
                    return;
                }
                Core.TradingDays.UserVariables = value;
            }
        }
    }
}
