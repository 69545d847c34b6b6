using System;
using System.Xml.Serialization;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Collections.Generic;
using CylaTec.TimeSeries;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{

    #region Test configuration

    /// <summary>
    /// Specialized configuration for spectral peaks tests
    /// </summary>
    [Serializable]
    public class SpectralDiagnosticsConfiguration : ICloneable
    {
        #region data

        private bool m_strict;

        /// <summary>
        /// default value for sensitivity
        /// </summary>
        public const double SENSITIVITY = 6.0 / 52;
        /// <summary>
        /// default length
        /// </summary>
        public const int LENGTH = 8;

        #endregion

        private bool m_Enabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SpectralDiagnosticsConfiguration"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        [Description("Enable or not the diagnostic")]
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
            }
        }

        private double m_sens = SENSITIVITY;

        /// <summary>
        /// Gets or sets the sensitivity. (X12 only)
        /// </summary>
        /// <value>The sensitivity.</value>
        [Description("Threshold for the identification of peaks (see X12 documentation; default = 6/52)")]
        [Category("Spectral test")]
        [DisplayName("Sensitivity")]
        [DefaultValue(SpectralDiagnosticsConfiguration.SENSITIVITY)]
        public double Sensitivity
        {
            get { return m_sens; }
            set
            {
                m_sens = value;
            }
        }

        private int m_length = LENGTH;

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        [Description("Number of years considered in the spectral analysis (end of the series). 0 for the complete series")]
        [DefaultValue(SpectralDiagnosticsConfiguration.LENGTH)]
        [Category("Spectral test")]
        [DisplayName("Length")]
        public int Length
        {
            get { return m_length; }
            set
            {
                m_length = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SpectralDiagnosticsConfiguration"/> is strict.
        /// </summary>
        /// <value><c>true</c> if strict; otherwise, <c>false</c>.</value>
        [DisplayName("Strict")]
        [DefaultValue(false)]
        [Category("Spectral test")]
        [Description("Control that spectral peaks appear on both SA and irregular series. If strict is true, " +
            "a severe diagnostic is generated when only one series contains a peak. Otherwise, both " +
            "series must contain a peak.")]
        public bool Strict
        {
            get { return m_strict; }
            set { m_strict = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object of the same concrete type as the instance
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// Check spectral test configuration
        /// </summary>
        public void Check()
        {
            // Minimum accepted sensitivity is half the default (3/52 against 6/52).
            if (m_sens < 3.0 / 52)
            {
                throw new BaseException("Spectral sensitivity", "Value is too low (should be grater than 3/52");
            }
            // 0 selects the whole series; any other length must be at least 6 years.
            if (m_length != 0 && m_length < 6)
            {
                throw new BaseException("Length for Spectral analysis", "Value is too low (should be grater than 5 (or 0)");
            }
        }
    }

    /// <summary>
    /// Factory class for Spectral test
    /// </summary>
    public class SpectralDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        /// <summary>
        /// Test instance
        /// </summary>
        public static readonly SpectralDiagnosticsFactory Default = new SpectralDiagnosticsFactory();

        SpectralDiagnosticsConfiguration m_config;

        private SpectralDiagnosticsFactory()
        {
            // The shared default instance starts from the saved user settings, falling back to
            // built-in defaults when none are stored.
            SpectralDiagnosticsConfiguration t = Settings1.Default.SpectralDiagnosticsConfiguration;
            if (t == null) t = new SpectralDiagnosticsConfiguration();
            m_config = t;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectralDiagnosticsFactory"/> class.
        /// </summary>
        /// <param name="config">The config.</param>
        public SpectralDiagnosticsFactory(SpectralDiagnosticsConfiguration config)
        {
            m_config = config;
        }

        /// <summary>
        /// Returns the configuration
        /// </summary>
        public SpectralDiagnosticsConfiguration Configuration
        {
            get { return m_config; }
        }

        #region ISADiagnosticsFactory Members

        /// <summary>
        /// Name of the test 
        /// </summary>
        public string Name
        {
            get { return "Visual spectral analysis"; }
        }

        /// <summary>
        /// Description of the test
        /// </summary>
        public string Description
        {
            get { return Name; }
        }

        /// <summary>
        /// If the test is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return m_config.Enabled; }
            set { m_config.Enabled = value; }
        }


        /// <summary>
        /// Getter and setter for Testing configuration.
        /// </summary>
        public object Properties
        {
            // Callers get a copy, so edits only take effect through the setter, which validates
            // them.
            get { return m_config.Clone(); }
            set
            {
                // Values of another type are silently ignored; invalid configurations throw from
                // Check before replacing the current one.
                SpectralDiagnosticsConfiguration tic = value as SpectralDiagnosticsConfiguration;
                if (tic != null)
                {
                    tic.Check();
                    // A copy is stored so the caller cannot change the active configuration
                    // afterwards.
                    m_config = (SpectralDiagnosticsConfiguration)tic.Clone();
                }
            }
        }

        /// <summary>
        /// Creates the specified rslts.
        /// </summary>
        /// <param name="rslts">The rslts.</param>
        /// <returns></returns>
        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            return SpectralDiagnostics.Create(m_config, rslts);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (this == Default)
            {
                // Only the shared default instance writes its configuration back to the saved
                // settings.
                Settings1.Default.SpectralDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Spectral analysis diagnostics
    /// </summary>
    public class SpectralDiagnostics : ISAQualityDiagnostics
    {
        public const String NAME = "Visual spectral analysis";

        public const String SEAS = "Spectral seas peaks";

        public const String TD = "Spectral td peaks";

        internal static SpectralDiagnostics Create(SpectralDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            // Any failure during construction yields null instead of a diagnostic.
            try
            {
                return new SpectralDiagnostics(config, rslts);
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// All flags start false, so a series that is absent or fails its test is reported as
        /// having no peak.
        /// </summary>
        bool m_sorig, m_ssa, m_sirr, m_tdsa, m_tdirr, m_strict;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectralDiagnostics"/> class.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="rslts">The rslts.</param>
        public SpectralDiagnostics(SpectralDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            Test(rslts, config.Sensitivity, config.Length, config.Strict);
        }

        #region ISAQualityDiagnostics Members

        /// <summary>
        /// Name of the Spectrat diagnostic
        /// </summary>
        public string Name
        {
            get { return NAME; }
        }

        /// <summary>
        /// List of tests
        /// </summary>    
        public IList<String> QualityTests
        {
            get { return g_tests; }
        }

        bool Test(ISeasonalAdjustment rslt, double sens, int len, bool strict)
        {
            m_strict = strict;
            try
            {
                TSPeriodSelector ps = new TSPeriodSelector();
                SpectralDiagnostic sd = new SpectralDiagnostic();
                sd.Sensitivity = sens;


                TSData ts = rslt.Series(SAComponentType.Y);
                if (ts != null)
                {
                    // Autoregressive spectrum order is 30 for monthly data and three times the
                    // frequency otherwise, for example 12 for quarterly.
                    sd.ARLength = ts.Frequency == 12 ? 30 : 3 * ts.Frequency;
                    // The original series is differenced at lag 1 before the peak test.
                    ts = ts.Delta(1);
                    if (len != 0)
                    {
                        // Keeps only the last len years, for example 8 * 12 = 96 monthly
                        // observations.
                        ps.Last(len * ts.Frequency);
                        ts = ts.Select(ps);
                    }
                    if (sd.Test(ts))
                    {
                        m_sorig = sd.HasSeasonalPeaks;
                    }
                }

                ts = rslt.Series(SAComponentType.CSA);
                if (ts != null)
                {
                    sd.ARLength = ts.Frequency == 12 ? 30 : 3 * ts.Frequency;
                    // The seasonally adjusted series is differenced at lag frequency / 4, at least
                    // 1: lag 3 for monthly, 1 for quarterly.
                    int del = Math.Max(1, ts.Frequency / 4);
                    ts = ts.Delta(del);
                    if (len != 0)
                    {
                        ps.Last(len * ts.Frequency);
                        ts = ts.Select(ps);
                    }
                    if (sd.Test(ts))
                    {
                        m_ssa = sd.HasSeasonalPeaks;
                        m_tdsa = sd.HasTradingDayPeaks;
                    }
                }
                // The irregular series is tested without differencing.
                ts = rslt.Series(SAComponentType.CI);
                if (ts != null)
                {
                    sd.ARLength = ts.Frequency == 12 ? 30 : 3 * ts.Frequency;
                    if (len != 0)
                    {
                        ps.Last(len * ts.Frequency);
                        ts = ts.Select(ps);
                    }
                    if (sd.Test(ts))
                    {
                        m_sirr = sd.HasSeasonalPeaks;
                        m_tdirr = sd.HasTradingDayPeaks;
                    }
                }
                // A failure part way leaves the flags already set and the remaining ones false;
                // the result is ignored by the constructor.
                return true;
            }
            catch
            {
                return false;
            }
        }

        readonly static String[] g_tests = { SEAS, TD };
        /// <summary>
        /// Diagnostic for the given test
        /// </summary>        
        public SAQuality Diagnostic(String test)
        {
            if (test == g_tests[0])
            {
                // No peak in either series is good; peaks in both are severe; a peak in only one
                // is severe when strict, bad otherwise.
                if (!m_sirr && !m_ssa)
                    return SAQuality.Good;
                if (m_sirr && m_ssa)
                    return SAQuality.Severe;
                return m_strict ? SAQuality.Severe : SAQuality.Bad;
            }
            else if (test == g_tests[1])
            {
                if (!m_tdirr && !m_tdsa)
                    return SAQuality.Good;
                if (m_tdirr && m_tdsa)
                    return SAQuality.Severe;
                return m_strict ? SAQuality.Severe : SAQuality.Bad;
            }
            return SAQuality.Undefined;
        }

        /// <summary>
        /// return the value of the given test (tests do not have numeric values, this method is provided for symetry with 
        /// Diagnostic
        /// </summary>
        /// <param name="test">the test</param>
        /// <param name="val">the corresponding value, if any</param>
        /// <returns>true if we could get a corresponding value, false otherwise</returns>
        public bool GetValue(string test, out double val)
        {
            val = 0;
            return false;
        }

        /// <summary>
        /// Quality indicators warnings
        /// </summary>
        public IList<String> Warnings
        {
            get
            {
                // The warning depends only on the original series; a failed or missing test of it
                // also raises the warning.
                if (!m_sorig)
                {
                    return new String[] { "No seasonal peak in the original differenced series" };
                }
                return EMPTY;
            }
        }


        #endregion

        readonly static String[] EMPTY = new String[0];

    }
}
