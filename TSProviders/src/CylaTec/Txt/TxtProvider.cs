/*
 * Serves time series read from text files under the Txt source, using identifiers of the form
 * file@series. A file is parsed as a whole with invariant culture, and each series moniker is
 * rewritten to that form. The result is cached by file name until the configuration changes or
 * ClearCache runs. The folder and date format come from application settings when the single
 * instance is created, and Dispose writes them back; TxtProviderConfiguration carries the same two
 * values for XML serialization and editing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Fmt;
using System.IO;
using CylaTec.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using CylaTec.Utilities;

namespace CylaTec.Txt {

    /// <summary>
    /// A plain holder of the folder and date format that serializes to a txtproviderconfig element
    /// with folder and dateformat attributes; the provider builds it and reads it back through its
    /// Configuration property.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "ec/tss.core")]
    [XmlRoot("txtproviderconfig", Namespace = "ec/tss.core")]
    public class TxtProviderConfiguration {

        [XmlIgnore]
        [Browsable(false)]
        public const String ConfigFile = "txtprovider.dconfig";

        private String m_folder;
        private String m_datefmt;

        public TxtProviderConfiguration() {
        }

        /// <summary>
        /// Returns an empty string instead of the type name wherever the object is turned into
        /// text.
        /// </summary>
        public override string ToString() {
            return "";
        }

        [Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
        [XmlAttribute("folder")]
        public String Folder {
            get {
                return m_folder;
            }
            set {
                m_folder = value;
            }
        }

        [XmlAttribute("dateformat")]
        [DisplayName("Date format")]
        public String DateFormat {
            get {
                return m_datefmt;
            }
            set {
                m_datefmt = value;
            }
        }
    }


    /// <summary>
    /// The constructor is private and g_instance is set only inside Instance, so at most one
    /// provider exists; SubFolder and FullName come from the Folders base type.
    /// </summary>
    [Singleton]
    public class TxtProvider : Folders<TxtProvider>, ITSProvider, IDisposable {

        private static TxtProvider g_instance = null;

        public static readonly String G_SOURCE = "Txt";

        /// <summary>
        /// Runs before the first instance is built, so the defaults (the personal folder with Data
        /// and then Txt below it) are in place before the constructor may replace SubFolder from
        /// settings.
        /// </summary>
        static TxtProvider() {
            // Configure the defaults for this provider
            Folders<TxtProvider>.DefaultBaseFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Folders<TxtProvider>.DefaultSubFolder = Path.Combine("Data", "Txt");
        }

        public static TxtProvider Instance {
            get {
                // Creation is lazy and guarded by a lock on the factory singleton, so concurrent
                // first calls still get one provider.
                lock (TSFactory.Instance) {
                    if (g_instance == null) {
                        g_instance = new TxtProvider();
                    }
                    return g_instance;
                }
            }
        }

        private String m_fmt;

        /// <summary>
        /// Parsed collections keyed by the file name as passed in, not by the full path; only
        /// successful parses are stored.
        /// </summary>
        private Dictionary<String, TSCollectionInformation> m_cache = new Dictionary<String, TSCollectionInformation>();


        /// <summary>
        /// A stored folder replaces the default only when it is non-empty; any exception while
        /// reading settings is swallowed, leaving the static defaults and possibly a null date
        /// format.
        /// </summary>
        private TxtProvider() {
            try {
                // Get it from the settings if it exists already - else use default (when exception is thrown)
                String folder = TSProviders.Properties.Settings.Default.TxtFolder;
                if (!String.IsNullOrEmpty(folder)) {
                    SubFolder = folder;
                }

                // Get date format from the settings if it exists already - else use local machine date format
                m_fmt = TSProviders.Properties.Settings.Default.TxtDateFormat;

            }
            catch {
                // Ignore - this should not crash because of inaccessible isolated storage, etc.
            }
        }

        /// <summary>
        /// Builds the identifier that ReadIdentifier splits back: file "prices.txt" and series
        /// "CPI" give "prices.txt@CPI".
        /// </summary>
        public static String CreateIdentifier(String file, String ts) {
            StringBuilder sb = new StringBuilder();
            sb.Append(file).Append('@').Append(ts);
            return sb.ToString();
        }

        #region ITSProvider Members

        /// <summary>
        /// Provider always available
        /// </summary>
        public bool IsAvailable {
            get {
                return true;
            }
        }

        public TSAsyncMode AsyncMode {
            get {
                return TSAsyncMode.None;
            }
        }

        public string Source {
            get {
                return G_SOURCE;
            }
        }

        public bool QueryTS(TSMoniker ts, TSInformationType type) {
            return false;
        }

        public bool QueryTSCollection(TSMoniker collection, TSInformationType info) {
            return false;
        }

        /// <summary>
        /// Succeeds only when the tokenizer yields exactly two '@'-separated tokens:
        /// "prices.txt@CPI" gives file "prices.txt" and series "CPI". "prices.txt" fails for lack
        /// of a series, and "a@b@c" fails because a third token remains. The out values may already
        /// be set when false is returned.
        /// </summary>
        public bool ReadIdentifier(String id, out String file, out String series) {
            Tokenizer tok = new Tokenizer(id, '@');
            file = null;
            series = null;

            if (tok.HasNextToken()) {
                file = tok.NextToken();
            }
            if (file == null) return false;

            if (tok.HasNextToken()) {
                series = tok.NextToken();
            }
            if (series == null) return false;

            return !tok.HasNextToken();
        }

        /// <summary>
        /// Gets the TSCollection.
        /// 
        /// If the TSCollection exists, then info will be populated with the additional
        /// TSInformation and true will be returned.
        /// 
        /// If the TSCollection does not exist, then false will be returned.
        /// </summary>
        /// <param name="info"></param>
        public bool Get(TSCollectionInformation info) {
            // Loads or reuses the cached collection, then copies its items into the caller's
            // object; the item objects themselves stay shared with the cache.
            TSCollectionInformation cinfo = GetTSCollection(info.Moniker.Id);
            if (cinfo == null) return false;

            info.Moniker.Name = info.Moniker.Id;
            info.Type = TSInformationType.All;
            foreach (TSInformation tsInfo in cinfo.Items) {
                info.Items.Add(tsInfo);
            }
            return true;
        }

        public TSCollectionInformation GetTSCollection(String file) {
            TSCollectionInformation cinfo;
            if (!m_cache.TryGetValue(file, out cinfo)) {
                String realPath = FullName(file);
                try {
                    using (StreamReader sr = new StreamReader(realPath)) {
                        BaseTSCollectionTxtFormatter txt = new BaseTSCollectionTxtFormatter();
                        txt.Info = System.Globalization.CultureInfo.InvariantCulture;
                        String s = sr.ReadToEnd();
                        cinfo = txt.ReadTxt(s);
                        // The collection is cached before its items are adjusted; the cache holds
                        // this same object, so later callers see the rewritten monikers.
                        if (cinfo != null) {
                            m_cache.Add(file, cinfo);
                        }

                        // Adjust the tsinfos to have better information
                        foreach (TSInformation tsInfo in cinfo.Items) {
                            // The id becomes file@name so Get(TSInformation) and GetData can route
                            // back to this file, while the name stays the plain series name that
                            // GetData matches on.
                            tsInfo.Moniker = new TSMoniker(G_SOURCE, CreateIdentifier(file, tsInfo.Moniker.Name), tsInfo.Moniker.Name);
                            tsInfo.Type = TSInformationType.All;
                        }
                    }
                }
                catch {
                    cinfo = null;
                }
            }
            return cinfo;
        }

        public bool Get(TSInformation info) {
            String file, name;
            String id = info.Moniker.Id;

            if (info.Moniker.Source != G_SOURCE) {
                return false;
            }

            // Check the format of the id
            if (!ReadIdentifier(id, out file, out name)) {
                return false;
            }

            // Make sure the name is set from the id
            info.Moniker.Name = name;
            // Data is null when the file can't be read or has no such series; the result is still
            // true once the id is well formed.
            info.Data = GetData(file, name);
            info.Type = TSInformationType.All;
            return true;
        }

        public TSData GetData(String identifier) {
            String file, series;
            if (!ReadIdentifier(identifier, out file, out series)) {
                return null;
            }
            return GetData(file, series);
        }

        /// <summary>
        /// Returns the first series whose name equals series by ordinal, case-sensitive comparison,
        /// or null when the file fails to load or no name matches.
        /// </summary>
        public TSData GetData(String file, String series) {
            TSCollectionInformation cinfo = GetTSCollection(file);
            if (cinfo == null) {
                return null;
            }

            foreach (TSInformation tsInfo in cinfo.Items) {
                if (tsInfo.Moniker.Name == series) {
                    return tsInfo.Data;
                }
            }

            return null;
        }

        #endregion


        /// <summary>
        /// Each get builds a fresh snapshot, so editing it has no effect until it is assigned back.
        /// </summary>
        public TxtProviderConfiguration Configuration {
            get {
                TxtProviderConfiguration config = new TxtProviderConfiguration();
                config.Folder = this.SubFolder;
                config.DateFormat = m_fmt;
                return config;
            }
            // A null assignment is ignored. The cache is keyed by file name alone, so it is
            // cleared; otherwise entries loaded under the old folder would be returned for the new
            // one.
            set {
                if (value != null) {
                    m_fmt = value.DateFormat;
                    SubFolder = value.Folder;
                    m_cache.Clear();
                }
            }
        }

        /// <summary>
        /// Returns the Date Format for this provider. This is in
        /// the format of a standard .NET String.Format string.
        /// </summary>
        public String DateFormat {
            get {
                return m_fmt;
            }
        }

        public void ClearCache() {
            m_cache.Clear();
        }


        /// <summary>
        /// Writes the current date format and folder to application settings and saves them; every
        /// failure is swallowed, so disposal does not throw.
        /// </summary>
        public void Dispose() {
            try {
                // Save custom date format
                TSProviders.Properties.Settings.Default.TxtDateFormat = this.m_fmt;

                // Save the custom folder
                TSProviders.Properties.Settings.Default.TxtFolder = this.SubFolder;

                // Save it
                TSProviders.Properties.Settings.Default.Save();
            }
            catch {
                // Ignore - we can't really do anything about not saving the setting (plus
                // this should not crash this application because it cannot be saved somewhere).
            }
        }
    }
}
