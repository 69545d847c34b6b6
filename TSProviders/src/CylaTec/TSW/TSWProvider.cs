/*
 * Reads one time series per text file under a configurable folder for monikers whose source is
 * TSW. One lazily created instance takes its sub folder from settings and saves it back in
 * Dispose. Get for a collection lists a folder's files and keeps those that Get accepts. Get reads
 * a caption, a header of four integers and then all remaining numbers as consecutive observations.
 */
using System;
using System.IO;
using System.Globalization;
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

namespace CylaTec.TSW
{
	/// <summary>
	/// XML-serialisable holder of the folder setting, given a folder picker in a property grid.
	/// </summary>
	[Serializable]
	[XmlRoot("tswproviderconfig", Namespace = "ec/tss.core")]
	[XmlType(Namespace = "ec/tss.core")]
	public class TSWProviderConfiguration
	{
		[Browsable(false), XmlIgnore()]
		public const string ConfigFile = "tswprovider.dconfig";
		private string m_folder;

		public override string ToString()
		{
			return "";
		}

		[XmlAttribute("folder")]
		[Description("Base folder for TSW files")]
		[Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string Folder
		{
			get { return m_folder; }
			set { m_folder = value; }
		}
	}

	[Singleton]
	public class TSWProvider: Folders<TSWProvider>, ITSProvider, IDisposable
	{
		public const string G_SOURCE = "TSW";
		private static TSWProvider g_instance = null;

		public static TSWProvider Instance
		{
			get {
				// Locking on the shared factory means concurrent first calls build only one
				// provider.
				lock (TSFactory.Instance)
                {
                    if (g_instance == null)
                    {
                        g_instance = new TSWProvider();
                    }
                    return g_instance;
                }
            }
        }

        static TSWProvider()
        {
            DefaultBaseFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DefaultSubFolder = Path.Combine("Data", G_SOURCE);
        }

        private TSWProvider()
        {
            // A saved folder replaces the default sub folder; an empty value or a settings error
            // keeps the default.
            try
            {
                string folder = Settings.Default.TSWFolder;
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

        public string Source
        {
            get { return G_SOURCE; }
        }

        #endregion

        public void ClearCache()
        {
        }

        #region ITSProvider Members

        /// <summary>
        /// Queries are not supported and always report false.
        /// </summary>
        public bool QueryTS(TSMoniker ts, TSInformationType type)
        {
            return false;
        }

        public bool QueryTSCollection(TSMoniker collection, TSInformationType info)
        {
            return false;
        }

        #endregion

        #region ITSProvider Members

        /// <summary>
        /// Line one is the caption, which becomes the name. Line two holds the number of
        /// observations, year, start period and periods per year.
        /// </summary>
        public bool Get(TSInformation info)
        {
            // Other sources are declined. The name is set from the caption before the header is
            // checked, so a file that fails later still renames the moniker.
            if (info.Moniker.Source != G_SOURCE)
                return false;
            try
            {
                string fn = FullName(info.Moniker.Id);
                using (StreamReader reader = new StreamReader(fn))
                {
                    string caption = reader.ReadLine();
                    if (caption == null)
                        return false;
                    info.Moniker.Name = caption;
                    string line = reader.ReadLine();
                    int nobs = 0, year = 0, period = 0, freq = 0;
                    Tokenizer tok = new Tokenizer(line);
                    if (!tok.HasNextToken())
                        return false;
                    if (!int.TryParse(tok.NextToken(), out nobs))
                        return false;
                    if (!tok.HasNextToken())
                        return false;
                    if (!int.TryParse(tok.NextToken(), out year))
                        return false;
                    if (!tok.HasNextToken())
                        return false;
                    if (!int.TryParse(tok.NextToken(), out period))
                        return false;
                    if (!tok.HasNextToken())
                        return false;
                    if (!int.TryParse(tok.NextToken(), out freq))
                        return false;
                    // Periods per year must divide 12, leaving 1, 2, 3, 4, 6 or 12, and the start
                    // period must lie in 1 to freq; a header '40 1995 2 4' passes and starts in
                    // the second quarter of 1995.
                    if (freq < 1 || freq > 12 || (12 % freq) != 0)
                        return false;
                    if (period <= 0 || period > freq)
                        return false;
                    // Observations are read only when data is requested. Every token on the
                    // following lines is a value whatever the line breaks; -99999 becomes NaN, and
                    // one unparsable token rejects the whole file.
                    if (info.HasData)
                    {
                        List<double> values = new List<double>();
                        NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
                        while ((line = reader.ReadLine()) != null)
                        {
                            tok = new Tokenizer(line);
                            double d = 0;
                            while (tok.HasNextToken())
                            {
                                if (!Double.TryParse(tok.NextToken(), NumberStyles.Any, nfi, out d))
                                    return false;
                                if (d == -99999)
                                    values.Add(Double.NaN);
                                else
                                    values.Add(d);
                            }
                        }
                        // The start period is shifted to 0-based, so period 2 becomes 1.
                        info.Data = new TSData(freq, year, period - 1, values.ToArray(), false);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// The moniker id is a folder relative to the provider's folder. Each top-level file gets a
        /// child id with that folder prefix and is kept only if Get accepts it, so files with a bad
        /// header are left out. Directory.GetFiles throws for a missing folder, and the exception
        /// is not caught.
        /// </summary>
        public bool Get(TSCollectionInformation info)
        {
            if (info.Moniker.Source != G_SOURCE)
                return false;
            string folder = Folder;
            string dir = info.Moniker.Id;
            string pth = FullName(dir);
            info.Moniker.Name = info.Moniker.Id;
            string[] filenames = Directory.GetFiles(pth, "*", SearchOption.TopDirectoryOnly);
            if (filenames != null)
            {
                for (int i = 0; i < filenames.Length; i++)
                {
                    string f = Path.GetFileName(filenames[i]);
                    string id = dir == null ? f : Path.Combine(dir, f);
                    TSMoniker child = new TSMoniker(G_SOURCE, id);
                    TSInformation childInfo = new TSInformation(child, info.Type);
                    if (Get(childInfo))
                        info.Items.Add(childInfo);
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Returns the first line, which is the caption, without parsing the rest; any failure to
        /// open or read gives null.
        /// </summary>
        public string GetName(string identifier)
        {
            string fn = FullName(identifier);
            try
            {
               using (StreamReader reader = new StreamReader(fn))
               {
                   return reader.ReadLine();
               }
            }
            catch
            {
                return null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Saves the sub folder to settings; a failed save is ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Settings.Default.TSWFolder = this.SubFolder;
                Settings.Default.Save();
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// The getter returns a fresh copy of the folder setting. The setter changes the sub folder
        /// only when it differs and raises no event; a null value throws.
        /// </summary>
        public TSWProviderConfiguration Configuration
        {
            get
            {
                TSWProviderConfiguration config = new TSWProviderConfiguration();
                config.Folder = this.SubFolder;
                return config;
            }
            set
            {
                if (this.SubFolder != value.Folder)
                {
                    this.SubFolder = value.Folder;
                }
            }
        }
    }
}
