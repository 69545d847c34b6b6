using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Serialization;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using TSSXml;
using TSSXml.WS;

namespace CylaTec.Xml
{
	/// <summary>
	/// Serialized form of the Xml provider settings; only the folder is stored.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "ec/tss.core")]
	[XmlRoot("xmlproviderconfig", Namespace = "ec/tss.core")]
	public class XmlProviderConfiguration
	{
		[XmlIgnore, Browsable(false)]
		public const string ConfigFile = "xmlprovider.dconfig";
		private string m_folder;

		public override string ToString()
		{
			return "";
		}

		[XmlAttribute("folder")]
		[Description("Base folder for xml files")]
		[Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string Folder
		{
			get { return m_folder; }
			set { m_folder = value; }
		}
	}

	/// <summary>
	/// Serves the series of the XML files of TSSXml: a series file (a ts or tsData element) by its
	/// name, and the collections and series of a workspace file (tsworkspace) as "file@i" and
	/// "file@i@j" (collection i, its series j). Names are relative to the folder, or absolute; the
	/// ".xml" extension may be left out.
	/// </summary>
	[Singleton]
	public class XmlProvider : Folders<XmlProvider>, ITSProvider, IDisposable
	{
		public const string G_SOURCE = "Xml";
		private const char SEP = '@';
		private const string EXT = ".xml";
		private static XmlProvider g_instance = null;

		private readonly Dictionary<string, Workspace> m_workspaces = new Dictionary<string, Workspace>();

		public static XmlProvider Instance
		{
			get
			{
				// Locking on the shared factory keeps two threads from each creating an instance.
				lock (TSFactory.Instance)
				{
					if (g_instance == null)
					{
						g_instance = new XmlProvider();
					}
					return g_instance;
				}
			}
		}

		/// <summary>
		/// Defaults resolve to Personal\Data\Xml.
		/// </summary>
		static XmlProvider()
		{
			DefaultBaseFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			DefaultSubFolder = Path.Combine("Data", G_SOURCE);
		}

		private XmlProvider()
		{
		}

