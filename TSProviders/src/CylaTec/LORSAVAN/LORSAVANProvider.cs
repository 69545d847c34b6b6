/*
 * Reads time series from text files under a configurable folder for monikers whose source is
 * LORSAVAN. One lazily created instance holds the folder, takes it from application settings when
 * created and writes it back in Dispose. Get for a collection lists a folder's files and runs Get
 * on each, which calls Read. Read first tries a layout with a 'date' header and six-digit
 * year-and-period dates, then falls back to plain 'year period value' rows. Both parsers pass
 * their rows to Create, which places them in a NaN-filled array.
 */
using System;
using System.IO;
using TSProviders.Properties;
using CylaTec;
using CylaTec.Design;
using CylaTec.Utilities;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Globalization;

namespace CylaTec.LORSAVAN
{
	/// <summary>
	/// Carries the folder setting as an XML-serialisable object; the Editor attribute gives it a
	/// folder picker in a property grid.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "ec/tss.core")]
	[XmlRoot("uscbproviderconfig", Namespace = "ec/tss.core")]
	public class LORSAVANProviderConfiguration
	{
		[XmlIgnore(), Browsable(false)]
		public const string ConfigFile = "uscbprovider.dconfig";
		private string m_folder;

		public override string ToString()
		{
			return "";
		}

		[XmlAttribute("folder")]
		[Description("Base folder for LORSAVAN-compatible files")]
		[Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string Folder
		{
			get { return m_folder; }
			set { m_folder = value; }
		}
	}

	[Singleton]
	public class LORSAVANProvider: Folders<LORSAVANProvider>, ITSProvider, IDisposable
	{
		public const string G_SOURCE = "LORSAVAN";
		private static LORSAVANProvider g_instance = null;

		public static LORSAVANProvider Instance
		{
			get {
				// Locking on the shared factory means concurrent first calls build only one
				// provider.
				lock (TSFactory.Instance)
                {
                    if (g_instance == null)
                    {
                        g_instance = new LORSAVANProvider();
                    }
                    return g_instance;
                }
            }
        }

        /// <summary>
        /// Defaults resolve to Personal\Data\LORSAVAN.
        /// </summary>
        static LORSAVANProvider()
        {
            DefaultBaseFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DefaultSubFolder = System.IO.Path.Combine("Data", G_SOURCE);
        }

        private LORSAVANProvider()
        {
            // A folder saved in settings replaces the default sub folder; an empty value or any
            // settings error keeps the default.
            try
            {
                string folder = Settings.Default.LORSAVANFolder;
                if (!string.IsNullOrEmpty(folder))
                {
                    this.SubFolder = folder;
                }
            }
            catch
            {
            }
        }
        #region ITSProvider Members

        public CylaTec.TimeSeries.SimpleTS.Series.TSAsyncMode AsyncMode
        {
            get { return TSAsyncMode.None; }
        }

        /// <summary>
        /// Other sources get false. The name is set to the id, and data is read only when HasData
        /// is set; if neither layout parses, Data becomes null while the method still returns true.
        /// </summary>
        public bool Get(CylaTec.TimeSeries.SimpleTS.Series.TSInformation info)
        {
            if (info.Moniker.Source != G_SOURCE)
                return false;
            info.Moniker.Name = info.Moniker.Id;
            if (!info.HasData)
                return true;
            info.Data = Read(info.Moniker.Id);
            return true;
        }

