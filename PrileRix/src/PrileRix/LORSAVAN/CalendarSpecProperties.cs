/*
 * Presents the calendar part of a RegressionSpec as a property-grid node. AICCDiff writes straight
 * through to the wrapped spec. The trading-days and Easter children are built fresh on every read
 * around the same spec, carrying this node's read-only and pre-adjust flags and its Owner.
 */
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.ComponentModel;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace PrileRix.LORSAVAN
{
    public class CalendarSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        private bool m_readonly;
        private bool m_preadjust;

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        public override string ToString()
        {
            return "";
        }

        public CalendarSpecProperties(RegressionSpec spec, bool ro, bool preadjust) : base(spec)
        {
            m_readonly = ro;
            m_preadjust = preadjust;
            // Positions 1 to 3 fix the grid order AICCDiff, TradingDays, Easter, and each child
            // row follows this node's read-only flag.
            InitCalendar();
        }

        private void InitCalendar()
        {
            int pos = 1;
            CustomTSSPropertyInformation inf;

            inf = Information("AICCDiff");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly;

            inf = Information("TradingDays");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly;
            
            inf = Information("Easter");
            inf.Position = pos++;
            inf.IsReadOnly = m_readonly;
        }


        [DefaultValue(0.0)]
        [Description("AICC-test for calendar variables")]
        [Category("2. Advanced")]
        [DisplayName("AICC Difference")]
        public double AICCDiff
        {
            get { return Core.AICCDiff; }
            set { Core.AICCDiff = value; }
        }

        [DisplayName("Trading days")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [Category("1. General")]
        public TradingDaysSpecProperties TradingDays
        {
            // A new wrapper per read means the child reflects the spec's current state. Edits
            // happen through the child's own properties on the shared spec, so the setter has
            // nothing to store. Owner is passed on so the child can ask it to refresh.
            get { return new TradingDaysSpecProperties(Core, m_readonly, m_preadjust) { Owner = Owner }; }
            set { }
        }

        [Category("1. General")]
        [DisplayName("Easter effect")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        public EasterSpecProperties Easter
        {
            // Easter gets no pre-adjust flag, unlike TradingDays; the same Owner is passed so
            // toggling Easter refreshes this node.
            get { return new EasterSpecProperties(Core, m_readonly) { Owner = Owner }; }
            set { }
        }

    }
}