		/// <summary>
		/// The id of collection i of a workspace file, as given (relative to the folder or absolute).
		/// </summary>
		public static string CreateAbsoluteIdentifier(string file, int i)
		{
			return file + SEP + i.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The id of collection i of a workspace file; a raw file is taken from the working folder
		/// rather than from the provider's folder, so its full path goes in the id.
		/// </summary>
		public static string CreateIdentifier(string file, int i, bool raw)
		{
			return CreateAbsoluteIdentifier(raw ? Path.GetFullPath(file) : file, i);
		}

		public XmlProviderConfiguration Configuration
		{
			get
			{
				XmlProviderConfiguration config = new XmlProviderConfiguration();
				config.Folder = this.SubFolder;
				return config;
			}
			set
			{
				if (value != null && this.SubFolder != value.Folder)
				{
					this.SubFolder = value.Folder;
					ClearCache();
				}
			}
		}

		/// <summary>
		/// Reads a workspace file (again) and returns the number of its collections; 0 when it
		/// can't be read.
		/// </summary>
		public int LoadWorkspace(string file, bool raw)
		{
			string path = Resolve(raw ? Path.GetFullPath(file) : FullName(file));
			lock (m_workspaces)
			{
				m_workspaces.Remove(path);
				Workspace ws = ReadWorkspace(path);
				return ws == null || ws.tsclist == null ? 0 : ws.tsclist.Length;
			}
		}

		/// <summary>
		/// Writes the workspace to the file (the ".xml" extension added when missing), creating its
		/// folder, and keeps it for the monikers that point at it.
		/// </summary>
		public void SaveWorkspace(Workspace ws, string file, bool raw)
		{
			string path = raw ? Path.GetFullPath(file) : FullName(file);
			if (!path.EndsWith(EXT, StringComparison.OrdinalIgnoreCase))
				path += EXT;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			using (StreamWriter writer = new StreamWriter(path))
			{
				new XmlSerializer(typeof(Workspace)).Serialize(writer, ws);
			}
			lock (m_workspaces)
			{
				m_workspaces[path] = ws;
			}
		}

		#region ITSProvider Members

		public bool IsAvailable
		{
			get { return true; }
		}

		public TSAsyncMode AsyncMode
		{
			get { return TSAsyncMode.None; }
		}

		public string Source
		{
			get { return G_SOURCE; }
		}

		public bool QueryTS(TSMoniker ts, TSInformationType type)
		{
			return false;
		}

		public bool QueryTSCollection(TSMoniker collection, TSInformationType info)
		{
			return false;
		}

		/// <summary>
		/// A series file ("file") or a series of a workspace ("file@i@j"); false when the file or the
		/// series isn't there.
		/// </summary>
		public bool Get(TSInformation info)
		{
			if (info.Moniker.Source != G_SOURCE || info.Moniker.Id == null)
				return false;
			string[] items = info.Moniker.Id.Split(SEP);
			if (items.Length == 3)
			{
				Collection c = GetCollection(items[0], items[1]);
				int j;
				if (c == null || c.tslist == null || !int.TryParse(items[2], NumberStyles.None, CultureInfo.InvariantCulture, out j) || j >= c.tslist.Length)
					return false;
				Fill(info, c.tslist[j].name, c.tslist[j].tsdata == null ? null : c.tslist[j].tsdata.Create());
				return true;
			}
			if (items.Length != 1)
				return false;
			object content = Read(Resolve(FullName(items[0])), typeof(XmlTS), typeof(XmlTSData));
			XmlTS xts = content as XmlTS;
			if (xts != null)
			{
				Fill(info, xts.name, xts.tsdata == null ? null : xts.tsdata.Create());
				if (info.HasMetaData && xts.metadata != null)
					info.MetaData = xts.metadata.Create();
				return true;
			}
			XmlTSData xdata = content as XmlTSData;
			if (xdata != null)
			{
				Fill(info, xdata.name, xdata.Create());
				return true;
			}
			return false;
		}

		/// <summary>
		/// A collection of a workspace ("file@i"), its series named "file@i@j".
		/// </summary>
		public bool Get(TSCollectionInformation info)
		{
			if (info.Moniker.Source != G_SOURCE || info.Moniker.Id == null)
				return false;
			string[] items = info.Moniker.Id.Split(SEP);
			if (items.Length != 2)
				return false;
			Collection c = GetCollection(items[0], items[1]);
			if (c == null)
				return false;
			if (info.Moniker.Name == null)
				info.Moniker.Name = c.name;
			if (c.tslist != null)
			{
				for (int j = 0; j < c.tslist.Length; j++)
				{
					TSMoniker child = new TSMoniker(G_SOURCE, info.Moniker.Id + SEP + j.ToString(CultureInfo.InvariantCulture), c.tslist[j].name);
					TSInformation ts = new TSInformation(child, info.Type);
					if (ts.HasData && c.tslist[j].tsdata != null)
						ts.Data = c.tslist[j].tsdata.Create();
					info.Items.Add(ts);
				}
			}
			return true;
		}

		/// <summary>
		/// Forgets the workspaces read so far; they are read again on the next request.
		/// </summary>
		public void ClearCache()
		{
			lock (m_workspaces)
			{
				m_workspaces.Clear();
			}
		}

		#endregion

		public void Dispose()
		{
		}

		private static void Fill(TSInformation info, string name, TSData data)
		{
			if (info.Moniker.Name == null)
				info.Moniker.Name = name;
			if (info.HasData)
				info.Data = data;
		}

		/// <summary>
		/// The path as given when it exists, else with the ".xml" extension.
		/// </summary>
		private static string Resolve(string path)
		{
			if (File.Exists(path) || path.EndsWith(EXT, StringComparison.OrdinalIgnoreCase))
				return path;
			return path + EXT;
		}

		private Collection GetCollection(string file, string index)
		{
			int i;
			if (!int.TryParse(index, NumberStyles.None, CultureInfo.InvariantCulture, out i))
				return null;
			Workspace ws;
			string path = Resolve(FullName(file));
			lock (m_workspaces)
			{
				if (!m_workspaces.TryGetValue(path, out ws))
					ws = ReadWorkspace(path);
			}
			if (ws == null || ws.tsclist == null || i >= ws.tsclist.Length)
				return null;
			return ws.tsclist[i];
		}

		/// <summary>
		/// Reads and keeps the workspace of that file; null when it can't be read. Called under the
		/// lock.
		/// </summary>
		private Workspace ReadWorkspace(string path)
		{
			Workspace ws = Read(path, typeof(Workspace)) as Workspace;
			if (ws != null)
				m_workspaces[path] = ws;
			return ws;
		}

		/// <summary>
		/// Deserializes the file with the first of the types whose root element it has; null when
		/// the file is missing, unreadable or of none of them.
		/// </summary>
		private static object Read(string path, params Type[] types)
		{
			if (!File.Exists(path))
				return null;
			try
			{
				foreach (Type type in types)
				{
					XmlSerializer serializer = new XmlSerializer(type);
					using (XmlReader reader = XmlReader.Create(path))
					{
						if (serializer.CanDeserialize(reader))
							return serializer.Deserialize(reader);
					}
				}
			}
			catch
			{
			}
			return null;
		}
	}
}
