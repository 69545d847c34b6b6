/*
 * Reads a workspace XML file into this class, loads the variables and calendars it references into
 * a fresh TSContext, and opens or writes the processing files listed in saProcessing. Create makes
 * the path absolute and tries a direct deserialization, then retries after rewriting "eu/tss:" to
 * "ec/tss.". Both routes set Path and Name and run Load. Referenced files live in the Variables,
 * Calendars and SAProcessing subfolders of Path and are resolved through CombineWithin. Loading
 * sets the static TSContext.ActiveContext, so the last workspace loaded decides the active
 * context.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TSSXml;
using TSSXml.Calendar;
using TSSXml.Regression;
using TSSXml.SA;
using CylaTec;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSComUtils
{
	[XmlRoot ("demetraWorkspace", Namespace="ec/tss.demetra")]
	[XmlType ("demetraWorkspaceType", Namespace="ec/tss.demetra")]
	public class XmlWorkspace 
	{
		const string NAME="demetraWorkspaceType";
		const string RNAME="demetraWorkspace";
		internal const string VAR = "Variables";
		internal const string CAL = "Calendars";
		internal const string SA  = "SAProcessing";
		internal const string MONIKER = "moniker";

		/// <summary>
		/// Holds one entry per processing. DemetraWorkspace addresses these entries by index and
		/// passes one to LoadProcessing.
		/// </summary>
		[XmlArrayItem ("processing")]
		[XmlArrayAttribute()]
		public XmlWKSElement[] saProcessing;
		[XmlElement()]
		public XmlWKSElement calendars;
		[XmlElement()]
		public XmlWKSElement variables;

		/// <summary>
		/// Sets the folder for diagnostics files. It defaults to the system temp folder and is
		/// changed through Output.
		/// </summary>
		private string m_output = System.IO.Path.GetTempPath();
		/// <summary>
		/// Filled by LoadContext with the variables and calendars, and attached to each processing
		/// that LoadProcessing returns.
		/// </summary>
		internal TSContext Context;
		/// <summary>
		/// Stores the workspace file path without its extension: "C:\data\ws.xml" gives
		/// "C:\data\ws", and the three subfolders are looked up beneath it.
		/// </summary>
		internal string Path;
		/// <summary>
		/// Stores the file name without extension ("ws" in that example), which becomes the first
		/// part of every processing moniker.
		/// </summary>
		internal string Name;

		public XmlWorkspace()
		{}

		/// <summary>
		/// Returns null only when both readers fail, since each reader catches its own exceptions.
		/// </summary>
		public static XmlWorkspace Create (string file)
		{
			// Makes the path absolute first, so that Path and every folder derived from it do not
			// depend on the current directory.
			file = System.IO.Path.GetFullPath(file);

			XmlWorkspace ws = CreateNew(file);
			if (ws == null)
				ws = CreateOld(file);
			return ws;
		}

		/// <summary>
		/// Deserializes the file as it stands. Any exception, including one raised during Load, is
		/// written to the console and turned into null so that Create falls back to CreateOld.
		/// </summary>
		public static XmlWorkspace CreateNew (string file)
		{
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					XmlSerializer serializer = new XmlSerializer (typeof (XmlWorkspace));
					XmlWorkspace ws = (XmlWorkspace) serializer.Deserialize(reader);
					ws.Path = System.IO.Path.ChangeExtension(file, null);
					ws.Name = System.IO.Path.GetFileNameWithoutExtension(file);
					ws.Load();
					return ws;
				}
			}
			catch (System.Exception ex)
			{
				Console.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Reads the whole text and rewrites every "eu/tss:" to "ec/tss." so the namespaces match
		/// those declared on this type. Otherwise it mirrors CreateNew.
		/// </summary>
		public static XmlWorkspace CreateOld (string file)
		{
			Console.WriteLine("reading old format");
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					string text = reader.ReadToEnd();
					text = text.Replace("eu/tss:", "ec/tss.");
					XmlSerializer serializer = new XmlSerializer (typeof (XmlWorkspace));
					XmlWorkspace ws = (XmlWorkspace) serializer.Deserialize(new StringReader(text));
					ws.Path = System.IO.Path.ChangeExtension(file, null);
					ws.Name = System.IO.Path.GetFileNameWithoutExtension(file);
					ws.Load();
					return ws;
				}
			}
			catch (System.Exception ex)
			{
				Console.Write(ex.Message);
				return null;
			}
		}


		public void Load()
		{
			LoadContext();
		}

		/// <summary>
		/// Returns null on any read or deserialization error, so LoadProcessing can retry with
		/// LoadProcessingOld, which applies the same rewrite as CreateOld.
		/// </summary>
		private XmlSAProcessing LoadProcessingNew(string file)
		{
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					XmlSerializer serializer = new XmlSerializer (typeof (XmlSAProcessing));
					return (XmlSAProcessing) serializer.Deserialize(reader);
				}
			}
			catch 
			{
				return null;
			}
		}

		private XmlSAProcessing LoadProcessingOld(string file)
		{
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					string text = reader.ReadToEnd();

					text = text.Replace("eu/tss:", "ec/tss.");
					XmlSerializer serializer = new XmlSerializer (typeof (XmlSAProcessing));
					return (XmlSAProcessing) serializer.Deserialize(new StringReader(text));
				}
			}
			catch 
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null when the element yields no path, the file is missing, neither reader
		/// succeeds, or building the processing throws. Every call builds a new SAProcessing, with
		/// a moniker made of the workspace Name and the element name, bound to this workspace's
		/// Context.
		/// </summary>
		public SAProcessing LoadProcessing(XmlWKSElement el)
		{
			string file = SAFileName(el);
			if (file == null)
				return null;

			try
			{
				if (File.Exists(file))
				{
					XmlSAProcessing xml = LoadProcessingNew(file);
					if (xml == null)
						xml = LoadProcessingOld(file);
					if (xml == null)
						return null;

					SAProcessing p = xml.Create();
					TSMoniker m = new TSMoniker(Name, el.name, null);
					p.Moniker = m;
					p.SetContext(Context);
					return p;
				}
				else
					return null;
			}
			catch
			{
				Console.WriteLine("Unable to load processing: "+el.name);
				return null;
			}
		}

		/// <summary>
		/// Replaces Context with an empty one, so nothing from an earlier load survives.
		/// ActiveContext is switched only after variables and calendars have both been tried.
		/// </summary>
		private void LoadContext()
		{
			Context = new TSContext();
			LoadVariables();
			LoadCalendars();
			TSContext.ActiveContext = Context;
		}

		/// <summary>
		/// Prefers the element's file over its name, and gives a bare name an xml extension: name
		/// "vars" becomes "vars.xml" in the Variables folder. A missing element, name or file
		/// returns without touching Context.
		/// </summary>
		private void LoadVariables()
		{
			if (variables == null)
				return;
			string file = variables.file;
			if (file == null)
			{
				file = variables.name;
				if (file == null)
					return;
				file = System.IO.Path.ChangeExtension(file, "xml");
			}
			string theFile = CombineWithin(System.IO.Path.Combine(Path, VAR), file);
			if (theFile == null || !File.Exists(theFile))
				return;

			// Tries the direct format first, then the rewritten one, and reports failure of both
			// only on the console.
			bool canload = LoadVariablesNew(theFile, variables);
			if (!canload)
				canload = LoadVariablesOld(theFile, variables);
			if (!canload)
				Console.WriteLine("Unable to read variables");
		}
		/// <summary>
		/// Works like LoadVariablesNew after the "eu/tss:" to "ec/tss." rewrite, and returns false
		/// on any exception.
		/// </summary>
		private bool LoadVariablesOld(string file, XmlWKSElement variables)
		{
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					string text = reader.ReadToEnd();
					text = text.Replace("eu/tss:", "ec/tss.");
					XmlSerializer serializer = new XmlSerializer (typeof (XmlVariables));
					XmlVariables vars = (XmlVariables) serializer.Deserialize(new StringReader(text));
					vars.CopyTo(this.Context.Variables);
					return true;
				}
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Copies the deserialized variables into Context.Variables. A deserialization error
		/// returns false before any copy is made.
		/// </summary>
		private bool LoadVariablesNew(string file, XmlWKSElement variables)
		{
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					XmlSerializer serializer = new XmlSerializer (typeof (XmlVariables));
					XmlVariables vars = (XmlVariables) serializer.Deserialize(reader);
					vars.CopyTo(Context.Variables);
					return true;
				}
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// Applies the same file-or-name rule as LoadVariables inside the Calendars folder. A
		/// missing file is skipped silently, while a load error is only reported on the console.
		/// </summary>
		private void LoadCalendars()
		{
			if (calendars == null)
				return;
			
			string file = calendars.file;
			if (file == null)
			{
				file = calendars.name;
				if (file == null)
					return;
				file = System.IO.Path.ChangeExtension(file, "xml");
			}
			try
			{
				string theFile = CombineWithin(System.IO.Path.Combine(Path, CAL), file);
				if (theFile != null && File.Exists(theFile))
				{
					XmlCalendarSerializer ser = new XmlCalendarSerializer(theFile);
					ser.Load(Context.Calendars);
				}
			}
			catch
			{
				Console.WriteLine("Unable to load calendars: "+file);
			}
		}

		/// <summary>
		/// Resolves an element to a path in the SAProcessing folder, using file if present and
		/// otherwise name with an xml extension. It returns null for a null element, for an element
		/// with neither value, or for a path that leaves that folder.
		/// </summary>
		internal string SAFileName(XmlWKSElement el)
		{
			if (el == null)
				return null;
			
			string file = el.file;
			if (file == null)
			{
				file = el.name;
				if (file == null)
					return null;
				file = System.IO.Path.ChangeExtension(file, "xml");
			}
			return CombineWithin(System.IO.Path.Combine(Path, SA), file);
		}

		/// <summary>
		/// Builds "&lt;name&gt;_diag.xml" inside Output: name "sa1" gives "sa1_diag.xml". The
		/// element's file is not consulted.
		/// </summary>
		internal string DiagFileName(XmlWKSElement el)
		{
			if (el == null)
				return null;
			
			string file = System.IO.Path.ChangeExtension(el.name+"_diag", "xml");
			return CombineWithin(Output, file);
		}

		/// <summary>
		/// Returns the full combined path only when it stays under folder, and null otherwise. For
		/// example, folder "C:\ws\SAProcessing" with file "..\x.xml" resolves to "C:\ws\x.xml",
		/// which does not start with "C:\ws\SAProcessing\", so the result is null.
		/// </summary>
		private static string CombineWithin(string folder, string file)
		{
			string root = System.IO.Path.GetFullPath(folder);
			string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, file));
			// Appends a trailing separator so that a sibling such as "C:\ws\SAProcessing2\a.xml"
			// fails the prefix test, which ignores case.
			if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
				root += System.IO.Path.DirectorySeparatorChar;
			if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
				return null;
			return full;
		}

		/// <summary>
		/// Creates the folder on assignment when it does not exist, so the folder DiagFileName
		/// points into is present before WriteDiagnostics writes there.
		/// </summary>
		internal string Output
		{
			get
			{
				return m_output;
			}
			set
			{
				m_output = value;
				if (!Directory.Exists(m_output))
					Directory.CreateDirectory(m_output);
			}
		}

		/// <summary>
		/// Does nothing when SAFileName returns null. An existing file is first renamed to the same
		/// name with a bak extension, replacing any earlier backup, so only the previous version is
		/// kept. The processing is then copied into an XmlSAProcessing and serialized in its place.
		/// </summary>
		internal void WriteProcessing(XmlWKSElement el, SAProcessing processing)
		{
			string file = SAFileName(el);
			if (file == null)
				return;
			
			string backup = System.IO.Path.ChangeExtension(file, "bak");
			if (File.Exists(file))
			{
				if (File.Exists(backup))
					File.Delete(backup);
				File.Move(file, backup);
			}

			using (StreamWriter writer = new StreamWriter(file))
			{
				XmlSAProcessing xml = new XmlSAProcessing();
				xml.Copy(processing);
				XmlSerializer serializer = new XmlSerializer (xml.GetType());
				serializer.Serialize(writer, xml);
			}
		}

		/// <summary>
		/// Stores the processing moniker under "moniker" and one entry per item, keyed "series1",
		/// "series2" and so on in item order. Each entry holds the item's diagnostics tagged with
		/// the item's moniker, and the whole set is serialized to DiagFileName.
		/// </summary>
		internal void WriteDiagnostics(XmlWKSElement el, SAProcessing processing)
		{
			string path = DiagFileName(el);
			InformationSet main = new InformationSet();
			main.Set<TSMoniker>(MONIKER, processing.Moniker);
			int i = 1;
			foreach (SAItem sai in processing.Items())
			{
				InformationSet diag = sai.Diagnostics;
				// Gives an item without diagnostics an empty set, so it still gets its own
				// numbered entry.
				if (diag == null)
					diag = new InformationSet();
				diag.Set<TSMoniker>(MONIKER, sai.Moniker);
				main.Set<InformationSet>("series"+(i++).ToString(), diag);
			}
			using (StreamWriter writer = new StreamWriter(path))
			{
				XmlInformationSet xis = new XmlInformationSet();
				xis.Copy(main);
				XmlSerializer serializer = new XmlSerializer(xis.GetType());
				serializer.Serialize(writer, xis);
			}
		}


	}
}
