/*
 * Presents an outlier-detection specification as property-grid properties that read and write the
 * wrapped OutlierSpec through Core. Each outlier-type flag maps to whether Core holds that type.
 * The enable switch is defined as Core having a non-null type set. InitOutlier fixes the display
 * order and the base read-only state once. UpdateOutlier then notifies the owner and recomputes
 * which properties can be edited after changes that affect others. A read-only instance skips
 * those updates, so the properties listed in InitOutlier stay locked.
 */
using System;
using System.Collections.Generic;
using CylaTec;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Regression;
using PrileRix.LORSAVAN;

namespace PrileRix.LORSAVAN
{
    /// <summary>
    /// Summary description for OutlierSpecProperties.
    /// </summary>
    [DefaultProperty("IsOutliersDetectionEnabled")]
    public class OutlierSpecProperties:ProxyTypeDescriptor<OutlierSpec>
    {
        /// <summary>
        /// When true, every property registered in InitOutlier is marked read-only and
        /// UpdateOutlier returns at once.
        /// </summary>
        private bool m_readonly;

        /// <summary>
        /// Order matters: InitOutlier assigns positions and the base read-only flag, then
        /// UpdateOutlier narrows editability to match the current spec.
        /// </summary>
        public OutlierSpecProperties(OutlierSpec spec, bool ro)
            : base(spec)
        {
            m_readonly=ro;
            InitOutlier();
            UpdateOutlier();
        }
        /// <summary>
        /// Sums up the spec by the enable switch alone: Disabled when Core.Types is null, Enabled
        /// otherwise.
        /// </summary>
        public override string ToString()
        {
            if(IsOutliersDetectionEnabled==false)
                return "Disabled";
            return "Enabled";
        }

