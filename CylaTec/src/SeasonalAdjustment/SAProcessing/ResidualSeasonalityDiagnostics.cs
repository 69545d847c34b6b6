/*
 * Judges whether seasonality is left after adjustment. It runs a stable-seasonality test on three
 * series: the differenced seasonally adjusted series, its last three years, and the irregular. It
 * then grades each p-value against three configurable thresholds. The factory holds the threshold
 * configuration, hands out clones of it for editing, validates replacements, and passes it to
 * ResidualSeasonalityDiagnostics.Create for each set of results. The diagnostics object copies the
 * thresholds when it is built and runs all tests once in Test. After that it only reads the stored
 * test results when a quality or p-value is requested by test name.
 */
using System;
using System.Collections.Generic;

using CylaTec.SeasonalAdjustment.Diagnostics;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    #region ResidualSeasonalityDiagnosticsFactory Class
    public class ResidualSeasonalityDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        #region Members
        /// <summary>
        /// Shared instance whose configuration comes from the application settings; only this
        /// instance writes its configuration back to the settings on Dispose.
        /// </summary>
        public static readonly ResidualSeasonalityDiagnosticsFactory Default = new ResidualSeasonalityDiagnosticsFactory();

        private ResidualSeasonalityDiagnosticsConfiguration m_config;
        #endregion

        #region Constructor
        private ResidualSeasonalityDiagnosticsFactory()
        {
            // Falls back to a configuration with the built-in defaults when the settings hold
            // none.
            ResidualSeasonalityDiagnosticsConfiguration cfg = Settings1.Default.ResidualSeasonalityDiagnosticsConfiguration;
            if (cfg == null)
                cfg = new ResidualSeasonalityDiagnosticsConfiguration();
            m_config = cfg;
        }

        public ResidualSeasonalityDiagnosticsFactory(ResidualSeasonalityDiagnosticsConfiguration config)
        {
            // Keeps the caller's object itself, not a copy and without calling Check, so later
            // edits to it change this factory's thresholds and Enabled flag.
            m_config = config;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the live configuration; unlike Properties, edits made through it reach the
        /// factory directly.
        /// </summary>
        public ResidualSeasonalityDiagnosticsConfiguration Configuration
        {
            get
            {
                return m_config;
            }
        }

        #region ISADiagnosticsFactory Members
        public bool IsEnabled
        {
            set
            {
                // Writes through to the configuration, so on the Default instance the flag is also
                // persisted by Dispose.
                m_config.Enabled = value;
            }
            get
            {
                return m_config.Enabled;
            }
        }
        public string Name
        {
            get
            {
                return "Residual seasonality";
            }
        }
        public string Description
        {
            get
            {
                return "Checks the presence of residual seasonality";
            }
        }
        public object Properties
        {
            get
            {
                // A clone lets an editor change values freely; nothing reaches the factory until
                // the object is assigned back.
                return (ResidualSeasonalityDiagnosticsConfiguration)m_config.Clone();
            }
            set
            {
                // Values of any other type, and null, are ignored and the current configuration
                // stays in place.
                ResidualSeasonalityDiagnosticsConfiguration cfg = value as ResidualSeasonalityDiagnosticsConfiguration;
                if (cfg != null)
                {
                    // Check throws when the bounds of any series are out of order or range, so an
                    // invalid object never replaces the current one; storing a clone keeps the
                    // caller's later edits from leaking in.
                    cfg.Check();
                    m_config = (ResidualSeasonalityDiagnosticsConfiguration)cfg.Clone();
                }
            }
        }
        #endregion
       #endregion

        #region Actions
        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            // Missing results yield no diagnostics rather than an error.
            if (rslts == null)
                return null;
            return ResidualSeasonalityDiagnostics.Create(m_config, rslts);
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // Only the shared settings-backed instance persists; factories built from an explicit
            // configuration leave the settings untouched.
            if (this == Default)
            {
                Settings1.Default.ResidualSeasonalityDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }

        #endregion
    }
    #endregion

    #region ResidualSeasonalityDiagnostics Class
    class ResidualSeasonalityDiagnostics : ISAQualityDiagnostics
    {
        #region Members

        /// <summary>
        /// Test names used as keys: Diagnostic and GetValue compare the given name by string
        /// equality, and any name other than the first two selects the irregular test.
        /// </summary>
        static private string[] g_tests = { "On SA", "On SA (last 3 years)", "On irregular" };

        /// <summary>
        /// Each array holds the uncertain, bad and severe p-value bounds in that order, as
        /// setbounds fills them; the constructor overwrites these initial values.
        /// </summary>
        double[] m_sa = new double[] { 0.1, 0.05, 0.01 };
        double[] m_sa3 = new double[] { 0.1, 0.05, 0.01 };
        double[] m_irr = new double[] { 0.1, 0.05, 0.01 };

        /// <summary>
        /// Results of the three tests; a null entry means the series was not available, which
        /// grades as Undefined.
        /// </summary>
        SeasonalityTest m_fsa = null;
        SeasonalityTest m_fsa3 = null;
        SeasonalityTest m_firr = null;

        #endregion

        #region Creation
        internal static ResidualSeasonalityDiagnostics Create(ResidualSeasonalityDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            try
            {
                // Any exception while building or testing is turned into a null result instead of
                // propagating.
                ResidualSeasonalityDiagnostics diag = new ResidualSeasonalityDiagnostics(config);
                if (!diag.Test(rslts))
                    return null;
                return diag;
            }
            catch
            {
                return null;
            }
        }

        public ResidualSeasonalityDiagnostics(ResidualSeasonalityDiagnosticsConfiguration config)
        {
            SetSABounds(config.SASevere, config.SABad, config.SAUncertain);
            SetIrrBounds(config.IrrSevere, config.IrrBad, config.IrrUncertain);
            SetSA3Bounds(config.SA3Severe, config.SA3Bad, config.SA3Uncertain);
        }

        public bool Test(ISeasonalAdjustment rslts)
        {
            TSData d = rslts.Series(SAComponentType.CSA);
            if (d != null)
            {
                int frq = d.Frequency;
                // Differencing with a lag of a quarter of a year is applied before testing.
                // Monthly data (frequency 12) gives lag 3 and quarterly data lag 1, while
                // frequencies below 4 fall back to lag 1 through Math.Max.
                d = d.Delta(Math.Max(1, frq / 4));

                m_fsa = SeasonalityTest.StableSeasonality(d);

                TSPeriodSelector sel = new TSPeriodSelector();
                // Keeps the last three years of the differenced series, e.g. 36 periods for
                // monthly data.
                sel.Last(d.Frequency * 3);
                m_fsa3 = SeasonalityTest.StableSeasonality(d.Select(sel));
            }
            d = rslts.Series(SAComponentType.CI);
            if (d != null)
            {
                // The irregular is tested as it is, without differencing.
                m_firr = SeasonalityTest.StableSeasonality(d);
            }
            // Always reports success; series that were missing simply leave their test null.
            return true;
        }
        #endregion

        #region Test Implementation

        #region Properties
        public string Name // ======================================================================
        {
            get
            {
                return "Residual seasonality";
            }
        }

        public IList<string> QualityTests // =======================================================
        {
            get
            {
                return g_tests;
            }
        }
        #endregion

        #region Actions
        // Run a quality test
        public SAQuality Diagnostic(string test) // =================================================
        {
            if (test == g_tests[0])
                return Test(m_fsa, m_sa);
            if (test == g_tests[1])
                return Test(m_fsa3, m_sa3);
            return Test(m_firr, m_irr);

        }
        // Get the value of the statistic associated to the test
        public bool GetValue(string test, out double val) // =========================================================
        {
            try
            {
                // A test that was never run leaves its field null; the resulting exception is
                // caught below and reported as false with a value of 0.
                if (test == g_tests[0])
                    val = m_fsa.PValue;
                else if (test == g_tests[1])
                    val = m_fsa3.PValue;
                else
                    val = m_firr.PValue;
                return true;
            }
            catch
            {
                val = 0;
                return false;
            }
        }
        #endregion


        /// <summary>
        /// Grades a p-value against bounds ordered uncertain, bad, severe. With the defaults 0.1,
        /// 0.05 and 0.01, a p-value of 0.2 is Good, 0.07 Uncertain, 0.03 Bad and 0.005 Severe. A
        /// value exactly on a bound falls into the worse class, so 0.1 gives Uncertain.
        /// </summary>
        private static SAQuality Test(SeasonalityTest test, double[] b)
        {
            if (test == null)
                return SAQuality.Undefined;

            if (test.PValue > b[0])
                return SAQuality.Good;
            if (test.PValue > b[1])
                return SAQuality.Uncertain;
            if (test.PValue > b[2])
                return SAQuality.Bad;
            return SAQuality.Severe;
        }

        #endregion

        /// <summary>
        /// This diagnostic produces no warnings.
        /// </summary>
        public IList<string> Warnings { get { return null; } }

        #region Configuration
        public double SABound(SAQuality quality)
        {
            return bound(m_sa, quality);
        }
        public double SA3Bound(SAQuality quality)
        {
            return bound(m_sa3, quality);
        }
        public double IrrBound(SAQuality quality)
        {
            return bound(m_irr, quality);
        }

        private void SetSABounds(double severe, double bad, double uncertain)
        {
            setbounds(m_sa, severe, bad, uncertain);
        }
        private void SetIrrBounds(double severe, double bad, double uncertain)
        {
            setbounds(m_irr, severe, bad, uncertain);
        }
        private void SetSA3Bounds(double severe, double bad, double uncertain)
        {
            setbounds(m_sa3, severe, bad, uncertain);
        }

        /// <summary>
        /// Stores the bounds from loosest to strictest, the order in which Test compares them.
        /// </summary>
        private void setbounds(double[] lb, double severe, double bad, double uncertain)
        {
            lb[0] = uncertain;
            lb[1] = bad;
            lb[2] = severe;
        }

        /// <summary>
        /// Good, Undefined and any other quality have no bound and give NaN.
        /// </summary>
        private double bound(double[] lb, SAQuality quality)
        {
            switch (quality)
            {
                case SAQuality.Severe:
                    return lb[2];
                case SAQuality.Bad:
                    return lb[1];
                case SAQuality.Uncertain:
                    return lb[0];
            }
            return double.NaN;
        }
        #endregion
    }
    #endregion
}
