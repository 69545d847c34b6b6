/*
 * Grades the share of outliers found by the regarima pre-processing of an adjustment against three
 * increasing limits. OutliersDiagnosticsConfiguration holds the Uncertain, Bad and Severe shares.
 * OutliersDiagnosticsFactory keeps one configuration, exposes copies of it through Properties and
 * accepts a replacement only after Check; its Default instance writes the configuration back to
 * the application settings on Dispose. Each OutliersDiagnostics computes the share once, from the
 * outlier regressors and the length of the Y series, and refers to the configuration object the
 * factory held when it was created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Configuration of the outliers diagnostic: thresholds on the share of outliers in the
    /// series.
    /// </summary>
    [Serializable()]
    public class OutliersDiagnosticsConfiguration : ICloneable
    {
        internal const double UNC = 0.03;
        internal const double BAD = 0.05;
        internal const double SEVERE = 0.1;

        private bool m_Enabled = true;
        private double m_Uncertain = UNC;
        private double m_Bad = BAD;
        private double m_Severe = SEVERE;

        public OutliersDiagnosticsConfiguration()
        {
        }

        /// <summary>
        /// Requires 0 &lt; Uncertain &lt;= Bad &lt;= Severe &lt;= 1.
        /// </summary>
        public void Check()
        {
            // The limits are fractions of the observations, hence the upper bound of 1. Equal
            // limits are accepted and only empty the class between them.
            if (m_Uncertain <= 0 || m_Uncertain > m_Bad || m_Bad > m_Severe || m_Severe > 1.0)
                throw new BaseException("Invalid settings in outliers diagnostics");
        }

        [DefaultValue(true), Description("Enable or not the diagnostic")]
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        [DefaultValue(UNC), Category("Percentage of outliers"), Description("Uncertain")]
        public double Uncertain
        {
            get { return m_Uncertain; }
            set { m_Uncertain = value; }
        }

        [DefaultValue(BAD), Category("Percentage of outliers"), Description("Bad")]
        public double Bad
        {
            get { return m_Bad; }
            set { m_Bad = value; }
        }

        [DefaultValue(SEVERE), Category("Percentage of outliers"), Description("Severe")]
        public double Severe
        {
            get { return m_Severe; }
            set { m_Severe = value; }
        }

        public object Clone()
        {
            // All fields are value types, so the copy shares nothing with the source.
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Factory of the outliers diagnostic.
    /// </summary>
    public class OutliersDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        /// <summary>
        /// Built from the stored application settings; disposing it saves its configuration.
        /// </summary>
        public static readonly OutliersDiagnosticsFactory Default = new OutliersDiagnosticsFactory();

        private OutliersDiagnosticsConfiguration m_config;

        private OutliersDiagnosticsFactory()
        {
            OutliersDiagnosticsConfiguration cfg = Settings1.Default.OutliersDiagnosticsConfiguration;
            // When the stored setting is null, the defaults 0.03, 0.05 and 0.1 are used instead.
            if (cfg == null)
                cfg = new OutliersDiagnosticsConfiguration();
            m_config = cfg;
        }

        public OutliersDiagnosticsFactory(OutliersDiagnosticsConfiguration config)
        {
            m_config = config;
        }

        public OutliersDiagnosticsConfiguration Configuration
        {
            get { return m_config; }
        }

        #region ISADiagnosticsFactory Members

        public string Name
        {
            get { return OutliersDiagnostics.NAME; }
        }

        public string Description
        {
            get { return "Checks the number of outliers"; }
        }

        public bool IsEnabled
        {
            get { return m_config.Enabled; }
            set { m_config.Enabled = value; }
        }

        public object Properties
        {
            // A copy is returned, so changes to it take effect only when the object is assigned
            // back.
            get { return m_config.Clone(); }
            set
            {
                // Null and objects of another type are ignored. Check throws before the swap, so
                // invalid limits leave the current configuration untouched. Storing a clone cuts
                // the link with the caller's object.
                OutliersDiagnosticsConfiguration cfg = value as OutliersDiagnosticsConfiguration;
                if (cfg != null)
                {
                    cfg.Check();
                    m_config = (OutliersDiagnosticsConfiguration)cfg.Clone();
                }
            }
        }

        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            return OutliersDiagnostics.Create(m_config, rslts);
        }

        #endregion

        public void Dispose()
        {
            // Only the shared Default instance persists its configuration; instances built from an
            // explicit configuration save nothing.
            if (this == Default)
            {
                Settings1.Default.OutliersDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }
    }

    /// <summary>
    /// Share of outliers in the series, for the methods with a regarima pre-processing.
    /// </summary>
    public class OutliersDiagnostics : ISAQualityDiagnostics
    {
        public const string NAME = "Outliers";
        public const string NUMBER = "Number of outliers";

        private static readonly string[] g_tests = { NUMBER };
        private static readonly string[] EMPTY = new string[0];

        private readonly OutliersDiagnosticsConfiguration m_config;
        private readonly double m_share;

        /// <summary>
        /// Null when the results have no regarima pre-processing or no series.
        /// </summary>
        internal static OutliersDiagnostics Create(OutliersDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            IRegArimaSeasonalAdjustment regsa = rslts as IRegArimaSeasonalAdjustment;
            // Methods without a regarima model produce no diagnostic.
            if (regsa == null || regsa.PreProcessing == null || regsa.PreProcessing.RegArima == null)
                return null;
            TSData y = rslts.Series(SAComponentType.Y);
            // This check also keeps the division below from dividing by zero.
            if (y == null || y.Length == 0)
                return null;
            // Only regression variables of the outlier kind are counted. The cast to double avoids
            // integer division, which would give 0 for 5 outliers in 120 observations.
            int nout = regsa.PreProcessing.RegArima.X.Select<IOutlierVariable>().VariablesCount;
            return new OutliersDiagnostics(config, (double)nout / y.Length);
        }

        private OutliersDiagnostics(OutliersDiagnosticsConfiguration config, double share)
        {
            m_config = config;
            m_share = share;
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
            if (test != NUMBER)
                return SAQuality.Undefined;
            // The limits are tested from the highest down with strict comparisons, so a share
            // equal to a limit stays in the better class, the opposite of MDiagnostics. With the
            // defaults and 120 observations, 5 outliers (0.042) and 6 outliers (exactly 0.05) are
            // Uncertain, 7 (0.058) is Bad, 12 (exactly 0.1) is still Bad, and 13 (0.108) is
            // Severe.
            if (m_share > m_config.Severe)
                return SAQuality.Severe;
            if (m_share > m_config.Bad)
                return SAQuality.Bad;
            if (m_share > m_config.Uncertain)
                return SAQuality.Uncertain;
            return SAQuality.Good;
        }

        /// <summary>
        /// The value is the share of outliers (number of outliers / number of observations).
        /// </summary>
        public bool GetValue(string test, out double val)
        {
            if (test == NUMBER)
            {
                val = m_share;
                return true;
            }
            // NaN is the value for any test name other than NUMBER, and false tells the caller
            // there is no value.
            val = double.NaN;
            return false;
        }

        public IList<string> Warnings
        {
            get { return EMPTY; }
        }
    }
}
