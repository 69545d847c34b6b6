using System;
using SA = CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Design;
using System.IO;
using log4net;
using CylaTec.SeasonalAdjustment;
using TSSXml.SA;

namespace CylaTec.TSOutputs
{
	/// <summary>
	/// Txt output factory class.
	/// </summary>

	public class TxtOutputFactory : ISAOutputFactory
	{
		/// <summary>
		/// Returns the default instance of the Txt output factory.
		/// </summary>

		public static readonly TxtOutputFactory Default = new TxtOutputFactory();

		private TxtSAOutputConfiguration m_config;
		private bool m_enabled = true;

		/// <summary>
		/// Creates the default instance of Txt output factory.
		/// </summary>

		private TxtOutputFactory()
		{
			//load from the configuration file (serialization
			var cfg = global::TSOutputs.Settings2.Default.DefaultTxtSAOutputConfiguration;

			//create default
			if (cfg == null) cfg = new TxtSAOutputConfiguration();

			//keep as default configuration
			m_config = cfg;
		}

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public TxtOutputFactory(TxtSAOutputConfiguration config)
		{
			m_config = config;
		}

		/// <summary>
		/// Gets the configuration.
		/// </summary>

		public TxtSAOutputConfiguration Configuration
		{
			get
			{
				return m_config;
			}
		}

		#region ISAOutputFactory Members

		/// <summary>
		/// Gets the name.
		/// </summary>

