/*
 * Exposes the Easter moving-holiday entry of a RegressionSpec for a property grid: whether it is
 * on, its AICC pretest and its length w. The entry is looked up once in the constructor and cached
 * in m_easter. Enabling replaces the spec's whole moving-holiday array with one new Easter entry,
 * and disabling sets it to null. Every state change calls UpdateDescriptors, which refreshes the
 * owner and recomputes which rows are editable or visible.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;

namespace PrileRix.LORSAVAN
{
    public class EasterSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        private bool m_readonly;
    
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        private MovingHolidaySpec m_easter;

        /// <summary>
        /// Returns the first entry whose type is Easter, and null when the array is null or holds
        /// no Easter entry.
        /// </summary>
        private MovingHolidaySpec EasterVariable()
        {
            if (Core.MovingHolidays == null)
                return null;

            for (int i = 0; i < Core.MovingHolidays.Length; i++)
            {
                if (Core.MovingHolidays[i].Type == MovingHolidayType.Easter)
                    return Core.MovingHolidays[i];
            }
            return null;
        }

        public override string ToString()
        {
            if (m_easter == null)
                return "";
            return "in use";
        }


        public EasterSpecProperties(RegressionSpec spec, bool ro) : base(spec)
        {
            m_readonly = ro;
            // The lookup must come before UpdateDescriptors, which bases read-only and visibility
            // on m_easter.
            m_easter = EasterVariable();
            UpdateDescriptors();
        }

        [DisplayName("Is enabled")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        public bool IsEnabled
        {
            get { return m_easter != null; }
            set 
            {
                if (value)
                {
                    m_easter = MovingHolidaySpec.EasterSpec(true);
                    // The new one-element array replaces any other moving holidays that were in
                    // the spec.
                    Core.MovingHolidays = new MovingHolidaySpec[] { m_easter };
                }
                else
                {
                    m_easter = null;
                    Core.MovingHolidays = null;
                }
                UpdateDescriptors();
            }
        }

        private void UpdateDescriptors()
        {
            if (Owner != null)
                Owner.UpdateProperties();

            CustomTSSPropertyInformation inf;
            inf = Information("IsEnabled");
            inf.Position = 1;
            inf.IsReadOnly = m_readonly;

            inf = Information("Pretest");
            inf.Position = 2;
            // Pretest and Length become read-only while Easter is off, besides when the whole node
            // is read-only.
            inf.IsReadOnly = m_readonly || m_easter == null;

            inf = Information("Length");
            inf.Position = 3;
            inf.IsReadOnly = m_readonly || m_easter == null;
            

            // Length is shown only when Easter is on and its pretest is not Add. For example, with
            // Pretest set to Add the row disappears; switching back to None shows it again.
            inf.IsBrowsable = m_easter != null && m_easter.AICTest != RegressionTestType.Add;
        }


        [DisplayName("Pretest")]
        [DefaultValue(RegressionTestType.None)]
        [Description("[aictest] Pretest the significance of the easter regression variables (using AICC statistics, for w=1, 8, 15)")]
        [RefreshProperties(RefreshProperties.All)]
        public RegressionTestType Pretest
        {
            get
            {
                if (m_easter == null)
                    return RegressionTestType.None;
                return m_easter.AICTest;
            }
            set
            {
                // Writes are ignored while Easter is off, and descriptors are rebuilt only when
                // the value actually changes.
                if (m_easter != null && m_easter.AICTest != value)
                {
                    m_easter.AICTest = value;
                    UpdateDescriptors();
                }
            }
        }

        [DefaultValue(8)]
        [Description("Length of the easter regression effect (w parameter)")]
        [DisplayName("Length")]
        public int Length
        {

            get 
            {
                // While disabled, Length reports 8, the same as its DefaultValue, so the grid does
                // not show it as modified.
                if (m_easter == null)
                    return 8;
                return m_easter.W; 
            }
            set
            {
                // The range check runs before the null check, so 0 or 21 throws even while Easter
                // is off; 1 to 20 are stored only when enabled.
                if (value < 1 || value > 20)
                    throw new LORSAVANException("Should be in [1, 20]");
                if (m_easter != null)
                    m_easter.W = value;
            }
        }


    }
}
