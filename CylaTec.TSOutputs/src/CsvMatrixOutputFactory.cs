/*
 * Supplies CSV matrix outputs to the processing framework. Default is a shared instance whose
 * configuration holds the default item list. The framework can read a copy of that configuration
 * through Properties, replace it with a copy of an edited one, and call Create to get a
 * CsvMatrixOutput for a run.
 */
using System;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Information;
using CylaTec.Fmt;
using log4net;

namespace CylaTec.TSOutputs
{
    public class CsvMatrixOutputFactory : ISAOutputFactory
    {
        public static readonly CsvMatrixOutputFactory Default = new CsvMatrixOutputFactory();

        private CsvMatrixOutputConfiguration m_config;
        private bool m_enabled = true;

        #region constructors
        private CsvMatrixOutputFactory()
        {
            CsvMatrixOutputConfiguration config = null;
            if (config == null)
                config = new CsvMatrixOutputConfiguration();
            m_config = config;
        }

        /// <summary>
        /// Keeps the given object itself, so later changes by the caller show through Configuration
        /// and Create.
        /// </summary>
        public CsvMatrixOutputFactory(CsvMatrixOutputConfiguration config)
        {
            m_config = config;
        }

        #endregion

        #region Properties

        public CsvMatrixOutputConfiguration Configuration
        {
            get { return m_config; }
        }

        #endregion


        #region ISAOutputFactory Membres

        public string Name
        {
            get { return "Csv matrix"; }
        }

        public string Description
        {
            get { return "Csv matrix output"; }
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        public bool IsEnabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public object Properties
        {
            get { return m_config.Clone(); }
            // Values that are not a CsvMatrixOutputConfiguration, including null, are ignored
            // without error.
            set
            {
                CsvMatrixOutputConfiguration cfg = value as CsvMatrixOutputConfiguration;
                if (cfg != null)
                    m_config = (CsvMatrixOutputConfiguration)cfg.Clone();
            }
        }

        /// <summary>
        /// Null properties fall back to the factory's own configuration. An object of any other
        /// type yields null instead of an instance. The output clones whichever configuration it
        /// receives.
        /// </summary>
        public ISAOutputInstance Create(object properties)
        {
            if (properties == null)
                return new CsvMatrixOutput(m_config);
                        
            CsvMatrixOutputConfiguration cfg = properties as CsvMatrixOutputConfiguration;
            if (cfg == null)
                return null;
            
            return new CsvMatrixOutput(cfg);
        }

        #endregion

        #region IDisposable Membres

        public void Dispose()
        {
        }

        #endregion

    }
}