        #region autodetection property
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }
        /// <summary>
        /// span property
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Outliers detection span")]
        [Description("[span] Span of the time series to be searched for outliers")]
        public TSPeriodSelectorProperties Span
        {
            // A new wrapper around Core.Span is built on every read, carrying this object's
            // read-only flag.
            get
            {
                return new TSPeriodSelectorProperties(Core.Span, m_readonly);
            }
            set
            {
                // Nothing to do
            }
        }
        [DisplayName("AO")]
        [DefaultValue(true)]
        [Description("[ao] Automatic identification of additive outliers")]
        [Category("1. General")]
        public bool AO
        {
            // A type counts as selected when Core.Search finds it; the setter adds or removes that
            // type without calling UpdateOutlier.
            get {return Core.Search(OutlierType.AO)!=null;}
            set 
            {
                if (value==true)
                    Core.Add(OutlierType.AO);
                else
                    Core.Remove(OutlierType.AO);
            }
        }
        [Description("[ls] Automatic identification of level shifts")]
        [Category("1. General")]
        [DefaultValue(true)]
        [DisplayName("LS")]
        public bool LS
        {
            get {return Core.Search(OutlierType.LS)!=null;}
            set
            {
                if(value==true)
                    Core.Add(OutlierType.LS);
                else
                    Core.Remove(OutlierType.LS);
            }
        }
        [DisplayName("TC")]
        [Category("1. General")]
        [DefaultValue(true)]
        [Description("[tc] Automatic identification of transitory changes")]
        public bool TC
        {
            get {return Core.Search(OutlierType.TC)!=null;}
            set 
            {
                if (value==true)
                    Core.Add(OutlierType.TC);
                else
                    Core.Remove(OutlierType.TC);
            }
        }
        [Description("Is automatic outliers detection enabled")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Is enabled")]
        [Category("0. Basic")]
        public bool IsOutliersDetectionEnabled
        {
            // Detection counts as enabled whenever Core.Types is non-null.
            get {return Core.Types!=null;}
            set 
            {
                // Turning detection off clears every type. Turning it on adds AO, LS and TC only
                // when there are no types yet, so an existing selection is kept.
                if(value==false)
                {
                    Core.ClearTypes();
                }
                else if( Core.Types==null)
                {
                    Core.Add(OutlierType.AO);
                    Core.Add(OutlierType.LS);
                    Core.Add(OutlierType.TC);
                }
                UpdateOutlier();
            }
        }
        [DisplayName("Use default critical value")]
        [Category("1. General")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("[critical] The critical value is automatically determined. It depends on the number of observations considered in the outliers detection procedure")]
        public bool UseDefaultVA
        {
            // A critical value of 0.0 means the value is determined automatically. Switching this
            // off seeds 4.0, which matches the VA default.
            get {return Core.DefaultCriticalValue==0.0;}
            set {
                if(value==true)
                    Core.DefaultCriticalValue=0.0;
                else
                    Core.DefaultCriticalValue=4.0;
                UpdateOutlier();
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [Category("1. General")]
        [DefaultValue(4.0)]
        [DisplayName("Critical value")]
        [Description("[critical] The critical value used in the outliers detection procedure")]
        public double VA
        {
            // When the stored value is 0.0 (automatic), 4.0 is shown instead, so the grid never
            // displays zero. Writing VA stores the value directly, so writing 0.0 makes
            // UseDefaultVA read true again.
            get {if(Core.DefaultCriticalValue!=0.0) return Core.DefaultCriticalValue; return 4.0;}
            set {Core.DefaultCriticalValue=value;}
        }
        [DisplayName("TC rate")]
        [Description("[tcrate] Rate of decay for the temporary change outlier regressor")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(0.7)]
        [Category("2. Advanced")]
        public double TCRate
        {
            get {return Core.MonthlyTCRate;}
            set {Core.MonthlyTCRate=value;}
        }
        [DefaultValue(OutliersDetectionMethod.AddOne)]
        [Description("[method] Determines how the program successively adds detected outliers to the model")]
        [Category("2. Advanced")]
        [DisplayName("Method")]
        public OutliersDetectionMethod Method
        {
            get {return Core.Method;}
            set {Core.Method=value;}
        }
        [Description("[lsrun] Compute t-statistics to test null hypotheses that each run of n lsrun successive level shifts cancels to form a temporary level shift")]
        [DefaultValue(0)]
        [DisplayName("LS Run")]
        [Category("2. Advanced")]
        public int LSRun
        {
            get {return Core.LSRun;}
            set {Core.LSRun=value;}
        }
        /// <summary>
        /// Positions are assigned in call order from 0: IsOutliersDetectionEnabled gets 0 and LSRun
        /// gets 10. Reordering these lines changes every later Position value.
        /// </summary>
        private void InitOutlier()
        {
            int i = 0;
            CustomTSSPropertyInformation info;

            info= Information("IsOutliersDetectionEnabled"); info.Position = i++; info.IsReadOnly = m_readonly; // category 0
            info= Information("Span"); info.Position = i++;info.IsReadOnly = m_readonly;
            info = Information("UseDefaultVA"); info.Position = i++; info.IsReadOnly = m_readonly;             // category 1
            info = Information("VA"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 1
            info = Information("AO"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 1
            info = Information("LS"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 1
            info = Information("TC"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 1
            info = Information("SO"); info.Position = i++; info.IsReadOnly = m_readonly;
            info = Information("TCRate"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 2
            info = Information("Method"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 2
            info = Information("LSRun"); info.Position = i++; info.IsReadOnly = m_readonly;                        // category 2
        }
        /// <summary>
        /// Notifies Owner first, then recomputes editability. With detection off, all listed
        /// properties are locked, and VA is also locked while the automatic critical value (0.0) is
        /// in use.
        /// </summary>
        private void UpdateOutlier()
        {
            // A read-only instance keeps the flags set in InitOutlier and sends no notification to
            // Owner.
            if (m_readonly)
                return;
            if (Owner != null)
            {
                Owner.UpdateProperties();
            }
            // For example, with detection on and DefaultCriticalValue 4.0, VA is editable; with
            // 0.0 it is read-only even though detection is on.
            CustomTSSPropertyInformation info = Information("VA");
            bool detectionOff = IsOutliersDetectionEnabled == false;
            info.IsReadOnly = detectionOff || (Core.DefaultCriticalValue==0.0);

            info = Information("TCRate");
            info.IsReadOnly = detectionOff;
            info = Information("Span");
            info.IsReadOnly = detectionOff;
            info = Information("Method");
            info.IsReadOnly = detectionOff;
            info = Information("LSRun");
            info.IsReadOnly = detectionOff;
            info = Information("UseDefaultVA");
            info.IsReadOnly = detectionOff;
            info= Information("AO");
            info.IsReadOnly = detectionOff;
            info = Information("LS");
            info.IsReadOnly = detectionOff;
            info = Information("TC");
            info.IsReadOnly = detectionOff;
            info = Information("SO");
            info.IsReadOnly = detectionOff;
        }
        #endregion
    }
}
