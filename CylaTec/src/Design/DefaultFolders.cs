/*
 * Strips platform-invalid characters from names and builds folder paths from a base folder and a
 * subfolder. DefaultFolders keeps two process-wide settings: a global config folder, which
 * ConfigName prepends to file names, and a global base folder. Folders<T> has an instance base
 * folder and subfolder, which Folder joins into one path. Its parameterless constructor takes
 * per-type default values, falling back to the global base folder, and FullName adds a file name
 * to the result.
 */
using System.Linq;
using System.Text;
using System.IO;

namespace CylaTec.Design
{
	public class DefaultFolders
	{
		/// <summary>
		/// Keeps the characters of id in their order and drops each one found in
		/// Path.GetInvalidPathChars; a null id throws on id.Length.
		/// </summary>
		public static string CleanPath(string id)
		{
			StringBuilder sb = new StringBuilder();
			char[] invalids = Path.GetInvalidPathChars();

			for (int i = 0; i < id.Length; i++)
			{
				char ch = id[i];
				int j = 0;
				for (; j < invalids.Length; j++)
					if (ch == invalids[j])
						break;
				// The inner loop only runs to the end when no invalid character matched, so j
				// equal to the length means ch is kept.
				if (j == invalids.Length)
					sb.Append(ch);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Works like CleanPath but filters against Path.GetInvalidFileNameChars instead of the
		/// path list.
		/// </summary>
		public static string CleanFile(string id)
		{
			StringBuilder sb = new StringBuilder();
			char[] invalids = Path.GetInvalidFileNameChars();

			for (int i = 0; i < id.Length; i++)
			{
				char ch = id[i];
				int j = 0;
				for (; j < invalids.Length; j++)
					if (ch == invalids[j])
						break;
				if (j == invalids.Length)
					sb.Append(ch);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Folder that contains the configuration files.
		/// </summary>
		public static string GlobalConfigFolder
		{
			get { return g_configfolder; }
			set { g_configfolder = value; }
		}

		/// <summary>
		/// Global base folder.
		/// </summary>
		public static string GlobalBaseFolder
		{
			get { return g_basefolder; }
			set { g_basefolder = value; }
		}

		/// <summary>
		/// Look for the configuration file
		/// in the configuration folder
		/// </summary>
		/// <param name="file">the file name</param>
		public static string ConfigName(string file)
		{
			// With no config folder set, the bare name is returned, so it resolves against the
			// current directory.
			if (g_configfolder == null)
				return file;
			return Path.Combine(g_configfolder, file);
		}

		#region static members

		static string g_configfolder;
		static string g_basefolder;

		#endregion
	}

	/// <summary>
	/// Static fields of a generic class are separate for each closed type, so every T has its own
	/// DefaultBaseFolder and DefaultSubFolder.
	/// </summary>
	public class Folders<T> : DefaultFolders where T : class
	{
		#region Constructors

		public Folders()
		{
			// The defaults are read once, here, so later changes to the static settings do not
			// affect instances already built.
			m_basefolder = g_defbasefolder;
			if (m_basefolder == null || m_basefolder.Length == 0)
				m_basefolder = GlobalBaseFolder;
			m_subfolder = g_defsubfolder;
		}

		public Folders(Folders<T> f)
		{
			m_basefolder = f.m_basefolder;
			m_subfolder = f.m_subfolder;
		}

		public Folders(string subfolder)
		{
			m_subfolder = subfolder;
			// A null base makes Folder return the subfolder alone.
			m_basefolder = null;
		} 

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the default base folder.
		/// </summary>
		/// <seealso cref="Folder"/>
		public static string DefaultBaseFolder
		{
			get { return g_defbasefolder; }
			set { g_defbasefolder = value; }
		}

		public static string DefaultSubFolder
		{
			get { return g_defsubfolder; }
			set { g_defsubfolder = value; }
		}

		public string SubFolder
		{
			get { return m_subfolder; }
			set { m_subfolder = value; }
		}

		/// <summary>
		/// Gets or set the working folder for this series file manager.
		/// </summary>
		/// <seealso cref="Folder"/>
		public string BaseFolder
		{
			get { return m_basefolder; }
			set { m_basefolder = value; }
		}

		public string FullName(string file)
		{
			string path = Folder;
			if (path == null)
				return file;
			// A null file name yields the folder path itself.
			if (file == null)
				return path;
			return Path.Combine(path, file);
		}

		public string Folder
		{
			get
			{
				// Example: base "data" and subfolder "x" combine with the platform separator; with
				// both null the result is an empty string, not null.
				if (m_basefolder == null && m_subfolder == null)
					return "";
				if (m_basefolder == null)
					return m_subfolder;
				if (m_subfolder == null)
					return m_basefolder;
				return Path.Combine(m_basefolder, m_subfolder);
			}
		} 

		#endregion

		#region static members

		static string g_defbasefolder;
		static string g_defsubfolder;

		#endregion

		#region Fields

		string m_subfolder;
		string m_basefolder;

		#endregion
	}
}
