/*
 * Supplies ODBC outputs and keeps the shared Default factory's configuration in application
 * settings. The private constructor loads it from Settings2, or uses a new configuration when none
 * is stored. Dispose on Default writes the current configuration back and saves it. Create hands
 * out an ODBCOutput only if that output can reach its DSN.
 */
using System;
using log4net;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.TSOutputs
{
	public class ODBCOutputFactory : ISAOutputFactory
	{
		public static readonly ODBCOutputFactory Default = new ODBCOutputFactory();

		private ODBCSAOutputConfiguration m_config;
		private bool m_enabled = true;

		/// <summary>
		/// Stores the given configuration itself, without a copy.
		/// </summary>
		public ODBCOutputFactory(ODBCSAOutputConfiguration config)
		{
			m_config = config ;
		}

		private ODBCOutputFactory() {
			ODBCSAOutputConfiguration config = global::TSOutputs.Settings2.Default.DefaultODBCSAOutputConfiguration;
			if (config == null)
				config = new ODBCSAOutputConfiguration();
			m_config = config;
		}

		public ODBCSAOutputConfiguration Configuration
		{
			get { return m_config;}
		}

		#region ISAOutputFactory Membres

		public string Name
		{
			get { return "ODBC"; }
		}

		public string Description
		{
			get { return "Default ODBC output for seasonal adjustment"; }
		}

		public bool IsAvailable
		{
			get{ return true;}
		}

		public bool IsEnabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public object Properties
		{
			get { return m_config.Clone();}
			// Values of any other type, including null, are ignored.
			set {ODBCSAOutputConfiguration pvalue = value as ODBCSAOutputConfiguration;
				if (pvalue != null)
					m_config = (ODBCSAOutputConfiguration) pvalue.Clone();
			}
		}

		public ISAOutputInstance Create(object properties)
		{
			// Null properties mean the factory's own configuration. Any other type casts to null
			// and yields no output.
			ODBCSAOutputConfiguration config = m_config;
			if (properties != null)
				config = properties as ODBCSAOutputConfiguration;
			if (config == null)
				return null;

			// An unavailable probe instance is disposed here; null means the DSN could not be opened.
			ODBCOutput output = new ODBCOutput(config);
			if (output.IsAvailable)
				return output;
			output.Dispose();
			return null;
		}

		#endregion

		#region IDisposable Membres

		public void Dispose()
		{
			// Only the shared Default saves its configuration; other instances dispose without
			// effect.
			if (this == Default)
			{
				global::TSOutputs.Settings2.Default.DefaultODBCSAOutputConfiguration = m_config;
				global::TSOutputs.Settings2.Default.Save();
			}
		}

		#endregion
	}
}
