/*
 * Adapts an X13 Specification for a property grid in the same way as the X12 adapter, but with
 * fewer parts: the grid shows Transformation, Calendar, Regression, Outliers, Estimate and X11, in
 * that order. The constructor picks the context, fills the fields through Initialize, bounds the
 * basic and outlier spans to the domain and sets grid positions. Each property read returns a new
 * wrapper over a held field, and every wrapper except X11 gets a false flag. Reading Specification
 * assembles a new X13 Specification from the fields with no mode or trading-day adjustment.
 */
using System;
using CylaTec.SeasonalAdjustment.X13;
using PrileRix.LORSAVAN;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.ComponentModel;

namespace PrileRix.X13
{
    /// <summary>
    ///  Implements the wrapper for specification adapted on the grid
    /// </summary>
    public class SpecProperties : CustomTSSTypeDescriptor
    {
        /// <summary>
        /// Context for built specifications; comes from the given specification when present,
        /// otherwise from the global active context.
        /// </summary>
        private CylaTec.TimeSeries.SimpleTS.Regression.TSContext m_context;
        private BasicSpec m_basic;
        private TransformSpec m_transform;
        private AutoModelSpec m_automodel;
        private RegressionSpec m_regression;
        private OutlierSpec m_outlier;
        private EstimateSpec m_estimate;
        private X11Spec m_x11;
        /// <summary>
        /// May be null; bounds the spans, restricts the regression domain and gives X11 its
        /// frequency, and with no specification it also decides whether an estimate part is
        /// created.
        /// </summary>
        private TSDomain m_domain;

        /// <summary>
        /// Adapter for the Specification
        /// </summary>
        public SpecProperties(Specification spec, TSDomain domain)
        {
            if (spec != null && spec.Context != null)
            {
                // As in the X12 adapter, a context on the specification also becomes the
                // process-wide active context.
                CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext = spec.Context;
                m_context = spec.Context;
            }
            else
            {
                m_context = CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext;
            }

            this.Initialize(spec, domain);

            // With a domain, both spans run from the first day of the first period to the last day
            // of the last period.
            if (m_domain != null)
            {
                if (m_transform != null)
                {
                    m_basic.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
                }
                if (m_outlier != null)
                {
                    m_outlier.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
                }
            }

            // No browsability step follows, so every entry keeps the browsability its attributes
            // declare.
            InitProperties();
        }

        /// <summary>
        /// Sets another context
        /// </summary>
        /// <param name="context"></param>
        public void SetContext(CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
        {
            // Changes only the stored context, which the next Specification read uses.
            m_context = context;
        }

        private void InitProperties()
        {
            // Orders the six grid entries 1 to 6, using the property names below.
            int i = 1;
            CustomTSSPropertyInformation info;
            info = this.Information("TransformSpec");
            info.Position = i++;
            info = this.Information("CalendarSpec");
            info.Position = i++;
            info = this.Information("RegressionSpec");
            info.Position = i++;
            info = this.Information("OutlierSpec");
            info.Position = i++;
            info = this.Information("EstimateSpec");
            info.Position = i++;
            info = this.Information("X11Spec");
            info.Position = i++;
        }

        /// <summary>
        /// The specification for the transform
        /// </summary>
        [DisplayName("Transformation")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Transformation of the original series")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        public TransformSpecProperties TransformSpec
        {
            get 
            { 
                // A new wrapper over m_transform on each read with a false flag; the empty setter
                // keeps the grid from replacing the field.
                return new TransformSpecProperties(m_transform, false);
            }
            set { }

        }
        
        
        [Description("Calendar effects")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Calendar")]
        [RefreshProperties(RefreshProperties.All)]
        public CalendarSpecProperties CalendarSpec
        {
            get
            {
                // Both flags are passed false, so the transform's length-of-period adjustment is
                // not passed to the calendar wrapper here.
                return new CalendarSpecProperties(m_regression, false, false);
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
                // The domain is cut to the basic span when both exist, as in the X12 adapter; a
                // null domain stays null.
                TSDomain dom = m_domain;
                if ((dom != null) && (m_transform!=null) && (m_basic.Span != null))
                {
                    dom = dom.Select(m_basic.Span);
                }
                return new RegressionSpecProperties(m_regression, dom, false); 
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
                return new OutlierSpecProperties(m_outlier,false); 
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
                return new EstimateSpecProperties(m_estimate, false); 
            }
            set { }

        }

        /// <summary>
        /// The speification for X11
        /// </summary>
        [DisplayName("X11")]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [Description("Decompostion (X11)")]
        [RefreshProperties(RefreshProperties.All)]
        public X11SpecProperties X11Spec
        {
            get 
            {
                // Only this wrapper receives the inverse of UsePreprocessing; the frequency is 0
                // without a domain.
                return new X11SpecProperties(m_x11, (m_domain!=null)?m_domain.Frequency:0, false, !m_basic.UsePreprocessing); 
             }
            set { }

        }

        /// <summary>
        /// Creates a specification for X13
        /// </summary>
        [Browsable(false)]
        public CylaTec.SeasonalAdjustment.X13.Specification Specification
        {
            get
            {
                // A fresh Specification on each read; transform, outlier, estimate and regression
                // appear only when not default, while X11 and the context are always set.
                Specification spec = new Specification();
                if (!m_transform.IsDefault) 
                {
                    spec.Transform = m_transform;
                }
                if (!m_outlier.IsDefault)
                {
                    spec.Outlier = m_outlier;
                }
                // m_estimate can be null, because default initialization without a domain creates
                // no estimate part; Estimate is then left unset.
                if (m_estimate != null && !m_estimate.IsDefault)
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

        /// <summary>
        /// Initialises the adapter
        /// </summary>
        public void Initialize(Specification spec, TSDomain domain)
        {
            m_domain = domain;
            if (spec != null)
            {
                // Each missing part is replaced by a default so the getters can dereference the
                // fields, and TradingDays is created below when the regression part lacks it.
                m_basic = new BasicSpec(spec.Basic);
                if (spec.Transform != null)
                {
                    m_transform = (TransformSpec)spec.Transform.Clone();
                }
                else
                {
                    m_transform = new TransformSpec();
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
                // With no specification defaults are built, and whether an estimate part exists
                // depends on the domain.
                DoDefaultInitialization(domain);
            }
        }

        private void DoDefaultInitialization(TSDomain domain)
        {
            m_basic = new BasicSpec();
            m_transform = new TransformSpec();
            m_regression = new RegressionSpec();
            m_regression.TradingDays = new TDVariablesSpec();
            m_automodel = new AutoModelSpec();
            m_outlier = new OutlierSpec();
            // Example: spec null and domain null leave m_estimate null, which the EstimateSpec
            // getter hands to its wrapper as it is and Specification skips.
            if (domain != null)
            {
                m_estimate = new EstimateSpec();
            }
            m_x11 = new X11Spec();
        }
    }
}