        /// <summary>
        /// The moniker id is a folder relative to the provider's folder; Directory.GetFiles throws
        /// for a missing folder, and this method does not catch it.
        /// </summary>
        public bool Get(TSCollectionInformation info)
        {
            if (info.Moniker.Source!= G_SOURCE)
                return false;
            string folder = Folder;
            string dir = info.Moniker.Id;
            string pth = FullName(dir);
            info.Moniker.Name = info.Moniker.Id;
            string[] filenames = Directory.GetFiles(pth, "*", SearchOption.TopDirectoryOnly);
            if (filenames!= null)
            {
                for (int i = 0; i < filenames.Length; i++)
                {
                    string f = Path.GetFileName(filenames[i]);
                    string id = dir == null ? f : Path.Combine(dir, f);
                    TSMoniker child = new TSMoniker(G_SOURCE, id);
                    TSInformation childInfo = new TSInformation(child, info.Type);
                    // Child ids keep the folder prefix, which FullName resolves again inside Get;
                    // since each child's source matches, Get returns true and every file is added,
                    // readable or not.
                    if (Get(childInfo))
                        info.Items.Add(childInfo);
                }
            }
            return true;
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Queries are not supported; both report false.
        /// </summary>
        public bool QueryTS(CylaTec.TimeSeries.SimpleTS.Series.TSMoniker ts, TSInformationType type)
        {
            return false;
        }

        public bool QueryTSCollection(TSMoniker collection, TSInformationType info)
        {
            return false;
        }

        public string Source
        {
            get { return G_SOURCE; }
        }

        #endregion

        public void ClearCache()
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Writes the current sub folder to settings; a failed save is ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Settings.Default.LORSAVANFolder = this.SubFolder;
                Settings.Default.Save();
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// When the dated layout yields nothing, whether from a missing header, no valid rows or an
        /// exception, the same file is read again as plain rows.
        /// </summary>
        public TSData Read(string filename)
        {
            TSData data = read_out(filename);
            if (data != null)
                return data;
            return read_in(filename);
        }

        private TSData read_out(string filename)
        {
            try
            {
                string fn = Instance.FullName(filename);
                using (StreamReader reader = new StreamReader(fn))
                {
                    string line = reader.ReadLine();
                    if (line == null)
                        return null;
                    Tokenizer tok = new Tokenizer(line);
                    // The first header token must be 'date' in any letter case; a second header
                    // token, if present, is skipped.
                    if (!tok.HasNextToken() || !tok.NextToken().Equals("date", StringComparison.InvariantCultureIgnoreCase))
                        return null;
                    if (tok.HasNextToken())
                        tok.NextToken();

                    List<USCensusObs> observations = new List<USCensusObs>();
                    int maxfreq = 0;
                    // The largest period seen becomes the number of periods per year, so a monthly
                    // file reaching period 12 gives 12 and a quarterly one reaching 4 gives 4.
                    while ((line = reader.ReadLine()) != null)
                    {
                        USCensusObs obs = new USCensusObs();
                        if (obs.Parse_Out(line))
                            observations.Add(obs);
                        if (obs.period > maxfreq)
                            maxfreq = obs.period;
                    }
                    return Create(observations, maxfreq);
                }

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one dense series from the first row read to the last; periods without a row stay
        /// NaN. Periods are 1-based in the files and shifted down by one for TSPeriod. An empty
        /// list gives null, which makes Read try the other layout.
        /// </summary>
        private TSData Create( IList<USCensusObs> vals, int maxfreq)
        {
            if (vals.Count == 0)
                return null;
            TSPeriod start = new TSPeriod(maxfreq, vals[0].year, vals[0].period - 1);
            TSPeriod end = new TSPeriod(maxfreq);
            int pos = vals.Count - 1;
            end.Set(vals[pos].year, vals[pos].period-1);
            // Length is end minus start plus one, so the first and last rows both get a slot.
            double[] data = new double[end - start + 1];
            for (int i = 0; i < data.Length; i++)
                data[i] = Double.NaN;
            foreach (USCensusObs obs in vals)
            {
                // end is reused as a cursor: each row's offset from start picks its slot, and a
                // later row for the same period overwrites an earlier one.
                end.Set(obs.year, obs.period - 1);
                int sl = end - start;
                data[sl] = obs.obs;
            }
            return new TSData(start, data);
        }

        /// <summary>
        /// Every line is read as 'year period value' with no header, and lines that don't parse are
        /// skipped; an exception opening or reading the file gives null.
        /// </summary>
        public TSData read_in(string filename)
        {
            try
            {
                string fn = Instance.FullName(filename);
                using (StreamReader reader = new StreamReader(fn))
                {
                    List<USCensusObs> observations = new List<USCensusObs>();
                    int maxfreq = 0;
                    string line = null;
                    while ((line = reader.ReadLine()) != null)
                    {
                        USCensusObs obs = new USCensusObs();
                        if (obs.Parse_In(line))
                            observations.Add(obs);
                        if (obs.period > maxfreq)
                            maxfreq = obs.period;
                    }
                    return Create(observations, maxfreq);
                }

            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// The moniker id names a list file whose lines are file names relative to the list's own
        /// folder, each becoming a child series. An exception returns false, but children added
        /// before it stay in info.Items.
        /// </summary>
        public bool ReadMetafile(TSCollectionInformation info)
        {
            try
            {
                if (info.Moniker.Source != G_SOURCE)
                    return false;
                string fn = info.Moniker.Id;
                string pth = Instance.FullName(fn);
                using (StreamReader reader = new StreamReader(pth))
                {
                    string file = null;
                    while ((file = reader.ReadLine()) != null)
                    {
                        TSMoniker m = new TSMoniker(G_SOURCE, MakeId(fn, file), file);
                        TSInformation ts = new TSInformation(m, info.Type);
                        if (Get(ts))
                            info.Items.Add(ts);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For metafile 'set\list.txt' and file 'a.txt' this gives 'set\a.txt'; a metafile with no
        /// folder part leaves the file name as it is.
        /// </summary>
        public string MakeId(string metafile, string file)
        {
            string dir = System.IO.Path.GetDirectoryName(metafile);
            return Path.Combine(dir, file);
        }
        
        /// <summary>
        /// Backing delegate for Changed; the synchronized accessors lock the instance while
        /// handlers are added or removed.
        /// </summary>
        private ProviderEvent ev = null;
        public event ProviderEvent Changed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { ev = (ProviderEvent)Delegate.Combine(ev, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { ev = (ProviderEvent)Delegate.Remove(ev, value); }
        }

        /// <summary>
        /// The getter hands out a fresh copy, so editing it changes nothing until it is assigned
        /// back. The setter ignores an unchanged folder and raises Changed only when the folder
        /// changes; a null value throws.
        /// </summary>
        public LORSAVANProviderConfiguration Configuration
        {
            get
            {
                LORSAVANProviderConfiguration config = new LORSAVANProviderConfiguration();
                config.Folder = this.SubFolder;
                return config;
            }
            set
            {
                if (this.SubFolder != value.Folder)
                {
                    this.SubFolder = value.Folder;
                    if (ev != null)
                        ev();
                }
            }
        }
    }

    /// <summary>
    /// One parsed row: year, 1-based period within the year, and value. Each parser fills the
    /// fields in place and reports whether year and period came out positive.
    /// </summary>
    internal struct USCensusObs
    {
        internal int year;
        internal int period;
        internal double obs;
        /// <summary>
        /// Expects a date token whose first six characters are year and period, then a value:
        /// '200103 12.5' gives year 2001, period 3 and 12.5. A value of -99999 becomes NaN. A row
        /// with fewer than two tokens leaves year and period at zero, so it fails.
        /// </summary>
        internal bool Parse_Out(string line)
        {
            try
            {
                string date = null, value = null;
                Tokenizer tok = new Tokenizer(line);
                if (tok.HasNextToken())
                    date = tok.NextToken();
                if (tok.HasNextToken())
                    value = tok.NextToken();
                if (date != null && value != null)
                {
                    year = Int16.Parse(date.Substring(0, 4));
                    period = Int16.Parse(date.Substring(4, 2));
                    obs = Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

                    if (obs == ND)
                        obs = Double.NaN;
                }
                return year > 0 && period > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads year, period and value as separate tokens, such as '2001 3 12.5'. A fourth token
        /// rejects the line, while a line with only year and period still passes with value zero.
        /// </summary>
        internal bool Parse_In(string line)
        {
            try
            {
                Tokenizer tok = new Tokenizer(line);
                if (tok.HasNextToken())
                    year = Int16.Parse(tok.NextToken());
                if (tok.HasNextToken())
                    period = Int16.Parse(tok.NextToken());
                if (tok.HasNextToken())
                    obs = Double.Parse(tok.NextToken(), CultureInfo.InvariantCulture);
                return year > 0 && period > 0 && !tok.HasNextToken();
            }
            catch
            {
                return false;
            }
        }

        static private double ND = -99999;
    }
}
