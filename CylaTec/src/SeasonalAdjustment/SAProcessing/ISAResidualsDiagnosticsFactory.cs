using System;
using System.ComponentModel;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Configuration of the quality of the residuals statistics in one object.
    /// </summary>
    [Serializable()]
    public class ResidualsDiagnosticsConfiguration : ICloneable
    {
        #region Settings

        /// <summary>
        /// Bad boundary for NIID test.
        /// </summary>
        public const double NBAD = 0.01;
        /// <summary>
        /// Uncertain boundary for NIID test.
        /// </summary>
        public const double NUNC = 0.1;
        /// <summary>
        /// Severe boundary for TD periodogram test
        /// </summary>
        public const double TDSEV = 0.001;
        /// <summary>
        /// Bad boundary for TD periodogram test
        /// </summary>
        public const double TDBAD = 0.01;

        /// <summary>
        /// Uncertain boundary for TD periodogram test
        /// </summary>
        public const double TDUNC = 0.1;

        /// <summary>
        /// Severe boundary for periodogram test on seasonalities
        /// </summary>
        public const double SSEV = 0.001;
        /// <summary>
        /// Bad boundary for periodogram test on seasonalities
        /// </summary>
        public const double SBAD = 0.01;

        /// <summary>
        /// Uncertain boundary for periodogram test on seasonalities
        /// </summary>
        public const double SUNC = 0.1;

        #endregion

        private double m_NormalityBad = NBAD;
        private double m_NormalityUncertain = NUNC;
        private double m_SpecTDSevere = TDSEV;
        private double m_SpecTDBad = TDBAD;
        private double m_SpecTDUncertain = TDUNC;
        private double m_SpecSeasSevere = SSEV;
        private double m_SpecSeasBad = SBAD;
        private double m_SpecSeasUncertain = SUNC;

        private bool m_Enabled = true;

        /// <summary>
        /// Default constructor. Default values are assigned
        /// </summary>
        public ResidualsDiagnosticsConfiguration()
        {
        }

        /// <summary>
        /// Enabled
        /// </summary>
        [DefaultValue(true)]
        [Description("Enable or not the diagnostic")]
        [Category("Appearance")]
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

        /// <summary>
        /// NIID uncertain bound
        /// </summary>
        [DefaultValue(NUNC)]
        [Description("Uncertain")]
        [Category("NIID test")]
        [DisplayName("Uncertain")]
        public double NIIDUncertain
        {
            get
            {
                return m_NormalityUncertain;
            }
            set
            {
                m_NormalityUncertain = value;
            }
        }
        /// <summary>
        /// NIID bad bound
        /// </summary>
        [DefaultValue(NBAD)]
        [Description("Bad")]
        [Category("NIID test")]
        [DisplayName("Bad")]
        public double NIIDBad
        {
            get
            {
                return m_NormalityBad;
            }
            set
            {
                m_NormalityBad = value;
            }
        }


        /// <summary>
        /// Spectral uncertain bound for TD freq
        /// </summary>
        [DefaultValue(TDUNC)]
        [Description("Uncertain")]
        [Category("Spectral test on trading days frequencies")]
        [DisplayName("Uncertain")]
        public double SpecTDUncertain
        {
            get
            {
                return m_SpecTDUncertain;
            }
            set
            {
                m_SpecTDUncertain = value;
            }
        }
        /// <summary>
        /// Spectral bad bound for TD freq
        /// </summary>
        [DefaultValue(TDBAD)]
        [Description("Bad")]
        [Category("Spectral test on trading days frequencies")]
        [DisplayName("Bad")]
        public double SpecTDBad
        {
            get
            {
                return m_SpecTDBad;
            }
            set
            {
                m_SpecTDBad = value;
            }
        }
        /// <summary>
        /// Spectral severe bound for TD freq
        /// </summary>
        [DefaultValue(TDSEV)]
        [Description("Severe")]
        [Category("Spectral test on trading days frequencies")]
        [DisplayName("Severe")]
        public double SpecTDSevere
        {
            get
            {
                return m_SpecTDSevere;
            }
            set
            {
                m_SpecTDSevere = value;
            }
        }

        /// <summary>
        /// Spectral uncertain bound for seasonality freqs
        /// </summary>
        [DefaultValue(SUNC)]
        [Description("Uncertain")]
        [Category("Spectral test on seasonal frequencies")]
        [DisplayName("Uncertain")]
        public double SpecSeasUncertain
        {
            get
            {
                return m_SpecSeasUncertain;
            }
            set
            {
                m_SpecSeasUncertain = value;
            }
        }
        /// <summary>
        /// Spectral bad bound for seasonal freqs
        /// </summary>
        [DefaultValue(SBAD)]
        [Description("Bad")]
        [Category("Spectral test on seasonal frequencies")]
        [DisplayName("Bad")]
        public double SpecSeasBad
        {
            get
            {
                return m_SpecSeasBad;
            }
            set
            {
                m_SpecSeasBad = value;
            }
        }
        /// <summary>
        /// Spectral severe bound for seasonal freqs
        /// </summary>
        [DefaultValue(SSEV)]
        [Description("Severe")]
        [Category("Spectral test on seasonal frequencies")]
        [DisplayName("Severe")]
        public double SpecSeasSevere
        {
            get
            {
                return m_SpecSeasSevere;
            }
            set
            {
                m_SpecSeasSevere = value;
            }
        }
        /// <summary>
        /// Clonning functionality...
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Checks bounds for constitency.... If anything is wrong in there, this
        /// will end in an exception which is commited by the SA settings object.
        /// </summary>
        public void Check()
        {
            // Bounds must satisfy 0 < severe <= bad <= uncertain <= 1, because the tests compare
            // p-values against them in that order.
            if (m_SpecTDSevere > m_SpecTDBad || m_SpecTDBad > m_SpecTDUncertain || m_SpecTDUncertain > 1 || m_SpecTDSevere <= 0)
            {
                throw new BaseException("TDPeriodogramBounds", "Invalid settings in td periodogram diagnostics");
            }
            if (m_SpecSeasSevere > m_SpecSeasBad || m_SpecSeasBad > m_SpecSeasUncertain || m_SpecSeasUncertain > 1 || m_SpecSeasSevere <= 0)
            {
                throw new BaseException("SeasPeriodogramBounds", "Invalid settings in seas periodogram diagnostics");
            }
            // Normality has only two bounds: 0 < bad <= uncertain <= 1.
            if (m_NormalityBad > m_NormalityUncertain || m_NormalityUncertain > 1 || m_NormalityBad <= 0)
            {
                throw new BaseException("NIIDBounds", "Invalid settings in normality diagnostics");
            }
        }
    }
    /// <summary>
    /// Residuals diagnostic factory which creates the diagnostic instances (once the regarima finishes.)
    /// </summary>
    public class ResidualsDiagnosticsFactory : ISADiagnosticsFactory, IDisposable
    {
        /// <summary>
        /// Default instance, initialized with the saved configuration.
        /// </summary>
        public static readonly ResidualsDiagnosticsFactory Default = new ResidualsDiagnosticsFactory();


        /// <summary>
        /// Configuration of the residual diagnostics
        /// </summary>
        private ResidualsDiagnosticsConfiguration m_config;
        /// <summary>
        /// Private initialize the creator with the default configuration
        /// </summary>
        private ResidualsDiagnosticsFactory()
        {
            // The persisted configuration wins; defaults are used only when nothing has been saved
            // yet.
            ResidualsDiagnosticsConfiguration config = Settings1.Default.ResidualsDiagnosticsConfiguration;
            if (config == null)
            {
                config = new ResidualsDiagnosticsConfiguration();
            }
            // The Default instance shares the settings object rather than a copy, so changes
            // through IsEnabled reach what Dispose saves.
            m_config = config;
        }
        /// <summary>
        /// Public constructor for configuration of the residual diagnostics.
        /// </summary>
        /// <param name="config">config</param>
        public ResidualsDiagnosticsFactory(ResidualsDiagnosticsConfiguration config)
        {
            // The given configuration is stored as is, without Check and without a copy.
            m_config = config;
        }
        /// <summary>
        /// Configuration of the ResidualsDiagnostics
        /// </summary>
        public ResidualsDiagnosticsConfiguration Configuration { get { return m_config; } }
        /// <summary>
        /// Name of the diagnostics
        /// </summary>
        public string Name
        {
            get { return "Regarima residuals"; }
        }
        /// <summary>
        /// Description of the diagnostics
        /// </summary>
        public string Description
        {
            get { return "Regarima residuals"; }
        }

        /// <summary>
        /// Whether residual diagnotics should be processed or not.
        /// </summary>
        public bool IsEnabled
        {
            get { return m_config.Enabled;  }
            set { m_config.Enabled = value; }
        }

        /// <summary>
        /// Access to the configuration of the ResidualsDiagnostic
        /// </summary>
        public object Properties
        {
            get
            {
                // A clone is handed out so that edits to the returned object do not change the
                // factory until they are assigned back.
                return (ResidualsDiagnosticsConfiguration) m_config.Clone();
            }
            set
            {
                // Values that are not a ResidualsDiagnosticsConfiguration are ignored without
                // error.
                ResidualsDiagnosticsConfiguration p = value as ResidualsDiagnosticsConfiguration;
                if (p != null)
                {
                    // Check throws before assignment, so invalid bounds leave the current
                    // configuration unchanged.
                    p.Check();
                    // The factory stores its own copy, so later edits to p do not affect it.
                    m_config = (ResidualsDiagnosticsConfiguration) p.Clone();
                }
            }
        }
        /// <summary>
        /// Create the diagnostic (given an estimated model)
        /// </summary>
        /// <param name="rslts">estimated model</param>
        /// <returns></returns>
        public ISAQualityDiagnostics Create(ISeasonalAdjustment rslts)
        {
            // This returns null when the results have no regarima preprocessing or when
            // construction throws.
            return ResidualsDiagnostics.Create(m_config, rslts);
        }

        /// <summary>
        /// Save configuration when needed (when the default instance is disposed...)
        /// </summary>
        public void Dispose()
        {
            // Only the shared Default instance persists its configuration; instances built from an
            // explicit configuration never save.
            if (this == Default)
            {
                Settings1.Default.ResidualsDiagnosticsConfiguration = m_config;
                Settings1.Default.Save();
            }
        }
    }
}