		public string Name
		{
			get
			{
				return "Txt series";
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>

		public string Description
		{
			get
			{
				return "Txt output";
			}
		}

		/// <summary>
		/// Gets if it is available.
		/// </summary>

		public bool IsAvailable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets or sets if it is enabled.
		/// </summary>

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

		/// <summary>
		/// Gets and sets the configuration.
		/// </summary>

		public object Properties
		{
			get
			{
				return m_config.Clone();
			}
			set
			{
				var config = value as TxtSAOutputConfiguration;
				if (config != null)
				{
					m_config = (TxtSAOutputConfiguration)config.Clone();
				}
			}
		}

		/// <summary>
		/// Creates using the defined propertes or using local properties if the parameter is null.
		/// </summary>
		public ISAOutputInstance Create(object properties)
		{
			if (properties == null) return new TxtOutput(m_config);
			var config = properties as TxtSAOutputConfiguration;
			if (config == null) return null;
			return new TxtOutput(config);
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Save properties.
		/// </summary>

		public void Dispose()
		{
			//save the settings only if it is the default one
			if (this == Default)
			{
				global::TSOutputs.Settings2.Default.DefaultTxtSAOutputConfiguration = m_config;
				global::TSOutputs.Settings2.Default.Save();
			}
		}

		#endregion

	}

	/// <summary>
	/// Folder based output.
	/// </summary>

	public class TxtOutput : Folders<TxtOutputFactory>, ISAOutputInstance
	{
		public readonly static ILog LOGGER = LogManager.GetLogger(typeof(TxtOutputFactory));
		private int m_id = 0;
		private bool m_orig = true;
		private bool m_sa = true;
		private bool m_seas = true;
		private bool m_trend = true;
		private bool m_irr = true;
		private bool m_enabled = true;

		/// <summary>
		/// Initializes the instance.
		/// </summary>

		public TxtOutput(TxtSAOutputConfiguration config)
		{
			// Only these flags are copied; the configuration's calendar-corrected setting has no
			// effect on text output.
			SubFolder = config.Folder;
			m_orig = config.SaveOriginal;
			m_sa = config.SaveSA;
			m_seas = config.SaveSeas;
			m_trend = config.SaveTrend;
			m_irr = config.SaveIrregular;
		}

		/// <summary>
		/// Indicates if the original series shall be saved.
		/// </summary>

		public bool SaveOriginal
		{
			get
			{
				return m_orig;
			}
			set
			{
				m_orig = value;
			}
		}

		/// <summary>
		/// Indicates if the sa series shall be saved.
		/// </summary>

		public bool SaveSA
		{
			get
			{
				return m_sa;
			}
			set
			{
				m_sa = value;
			}
		}

		/// <summary>
		/// Indicates if the seasonal component shall be saved.
		/// </summary>

		public bool SaveSeas
		{
			get
			{
				return m_seas;
			}
			set
			{
				m_seas = value;
			}
		}

		/// <summary>
		/// Indicates if the trend shall be saved.
		/// </summary>

		public bool SaveTrend
		{
			get
			{
				return m_trend;
			}
			set
			{
				m_trend = value;
			}
		}

		/// <summary>
		/// Indicates if the irregular component shall be saved.
		/// </summary>

		public bool SaveIrregular
		{
			get
			{
				return m_irr;
			}
			set
			{
				m_irr = value;
			}
		}

		/// <summary>
		/// Writes a dta file
		/// </summary>

		public static void Write(string folder, string name, string sname, TSData s)
		{
			// A missing component writes no file at all.
			if (s == null) return;

			try
			{
				//create the folder if if it does not exist
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}

				//full name
				string file = Path.Combine(folder, name);

				//set the extension
				file = Path.ChangeExtension(file, "dta");

				//write the file
				using (StreamWriter w = new StreamWriter(file))
				{
					// File layout: name line, then "length year period frequency", then one value
					// per line. Start.Position is zero based, so the first period is written one
					// based: a series starting in March gives position 2 written as 3.
					w.Write(sname);
					w.WriteLine();
					w.Write(s.Length);
					w.Write(" ");
					w.Write(s.Start.Year);
					w.Write(" ");

					w.Write(s.Start.Position + 1);
					w.Write(" ");
					w.Write(s.Frequency);

					for (int i = 0; i < s.Length; ++i)
					{
						w.WriteLine();
						// NaN is written as -99999 so every line stays numeric.
						if (double.IsNaN(s[i]))
							w.Write(-99999);
						else
							w.Write(s[i]);
					}

					w.Close();
				}

			}
			catch (Exception e)
			{
				// Write failures are only logged, so one bad file does not stop the other
				// components or series.
				LOGGER.Info(e);
			}
		}

		#region ISAOutputInstance Members

		/// <summary>
		/// Start method.
		/// </summary>

		public void Start(TSMoniker moniker)
		{
			// Numbering restarts at each run, so files from a new run overwrite those of the
			// previous one in the same folder.
			m_id = 0;
		}

		/// <summary>
		/// Process a series.
		/// </summary>

		public void Process(TS series, SA.ISASpecification method, SA.ISeasonalAdjustment results)
		{
			var summary = new DefaultSummary(series, results);
			// Files are named by running number plus a component suffix (s1o, s1t, s1s, s1sa, s1i)
			// rather than by series name.
			string id = "s" + (++m_id).ToString();
			if (summary != null)
			{
				LOGGER.Debug("writing " + id + " in " + Folder);
				if (m_orig && summary.Orig != null)
				{
					Write(Folder, id + "o", summary.Name, summary.Orig);
				}
				if (m_trend && summary.T != null)
				{
					Write(Folder, id + "t", summary.Name + " [T]", summary.T);
				}
				if (m_seas && summary.S != null)
				{
					Write(Folder, id + "s", summary.Name + " [S]", summary.S);
				}
				if (m_sa && summary.SA != null)
				{
					Write(Folder, id + "sa", summary.Name + " [SA]", summary.SA);
				}
				if (m_irr && summary.I != null)
				{
					Write(Folder, id + "i", summary.Name + " [I]", summary.I);
				}
			}
		}

		/// <summary>
		/// End method.
		/// </summary>

		public void End(TSMoniker moniker)
		{
			//nothing to do
		}

		/// <summary>
		/// Gets if it is available.
		/// </summary>

		public bool IsAvailable
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		#region INamedObject Members

		public string Name
		{
			get { return "Text"; }
		}

		#endregion
	}
}
