/*
 * Creates CSV output instances and holds the configuration they use by default. The shared Default
 * instance starts from the configuration saved in application settings, or a fresh one if none is
 * saved, and writes its current configuration back to the settings when disposed.
 */
using System;
using CylaTec.SeasonalAdjustment.SAProcessing;
using TSOutputs;

namespace CylaTec.TSOutputs
{
    public class CsvOutputFactory : ISAOutputFactory, IDisposable
    {
        public static readonly CsvOutputFactory Default = new CsvOutputFactory();
        CsvSAOutputConfiguration m_config;
        bool m_enabled = true;

        private CsvOutputFactory()
        {
            CsvSAOutputConfiguration config = Settings2.Default.DefaultCsvSAOutputConfiguration;
            if (config == null)
                config = new CsvSAOutputConfiguration();
            m_config = config;
        }

        public CsvOutputFactory(CsvSAOutputConfiguration config)
        {
            // Unlike the Properties setter, this stores the given object itself, so later changes
            // made by the caller are seen by this factory.
            m_config = config;
        }

        public CsvSAOutputConfiguration Configuration
        {
            get { return m_config; }
        }

        public string Name
        {
            get { return "Csv"; }
        }

        public string Description
        {
            get { return "Csv output"; }
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        public bool IsEnabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
            }
        }

        public object Properties
        {
            get
            {
                // Returns a copy, so editing the result has no effect until it is assigned back.
                return m_config.Clone();
            }
            set
            {
                CsvSAOutputConfiguration cfg = value as CsvSAOutputConfiguration;
                if (cfg != null)
                    m_config = (CsvSAOutputConfiguration)cfg.Clone();
            }
        }

        public ISAOutputInstance Create(object properties)
        {
            if (properties == null)
                return new CsvOutput(m_config);
            CsvSAOutputConfiguration cfg = properties as CsvSAOutputConfiguration;
            // Properties of any other type produce no instance, while null properties fall back to
            // the factory's own configuration.
            if (cfg == null)
                return null;
            return new CsvOutput(cfg);
        }

        public void Dispose()
        {
            // Only the shared Default instance persists its configuration; other factories save
            // nothing.
            if (this == Default)
            {
                Settings2.Default.DefaultCsvSAOutputConfiguration = m_config;
                Settings2.Default.Save();
            }
        }
    }
}
