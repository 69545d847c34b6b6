/*
 * Builds Seats quality diagnostics for seasonal adjustment results and keeps the configuration
 * that grades them. Create passes the current configuration and the results to
 * SeatsQualityDiagnostics.Create. That object reads p-values from a SeatsDiagnostics for the
 * seasonal and irregular variances and for their cross-correlation. Diagnostic then grades each
 * p-value against the configuration's Bad and Uncertain thresholds. The Properties getter hands
 * out clones and its setter stores clones, so outside edits reach the factory only through that
 * setter. Default reads its configuration from the application settings, and its Dispose writes
 * the configuration back.
 */
using System;
using System.Collections.Generic;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Factory of the Seats diagnostic (variance and cross-correlation tests of the estimated
    /// components against their Wiener-Kolmogorov estimators).
    /// </summary>
    public class SeatsDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        /// <summary>
        /// Built from the stored application settings; disposing it saves its configuration.
        /// </summary>
        public static readonly SeatsDiagnosticsFactory Default = new SeatsDiagnosticsFactory();

        private SeatsDiagnosticsConfiguration m_config;

        private SeatsDiagnosticsFactory()
        {
            // Only Default uses this constructor; when nothing is stored in the settings, it
            // starts from a fresh configuration.
            SeatsDiagnosticsConfiguration cfg = Settings1.Default.SeatsDiagnosticsConfiguration;
            if (cfg == null)
                cfg = new SeatsDiagnosticsConfiguration();
            m_config = cfg;
        }

        public SeatsDiagnosticsFactory(SeatsDiagnosticsConfiguration config)
        {
            // The given object is stored without cloning, so later changes the caller makes to it
            // also change this factory.
            m_config = config;
        }

        public SeatsDiagnosticsConfiguration Configuration
        {
            get { return m_config; }
        }

        #region ISADiagnosticsFactory Members

        public string Name
        {
            get { return SeatsQualityDiagnostics.NAME; }
        }

        public string Description
        {
            get { return "Compares the estimated components with their theoretical estimators"; }
        }

        public bool IsEnabled
        {
            get { return m_config.Enabled; }
            set { m_config.Enabled = value; }
        }

        public object Properties
        {
            // Callers get a copy; edits to it take effect only when they are assigned back through
            // the setter.
            get { return m_config.Clone(); }
            set
            {
                // Values of any other type are ignored. Check runs on the caller's object before
                // the clone is stored.
                SeatsDiagnosticsConfiguration cfg = value as SeatsDiagnosticsConfiguration;
                if (cfg != null)
                {
                    cfg.Check();
                    m_config = (SeatsDiagnosticsConfiguration)cfg.Clone();
                }
            }
        }

        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            // The result is null for results that are not Tramo-Seats ones, so callers must handle
            // a missing diagnostic.
            return SeatsQualityDiagnostics.Create(m_config, rslts);
        }

        #endregion

        public void Dispose()
        {
            // Only the shared Default instance persists its configuration; disposing any other
            // instance does nothing.
            if (this == Default)
            {
                Settings1.Default.SeatsDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }
    }

    /// <summary>
    /// p-values of the variance tests of the seasonal and irregular components and of their
    /// cross-correlation test: at or below Bad is bad, at or below Uncertain is uncertain.
    /// </summary>
    public class SeatsQualityDiagnostics : ISAQualityDiagnostics
    {
        public const string NAME = "Seats";
        public const string SEAS_VAR = "Seas variance";
        public const string IRR_VAR = "Irregular variance";
        public const string SI_CORR = "Seas/irr cross-correlation";

        /// <summary>
        /// QualityTests returns this array, so the tests are always listed in this order.
        /// </summary>
        private static readonly string[] g_tests = { SEAS_VAR, IRR_VAR, SI_CORR };
        private static readonly string[] EMPTY = new string[0];

        private readonly SeatsDiagnosticsConfiguration m_config;
        /// <summary>
        /// A value stays NaN when its component is not found, and Diagnostic then reports
        /// Undefined.
        /// </summary>
        private readonly double m_svar = double.NaN, m_ivar = double.NaN, m_sicorr = double.NaN;

        /// <summary>
        /// Null for results that are not Tramo-Seats ones or when the diagnostics fail.
        /// </summary>
        internal static SeatsQualityDiagnostics Create(SeatsDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            TramoSeatsResults ts = rslts as TramoSeatsResults;
            if (ts == null || ts.Seats == null)
                return null;
            try
            {
                // Any exception thrown while computing the diagnostics turns into a null result
                // rather than propagating.
                return new SeatsQualityDiagnostics(config, new SeatsDiagnostics(ts, null));
            }
            catch
            {
                return null;
            }
        }

        private SeatsQualityDiagnostics(SeatsDiagnosticsConfiguration config, SeatsDiagnostics diags)
        {
            m_config = config;
            int seas = -1, irr = -1;
            CmpDescriptor[] desc = diags.Descriptors;
            // Only signal descriptors are matched by name; if a name appears twice, the later
            // index wins.
            for (int i = 0; i < desc.Length; ++i)
            {
                if (desc[i].bSignal && desc[i].sName == "Seasonal")
                    seas = i;
                else if (desc[i].bSignal && desc[i].sName == "Irregular")
                    irr = i;
            }
            if (seas >= 0)
                m_svar = diags.Diagnostics.PValue(seas);
            if (irr >= 0)
                m_ivar = diags.Diagnostics.PValue(irr);
            // The cross-correlation needs both components; if either is missing, m_sicorr stays
            // NaN.
            if (seas >= 0 && irr >= 0)
                m_sicorr = diags.Diagnostics.PValue(seas, irr);
        }

        public string Name
        {
            get { return NAME; }
        }

        public IList<string> QualityTests
        {
            get { return g_tests; }
        }

        public SAQuality Diagnostic(string test)
        {
            double val;
            // Unknown test names and NaN values both give Undefined.
            if (!GetValue(test, out val) || double.IsNaN(val))
                return SAQuality.Undefined;
            // The comparisons are inclusive and Bad is tested first. For example, with Bad = 0.01
            // and Uncertain = 0.05, a p-value of 0.01 is Bad, 0.03 is Uncertain and 0.2 is Good.
            if (val <= m_config.Bad)
                return SAQuality.Bad;
            if (val <= m_config.Uncertain)
                return SAQuality.Uncertain;
            return SAQuality.Good;
        }

        public bool GetValue(string test, out double val)
        {
            switch (test)
            {
                case SEAS_VAR:
                    val = m_svar;
                    return true;
                case IRR_VAR:
                    val = m_ivar;
                    return true;
                case SI_CORR:
                    val = m_sicorr;
                    return true;
            }
            val = double.NaN;
            return false;
        }

        public IList<string> Warnings
        {
            // The shared empty array is returned, so there are never any warnings.
            get { return EMPTY; }
        }
    }
}
