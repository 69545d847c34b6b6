/*
 * Collects per-series seasonal adjustment results during a run and writes them into one
 * spreadsheet file when the run ends. The factory clones its configuration for each instance and
 * defers building the spreadsheet engine to a lambda. Start clears earlier summaries and fixes the
 * target path, and Process stores one DefaultSummary per series. End then groups the chosen
 * components into sheets according to the layout and writes them through TSHelper.AddSheet. End
 * relies on the path set by Start, so Start must come first, and write errors are logged, not
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Diagnostics;
using log4net;
using TSSXml.SA;
using System.IO;
using Spreadsheet;

namespace CylaTec.TSOutputs
{
	/// <summary>
	/// Extension helpers that lay out a TSTable in a sheet, with dates and headers around the data.
	/// </summary>
	internal static class TSHelper
	{
		public static ICell SetRowValues(this ICell cell, TSDomain domain)
		{
			// Each period is written as the DateTime of its first day, one cell per period along
			// the row.
			cell.SetRowValues(domain.Length, j => (CellValue)domain[j].FirstDay.ToDateTime());
			return cell;
		}
		public static ICell SetColumnValues(this ICell cell, TSDomain domain)
		{
			cell.SetColumnValues(domain.Length, i => (CellValue)domain[i].FirstDay.ToDateTime());
			return cell;
		}
		/// <summary>
		/// Row 0 from column 1 holds headers0, row 1 from column 1 holds headers1, column 0 from
		/// row 2 holds the period dates, and data starts at cell (2,1). When verticalOrientation is
		/// false, all writes go through sheet.Inv() rather than the sheet itself.
		/// </summary>
		public static ISheet AddSheet(this IBook curBook, string sheetName, string[] headers0, string[] headers1, TSTable table, bool verticalOrientation)
		{
			ISheet sheet = curBook.CreateSheet(sheetName);
			var oSheet = (verticalOrientation) ? sheet : sheet.Inv();
			oSheet[0, 1].SetRowValues(headers0);
			oSheet[1, 1].SetRowValues(headers1);
			oSheet[2, 0].SetColumnValues(table.Domain);
			// Cells whose TableInfo is not Valid are written as empty strings, so missing values
			// leave blank cells rather than numbers.
			oSheet[2, 1, 1 + table.Domain.Length, table.SeriesCount].SetValues(
				(i, j) => table.DataInfo(i, j) != TableInfo.Valid
					? (CellValue)string.Empty
					: (CellValue)table.Data(i, j));
			return sheet;
		}
	}

	/// <summary>
	/// Per-series snapshot used by both the spreadsheet and text outputs. When sadj is null, every
	/// component stays null and only Name and Orig are set.
	/// </summary>
	public class DefaultSummary
	{

		public readonly TSData Orig, T, S, I, SA, YCal;
		public readonly string Name;
		public string XmlModel;

		public DefaultSummary(TS s, ISeasonalAdjustment sadj)
		{
			Name = s.Moniker.Name;
			Orig = s.TSData;
			if (sadj != null)
			{
				T = sadj.Series(SAComponentType.T);
				S = sadj.Series(SAComponentType.S);
				SA = sadj.Series(SAComponentType.SA);
				I = sadj.Series(SAComponentType.I);
				YCal = sadj.Series(SAComponentType.YCal);
			}
		}

		/// <summary>
		/// XmlModel is left unchanged when no XML form exists for spec. Serialization exceptions
		/// are not caught here, so they propagate to Process.
		/// </summary>
		public void SetModel(ISASpecification spec)
		{
			var sprec = AbstractXmlSASpecification.Create(spec);
			if (sprec != null)
			{
				StringWriter w = new StringWriter();
				sprec.Serialize(w);
				w.Flush();
				XmlModel = w.ToString();
			}
		}
	}

	/// <summary>
	/// Excel output factory class.
	/// </summary>

	public class SpreadsheetOutputFactory : ISAOutputFactory
	{
		/// <summary> 
		/// Returns the default instance of the Excel spreadsheet output factory. 
		/// </summary>

		public static readonly SpreadsheetOutputFactory Default = new SpreadsheetOutputFactory();

		private SpreadsheetOutputConfiguration m_config;
		private bool m_enabled = true;

		/// <summary>
		/// Creates the default instance of the Excel spreadsheet output factory.
		/// </summary>

		private SpreadsheetOutputFactory()
		{
			// Loads the configuration persisted in application settings, and falls back to a fresh
			// configuration with default values when nothing was saved.
			m_config = global::TSOutputs.Settings2.Default.DefaultSpreadsheetOutputConfiguration;

			if (m_config == null)
			{
				m_config = new SpreadsheetOutputConfiguration();
			}
		}

		/// <summary>
		/// Initializes the instance.
		/// </summary>

		public SpreadsheetOutputFactory(SpreadsheetOutputConfiguration config)
		{
			m_config = config;
		}

		/// <summary>
		/// Gets configuration.
		/// </summary>

		public SpreadsheetOutputConfiguration Configuration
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
				return "Excel";
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>

		public string Description
		{
			get
			{
				return "Excel Output";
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
		/// Gets a clone of the configuration.
		/// </summary>

		public object Properties
		{
			get
			{
				// Returns a copy, so callers who edit it do not change the factory's
				// configuration. The setter ignores null and values of any other type.
				return m_config.Clone();
			}
			set
			{
				var config = value as SpreadsheetOutputConfiguration;

				if (config != null)
				{
					m_config = (SpreadsheetOutputConfiguration)config.Clone();
				}
			}
		}

		/// <summary>
		/// Creates using the defined propertes or using local properties if the parameter is null.
		/// </summary>
		public ISAOutputInstance Create(object properties)
		{
			// A null argument selects the factory's own configuration. A non-null argument of
			// another type makes Create return null.
			var clone = m_config;

			if (properties != null)
			{
				clone = properties as SpreadsheetOutputConfiguration;
			}

			if (clone == null)
			{
				return null;
			}

			// The lambda defers creating the spreadsheet engine until CloneConfig calls it, once
			// per instance.
			Func<Spreadsheet.ISpreadsheet> f = () =>
				OfficeInteropSA.OfficeInteropSpreadsheet.Create(new System.Globalization.CultureInfo("en-US"), "xlExcel7");


			// The configuration is cloned again here, so the instance never shares it with the
			// factory or the caller.
			return SpreadsheetOutput.CloneConfig(f, clone);
		}

		#endregion

		#region IDisposable Members


		/// <summary>
		/// Save properties in xml file.
		/// </summary>

		public void Dispose()
		{
			// Only the shared default instance writes its configuration back to the settings store
			// on disposal.
			if (this == Default)
			{
				global::TSOutputs.Settings2.Default.DefaultSpreadsheetOutputConfiguration = m_config;
				global::TSOutputs.Settings2.Default.Save();
			}
		}

		#endregion

	}

	/// <summary>
	/// Excel output class.
	/// </summary>

	public class SpreadsheetOutput : ISAOutputInstance
	{
		public readonly static ILog LOGGER = LogManager.GetLogger(typeof(SpreadsheetOutput));
		protected readonly ISpreadsheet spreadsheet;
		/// <summary>
		/// Filled by Process and cleared by Start; End writes whatever has been collected since the
		/// last Start.
		/// </summary>
		protected readonly IList<DefaultSummary> m_summaries;
		private bool m_enabled = true;
		protected SpreadsheetOutputConfiguration config = null;
		protected string spreadsheetFile = null;


		public static SpreadsheetOutput CloneConfig(Func<Spreadsheet.ISpreadsheet> factory, SpreadsheetOutputConfiguration config)
		{
			return new SpreadsheetOutput(factory(), (SpreadsheetOutputConfiguration)config.Clone());
		}

		public SpreadsheetOutput(ISpreadsheet spreadsheet, SpreadsheetOutputConfiguration config)
		{
			this.spreadsheet = spreadsheet;
			this.m_summaries = new List<DefaultSummary>();
			this.config = config;
		}

		/// <summary>
		/// A component is included only if its flag is set and the series exists. The keys become
		/// sheet names or header labels: for example, with only SaveOriginal and SaveSA set, the
		/// result holds "Orig" and "SA".
		/// </summary>
		protected IDictionary<string, TSData> GetData(DefaultSummary summary)
		{
			var data = new Dictionary<string, TSData>();
			if (config.SaveOriginal && summary.Orig != null) data.Add("Orig", summary.Orig);
			if (config.SaveTrend && summary.T != null) data.Add("T", summary.T);
			if (config.SaveSeas && summary.S != null) data.Add("S", summary.S);
			if (config.SaveSA && summary.SA != null) data.Add("SA", summary.SA);
			if (config.SaveIrregular && summary.I != null) data.Add("I", summary.I);
			if (config.SaveYC && summary.YCal != null) data.Add("YCal", summary.YCal);
			return data;
		}

		#region ISAOutputInstance Members


		public void End(TSMoniker moniker)
		{
			try
			{
				LOGGER.Info("Writing " + spreadsheetFile);
				Func<DefaultSummary, string> name = o => o.Name;
				using (var workbook = spreadsheet.CreateBook(spreadsheetFile))
				{
					switch (config.Layout)
					{
						case SpreadsheetLayout.ByComponent:
							// One sheet per component key, with one column per series headed by
							// the series name. For example, series A and B with Orig and SA
							// selected give sheets "Orig" and "SA", each with columns A and B.
							var components = new Dictionary<string, IList<NamedItem<TSData>>>();
							foreach (var s in m_summaries)
							{
								var data = GetData(s);
								foreach (var d in data)
								{
									IList<NamedItem<TSData>> list = null;
									if (!components.TryGetValue(d.Key, out list))
									{
										list = new List<NamedItem<TSData>>();
										components.Add(d.Key, list);
									}
									list.Add(new NamedItem<TSData>(s.Name, d.Value));
								}
							}
							foreach (var d in components)
							{
								List<string> names = new List<string>();
								TSTable table = new TSTable();
								foreach (var item in d.Value)
								{
									names.Add(item.Name);
									table.Insert(-1, item.Item);
								}
								workbook.AddSheet(d.Key, new[] { d.Key }, names.ToArray(), table, config.VerticalOrientation);
							}
							break;

						// One sheet per summary, named "Series0", "Series1" and so on by list
						// index. The first header row holds the series name and the second the
						// component keys. A series with no selected components still gets a sheet.
						case SpreadsheetLayout.BySeries:
							for (int i = 0; i < m_summaries.Count; ++i)
							{
								DefaultSummary summary = m_summaries[i];
								IList<string> headers = new List<string>();
								TSTable table = new TSTable();
								foreach (KeyValuePair<string, TSData> kvp in GetData(summary))
								{
									headers.Add(kvp.Key);
									table.Insert(-1, kvp.Value);
								}
								workbook.AddSheet("Series" + i.ToString(), new string[] { name(summary) }, headers.ToArray(), table, config.VerticalOrientation);
							}
							break;

						// All selected components of all series go side by side in one sheet. The
						// series name is placed over the first of its columns and padded with ""
						// for the rest, so the two header rows line up. For example, A with Orig,
						// T and S gives "A","","" over "Orig","T","S". A series with no data adds
						// no columns.
						case SpreadsheetLayout.OneSheet:
							IList<string> seriesNames = new List<string>();
							IList<string> componentNames = new List<string>();
							TSTable sheetTable = new TSTable();
							foreach (DefaultSummary summary in m_summaries)
							{
								var data = GetData(summary);
								if (data.Count > 0)
									seriesNames.Add(name(summary));
								foreach (KeyValuePair<string, TSData> kvp in data)
								{
									componentNames.Add(kvp.Key);
									sheetTable.Insert(-1, kvp.Value);
								}
								for (int i = 1; i < data.Count; ++i)
									seriesNames.Add("");
							}
							workbook.AddSheet("Series", seriesNames.ToArray(), componentNames.ToArray(), sheetTable, config.VerticalOrientation);
							break;
					}
				}
			}
			catch (Exception e)
			{
				LOGGER.Error(e);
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
		/// Processes a series.
		/// </summary>
		public void Process(TS series, ISASpecification method, ISeasonalAdjustment results)
		{
			DefaultSummary summary = new DefaultSummary(series, results);
			// The model XML is built only when SaveModel is set. A null results argument yields a
			// summary with only the original series.
			if (config.SaveModel) summary.SetModel(method);
			m_summaries.Add(summary);
		}

		/// <summary>
		/// Gets or sets the configuration properties.
		/// </summary>

		public object Properties
		{
			get
			{
				// Returns the live configuration, not a copy, so changes made through it affect
				// later End calls.
				return config;
			}
			set
			{
				config = value as SpreadsheetOutputConfiguration;
			}
		}
		/// <summary>
		/// Returns the name of the file based on the configuration and the provided source.
		/// </summary>
		private string FileName(TSMoniker moniker)
		{
			// For example, Id "abc", an empty Folder and Source "src" give <temp
			// path>\src\abc.xls. A null or empty Id becomes "demetra", and any extension in Id is
			// replaced, so "data.csv" becomes "data.xls".
			string name = moniker.Id; //the id
			if (name == null || name.Length == 0)
			{
				name = "demetra";
			}

			//the folder
			string folder = config.Folder;
			if (folder == null || folder.Length == 0)
			{
				folder = Path.GetTempPath();
			}

			//reduced to the source
			if (moniker.Source != null)
			{
				folder = Path.Combine(folder, moniker.Source);
			}
			//create the folder if it does not exist
			if (!Directory.Exists(folder))
			{
				// The folder is created up front so that CreateBook in End can write into it.
				Directory.CreateDirectory(folder);
			}

			//the full name
			folder = Path.Combine(folder, name);

			//change the extension
			folder = Path.ChangeExtension(folder, "xls");

			return folder;
		}

		/// <summary>
		/// Starts a new processing.
		/// </summary>

		public void Start(TSMoniker moniker)
		{
			// Clearing here keeps each Start…End cycle limited to the series processed within it.
			m_summaries.Clear();
			spreadsheetFile = FileName(moniker);
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Releases the spreadsheet engine created by the factory lambda; the instance cannot
			// write after this.
			spreadsheet.Dispose();
		}

		#endregion

		#region ISAOutputInstance Members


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

		#endregion

		#region INamedObject Members

		public string Name
		{
			get { return "Excel"; }
		}

		#endregion
	}

}
