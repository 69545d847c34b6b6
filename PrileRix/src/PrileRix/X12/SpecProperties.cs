/*
 * Adapts an X12 Specification for a property grid: the constructor clones each part of a given
 * specification, or builds defaults, into private fields, and each public property hands the grid
 * a new wrapper object over one of those fields. Most wrappers get a flag that is the negation of
 * the basic UsePreprocessing setting, and UpdateProperties marks seven of the nine parts not
 * browsable when preprocessing is off. Reading Specification runs Clean and Check, which null
 * marker trading-day values and make the X11 mode and trading-day options agree with the
 * transform, then assembles a new Specification from the fields. The constructor runs Initialize
 * before the span and grid steps, since those read the fields it fills.
 */
using System;
using CylaTec;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;
using PrileRix.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace PrileRix.X12
{
    /// <summary>
    ///  Implements the wrapper for specification adapted on the grid
    /// </summary>
    public class SpecProperties : CustomTSSTypeDescriptor, IPropertyOwner
    {
        /// <summary>
        /// Context placed into every built Specification; taken from the given specification when
        /// it has one, otherwise from the global TSContext.ActiveContext, and replaceable through
        /// SetContext.
        /// </summary>
        private TSContext m_context;
        private BasicSpec m_basic;
        private TransformSpec m_transform;
        private AutoModelSpec m_automodel;
        private ArimaSpec m_arima;
        private RegressionSpec m_regression;
        private OutlierSpec m_outlier;
        private EstimateSpec m_estimate;
        private X11Spec m_x11;
        /// <summary>
        /// Series domain, may be null; it bounds the spans, restricts the regression wrapper's
        /// domain, gives the X11 wrapper its frequency and, in default initialization, the ARIMA
        /// frequency.
        /// </summary>
        private TSDomain m_domain;

        /// <summary>
        /// Adapter for the Specification
        /// </summary>
        public SpecProperties(Specification spec, TSDomain domain)
        {
            // A context carried by the specification also becomes the global active context, so
            // this constructor has a process-wide side effect; without one the current active
            // context is stored.
            if (spec != null && spec.Context != null)
            {
                TSContext.ActiveContext = spec.Context;
                m_context = spec.Context;
            }
            else
            {
                m_context = TSContext.ActiveContext;
            }

            // Initialize fills every spec field and m_domain, which the span step below reads.
            this.Initialize(spec, domain);

            // With a domain, the basic span and the outlier span are bounded from the first day of
            // the domain's first period to the last day of its last period.
            if (m_domain != null)
            {
                m_basic.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
                if (m_outlier != null)
                {
                    m_outlier.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
                }
            }

            // Grid positions and browsability are set only after the fields exist, because
            // UpdateProperties runs Check, which reads and writes them.
            InitProperties();

            UpdateProperties();
        }

        /// <summary>
        /// Sets another context
        /// </summary>
        /// <param name="context"></param>
        public void SetContext(TSContext context)
        {
            // Only the stored context changes; TSContext.ActiveContext is left as it is, and the
            // new value appears in the next Specification read.
            m_context = context;
        }

        private void InitProperties()
        {
            // Orders the nine grid entries 1 to 9: Basic, Transform, Calendar, Regression, Auto
            // Modelling, Arima, Outliers, Estimate, X11; the names passed to Information are the
            // property names below.
            int i = 1;
            CustomTSSPropertyInformation info;
            info = this.Information("BasicSpec");
            info.Position = i++;
            info = this.Information("TransformSpec");
            info.Position = i++;
            info = this.Information("CalendarSpec");
            info.Position = i++;
            info = this.Information("RegressionSpec");
            info.Position = i++;
            info = this.Information("AutoModelSpec");
            info.Position = i++;
            info = this.Information("ArimaSpec");
            info.Position = i++;
            info = this.Information("OutlierSpec");
            info.Position = i++;
            info = this.Information("EstimateSpec");
            info.Position = i++;
            info = this.Information("X11Spec");
            info.Position = i++;
        }

        /// <summary>
        /// The basic especifications for specification
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("Basic settings")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]	
        [DisplayName("Basic")]
        public BasicSpecProperties BasicSpec
        {
            // Each read builds a new wrapper over the same m_basic with a false flag; the empty
            // setter means the grid never replaces the field, so any edit has to go through the
            // wrapper object.
            get { return new BasicSpecProperties(m_basic, false) { Owner=this}; }
            set { }
        }
        
        /// <summary>
        /// The specification for the transform
        /// </summary>
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]	
        [Description("Transformation of the original series")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Transformation")]
        public TransformSpecProperties TransformSpec
        {
            get 
            { 
                // The flag is true when preprocessing is off, the same condition under which
                // UpdateProperties hides this entry.
                return new TransformSpecProperties(m_transform, !m_basic.UsePreprocessing){Owner=this}; 
            }
            set { }

        }

        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]	
        [Description("Arima")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Arima")]
        public ArimaSpecProperties ArimaSpec
        {
            get 
            {
                // Here the flag is also true when auto modelling is enabled, since then the built
                // Specification takes AutoModel and leaves Arima out; for example preprocessing on
                // with auto model enabled gives true, and preprocessing on with it disabled gives
                // false.
                return new ArimaSpecProperties(m_arima, ((m_automodel.IsEnabled)||(!m_basic.UsePreprocessing)))
                {
                    Owner = this
                }; 
            }
            set { }

        }

        [RefreshProperties(RefreshProperties.All)]
        [Description("Auto modelling")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Auto Modelling")]
        public AutoModelSpecProperties AutoModelSpec
        {
            get 
            { 
                return new AutoModelSpecProperties(m_automodel,!m_basic.UsePreprocessing) {Owner=this}; 
            }
            set { }

        }
        
        [Description("Calendar effects")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]	
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Calendar")]
        public CalendarSpecProperties CalendarSpec
        {
            get
            {
                // Any length-of-period adjustment in the transform (anything but None) is passed
                // on, the same condition CheckPreadjust uses to switch off the length-of-period
                // regressor.
                bool hasPreAdjust = (m_transform.Adjust != LengthOfPeriodType.None);
                return new CalendarSpecProperties(m_regression, !m_basic.UsePreprocessing, hasPreAdjust) {Owner=this}; 
            }
            set { }

        }

        /// <summary>
        /// The regression specification 
        /// </summary>
        [Description("Other regression variables")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]	
        [DisplayName("Regression")]
        [RefreshProperties(RefreshProperties.All)]
        public RegressionSpecProperties RegressionSpec
        {
            get 
            {
                // The regression wrapper sees the domain cut to the basic span when domain and
                // span exist; for example a monthly domain with a span covering only its last
                // years yields just those years, and with no domain it gets null.
                TSDomain dom = m_domain;
                if ((dom != null) && (m_transform!=null) && (m_basic.Span != null))
                {
                    dom = dom.Select(m_basic.Span);
                }
                return new RegressionSpecProperties(m_regression, dom, !m_basic.UsePreprocessing) {Owner=this}; 
            }
            set { }

        }

        /// <summary>
        /// The specification for outliers
        /// </summary>
        [Description("Outlier effects")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Outliers")]
        [RefreshProperties(RefreshProperties.All)]
        public OutlierSpecProperties OutlierSpec
        {
            get 
            { 
                return new OutlierSpecProperties(m_outlier, !m_basic.UsePreprocessing){Owner=this}; 
            }
            set { }

        }

        /// <summary>
        /// The specification for estimation
        /// </summary>
        [Description("Estimate")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]	
        [DisplayName("Estimate")]
        [RefreshProperties(RefreshProperties.All)]
        public EstimateSpecProperties EstimateSpec
        {
            get 
            { 
                return new EstimateSpecProperties(m_estimate, !m_basic.UsePreprocessing) {Owner=this}; 
            }
            set { }

        }

        /// <summary>
        /// The speification for X11
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("X11")]
        [Description("Decompostion (X11)")]
        public X11SpecProperties X11Spec
        {
            get 
            {
                // Without a domain the X11 wrapper gets frequency 0.
                return new X11SpecProperties(m_x11, (m_domain!=null)?m_domain.Frequency:0, false, !m_basic.UsePreprocessing) {Owner=this}; 
             }
            set { }

        }

        /// <summary>
        /// Creates a specification for X12
        /// </summary>
        [Browsable(false)]
        public CylaTec.SeasonalAdjustment.X12.Specification Specification
        {
            get
            {
                // Reading this property changes state: Clean comes first so marker trading-day
                // values are nulled, then Check adjusts the X11 mode and trading-day options
                // before the fields are assigned to the result.
                Clean();
                Check();
                // A fresh Specification is built on each read; Basic and X11 are always set, other
                // parts only when they differ from their defaults.
                Specification spec = new Specification();
                spec.Basic = m_basic;
                if (!m_transform.IsDefault) 
                {
                    spec.Transform = m_transform;
                }
                if (!m_outlier.IsDefault)
                {
                    spec.Outlier = m_outlier;
                }
                // Auto modelling and a fixed ARIMA model are exclusive here: exactly one of
                // AutoModel and Arima is set.
                if (m_automodel.IsEnabled)
                {
                    spec.AutoModel = m_automodel;
                }
                else 
                {
                    spec.Arima = m_arima;
                }
                if (!m_estimate.IsDefault)
                {
                    spec.Estimate = m_estimate;
                }
                if (!m_regression.IsDefault)
                {
                    spec.Regression = m_regression;
                }
                spec.X11 = m_x11;
                spec.Context = m_context;
                return spec;
            }
        }

        private void Clean()
        {
            // The DUMMY and UDUMMY constants of the trading-day wrapper are marker values; a field
            // still holding one is set to null so the marker does not reach the built
            // Specification.
            if (m_regression.TradingDays.Holidays == PrileRix.LORSAVAN.TradingDaysSpecProperties.DUMMY)
            {
                m_regression.TradingDays.Holidays = null;
            }

            //userVariables 
            if (m_regression.TradingDays.UserVariables == PrileRix.LORSAVAN.TradingDaysSpecProperties.UDUMMY)
            {
                m_regression.TradingDays.UserVariables = null;
            }
        }

        /// <summary>
        /// Initialises the adapter
        /// </summary>
        public void Initialize(Specification spec, TSDomain domain)
        {
            // m_domain is replaced first so it holds the new domain on both branches; unlike the
            // constructor, this method does not bound spans, set grid positions or call
            // UpdateProperties.
            m_domain = domain;
            if (spec != null)
            {
                m_basic = new BasicSpec(spec.Basic);
                // Every part missing from the given specification is replaced by a fresh default
                // so the getters and Specification can dereference each field without null checks.
                if (spec.Transform != null)
                {
                    m_transform = (TransformSpec)spec.Transform.Clone();
                }
                else
                {
                    m_transform = new TransformSpec();
                }
                if (spec.AutoModel != null)
                {
                    m_automodel = (AutoModelSpec)spec.AutoModel.Clone();
                }
                else
                {
                    // A missing AutoModel part yields a disabled auto model, so Specification then
                    // emits the Arima part.
                    m_automodel = new AutoModelSpec();
                    m_automodel.IsEnabled = false;
                }
                if (spec.Arima != null)
                {
                    m_arima = (ArimaSpec)((AbstractStochasticComponent)spec.Arima).Clone();
                }
                else
                {
                    m_arima = new ArimaSpec();
                }
                if (spec.Outlier != null)
                {
                    m_outlier = (OutlierSpec)spec.Outlier.Clone();
                }
                else
                {
                    m_outlier = new OutlierSpec();
                }
                if (spec.Regression != null)
                {
                    m_regression = (RegressionSpec)spec.Regression.Clone();
                }
                else
                {
                    m_regression = new RegressionSpec();
                }
                // A regression part may come without trading-day settings; one is created because
                // Clean, CheckPreadjust and the calendar wrapper read TradingDays.
                if (m_regression.TradingDays == null)
                {
                    m_regression.TradingDays = new TDVariablesSpec();
                }
                if (spec.Estimate != null)
                {
                    m_estimate = (EstimateSpec)spec.Estimate.Clone();
                }
                else
                {
                    m_estimate = new EstimateSpec();
                }
                if (spec.X11 != null)
                {
                    m_x11 = (X11Spec)spec.X11.Clone();
                }
                else
                {
                    m_x11 = new X11Spec();
                }
            }
            else
            {
                // With no specification every part is a default, and domain may still be null.
                DoDefaultInitialization(domain);
            }
        }

        private void DoDefaultInitialization(TSDomain domain)
        {
            m_basic = new BasicSpec();
            m_transform = new TransformSpec();
            m_regression = new RegressionSpec();
            m_regression.TradingDays = new TDVariablesSpec();
            m_automodel = new AutoModelSpec(false);
            // The ARIMA default uses the domain's frequency when there is a domain; otherwise the
            // parameterless constructor is used.
            if (domain == null)
            {
                m_arima = new ArimaSpec();
            }
            else
            {
                m_arima = new ArimaSpec(domain.Frequency);
            }
            m_outlier = new OutlierSpec();
            m_estimate = new EstimateSpec();
            m_x11 = new X11Spec();
        }

        private void Check()
        {
            // CheckMode runs before CheckPreadjust; the two touch different fields, the X11 mode
            // and the trading-day options.
            CheckMode();
            CheckPreadjust();
        }

        /// <summary>
        /// Updates the mode value to satisfy the following initial x12a requirements:
        /// </summary>
        private void CheckMode()
        {
            // Fixes the decomposition mode to match the transformation. Without preprocessing, an
            // Undefined mode becomes Additive and any other mode is kept. With preprocessing, Log
            // forces LogAdditive and Logistic forces Undefined. None forces Additive whatever the
            // mode (None with Multiplicative gives Additive).
            if (!m_basic.UsePreprocessing)
            {
                if (m_x11.Mode == DecompositionMode.Undefined)
                {
                    m_x11.Mode = DecompositionMode.Additive;
                }
                return;
            }
            if (m_transform.Function == TransformationFunction.Logistic)
            {
                m_x11.Mode = DecompositionMode.Undefined;
            }

            if (m_transform.Function == TransformationFunction.Log)
            {
                m_x11.Mode = DecompositionMode.LogAdditive;
            }

            if ((m_transform.Function == TransformationFunction.None))
            {
                if (m_x11.Mode != DecompositionMode.Additive)
                {
                    m_x11.Mode = DecompositionMode.Additive;
                }
            }
        }

        /// <summary>
        /// Updates the trading days options when a pre-adjustment is used
        /// </summary>
        private void CheckPreadjust()
        {
            // Example: Adjust set to anything other than None with TDOption Td gives LPOption None
            // and TDOption TdNoLpYear; with Adjust None nothing changes.
            bool hasPreAdjust = (m_transform.Adjust != LengthOfPeriodType.None);
            if ((hasPreAdjust)&&(m_regression.TradingDays!=null))
            {
                // With a length-of-period pre-adjustment in the transform, the length-of-period
                // regressor is switched off. Td becomes TdNoLpYear and Td1Coef becomes
                // Td1NoLpYear, and other trading-day options stay as they are.
                m_regression.TradingDays.LPOption = LengthOfPeriodOption.None;
                if (m_regression.TradingDays.TDOption == TradingDaysOption.Td)
                {
                    m_regression.TradingDays.TDOption = TradingDaysOption.TdNoLpYear;
                }
                else if (m_regression.TradingDays.TDOption == TradingDaysOption.Td1Coef)
                {
                    m_regression.TradingDays.TDOption = TradingDaysOption.Td1NoLpYear;
                }
            }
        }
        #region IPropertyOwner Members

        /// <summary>
        /// Public through IPropertyOwner and also called by the constructor; it first runs Check so
        /// the held specs stay consistent, then shows or hides grid entries.
        /// </summary>
        public void UpdateProperties()
        {
            Check();
            // When preprocessing is off the seven entries below are hidden; Basic and X11 are not
            // touched here.
            bool allowPreAdjust = m_basic.UsePreprocessing;
            CustomTSSPropertyInformation info;
            info = this.Information("TransformSpec");
            info.IsBrowsable = allowPreAdjust;
            info = this.Information("CalendarSpec");
            info.IsBrowsable = allowPreAdjust;
            info = this.Information("RegressionSpec");
            info.IsBrowsable = allowPreAdjust;
            info = this.Information("AutoModelSpec");
            info.IsBrowsable = allowPreAdjust;
            info = this.Information("ArimaSpec");
            info.IsBrowsable = allowPreAdjust;
            info = this.Information("OutlierSpec");
            info.IsBrowsable = allowPreAdjust;
            info = this.Information("EstimateSpec");
            info.IsBrowsable = allowPreAdjust;
        }

        #endregion

    }
}
