/*
 * Shows the calendar part of a specification, a CalendarSpec, in a property grid through several
 * wrappers that all read and write the same spec. TradingDaysSpecProperties deduces from the spec
 * which of four kinds of regression variables is in use, and it shows only the detail object for
 * that kind: predefined trading days, calendar holidays or user variables. The sentinels DUMMY and
 * UDUMMY mark a kind that has been chosen before its content is set. The sign of TradingDaysOption
 * carries the pretest flag, and its magnitude is one of the TDKind values. EasterSpecProperties
 * edits the Easter option and duration, and CalendarSpecProperties groups trading days and Easter,
 * passing its Owner to each new child.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PrileRix.TramoSeats
{
    #region TradingDaysSpecProperties
    /// <summary>
    /// Top-level wrapper for trading days; its VariablesKind decides which of its three detail
    /// properties is browsable.
    /// </summary>
    [DefaultProperty("TradingDays")]
    public class TradingDaysSpecProperties : ProxyTypeDescriptor<CalendarSpec>
    {
        /// <summary>
        /// The default value for user variables
        /// </summary>
        static public readonly string[] UDUMMY = new string[] { DUMMY };

        /// <summary>
        /// The default value for holidays
        /// </summary>
        public const string DUMMY = "Dummy";

        /// <summary>
        /// Descriptor type
        /// </summary>
        public enum Kind
        {
            /// <summary>
            /// No regression variable
            /// </summary>
            None,

            /// <summary>
            /// Predefined regression variables
            /// </summary>
            Predefined,

            /// <summary>
            /// Variables from the user-calendars
            /// </summary>
            Calendar,

            /// <summary>
            /// User-defined variables
            /// </summary>
            UserDefined
        }

        #region TDKind
        /// <summary>
        /// TDKind
        /// </summary>
        public enum TDKind
        {
            /// <summary>
            /// Only these four magnitudes are used; they are cast directly to TradingDaysOption,
            /// and a negative option value marks pretest.
            /// </summary>
            td1 = 1,

            td2 = 2,

            td6 = 6,

            td7 = 7
        }
        #endregion

        /// <summary>
        /// Fixed at construction and passed on to each detail object.
        /// </summary>
        private bool m_readonly;
        /// <summary>
        /// The constructor always replaces this default.
        /// </summary>
        private Kind m_kind = Kind.Predefined;

        /// <summary>
        /// Constructor
        /// </summary>
        public TradingDaysSpecProperties(CalendarSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            // Precedence: a non-null Holidays wins, then a non-null UserVariables, then option
            // None; anything else is Predefined. e.g. a spec with both Holidays and UserVariables
            // set opens as Calendar.
            if (Core.Holidays != null)
                m_kind = Kind.Calendar;
            else if (Core.UserVariables != null)
                m_kind = Kind.UserDefined;
            else if (Core.TradingDaysOption == TradingDaysOption.None)
                m_kind = Kind.None;
            else m_kind = Kind.Predefined;

            // Positions are set once here; visibility follows m_kind and is recomputed on every
            // change of kind.
            InitDescriptors();
            UpdateDescriptors(); 
        }

        /// <summary>
        /// Returns "" when no regression variable is used
        /// </summary>
        public override string ToString()
        {
            // Returns the empty string for Kind.None and "in use" for any other kind.
            if (m_kind == Kind.None)
                return "";
            return "in use";
        }

        #region IReadOnlyDescriptorObject
        /// <summary>
        /// Indicates whether the descriptor si readonly
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly { get { return m_readonly; } }
        #endregion

        #region Initialization
        private void InitDescriptors()
        {
            // Positions here start at 0: VariablesKind 0, Predefined 1, Holidays 2, UserDefined 3.
            int pos = 0;

            CustomTSSPropertyInformation des = this.Information("VariablesKind");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("Predefined");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("Holidays");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("UserDefined");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;
        }

        private void UpdateDescriptors()
        {
            // Owner may be null; when it is set, it is notified before visibility is recomputed.
            if (Owner != null)
                Owner.UpdateProperties();

            // At most one detail row is browsable, the one matching m_kind; Kind.None hides all
            // three.
            CustomTSSPropertyInformation des = Information("Predefined");
            if (m_kind == Kind.Predefined)
                des.IsBrowsable = true;
            else des.IsBrowsable = false;

            des = Information("Holidays");
            if (m_kind == Kind.Calendar)
                des.IsBrowsable = true;
            else des.IsBrowsable = false;

            des = Information("UserDefined");
            if (m_kind == Kind.UserDefined)
                des.IsBrowsable = true;
            else des.IsBrowsable = false;
        }
        #endregion


        [DisplayName("Type")]
        [Description("Type of regression variables")]
        [DefaultValue(Kind.Predefined)]
        [RefreshProperties(RefreshProperties.All)]
        public Kind VariablesKind 
        {
            get { return m_kind; }
            set
            {
                // Choosing the current kind again does nothing, so existing details are kept.
                if (value != m_kind)
                {
                    // m_kind changes before the switch, so the fallback assignment to None below
                    // differs from it and is not skipped; that nested call clears the spec and
                    // refreshes, then this call refreshes again.
                    m_kind = value;
                    switch (m_kind)
                    {
                        case Kind.None :
                            Core.Holidays = null;
                            Core.UserVariables = null;
                            Core.TradingDaysOption = TradingDaysOption.None;
                            break;
                        case Kind.Predefined:
                            // td7 with a negative sign, which PredefinedTradingDaysSpecProperties
                            // reads as Pretest on; the other two kinds are cleared.
                            Core.TradingDaysOption = (TradingDaysOption)(-(int)TDKind.td7);
                            Core.UserVariables = null;
                            Core.Holidays = null;
                            break;
                        case Kind.Calendar:
                            // A count of 1 or less is refused, so the active context must hold
                            // more than one calendar.
                            if (TSContext.ActiveContext == null || TSContext.ActiveContext.Calendars.Count <= 1)
                            {
                                System.Windows.Forms.MessageBox.Show("No user calendar. This option can't be used!");
                                // When refused, the kind falls back to None and the spec fields
                                // are cleared.
                                VariablesKind = Kind.None;
                            }
                            else
                            {
                                // td7 with a positive sign (no pretest), plus the DUMMY
                                // placeholder, which the Holidays detail shows as "<to set>" until
                                // a name is chosen; UserVariables is left as it was.
                                Core.TradingDaysOption = (TradingDaysOption)TDKind.td7;
                                Core.Holidays = DUMMY;
                            }
                            break;
                        case Kind.UserDefined:
                            // Requires at least one variable in the active context; on success,
                            // only UserVariables is assigned, set to the shared UDUMMY
                            // placeholder, which the detail object shows as an empty list.
                            if (TSContext.ActiveContext == null || TSContext.ActiveContext.Variables.Count == 0)
                            {
                                System.Windows.Forms.MessageBox.Show("No user variables. This option can't be used!");
                                VariablesKind = Kind.None;
                            }
                            else Core.UserVariables = UDUMMY;
                            break;
                    }
                    // Runs once for each real change, after the spec has been updated.
                    UpdateDescriptors();
                }
            }
        }

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Details")]
        [Description("Details on predefined variables")]
        public PredefinedTradingDaysSpecProperties Predefined
        {
            // A new wrapper over the same spec on each read; the setter is empty, since edits go
            // straight to Core through the wrapper.
            get { return new PredefinedTradingDaysSpecProperties(Core, m_readonly); }
            set
            {
            }
        }

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Details")]
        [Description("Details on calendar-based variables")]
        public HolidayTradingDaysSpecProperties Holidays
        {
            // A new wrapper on each read, as for Predefined.
            get { return new HolidayTradingDaysSpecProperties(Core, m_readonly); }
            set
            {
            }
        }

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Details")]
        [Description("Details on user-defined variables")]
        public UserTradingDaysSpecProperties UserDefined
        {
            // A new wrapper on each read, as for Predefined.
            get { return new UserTradingDaysSpecProperties(Core, m_readonly); }
            set
            {
            }
        }
    }
    #endregion

    #region HolidayTradingDaysSpecProperties
    /// <summary>
    /// Detail object for calendar-based variables: the trading-day magnitude and the name of the
    /// holiday calendar.
    /// </summary>
    [DefaultProperty("TradingDayOption")]
    public class HolidayTradingDaysSpecProperties : ProxyTypeDescriptor<CalendarSpec>
    {
        private bool m_readonly;

        public HolidayTradingDaysSpecProperties(CalendarSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            UpdateDescriptors(); 
        }

        #region IReadOnlyDescriptorObject
        /// <summary>
        /// Indicates whether the descriptor si readonly
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly { get { return m_readonly; } }
        #endregion


        #region Initialization

        /// <summary>
        /// Unlike the top-level class, positions are set here, so they are applied again on every
        /// refresh: TradingDayOption 1, Holidays 2.
        /// </summary>
        private void UpdateDescriptors()
        {
            if (Owner != null)
                Owner.UpdateProperties();

            int pos = 1;

            CustomTSSPropertyInformation des = Information("TradingDayOption");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("Holidays");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;
        }
        #endregion

        /// <summary>
        /// Should always return ""
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        [DefaultValue(TradingDaysOption.None)]
        [Description("[itrad] Defines the trading days regression variable(s) used in the RegArima model")]
        [DisplayName("Trading days")]
        [RefreshProperties(RefreshProperties.All)]
        public TradingDaysSpecProperties.TDKind TradingDayOption
        {
            get 
            { 
                // Shows the magnitude only; e.g. an option of -7 reads as td7.
                int td = (int) Core.TradingDaysOption;
                return (TradingDaysSpecProperties.TDKind) Math.Abs(td);
            }
            set 
            {
                // Writes the value without a sign, so any pretest sign is dropped; e.g. choosing
                // td6 stores 6.
                Core.TradingDaysOption = (TradingDaysOption) value; 
            }
        }

        [TypeConverter(typeof(PrileRix.Calendars.DefaultCalendarListConverter))]
        [Description("Specific holidays")]
        [DefaultValue(null)]
        [DisplayName("Holidays")]
        [RefreshProperties(RefreshProperties.All)]
        public string Holidays
        {
            get 
            {
                string s = Core.Holidays;
                // Compared by value; the placeholder set by the parent is shown as "<to set>".
                if (s == TradingDaysSpecProperties.DUMMY) return "<to set>";
                return s; 
            }
            set 
            {
                // Stores the name supplied through the converter, then refreshes the layout.
                Core.Holidays = value;  
                UpdateDescriptors();
            }
        }

    }
    #endregion

    #region UserTradingDaysSpecProperties
    /// <summary>
    /// User-defined variables
    /// </summary>
    public class UserTradingDaysSpecProperties : ProxyTypeDescriptor<CalendarSpec>
    {
        private bool m_readonly;

        public UserTradingDaysSpecProperties(CalendarSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            // Only the lock is set; with a single property, this class manages no positions or
            // visibility.
            Information("UserVariables").IsReadOnly = m_readonly;
        }

        #region IReadOnlyDescriptorObject
        /// <summary>
        /// Indicates whether the descriptor si readonly
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly { get { return m_readonly; } }
        #endregion

        /// <summary>
        /// Should always return ""
        /// </summary>
        public override string ToString()
        {
            return "";
        }


        [DefaultValue(null)]
        [Description("User variables")]
        [DisplayName("Items")]
        [Editor(typeof(PrileRix.Regression.UIUserVariablesEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public string[] UserVariables
        {
            get 
            {
                string[] vars = Core.UserVariables;
                // Reference comparison: only the shared UDUMMY instance counts as the placeholder
                // and is shown as an empty array; any other array is returned as stored, even one
                // holding "Dummy".
                if (vars == TradingDaysSpecProperties.UDUMMY) return new string[0];
                return vars;  
            }
            set 
            {
                // A null or empty edit stores UDUMMY instead of null, so UserVariables stays
                // non-null and a newly built parent still detects the UserDefined kind.
                if (value == null || value.Length == 0)
                    Core.UserVariables = TradingDaysSpecProperties.UDUMMY; 
                else Core.UserVariables = value;
            }
        }
    }
#endregion

    #region PredefinedTradingDaysSpecProperties
    /// <summary>
    /// Detail object for predefined trading days: the magnitude and pretest sign of
    /// TradingDaysOption.
    /// </summary>
    [DefaultProperty("TradingDayOption")]
    public class PredefinedTradingDaysSpecProperties : ProxyTypeDescriptor<CalendarSpec>
    {
        private bool m_readonly;

        public PredefinedTradingDaysSpecProperties(CalendarSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            UpdateDescriptors(); 
        }

        #region IReadOnlyDescriptorObject
        /// <summary>
        /// Indicates whether the descriptor si readonly
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly { get { return m_readonly; } }
        #endregion


        #region Initialization

        private void UpdateDescriptors()
        {
            if (Owner != null)
                Owner.UpdateProperties();

            // Positions are applied on every refresh: TradingDayOption 1, Pretest 2.
            int pos = 1;

            CustomTSSPropertyInformation des = Information("TradingDayOption");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("Pretest");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;
        }
        #endregion

        /// <summary>
        /// Should always return ""
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        [DisplayName("Trading days")]
        [DefaultValue((TradingDaysOption)TradingDaysSpecProperties.TDKind.td7)]
        [Description("[itrad] Defines the trading days regression variable(s) used in the RegArima model")]
        [RefreshProperties(RefreshProperties.All)]
        public TradingDaysSpecProperties.TDKind TradingDayOption
        {
            get 
            { 
                // Shows the magnitude only, whatever the pretest sign.
                int td = (int) Core.TradingDaysOption;
                return (TradingDaysSpecProperties.TDKind) Math.Abs(td);
            }
            set 
            {
                // Keeps the current pretest sign; e.g. with Pretest on, choosing td6 stores -6.
                // Unlike the Pretest setter, this step does no td1 or td6 remapping.
                int td = (int) value;
                if (Pretest)
                    td = -td;
                Core.TradingDaysOption = (TradingDaysOption) td; 
            }
        }

        [DisplayName("Pretest")]
        [DefaultValue(false)]
        [Description("[-sign of itrad] Pretest on trading days correction")]
        public bool Pretest
        {
            get
            {
                // Pretest is encoded only by a negative option value.
                int td = (int) Core.TradingDaysOption;
                return (td < 0);
            }
            set
            {
                int td = (int) Core.TradingDaysOption;
                // Works on the magnitude, so the result doesn't depend on the previous sign.
                if (td < 0) td = - td;
                
                if (value)
                {
                    // Turning pretest on raises td1 to td2 and td6 to td7; e.g. option 6 becomes
                    // -7, and option 2 becomes -2.
                    if (td == (int) TradingDaysSpecProperties.TDKind.td1)
                        td = (int) TradingDaysSpecProperties.TDKind.td2;
                    else if (td == (int) TradingDaysSpecProperties.TDKind.td6)
                        td = (int) TradingDaysSpecProperties.TDKind.td7;
                    
                    Core.TradingDaysOption = (TradingDaysOption) (-td);
                }
                else
                {
                    // Turning pretest off stores the magnitude; e.g. -7 becomes 7, and an earlier
                    // change from td1 to td2 stays as td2.
                    Core.TradingDaysOption = (TradingDaysOption) td;
                }
            }
        }
    }
    #endregion

    #region EasterSpecProperties
    /// <summary>
    /// Edits the Easter option and duration of the spec; Duration is locked while Easter estimation
    /// is off.
    /// </summary>
    public class EasterSpecProperties : ProxyTypeDescriptor<CalendarSpec>
    {
        private bool m_readonly;

        /// <summary>
        /// IReadOnlyDescriptorObject
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        /// <summary>
        /// Should always return ""
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        public EasterSpecProperties(CalendarSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            // InitDescriptors sets positions and base locks first, so UpdateDescriptors can then
            // override the Duration lock.
            InitDescriptors();
            UpdateDescriptors();
        }

        private void InitDescriptors()
        {
            // Positions: Option 1, Duration 2.
            int pos = 1;

            CustomTSSPropertyInformation des = this.Information("Option");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = this.Information("Duration");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;
        }

        [DefaultValue(false)]
        [Description("[ieast] Easter estimation")]
        [DisplayName("Option")]
        [RefreshProperties(RefreshProperties.All)]
        public TramoChoice Option
        {
            get { return Core.EasterOption; }
            set
            {
                // Only a real change writes the option and refreshes the layout.
                if (value != Core.EasterOption)
                {
                    Core.EasterOption = value;
                    UpdateDescriptors();
                }
            }
        }

        private void UpdateDescriptors()
        {
            if (Owner != null)
                Owner.UpdateProperties();

            CustomTSSPropertyInformation des = this.Information("Duration");
            // Duration is locked when the editor is read-only or Easter estimation is off.
            des.IsReadOnly = m_readonly || (Core.EasterOption == TramoChoice.No);
        }

        [DefaultValue(6)]
        [Description("[idur] Duration of the easter regression effect")]
        [DisplayName("Duration")]
        public int Duration
        {
            get { return Core.EasterDuration; }
            set
            {
                // Accepts 1 to 15 inclusive; values outside that range throw before anything is
                // written, so the spec keeps its old duration. e.g. 0 and 16 are rejected.
                if (value < 1 || value > 15)
                    throw new TramoSeatsException("Should be in [1, 15]");
                Core.EasterDuration = value;
            }
        }
    }

    #endregion

    #region CalendarSpecProperties
    /// <summary>
    /// CalendarSpec Properties
    /// </summary>
    public class CalendarSpecProperties : ProxyTypeDescriptor<CalendarSpec>
    {
        /// <summary>
        /// Fixed at construction and passed on to both children.
        /// </summary>
        private bool m_readonly;

        /// <summary>
        /// Contructor
        /// </summary>
        public CalendarSpecProperties(CalendarSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            // Only positions and locks are set; this class has no visibility that depends on
            // state.
            InitCalendar();
        }

        /// <summary>
        /// Should always return ""
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #region IReadOnlyDescriptorObject
        /// <summary>
        /// Indicates whether the descriptor si readonly
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly { get { return m_readonly; } }
        #endregion

        #region Properties

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Trading days")]
        public TradingDaysSpecProperties TradingDays
        {
            // A new child on each read, given this object's Owner so that its refreshes reach the
            // same owner; the setter is empty, since edits go straight to the shared spec.
            get { return new TradingDaysSpecProperties(Core, m_readonly) { Owner = this.Owner }; }
            set
            {
            }
        }

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Easter effect")]
        public EasterSpecProperties Easter
        {
            // A new child on each read, as for TradingDays, with the same Owner.
            get { return new EasterSpecProperties(Core, m_readonly) { Owner = this.Owner }; }
            set
            {
            }
        }

        #endregion

        #region Initialization
        private void InitCalendar()
        {
            // Positions: TradingDays 1, Easter 2.
            int pos = 1;

            CustomTSSPropertyInformation des = this.Information("TradingDays");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;


            des = this.Information("Easter");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

        }
        #endregion
    }
    #endregion
}
