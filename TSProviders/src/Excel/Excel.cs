/*
 * Keeps a process-wide registry of parsed workbook files and serves their sheets and series as
 * time series. Search folders come from saved settings at construction, can be replaced through
 * Configuration, and are written back on Dispose. LongFile and ShortFile convert between full file
 * paths and names relative to those folders or to the default folder under the user's Personal
 * folder. Add, Remove and Contains resolve names with LongFile and key the dataSources dictionary
 * by full path. Get loads a workbook on first request through LoadParserOnDemand, then looks up a
 * sheet and a series using the parts of the parsed moniker id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using log4net;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using TSProviders.Properties;

namespace TSProviders.Excel
{
    /// <summary>
    /// Holds the folder list that is exchanged through the provider's Configuration property; Paths
    /// serializes as an XML array named "paths".
    /// </summary>
    [Serializable]
    public class ExcelProviderConfiguration
    {
        public ExcelProviderConfiguration()
        {
        }

        [XmlArray("paths")]
        public string[] Paths
        {
            get
            {
                return m_paths;
            }
            set
            {
                m_paths = value;
            }
        }

        private string[] m_paths;

        /// <summary>
        /// Returns an empty string instead of the default type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    [Singleton("Instance")]
    public class ExcelProvider : ITSProvider, IDataSourceProvider<string>
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ExcelProvider));

        private static readonly string DEF_SUBFOLDER = Path.Combine("Data", "Excel");

        /// <summary>
        /// Default folder: Data then Excel under the user's Personal folder. ShortFile and LongFile
        /// search it after all configured folders.
        /// </summary>
        private static string DEF_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DEF_SUBFOLDER);

        #region Singleton

        public static ExcelProvider Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Created once by the static initializer; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly ExcelProvider _instance = new ExcelProvider();

        #endregion

        /// <summary>
        /// Search folders in priority order; LongFile and ShortFile try them first to last before
        /// DEF_FOLDER.
        /// </summary>
        private List<string> m_paths = new List<string>();

        #region Cstor

        /// <summary>
        /// Creates the default folder and copies saved paths as they are, without the
        /// trailing-separator trimming the Configuration setter does. Any exception from settings
        /// or directory creation is swallowed, so the singleton is always built.
        /// </summary>
        private ExcelProvider()
        {
            try
            {
                if (!Directory.Exists(DEF_FOLDER)) Directory.CreateDirectory(DEF_FOLDER);

                if (Settings.Default.ExcelPaths != null)
                {
                    for (int i = 0; i < Settings.Default.ExcelPaths.Count; i++)
                    {
                        m_paths.Add(Settings.Default.ExcelPaths[i]);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// The getter returns a copy of the list, so changes to the returned array don't reach the
        /// provider.
        /// </summary>
        public ExcelProviderConfiguration Configuration
        {
            get
            {
                return new ExcelProviderConfiguration
                {
                    Paths = m_paths.ToArray()
                };
            }
            set
            {
                // Cleared first, so a null configuration or null Paths leaves no search folders.
                m_paths.Clear();

                if ((value != null) && (value.Paths != null))
                {
                    string s;
                    foreach (string p in value.Paths)
                    {
                        if (!string.IsNullOrEmpty(p))
                        {
                            s = p;

                            // Drops one trailing separator, so "D:\xls\" is stored as "D:\xls".
                            // Null or empty entries were already skipped, so s[s.Length - 1]
                            // always has a character to read.
                            if (s[s.Length - 1] == Path.DirectorySeparatorChar) s = s.Substring(0, s.Length - 1);

                            m_paths.Add(s);
                        }
                    }
                }
            }
        }

        #region File

        /// <summary>
        /// Prefix match ignores case and must end at a folder separator; it needs the file to be
        /// strictly longer than the folder, so the folder itself never shortens to an empty name.
        /// </summary>
        private bool ShortFile(string file, string path, out string sfile)
        {
            // Example: file "C:\Data\a.xls" and path "C:\Data". The file is longer, the prefix
            // matches ignoring case, and file[7] is the separator, so sfile becomes "\a.xls" and
            // is then cut to "a.xls". A path of "C:\Dat" fails because file[6] is 'a', so sibling
            // folders sharing a prefix don't match.
            if (file.Length > path.Length && file.Substring(0, path.Length).Equals(path, StringComparison.InvariantCultureIgnoreCase)
                && (file[path.Length] == Path.DirectorySeparatorChar || path.EndsWith(Path.DirectorySeparatorChar.ToString())))
            {
                sfile = file.Substring(path.Length);
                // Needed when path has no trailing separator; when it has one, the remainder
                // already starts after it.
                if (sfile[0] == Path.DirectorySeparatorChar)
                    sfile = sfile.Substring(1);
                return true;
            }
            sfile = String.Empty;
            return false;
        }

        /// <summary>
        /// Returns the name relative to the first configured folder that contains the file, then
        /// tries DEF_FOLDER; if neither matches, the input comes back unchanged.
        /// </summary>
        public string ShortFile(string file)
        {
            string sfile;
            foreach (string path in m_paths)
                if (ShortFile(file, path, out sfile))
                    return sfile;

            if (ShortFile(file, DEF_FOLDER, out sfile))
                return sfile;

            return file;
        }

        /// <summary>
        /// Returns the first combined path that exists on disk. Path.Combine returns sfile itself
        /// when sfile is rooted, so an existing full path comes back as is. If nothing exists,
        /// sfile is returned unchanged, so callers must still check for existence.
        /// </summary>
        public string LongFile(string sfile)
        {
            string file;
            foreach (string path in m_paths)
            {
                file = Path.Combine(path, sfile);
                if (File.Exists(file))
                    return file;
            }

            file = Path.Combine(DEF_FOLDER, sfile);
            if (File.Exists(file))
                return file;

            return sfile;
        }

        #endregion

        private readonly IDictionary<string, ExcelDataSource> dataSources = new Dictionary<string, ExcelDataSource>();

        #region IExtCollection<string> Membres

        public event Action<string> Added;

        public event Action<string> Removed;

        public event Action Cleared;

        /// <summary>
        /// Add source files.
        /// </summary>
        public void Add(string path)
        {
            // Only a file that exists after resolution is parsed; a missing file is ignored
            // without error. The result of AddFiles is discarded, so a workbook with no sheets is
            // simply not added.
            path = LongFile(path);

            if (File.Exists(path))
            {
                AddFiles(new FileInfo(path));
            }
        }

        public bool Remove(string id)
        {
            string path = LongFile(id);

            // The dictionary key is the resolved full path, but Removed is fired with the id
            // exactly as the caller gave it.
            if (dataSources.Remove(path))
            {
                EventHelper.Fire(Removed, LOGGER, id);
                return true;
            }
            return false;
        }

        public void Clear()
        {
            dataSources.Clear();
            EventHelper.Fire(Cleared, LOGGER);
        }

        #endregion

        /// <summary>
        /// Converts a Raw id to the enriched moniker
        /// </summary>
        public TSMoniker ToMoniker(Id id)
        {
            return new TSMoniker(Source, id.ToString(), id.Tail());
        }

        /// <summary>
        /// Lists the series ids for the given workbook
        /// </summary>
        public IList<Id> GetIdentifiers(string id)
        {
            // Vars
            IList<Id> list = new List<Id>();
            ExcelDataSource dataSource;

            // Code
            if (dataSources.TryGetValue(LongFile(id), out dataSource))
            {
                foreach (ExcelSheet sheet in dataSource.Sheets)
                {
                    foreach (string key in sheet.Content.Keys)
                        list.Add(ExcelMoniker.From(dataSource.Path, sheet.Name, key));
                }
            }

            return list;
        }

        #region ICollection<string> Membres

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int Count
        {
            get { return dataSources.Count; }
        }

        public bool Contains(string item)
        {
            return dataSources.ContainsKey(LongFile(item));
        }

        public IEnumerator<string> GetEnumerator()
        {
            // Enumerates the full-path keys, not the short names sent with Added.
            return dataSources.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            dataSources.Keys.CopyTo(array, arrayIndex);
        }

        #endregion

        /// <summary>
        /// Converts a workbook/worksheet/series to a moniker
        /// </summary>
        public TSMoniker CreateMoniker(string workbook, string worksheet, string series)
        {
            return ToMoniker(ExcelMoniker.From(workbook, worksheet, series));
        }

        /// <summary>
        /// Converts a workbook/worksheet to a moniker
        /// </summary>
        public TSMoniker CreateMoniker(string workbook, string worksheet)
        {
            return ToMoniker(ExcelMoniker.From(workbook, worksheet));
        }

        private bool AddFiles(params FileInfo[] files)
        {
            bool ok = true;
            // Skips files whose FullName is already a key, so repeated Add calls don't parse the
            // same file again.
            foreach (FileInfo file in files.Where(o => !dataSources.ContainsKey(o.FullName)))
            {
                var sourceParser = ExcelDataSource.ParseFile(file);
                // A null parse result is skipped and leaves ok unchanged. Only a parsed workbook
                // with no sheets makes the method return false, and the loop still goes on to the
                // remaining files.
                if (sourceParser != null)
                {
                    if (sourceParser.Sheets.Count > 0)
                    {
                        dataSources.Add(sourceParser.Path, sourceParser);
                        // Added receives the name relative to a search folder when one contains
                        // the file.
                        EventHelper.Fire(Added, LOGGER, ShortFile(sourceParser.Path));
                    }
                    else
                    {
                        ok = false;
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Returns null when the path doesn't resolve to an existing file, or when the file fails
        /// to parse or has no sheets. The second lookup picks up whatever Add stored.
        /// </summary>
        private ExcelDataSource LoadParserOnDemand(string path)
        {
            string filepath = LongFile(path);

            ExcelDataSource sourceParser;
            if (!dataSources.TryGetValue(filepath, out sourceParser))
            {
                Add(filepath);
            }

            dataSources.TryGetValue(filepath, out sourceParser);
            return sourceParser;
        }

        #region ITSProvider Membres

        public TSAsyncMode AsyncMode
        {
            get { return TSAsyncMode.None; }
        }

        public void ClearCache()
        {
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        public string Source
        {
            get { return "XCLPRVDR"; }
        }

        public bool Get(TSInformation tsInfo)
        {
            Id id = ExcelMoniker.Parse(tsInfo.Moniker.Id);
            // Accepted only when id.Is(2) holds; parts 0, 1 and 2 are then used as workbook, sheet
            // and series.
            if (!id.Is(2))
            {
                LOGGER.ErrorFormat("Invalid moniker id '{0}'", tsInfo.Moniker.Id);
                return false;
            }

            var workbook = LoadParserOnDemand(id[0]);
            if (workbook == null)
            {
                LOGGER.WarnFormat("Can't load workbook '{0}'", id[0]);
                return false;
            }

            var sheet = workbook.GetSheet(id[1]);
            if (sheet == null)
            {
                LOGGER.WarnFormat("Can't find sheet '{0}'", id[1]);
                return false;
            }

            // Relies on enum ordering: series data is fetched only when the requested type is Data
            // or a later value. For lower types, success only means that the workbook and sheet
            // exist; the series itself is not checked.
            if (tsInfo.Type >= TSInformationType.Data)
            {
                // Missing info/data
                TSData tsData;
                if (!sheet.Content.TryGetValue(id[2], out tsData))
                {
                    LOGGER.WarnFormat("Can't find ts '{0}'", id[2]);
                    return false;
                }

                // Set data
                tsInfo.Data = tsData;
            }

            return true;
        }

        public bool Get(TSCollectionInformation colInfo)
        {
            Id id = ExcelMoniker.Parse(colInfo.Moniker.Id);
            // The reverse of the single-series check: an id that passes Is(2) names one series, so
            // it is rejected as a collection.
            if (id.Is(2))
            {
                LOGGER.ErrorFormat("Invalid moniker id '{0}'", colInfo.Moniker.Id);
                return false;
            }

            var workbook = LoadParserOnDemand(id[0]);
            if (workbook == null)
            {
                LOGGER.WarnFormat("Can't load workbook '{0}'", id[0]);
                return false;
            }

            bool ok = true;
            // Is(0) expands every sheet of the workbook and Is(1) a single sheet. Any other shape
            // returns true with no items added.
            if (id.Is(0))
            {
                foreach (var ws in workbook.Sheets)
                {
                    foreach (var ts in ws.Content.Keys)
                    {
                        TSInformation ti = new TSInformation();
                        ti.Moniker = ToMoniker(id.Extend(ws.Name, ts));
                        ti.Type = colInfo.Type;
                        // After the first failure, the short-circuit stops calling Get for the
                        // remaining items. Each item is still added to Items, without data, and
                        // the overall result is false.
                        ok = ok && Get(ti);
                        colInfo.Items.Add(ti);
                    }
                }
            }
            else if (id.Is(1))
            {
                var sheet = workbook.GetSheet(id[1]);
                if (sheet == null)
                {
                    LOGGER.WarnFormat("Can't find sheet '{0}'", id[1]);
                    return false;
                }

                foreach (var ts in sheet.Content.Keys)
                {
                    TSInformation ti = new TSInformation();
                    ti.Moniker = ToMoniker(id.Extend(ts));
                    ti.Type = colInfo.Type;
                    ok = ok && Get(ti);
                    colInfo.Items.Add(ti);
                }
            }

            return ok;
        }

        public bool QueryTS(TSMoniker ts, TSInformationType type)
        {
            // AsyncMode is None, so both query methods just return the helper's no-async value.
            return ProviderHelper.NO_ASYNC_RETURN_VALUE;
        }

        public bool QueryTSCollection(TSMoniker collection, TSInformationType info)
        {
            return ProviderHelper.NO_ASYNC_RETURN_VALUE;
        }

        #endregion

        #region IDisposable Membres

        /// <summary>
        /// Saves the current search folders to user settings; any failure while saving is
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                var col = new StringCollection();
                col.AddRange(m_paths.ToArray());
                Settings.Default.ExcelPaths = col;
                Settings.Default.Save();
            }
            catch
            {
            }
        }

        #endregion
    }
}
