/*
 * Presents the trading-day settings of a RegressionSpec behind a type selector: none, predefined,
 * calendar-based or user-defined variables. The constructor infers the kind from the spec, and
 * each later change of kind rewrites the spec's TradingDays fields. The placeholders DUMMY and
 * UDUMMY stand for a holiday calendar or user-variable list that has not been chosen yet.
 * UpdateDescriptors shows only the details row matching the current kind, and each details row is
 * a new wrapper built from the same spec on every read.
 */
using System;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PrileRix.LORSAVAN
{
    [DefaultProperty("Kind")]
    public class TradingDaysSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        /// <summary>
        /// Placeholder list for user variables. UserTradingDaysSpecProperties compares against this
        /// exact instance by reference, so a different array containing "Dummy" counts as a real
        /// list.
        /// </summary>
        public static readonly string[] UDUMMY = new string[] { "Dummy" };
        /// <summary>
        /// Placeholder holiday name written into the spec when the calendar kind is chosen.
        /// </summary>
        public const string DUMMY = "Dummy";

        public enum Kind
        {
            None = 0,
            Predefined = 1,
            Calendar = 2,
            UserDefined = 3
        }

        private bool m_readonly;
        private bool m_preadjust;
        private Kind m_kind = Kind.Predefined;

        public TradingDaysSpecProperties(RegressionSpec spec, bool ro, bool preadjust) : base(spec)
        {
            m_readonly = ro;
            m_preadjust = preadjust;

            // Order matters: a non-null Holidays wins over user variables, so a spec with both set
            // reads as Calendar. The kind is None only when both the trading-day and
            // length-of-period options are None.
            if (Core.TradingDays.Holidays != null)
                m_kind = Kind.Calendar;
            else if (Core.TradingDays.UserVariables != null)
                m_kind = Kind.UserDefined;
            else if (Core.TradingDays.TDOption == TradingDaysOption.None && Core.TradingDays.LPOption == LengthOfPeriodOption.None)
                m_kind = Kind.None;
            else
                m_kind = Kind.Predefined;

            // InitDescriptors fixes order and read-only state once; UpdateDescriptors then sets
            // visibility for the inferred kind.
            InitDescriptors();
            UpdateDescriptors();
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        [DefaultValue(Kind.Predefined)]
        [DisplayName("Type")]
        [Description("Type of regression variables")]
        [RefreshProperties(RefreshProperties.All)]
        public Kind VariablesKind
        {
            get { return m_kind; }
            set
            {
                // Re-selecting the current kind does nothing, so existing details in the spec are
                // not reset.
                if (value != m_kind)
                {
                    m_kind = value;
                    if (m_kind == Kind.None)
                    {
                        Core.TradingDays.Holidays = null;
                        Core.TradingDays.UserVariables = null;
                        Core.TradingDays.TDOption = TradingDaysOption.None;
                        Core.TradingDays.LPOption = LengthOfPeriodOption.None;
                    }
                    else if (m_kind == Kind.Predefined)
                    {
                        // Predefined switches on the standard trading-day option and drops any
                        // calendar or user list, leaving LPOption as it was.
                        Core.TradingDays.TDOption = TradingDaysOption.Td;
                        Core.TradingDays.UserVariables = null;
                        Core.TradingDays.Holidays = null;
                    }
                    else if (m_kind == Kind.Calendar)
                    {
                        // Needs more than one calendar in the context; otherwise the kind becomes
                        // None and the spec fields are cleared.
                        if (TSContext.ActiveContext == null || TSContext.ActiveContext.Calendars.Count <= 1)
                        {
                            System.Windows.Forms.MessageBox.Show("No user calendar. This option can't be used!");
                            // The recursive call sets m_kind to None and updates the descriptors,
                            // and the outer call then runs UpdateDescriptors again.
                            VariablesKind = Kind.None;
                        }
                        else
                        {
                            Core.TradingDays.TDOption = TradingDaysOption.Td;
                            // UserVariables is not cleared here. Holidays is checked first by the
                            // constructor, so the spec still reads back as Calendar.
                            Core.TradingDays.Holidays = DUMMY;
                        }
                    }
                    else if (m_kind == Kind.UserDefined)
                    {
                        if (TSContext.ActiveContext == null || TSContext.ActiveContext.Variables.Count == 0)
                        {
                            System.Windows.Forms.MessageBox.Show("No user variables. This option can't be used!");
                            // With no user variables the kind becomes None and the spec fields
                            // are cleared.
                            VariablesKind = Kind.None;
                        }
                        else
                        {
                            // Only the placeholder is written; the real names are stored later
                            // through the UserDefined details row.
                            Core.TradingDays.UserVariables = UDUMMY;                            
                        }
                    }
                    UpdateDescriptors();
                }
            }
        }

        public override string ToString()
        {
            if (m_kind == Kind.None)
                return "";

            return "in use";
        }



        private void InitDescriptors()
        {
            int i = 0;
            CustomTSSPropertyInformation inf;

            inf = Information("VariablesKind");
            // Positions start at 0 here, giving the order type, pretest, then the three details
            // rows.
            inf.Position = i++;
            inf.IsReadOnly = m_readonly;

            inf = Information("Pretest");
            inf.Position = i++;
            inf.IsReadOnly = m_readonly;

            inf = Information("Predefined");
            inf.Position = i++;
            inf.IsReadOnly = m_readonly;

            inf = Information("Holidays");
            inf.Position = i++;
            inf.IsReadOnly = m_readonly;

            inf = Information("UserDefined");
            inf.Position = i++;
            inf.IsReadOnly = m_readonly;
        }

        private void UpdateDescriptors()
        {
            if (Owner != null)
                Owner.UpdateProperties();

            CustomTSSPropertyInformation inf = Information("Predefined");
            // At most one details row is visible: the one for the current kind. With None, all
            // three and Pretest are hidden.
            inf.IsBrowsable = m_kind == Kind.Predefined;
            inf = Information("Holidays");
            inf.IsBrowsable = m_kind == Kind.Calendar;
            inf = Information("UserDefined");
            inf.IsBrowsable = m_kind == Kind.UserDefined;                        
            inf = Information("Pretest");
            inf.IsBrowsable = m_kind != Kind.None;
        }


        [Description("Details on calendar-based variables")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Details")]
        public HolidayTradingDaysSpecProperties Holidays
        {
            // Unlike the child nodes in CalendarSpecProperties, these details wrappers get no
            // Owner.
            get { return new HolidayTradingDaysSpecProperties(Core, m_readonly, m_preadjust); }
            set { }
        }

        [DisplayName("Details")]
        [Description("Details on predefined variables")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        public PredefinedTradingDaysSpecProperties Predefined
        {
            get { return new PredefinedTradingDaysSpecProperties(Core, m_readonly, m_preadjust); }
            set { }
        }

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Details")]
        [Description("Details on user-defined variables")]
        public UserTradingDaysSpecProperties UserDefined
        {
            get { return new UserTradingDaysSpecProperties(Core, m_readonly); }
            set { }
        }

        [DefaultValue(false)]
        [Description("[aictest] Pretest the significance of the trading days regression variables (using AICC statistics)")]
        [DisplayName("Pretest")]
        public bool Pretest
        {
            // Any test type other than None, including one set elsewhere, reads as true.
            get { return Core.TradingDays.AICTest != RegressionTestType.None; }
            set
            {
                // Any pretest maps to Remove; the getter only checks whether it is None.
                Core.TradingDays.AICTest = value ? RegressionTestType.Remove : RegressionTestType.None;
            }
        }


    }
}
