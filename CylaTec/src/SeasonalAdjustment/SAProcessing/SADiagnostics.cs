/*
 * Computes the "Basic checks" quality diagnostics for a seasonal adjustment result. One test
 * checks that the components recombine into the series they were derived from. The other checks
 * that the seasonally adjusted series keeps the annual totals of the corrected series.
 * CoherenceDiagnosticsConfiguration holds the thresholds, and CoherenceDiagnosticsFactory keeps
 * one configuration and hands it to CoherenceDiagnostics.Create for each result. The diagnostics
 * object copies the thresholds and does all its computation in its constructor, so later
 * configuration edits don't change a diagnostic already built. The shared Default factory reads
 * its configuration from Settings1 when created and writes it back on Dispose.
 */
using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment.Diagnostics;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment;
namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Every field is a value type, so the MemberwiseClone in Clone yields a fully independent
    /// copy.
    /// </summary>
    [Serializable]
    public class CoherenceDiagnosticsConfiguration : ICloneable
    {
        /// <summary>
        /// Defaults, reused as DefaultValue attributes; they are ordered 0.5 ≥ 0.1 ≥ 0.05 ≥ 0.01 ≥
        /// 0, so a fresh configuration passes Check.
        /// </summary>
        const double TOL = 0.000001d;
        const double ERR = 0.5d;
        const double SEV = 0.1d;
        const double BAD = 0.05d;
        const double UNC = 0.01d;
        const int SHORT = 7;

        double m_Tolerance = TOL;
        double m_Error = ERR;
        double m_Severe = SEV;
        double m_Bad = BAD;
        double m_Uncertain = UNC;
        bool m_Enabled = true;
        int m_ShortSeries = SHORT;

        public CoherenceDiagnosticsConfiguration()
        {
        }

        /// <summary>
        /// The bound setters accept any value, so their order is only enforced here: Error ≥ Severe
        /// ≥ Bad ≥ Uncertain ≥ 0, with equal values allowed. For example, Severe = 0.6 with Error =
        /// 0.5 throws. Tolerance and ShortSeries are not rechecked because their own setters
        /// already reject bad values.
        /// </summary>
        public void Check()
        {
            if (m_Error < m_Severe || m_Severe < m_Bad || m_Bad < m_Uncertain || m_Uncertain < 0)
            {
                throw new BaseException("Lower Bounds", "Invalid settings in Annual totals diagnostics");
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Enable or not the diagnostic")]
        [System.ComponentModel.DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
            }
        }

        [System.ComponentModel.Category("Definition")]
        [System.ComponentModel.Description("Tolerance")]
        [System.ComponentModel.DefaultValue(TOL)]
        public double Tolerance
        {
            get
            {
                return m_Tolerance;
            }
            set
            {
                // Accepted range is (0, 0.0001]; zero, negatives and, for example, 0.001 throw and
                // leave the old value in place.
                if (value <= 0 || value > 0.0001d)
                {
                    throw new BaseException("Tolerance", "Should be in ]0, 0.0001]");
                }
                m_Tolerance = value;
            }
        }

        [System.ComponentModel.Category("Annual totals (lower bound)")]
        [System.ComponentModel.DefaultValue(ERR)]
        [System.ComponentModel.Description("Error")]
        public double Error
        {
            get
            {
                return m_Error;
            }
            set
            {
                m_Error = value;
            }
        }
        [System.ComponentModel.Category("Annual totals (lower bound)")]
        [System.ComponentModel.Description("Severe")]
        [System.ComponentModel.DefaultValue(SEV)]
        public double Severe
        {
            get
            {
                return m_Severe;
            }
            set
            {
                m_Severe = value;
            }
        }
        [System.ComponentModel.Description("Bad")]
        [System.ComponentModel.DefaultValue(BAD)]
        [System.ComponentModel.Category("Annual totals (lower bound)")]
        public double Bad
        {
            get
            {
                return m_Bad;
            }
            set
            {
                m_Bad = value;
            }
        }
        [System.ComponentModel.Description("Uncertain")]
        [System.ComponentModel.Category("Annual totals (lower bound)")]
        [System.ComponentModel.DefaultValue(UNC)]
        public double Uncertain
        {
            get
            {
                return m_Uncertain;
            }
            set
            {
                m_Uncertain = value;
            }
        }

        [System.ComponentModel.Description("Length of series considered as short (in years)")]
        [System.ComponentModel.DefaultValue(SHORT)]
        public int ShortSeries
        {
            get
            {
                return m_ShortSeries;
            }
            set
            {
                // Values up to 3 are rejected, so the smallest accepted length is 4 years.
                if (value <= 3)
                {
                    throw new TimeSeries.TSException("Invalid value. Should be > 3");
                }
                m_ShortSeries = value;
            }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class CoherenceDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        public static readonly CoherenceDiagnosticsFactory Default = new CoherenceDiagnosticsFactory();
        CoherenceDiagnosticsConfiguration m_config;

        /// <summary>
        /// Falls back to the built-in defaults when no configuration has been stored in the
        /// settings yet.
        /// </summary>
        CoherenceDiagnosticsFactory()
        {
            CoherenceDiagnosticsConfiguration config = Settings1.Default.CoherenceDiagnosticsConfiguration;
            if (config == null)
            {
                config = new CoherenceDiagnosticsConfiguration();
            }
            m_config = config;
        }

        /// <summary>
        /// Keeps the caller's object by reference, without Check or cloning, so later edits by the
        /// caller affect subsequent Create calls.
        /// </summary>
        public CoherenceDiagnosticsFactory(CoherenceDiagnosticsConfiguration config)
        {
            m_config = config;
        }

        public CoherenceDiagnosticsConfiguration Configuration
        {
            get
            {
                return m_config;
            }
        }

        #region ISADiagnosticsFactory Members

        public bool IsEnabled
        {
            get
            {
                return m_config.Enabled;
            }
            set
            {
                m_config.Enabled = value;
            }
        }

        public string Name
        {
            get
            {
                return "Basic checks";
            }
        }

        public string Description
        {
            get
            {
                return "Basic checks";
            }
        }

        /// <summary>
        /// The getter hands out a clone, so edits made in a property editor have no effect until
        /// assigned back. The setter runs Check, letting its exception propagate with the current
        /// configuration unchanged, then stores a clone. Values that are not a
        /// CoherenceDiagnosticsConfiguration are ignored silently.
        /// </summary>
        public object Properties
        {
            get
            {
                return (CoherenceDiagnosticsConfiguration)m_config.Clone();
            }
            set
            {
                CoherenceDiagnosticsConfiguration cfg = value as CoherenceDiagnosticsConfiguration;
                if (cfg != null)
                {
                    cfg.Check();
                    m_config = (CoherenceDiagnosticsConfiguration)cfg.Clone();
                }
            }
        }

        /// <summary>
        /// Returns null when rslts is null or the computation throws.
        /// </summary>
        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            return CoherenceDiagnostics.Create(m_config, rslts);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the shared Default instance persists its configuration; disposing any other
        /// instance does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this == Default)
            {
                Settings1.Default.CoherenceDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }

        #endregion
    }

    public class CoherenceDiagnostics : ISAQualityDiagnostics
    {
        public const string NAME = "Basic checks";
        public const string DEF = "Definition";
        public const string BIAS = "Annual totals";
        const string SHORTSERIES = "Short series";
        /// <summary>
        /// Order matters: Diagnostic and GetValue treat DEF_TESTS[0] as the definition test and any
        /// other name, even an unknown one, as the annual totals test.
        /// </summary>
        public static string[] DEF_TESTS = new string[] { DEF, BIAS };

        /// <summary>
        /// Largest absolute yearly difference between corrected and seasonally adjusted totals,
        /// scaled in Test by frequency times the series' root mean square.
        /// </summary>
        double m_maxDA;
        /// <summary>
        /// Largest absolute residual of the two decomposition identities, unscaled; NaN when either
        /// residual has missing values.
        /// </summary>
        double m_maxDDef;

        /// <summary>
        /// These initial values are always overwritten by the constructor from the configuration.
        /// </summary>
        double m_eb = 0.5d;
        double m_ub = 0.01d;
        double m_bb = 0.05d;
        double m_sb = 0.1d;
        double m_lDef = 0.000001d;
        int m_yshort = 7;

        bool m_mul;
        bool m_short;

        CoherenceDiagnostics(CoherenceDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            m_eb = config.Error;
            m_sb = config.Severe;
            m_bb = config.Bad;
            m_ub = config.Uncertain;
            m_lDef = config.Tolerance;
            m_yshort = config.ShortSeries;
            Test(rslts);
        }

        #region ISAQualityDiagnostics Members

        public string Name
        {
            get
            {
                return NAME;
            }
        }

        public System.Collections.Generic.IList<string> QualityTests
        {
            get
            {
                return DEF_TESTS;
            }
        }

        /// <summary>
        /// Computes both measures and the short-series flag in one pass over the result's component
        /// series.
        /// </summary>
        void Test(ISeasonalAdjustment rslts)
        {
            TSData ylData = rslts.Series(SAComponentType.YL);
            // For example, with the default 7 years a monthly series needs 84 observations; 80
            // sets the flag. This flag only produces a warning and does not affect the test
            // outcomes.
            if (ylData != null && ylData.Length < m_yshort * ylData.Frequency)
            {
                m_short = true;
            }
            TSData ycData = rslts.Series(SAComponentType.Yc);
            TSData detData = rslts.Series(SAComponentType.DETY);
            TSData csaData = rslts.Series(SAComponentType.CSA);
            TSData csData = rslts.Series(SAComponentType.CS);
            TSData ctData = rslts.Series(SAComponentType.CT);
            TSData ciData = rslts.Series(SAComponentType.CI);
            TSData sData = rslts.Series(SAComponentType.S);
            TSData tdeData = rslts.Series(SAComponentType.TDE);
            TSData mheData = rslts.Series(SAComponentType.MHE);
            TSData osData = rslts.Series(SAComponentType.OS);
            TSData regsData = rslts.Series(SAComponentType.REGS);

            // Any mode other than Additive is handled with the multiplicative identities.
            if (rslts.Mode == DecompositionMode.Additive)
            {
                m_mul = false;
            }
            else
            {
                m_mul = true;
            }

            TSData irrData = null;
            TSData legData = null;

            if (m_mul)
            {
                if (detData != null)
                {
                    // Removes the deterministic effects from the corrected series, by division
                    // here and subtraction in the additive branch, before the identities are
                    // formed.
                    ycData /= detData;
                }
                // irrData is the residual of rebuilding the series from its seasonal, trend and
                // irregular parts. legData is the residual of rebuilding the seasonal part from
                // its factors.
                irrData = ycData - csData * ctData * ciData;
                legData = csData - sData * regsData * mheData * tdeData * osData;
            }
            else
            {
                if (detData != null)
                {
                    ycData -= detData;
                }
                irrData = ycData - csData - ctData - ciData;
                legData = csData - sData - regsData - mheData - tdeData - osData;
            }

            DescriptiveStatistics ds = new DescriptiveStatistics(ycData.Values);
            // Root mean square of the non-missing values, e.g. values 3 and 4 give sqrt(25 / 2) ≈
            // 3.54; it only scales m_maxDA.
            double range = Math.Sqrt(ds.SumSquare / (ycData.Length - ds.MissingValuesCount));

            // Missing values make the definition measure NaN, which Diagnostic reports as Error.
            if (irrData.Values.HasMissingValues || legData.Values.HasMissingValues)
            {
                m_maxDDef = double.NaN;
            }
            else
            {
                ds = new DescriptiveStatistics(irrData.Values);
                m_maxDDef = Math.Max(Math.Abs(ds.Max), Math.Abs(ds.Min));
                ds = new DescriptiveStatistics(legData.Values);
                double m2_maxDDef = Math.Max(Math.Abs(ds.Max), Math.Abs(ds.Min));
                if (m2_maxDDef > m_maxDDef)
                {
                    m_maxDDef = m2_maxDDef;
                }
            }

            FullYearIterator ycYearIt = new FullYearIterator(ycData);
            FullYearIterator sayearit = new FullYearIterator(csaData);

            m_maxDA = 0d;
            // The two iterators advance together and the loop stops as soon as either has no
            // further year.
            while (ycYearIt.MoveNext() && sayearit.MoveNext())
            {
                double tmp = Math.Abs(ycYearIt.Current.Data.Sum() - sayearit.Current.Data.Sum());
                if (tmp > m_maxDA)
                {
                    m_maxDA = tmp;
                }
            }
            // Example: monthly (12), range 100, largest yearly gap 60 gives 60 / 1200 = 0.05. That
            // is not above Bad (0.05) but is above Uncertain, so the result is Uncertain. With no
            // year compared the value stays 0, unless range is 0, giving NaN.
            m_maxDA /= (ycData.Frequency * range);
        }

        public int ShortSeries
        {
            get
            {
                return m_yshort;
            }
        }

        /// <summary>
        /// Returns the annual totals thresholds; any other quality level, such as Good, yields 0.
        /// </summary>
        public double LowerBound(SAQuality quality)
        {
            switch (quality)
            {
                case SAQuality.Error:
                    return m_eb;
                case SAQuality.Severe:
                    return m_sb;
                case SAQuality.Bad:
                    return m_bb;
                case SAQuality.Uncertain:
                    return m_ub;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The definition test is pass or fail: NaN or a residual at or above Tolerance gives
        /// Error. The annual totals test uses strict comparisons, so a value equal to a bound falls
        /// into the better level.
        /// </summary>
        public SAQuality Diagnostic(string test)
        {
            if (test == DEF_TESTS[0])
            {
                if (double.IsNaN(m_maxDDef))
                {
                    return SAQuality.Error;
                }
                else if (m_maxDDef >= m_lDef)
                {
                    return SAQuality.Error;
                }
                return SAQuality.Good;
            }
            else
            {
                if (double.IsNaN(m_maxDA) || m_maxDA > m_eb)
                {
                    return SAQuality.Error;
                }
                else if (m_maxDA > m_sb)
                {
                    return SAQuality.Severe;
                }
                else if (m_maxDA > m_bb)
                {
                    return SAQuality.Bad;
                }
                else if (m_maxDA > m_ub)
                {
                    return SAQuality.Uncertain;
                }
                return SAQuality.Good;
            }
        }

        /// <summary>
        /// Always reports success; the value returned may be NaN.
        /// </summary>
        public bool GetValue(string test, out double val)
        {
            if (test == DEF_TESTS[0])
            {
                val = m_maxDDef;
            }
            else
            {
                val = m_maxDA;
            }
            return true;
        }

        public double DefinitionTolerance
        {
            get
            {
                return m_lDef;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the series is not short.
        /// </summary>
        public IList<string> Warnings
        {
            get
            {
                if (m_short)
                {
                    string[] warns = { SHORTSERIES };
                    return warns;
                }
                return null;
            }
        }
        /// <summary>
        /// Any exception raised while computing is caught and turned into a null result, so callers
        /// cannot tell failure from a null input.
        /// </summary>
        internal static ISAQualityDiagnostics Create(CoherenceDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            try
            {
                if (rslts == null)
                {
                    return null;
                }
                return new CoherenceDiagnostics(config, rslts);
            }
            catch
            {
            }
            return null;
        }
        #endregion
    }
}
