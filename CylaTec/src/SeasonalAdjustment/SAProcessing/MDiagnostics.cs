/*
 * Grades the M-statistics Q and Q-M2 of an X12 adjustment against two limits.
 * MDiagnosticsConfiguration holds the Bad and Severe limits and checks them. MDiagnosticsFactory
 * keeps one configuration, hands out copies of it through Properties, and accepts a replacement
 * only after Check succeeds. The factory passes its current configuration object to
 * MDiagnostics.Create, which reads Q and Qm2 once from the results. A later Properties assignment
 * swaps in a new object, so diagnostics created earlier keep the limits they were built with,
 * while IsEnabled edits the current object in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CylaTec.SeasonalAdjustment.X12;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Configuration of the M-statistics diagnostic: thresholds on Q and Q-M2 (X12 results).
    /// </summary>
    [Serializable()]
    public class MDiagnosticsConfiguration : ICloneable
    {
        internal const double BAD = 1.0;
        internal const double SEVERE = 2.0;

        private bool m_Enabled = true;
        private double m_Bad = BAD;
        private double m_Severe = SEVERE;

        public MDiagnosticsConfiguration()
        {
        }

        /// <summary>
        /// Requires 0 &lt; Bad &lt;= Severe.
        /// </summary>
        public void Check()
        {
            // The defaults 1.0 and 2.0 pass. Bad equal to Severe is accepted but leaves no value
            // graded Bad, since Diagnostic tests val < Bad before val < Severe.
            if (m_Bad <= 0 || m_Bad > m_Severe)
                throw new BaseException("Invalid settings in M-statistics diagnostics");
        }

        [DefaultValue(true), Description("Enable or not the diagnostic")]
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        [DefaultValue(BAD), Category("M-statistics"), Description("Bad")]
        public double Bad
        {
            get { return m_Bad; }
            set { m_Bad = value; }
        }

        [DefaultValue(SEVERE), Category("M-statistics"), Description("Severe")]
        public double Severe
        {
            get { return m_Severe; }
            set { m_Severe = value; }
        }

        public object Clone()
        {
            // Every field is a bool or a double, so the shallow copy shares nothing with the
            // source.
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Factory of the M-statistics diagnostic.
    /// </summary>
    public class MDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        /// <summary>
        /// Built from the stored application settings; disposing it saves its configuration.
        /// </summary>
        public static readonly MDiagnosticsFactory Default = new MDiagnosticsFactory();

        private MDiagnosticsConfiguration m_config;

        private MDiagnosticsFactory()
        {
            MDiagnosticsConfiguration cfg = Settings1.Default.MDiagnosticsConfiguration;
            // When the stored setting is null, a configuration with the defaults 1.0 and 2.0 is
            // used instead.
            if (cfg == null)
                cfg = new MDiagnosticsConfiguration();
            m_config = cfg;
        }

        public MDiagnosticsFactory(MDiagnosticsConfiguration config)
        {
            m_config = config;
        }

        public MDiagnosticsConfiguration Configuration
        {
            get { return m_config; }
        }

        #region ISADiagnosticsFactory Members

        public string Name
        {
            get { return MDiagnostics.NAME; }
        }

        public string Description
        {
            get { return "Checks the M-statistics (Q, Q-M2) of X11"; }
        }

        public bool IsEnabled
        {
            get { return m_config.Enabled; }
            set { m_config.Enabled = value; }
        }

        public object Properties
        {
            // Callers get a copy, so editing the returned object changes nothing until it is
            // assigned back.
            get { return m_config.Clone(); }
            set
            {
                // Null and objects of another type are ignored silently. Check throws before the
                // assignment, so an invalid configuration leaves the current one in place. Storing
                // a clone keeps later edits to the caller's object from reaching the factory.
                MDiagnosticsConfiguration cfg = value as MDiagnosticsConfiguration;
                if (cfg != null)
                {
                    cfg.Check();
                    m_config = (MDiagnosticsConfiguration)cfg.Clone();
                }
            }
        }

        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            return MDiagnostics.Create(m_config, rslts);
        }

        #endregion

        public void Dispose()
        {
            // Only the shared Default instance writes back to the application settings; factories
            // built from an explicit configuration save nothing.
            if (this == Default)
            {
                Settings1.Default.MDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }
    }

    /// <summary>
    /// Q and Q-M2 statistics: below Bad is good, below Severe is bad, otherwise severe.
    /// </summary>
    public class MDiagnostics : ISAQualityDiagnostics
    {
        public const string NAME = "M-statistics";
        public const string Q = "Q";
        public const string Q2 = "Q-M2";

        private static readonly string[] g_tests = { Q, Q2 };
        private static readonly string[] EMPTY = new string[0];

        private readonly MDiagnosticsConfiguration m_config;
        private readonly double m_q, m_q2;

        /// <summary>
        /// Null for results without M-statistics (only X12 results have them).
        /// </summary>
        internal static MDiagnostics Create(MDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            X12Results x12 = rslts as X12Results;
            // Results of another method, or X12 results with no M-statistics, give no diagnostic
            // at all rather than one with undefined values.
            if (x12 == null || x12.MStatisticsCount == 0)
                return null;
            return new MDiagnostics(config, x12.Q, x12.Qm2);
        }

        private MDiagnostics(MDiagnosticsConfiguration config, double q, double q2)
        {
            m_config = config;
            m_q = q;
            m_q2 = q2;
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
            // Unknown test names give Undefined. With Bad 1.0 and Severe 2.0, Q = 0.8 is Good, Q =
            // 1.3 is Bad and Q = 2.0 is Severe. Both comparisons are strict, so a value equal to a
            // limit falls in the worse class.
            if (!GetValue(test, out val))
                return SAQuality.Undefined;
            if (val < m_config.Bad)
                return SAQuality.Good;
            if (val < m_config.Severe)
                return SAQuality.Bad;
            return SAQuality.Severe;
        }

        public bool GetValue(string test, out double val)
        {
            if (test == Q)
            {
                val = m_q;
                return true;
            }
            if (test == Q2)
            {
                val = m_q2;
                return true;
            }
            // NaN is the value reported for any test name other than Q or Q-M2.
            val = double.NaN;
            return false;
        }

        public IList<string> Warnings
        {
            get { return EMPTY; }
        }
    }
}
