/*
 * Reads a workspace description and the files it points to, and writes processing results back.
 * Create tries the current XML format first, then an older one whose namespace text is rewritten
 * before deserializing. On success, Load builds a TSContext from the variables and calendars files
 * and makes it the active context. Each processing entry resolves to a file under the SAProcessing
 * folder beside the workspace file. It is loaded into an SAProcessing bound to that context and
 * later saved over the same file, keeping a .bak of the old one.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TSSXml;
using TSSXml.SA;
using TSSXml.Calendar;
using TSSXml.Regression;

using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Xml;
using CylaTec.Information;
using System.Collections.Generic;
using CylaTec.Txt;

namespace WSACruncher
{
    /// <summary>
    /// One workspace entry; when file is null, name with an .xml extension is used instead, e.g.
    /// name sa1 gives sa1.xml inside the entry's subfolder.
    /// </summary>
    [XmlType(NAME, Namespace = "ec/tss.demetra")]
    public class XmlWKSElement {
        private const string NAME = "demetraItemType";
        [XmlElement]
        public string name;
        [XmlElement]
        public string file;
        [XmlAttribute]
        public bool readOnly;
    }

    /// <summary>
    /// Deserialized form of the workspace document; the internal members are ignored by
    /// XmlSerializer, so Create fills Context, Path and Name afterwards.
    /// </summary>
    [XmlType(NAME, Namespace = "ec/tss.demetra")]
    [XmlRoot(RNAME, Namespace = "ec/tss.demetra")]
    public class XmlWorkspace
    {
        private const string NAME = "demetraWorkspaceType";
        private const string RNAME = "demetraWorkspace";

        [XmlArray]
        [XmlArrayItem("processing")]
        public XmlWKSElement[] saProcessing;
        [XmlElement]
        public XmlWKSElement calendars;
        [XmlElement]
        public XmlWKSElement variables;

        /// <summary>
        /// Built by LoadContext and given to each processing that LoadProcessing returns.
        /// </summary>
        internal TSContext Context;
        /// <summary>
        /// Workspace file path without its extension, used as the folder holding the Variables,
        /// Calendars and SAProcessing subfolders.
        /// </summary>
        internal string Path;
        /// <summary>
        /// File name without extension; first part of each processing moniker.
        /// </summary>
        internal string Name;

        internal const string VAR = "Variables";
        internal const string CAL = "Calendars";
        internal const string SA = "SAProcessing";
        internal const string MONIKER = "moniker";

        /// <summary>
        /// Output folder until Main assigns Config.Output through the Output setter.
        /// </summary>
        string m_output = System.IO.Path.GetTempPath();

        /// <summary>
        /// Each XmlSerializer.Deserialize call in these files reads through this: DTDs are skipped
        /// rather than rejected, and with no resolver no external resources are fetched.
        /// </summary>
        internal static XmlReader SafeReader(TextReader reader)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return XmlReader.Create(reader, settings);
        }

        public static XmlWorkspace Create(string file)
        {
            // Path, the base for all subfolders, is derived from this full path, so a relative
            // argument is resolved against the current directory.
            file = System.IO.Path.GetFullPath(file);
            var wks = CreateNew(file);
            // Null means the current format failed for any reason, a missing file included, so the
            // older format is tried next.
            if (wks == null)
                wks = CreateOld(file);
            return wks;
        }

        public static XmlWorkspace CreateNew(string file)
        {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(XmlWorkspace));
                    XmlWorkspace wks = (XmlWorkspace)ser.Deserialize(SafeReader(reader));
                    // e.g. C:\ws\Workspace_1.xml gives Path C:\ws\Workspace_1 and Name
                    // Workspace_1.
                    wks.Path = System.IO.Path.ChangeExtension(file, null);
                    wks.Name = System.IO.Path.GetFileNameWithoutExtension(file);
                    // Load runs inside the try, so an exception escaping it also makes this return
                    // null and sends Create on to the old format.
                    wks.Load();
                    return wks;
                }
            }
            catch (Exception err) {
                Console.Write(err.Message);
                return null;
            }
        }

        public static XmlWorkspace CreateOld(string file)
        {
            Console.WriteLine("reading old format");
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    string xml = reader.ReadToEnd();
                    // A plain text replace turns the older namespace spelling into the one the
                    // types declare before deserializing.
                    xml = xml.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer ser = new XmlSerializer(typeof(XmlWorkspace));
                    XmlWorkspace wks = (XmlWorkspace)ser.Deserialize(SafeReader(new System.IO.StringReader(xml)));
                    wks.Path = System.IO.Path.ChangeExtension(file, null);
                    wks.Name = System.IO.Path.GetFileNameWithoutExtension(file);
                    wks.Load();
                    return wks;
                }
            }
            catch (Exception err)
            {
                Console.Write(err.Message);
                return null;
            }
        }


        /// <summary>
        /// Must run after Path is set, since the variables and calendars files are found under it.
        /// </summary>
        public void Load()
        {
            LoadContext();
        }

        /// <summary>
        /// Null signals failure so LoadProcessing can try the older format.
        /// </summary>
        XmlSAProcessing LoadProcessingNew(string file) {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(XmlSAProcessing));
                    return (XmlSAProcessing)ser.Deserialize(SafeReader(reader));
                }
            }
            catch
            {
                return null;
            }
        }

        XmlSAProcessing LoadProcessingOld(string file)
        {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    string xml = reader.ReadToEnd();
                    xml = xml.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer ser = new XmlSerializer(typeof(XmlSAProcessing));
                    return (XmlSAProcessing)ser.Deserialize(SafeReader(new System.IO.StringReader(xml)));
                }
            }
            catch
            {
                return null;
            }
        }

        public SAProcessing LoadProcessing(XmlWKSElement el) {
            // Null when the entry has neither a file nor a name.
            string file = SAFileName(el);
            if (file == null)
                return null;
            try
            {
                // A missing file yields null without any message.
                if (System.IO.File.Exists(file))
                {
                    var xmlprc = LoadProcessingNew(file);
                    if (xmlprc == null)
                        xmlprc = LoadProcessingOld(file);
                    if (xmlprc == null)
                        return null;
                    // The moniker pairs the workspace name with the entry name, and the processing
                    // is bound to this workspace's context.
                    var proc = xmlprc.Create();
                    proc.Moniker = new TSMoniker(Name, el.name, null);
                    proc.SetContext(Context);
                    return proc;
                }
                return null;
            }
            catch
            {
                // Exceptions from the file check, Create or SetContext are reported by entry name
                // and give null.
                Console.WriteLine("Unable to load processing: " + el.name);
                return null;
            }
        }



        void LoadContext()
        {
            // A fresh context per load; variables are copied in before calendars.
            Context = new TSContext();
            LoadVariables();
            LoadCalendars();
            // Sets the library-wide active context, so the workspace loaded last is the one in
            // effect.
            TSContext.ActiveContext = Context;
        }

        void LoadVariables()
        {
            if (variables == null)
                return;
            // Resolved as for processing entries, but under the Variables subfolder; a missing
            // file is skipped silently.
            string file = variables.file;
            if (file == null)
            {
                file = variables.name;
                if (file == null)
                    return;
                file = System.IO.Path.ChangeExtension(file, "xml");
            }
            string path = System.IO.Path.Combine(Path, VAR);
            path = System.IO.Path.Combine(path, file);
            if (! System.IO.File.Exists(path))
                return;
            // The old format is tried only if the current one throws, and a message is printed
            // only if both fail.
            bool loaded = LoadVariablesNew(path, variables);
            if (!loaded)
                loaded = LoadVariablesOld(path, variables);
            if (!loaded)
                Console.WriteLine("Unable to read variables");
        }

        bool LoadVariablesOld(string file, XmlWKSElement variables)
        {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    string xml = reader.ReadToEnd();
                    xml = xml.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer ser = new XmlSerializer(typeof(XmlVariables));
                    XmlVariables xmlvars = (XmlVariables)ser.Deserialize(SafeReader(new System.IO.StringReader(xml)));
                    // Copies into the collection of the context that LoadContext created
                    // beforehand.
                    xmlvars.CopyTo(Context.Variables);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        bool LoadVariablesNew(string file, XmlWKSElement variables)
        {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(XmlVariables));
                    XmlVariables xmlvars = (XmlVariables)ser.Deserialize(SafeReader(reader));
                    xmlvars.CopyTo(Context.Variables);
                    return true;
                }
            }
            catch 
            {
                return false;
            }
        }

        void LoadCalendars()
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
            // Any exception from the path handling or XmlCalendarSerializer is reported with the
            // file name, and loading carries on.
            try {
            string path = System.IO.Path.Combine(Path, CAL);
            path = System.IO.Path.Combine(path, file);
            if (System.IO.File.Exists(path))
            {
                XmlCalendarSerializer cs = new XmlCalendarSerializer(path);
                cs.Load(Context.Calendars);
            }
            }
            catch
            {
                Console.WriteLine("Unable to load calendars: " + file);
            }
        }

        /// <summary>
        /// e.g. file null and name sa1 give &lt;Path&gt;\SAProcessing\sa1.xml; a given file is
        /// combined as is, and a rooted one replaces the folder, as Path.Combine does.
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
            string path = System.IO.Path.Combine(Path, SA);
            return System.IO.Path.Combine(path, file);
        }

        /// <summary>
        /// Uses name only, never file: entry sa1 gives sa1_diag.xml in the output folder, and a
        /// null name gives _diag.xml.
        /// </summary>
        internal string DiagFileName(XmlWKSElement el)
        {
            if (el == null)
                return null;
            string file = System.IO.Path.ChangeExtension(el.name + "_diag", "xml");
            return System.IO.Path.Combine(Output, file);
        }

        internal string Output
        {
            get
            {
                return m_output;
            }
            // Assigning creates the folder if it is missing, so later writes into it find it in
            // place.
            set
            {
                m_output = value;
                if (!System.IO.Directory.Exists(m_output))
                    System.IO.Directory.CreateDirectory(m_output);
            }
        }

        internal void WriteProcessing(XmlWKSElement el, SAProcessing processing) {
            string file = SAFileName(el);
            if (file == null)
                return;
            // Keeps one backup: sa1.xml is renamed to sa1.bak, and an older sa1.bak is deleted
            // first because File.Move fails when the target exists.
            string bak = System.IO.Path.ChangeExtension(file, "bak");
            if (System.IO.File.Exists(file))
            {
                if (System.IO.File.Exists(bak))
                    System.IO.File.Delete(bak);
                System.IO.File.Move(file, bak);
            }
            // The file is recreated from scratch; if serialization fails here, the previous
            // content survives only in the .bak.
            using (StreamWriter writer = new StreamWriter(file)) {
                XmlSAProcessing xmlprc = new XmlSAProcessing();
                xmlprc.Copy(processing);
                XmlSerializer ser = new XmlSerializer(xmlprc.GetType());
                ser.Serialize(writer, xmlprc);
            }
        }

        internal void WriteDiagnostics(XmlWKSElement el, SAProcessing processing) {
            string file = DiagFileName(el);
            InformationSet diag = new InformationSet();
            // The top level holds the processing moniker and one subset per item, named series1,
            // series2 and so on, numbered from 1 in Items order.
            diag.Set(MONIKER, processing.Moniker);
            int i = 1;
            foreach (var item in processing.Items())
            {
                InformationSet info = item.Diagnostics;
                // Items without diagnostics still get a subset holding only their moniker, so the
                // numbering matches item order.
                if (info == null)
                    info = new InformationSet();
                info.Set(MONIKER, item.Moniker);
                diag.Set("series"+(i++), info);
            }
            using (StreamWriter writer = new StreamWriter(file))
            {
                XmlInformationSet xml = new XmlInformationSet();
                xml.Copy(diag);
                XmlSerializer ser = new XmlSerializer(xml.GetType());
                ser.Serialize(writer, xml);
            }

        }
    }
}
