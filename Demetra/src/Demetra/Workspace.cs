/*
 * Holds one seasonal-adjustment session: the TramoSeats and X12 specifications and documents, the
 * SA processings, and the calendar and variable managers whose elements together form the shared
 * TSContext. The constructors add the read-only built-in specifications and pick the preferred
 * default. The New* methods wrap library objects, add them to the matching WorkspaceList and raise
 * ElementChanged. Save and SaveAs write the workspace XML through XmlWorkspace, create the folder
 * tree and then let each element save itself. Load reads the XML with a fallback text rewrite for
 * another namespace. Dirty state is gathered from every list and manager, and is cleared for all
 * of them after a save or load.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;

using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using log4net;
using Nevron.UI.WinForm.Controls;
using System.Collections.Generic;

using CylaTec.SeasonalAdjustment.SAProcessing;

namespace Demetra
{
    //
    // La classe Workspace manage tous les element de la session
    // Elle gere les documents, les specifications, les calendriers et les variables
    //
    internal class Workspace
    {
        /// <summary>
        /// Shared logger; Load reports its failures through it and the state Notify writes debug
        /// lines to it.
        /// </summary>
        public static readonly ILog LOGGER = LogManager.GetLogger(typeof(Workspace));

        //Evenements

        public event WKSElementChanged ElementChanged;

        /// <summary>
        /// Raised by Notify(element, WKState) after the new state has been logged.
        /// </summary>
        public event WKStateChanged StateChanged;

        /// <summary>
        /// Raised with WKSEvent.Save by Save and SaveAs; a first Save that derives its own file
        /// name raises it twice.
        /// </summary>
        public event WKSChanged Changed;

        /// <summary>
        /// Full path of the workspace XML; null until the first Save or SaveAs, which is how both
        /// methods tell a workspace never written from one already on disk.
        /// </summary>
        string m_filename;

        /// <summary>
        /// Folder that holds the workspace file and its element folder; starts at the factory
        /// default and is replaced by SaveAs with the chosen file's directory.
        /// </summary>
        string m_path = WorkspaceFactory.DefaultBaseFolder;

        string m_name;

        /// <summary>
        /// The specification flagged as default; SetDefaultSpec compares against it to decide
        /// whether anything changed and which elements to notify.
        /// </summary>
        IWKSElement m_defSpec;

        /// <summary>
        /// Calendar manager; its Element is one of the two parts the Context getter combines into
        /// the session context.
        /// </summary>
        WKSCalendar m_calendars;
        WKSVariables m_variables;
        /// <summary>
        /// Session context built lazily by the Context getter; both manager setters null it so it
        /// is rebuilt from the new manager on next use.
        /// </summary>
        TSContext m_context;

        // La Liste des Specification TramoSeats               
        WorkspaceList<WKSTramoSeatsSpec> m_trsSpecs = new WorkspaceList<WKSTramoSeatsSpec>("TramoSeatsSpec-");

        // La Liste des Specification X12
        WorkspaceList<WKSX12Spec> m_x12Specs = new WorkspaceList<WKSX12Spec>("X12Spec-");

        // La Liste des Document TramoSeats
        WorkspaceList<WKSTramoSeatsDoc> m_trsDocs = new WorkspaceList<WKSTramoSeatsDoc>("TramoSeatsDoc-");

        // La Liste des Document X12
        WorkspaceList<WKSX12Doc> m_x12Docs = new WorkspaceList<WKSX12Doc>("X12Doc-");

        // La Liste des SA Processings
        WorkspaceList<WKSProcessing> m_processings = new WorkspaceList<WKSProcessing>("SAProcessing-");

        bool m_dirty;                           // indique qu'il y a des changments dans le workspace

        /// <summary>
        /// Builds the calendar and variable managers before the default specifications are added;
        /// the context itself is created only when Context is first read.
        /// </summary>
        public Workspace()
        {
            m_calendars = new WKSCalendar(this);
            m_variables = new WKSVariables(this);

            AddDefaultSpecs();
        }

        /// <summary>
        /// Unlike the parameterless constructor, leaves both managers null; the Context getter
        /// creates them the first time it is read.
        /// </summary>
        public Workspace(string name)
        {
            m_name = name;

            AddDefaultSpecs();
        }

        /// <summary>
        /// Context is read first because that getter builds m_context when it is missing; the
        /// managers are then loaded from that same context, which also becomes the static active
        /// context.
        /// </summary>
        internal void LoadContext()
        {
            TSContext.ActiveContext = Context;

            m_variables.Load(m_context);
            m_calendars.Load(m_context);
        }

        /// <summary>
        /// Adds the workspace file to the recently-used menu, closes documents, processings and
        /// both managers, then drops every element.
        /// </summary>
        public void CloseWorkspace()
        {
            string filename = System.IO.Path.Combine(Path, Name);
            filename = System.IO.Path.ChangeExtension(filename, ".xml");

            // The file only goes into the recently-used menu if it exists on disk under the
            // current path and name.
            if (File.Exists(filename))
            {
                Form1.Current().m_MRUMenuMgr.AddMenuItem(filename, filename);
            }

            // Only documents and processings are closed here; specifications are just cleared
            // below.
            foreach (WKSTramoSeatsDoc doc in m_trsDocs)
                doc.Close();
            foreach (WKSX12Doc doc in m_x12Docs)
                doc.Close();
            foreach (WKSProcessing doc in m_processings)
                doc.Close();

            m_calendars.Close();
            m_variables.Close();

            m_calendars = null;
            m_variables = null;

            // The lists are emptied only after the close loops, so those loops still see every
            // element.
            m_trsDocs.Clear();
            m_trsSpecs.Clear();
            m_x12Docs.Clear();
            m_x12Specs.Clear();
            m_processings.Clear();
            // Forces a full garbage collection right after the lists are emptied.
            System.GC.Collect();
        }
        /// <summary>
        /// Uses the current path and name, which is why SaveAs calls it only after assigning the
        /// new ones.
        /// </summary>
        public void CreateDirectories()
        {
            CreateDirectories(m_path, m_name);
        }

        /// <summary>
        /// vérifie que l'ensemble des répertoire du workspace existent et les crée si nécessaire
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        public void CreateDirectories(string path, string name)
        {
            // Creates the workspace folder plus seven subfolders: one per element kind, plus
            // Calendars and Variables. Folders already present are left untouched, so this can run
            // before every save.
            string dir = System.IO.Path.Combine(path, name);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            if (!Directory.Exists(System.IO.Path.Combine(dir, "TramoSeatsDoc")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "TramoSeatsDoc"));

            if (!Directory.Exists(System.IO.Path.Combine(dir, "TramoSeatsSpec")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "TramoSeatsSpec"));

            if (!Directory.Exists(System.IO.Path.Combine(dir, "X12Doc")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "X12Doc"));

            if (!Directory.Exists(System.IO.Path.Combine(dir, "X12Spec")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "X12Spec"));

            if (!Directory.Exists(System.IO.Path.Combine(dir, "Calendars")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "Calendars"));

            if (!Directory.Exists(System.IO.Path.Combine(dir, "SAProcessing")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "SAProcessing"));

            if (!Directory.Exists(System.IO.Path.Combine(dir, "Variables")))
                Directory.CreateDirectory(System.IO.Path.Combine(dir, "Variables"));
        }

        /// <summary>
        /// Wraps a library TramoSeats specification as a system, read-only and clean entry, so it
        /// cannot be edited and does not make a fresh workspace look modified. The name returned by
        /// Add is ignored.
        /// </summary>
        private void AddDefault(string name, CylaTec.SeasonalAdjustment.TramoSeats.Specification spec)
        {
            string newname;
            WKSTramoSeatsSpec wks = new WKSTramoSeatsSpec(this, spec, name);
            wks.IsReadOnly = true;
            wks.IsSystem = true;
            wks.IsDirty = false;
            m_trsSpecs.Add(wks, out newname);
        }

        /// <summary>
        /// Same as the TramoSeats overload, but for the X12 list.
        /// </summary>
        private void AddDefault(string name, CylaTec.SeasonalAdjustment.X12.Specification spec)
        {
            string newname;
            WKSX12Spec wks = new WKSX12Spec(this, spec, name);
            wks.IsReadOnly = true;
            wks.IsSystem = true;
            wks.IsDirty = false;
            m_x12Specs.Add(wks, out newname);
        }

        /// <summary>
        /// Adds six TramoSeats and six X12 built-ins, plus a DEFAULT entry per method when the
        /// library default exists and is not itself a system specification. It then marks the
        /// default chosen in the user settings.
        /// </summary>
        public void AddDefaultSpecs()
        {
            AddDefault("RSA0", CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA0);
            AddDefault("RSA1", CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA1);
            AddDefault("RSA2", CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA2);
            AddDefault("RSA3", CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA3);
            AddDefault("RSA4", CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA4);
            AddDefault("RSA5", CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA5);
            // When the library default is a system specification, no separate DEFAULT entry is
            // added, so the search below can only match an entry already in the list.
            if (CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default != null && !CylaTec.SeasonalAdjustment.TramoSeats.Specification.IsSystem(CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default))
                AddDefault("DEFAULT", CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default);

            AddDefault("X11", CylaTec.SeasonalAdjustment.X12.Specification.RX11);
            AddDefault("RSA1", CylaTec.SeasonalAdjustment.X12.Specification.RSA1);
            AddDefault("RSA2c", CylaTec.SeasonalAdjustment.X12.Specification.RSA2c);
            AddDefault("RSA3", CylaTec.SeasonalAdjustment.X12.Specification.RSA3);
            AddDefault("RSA4c", CylaTec.SeasonalAdjustment.X12.Specification.RSA4c);
            AddDefault("RSA5c", CylaTec.SeasonalAdjustment.X12.Specification.RSA5c);

            if (CylaTec.SeasonalAdjustment.X12.Specification.Default != null && !CylaTec.SeasonalAdjustment.X12.Specification.IsSystem(CylaTec.SeasonalAdjustment.X12.Specification.Default))
                AddDefault("DEFAULT", CylaTec.SeasonalAdjustment.X12.Specification.Default);

            // set user prefered default spec
            if (Demetra.Properties.Settings.Default.DefaultSpecifications.m_SAMethod == SAMethod.TramoSeats)
            {
                // Compares each entry's Element with the library default using ==. Every match
                // calls SetDefaultSpec, so if several entries match, the last one stays default.
                if (CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default != null)
                    foreach (WKSSpec<CylaTec.SeasonalAdjustment.TramoSeats.Specification> spec in this.TramoSeatsSpecifications)
                        if (spec.Element == CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default)
                            this.SetDefaultSpec<CylaTec.SeasonalAdjustment.TramoSeats.Specification>(spec);
            }
            else
                if (Demetra.Properties.Settings.Default.DefaultSpecifications.m_SAMethod == SAMethod.X12)
                {
                    // Same search as above, over the X12 list.
                    if (CylaTec.SeasonalAdjustment.X12.Specification.Default != null)
                        foreach (WKSSpec<CylaTec.SeasonalAdjustment.X12.Specification> spec in this.X12Specifications)
                            if (spec.Element == CylaTec.SeasonalAdjustment.X12.Specification.Default)
                                this.SetDefaultSpec<CylaTec.SeasonalAdjustment.X12.Specification>(spec);
                }
        }

        /// <summary>
        /// Save as the current workspace
        /// </summary>
        public void SaveAs(string file)
        {
            // Name and folder come from the chosen path; for example "D:\Data\Q1.xml" gives the
            // name "Q1" and the folder "D:\Data".
            string name = System.IO.Path.GetFileNameWithoutExtension(file);
            string path = System.IO.Path.GetDirectoryName(file);
            // A workspace never saved has no files to carry over, so it just adopts the new
            // location and runs Save.
            if (m_filename == null)
            {
                m_filename = file;
                m_name = name;
                m_path = path;

                Save();
                return;
            }

            // save the actual state
            List<string> oldtrsspec = new List<string>();
            List<string> oldx12spec = new List<string>();
            List<string> oldtrsdoc = new List<string>();
            List<string> oldx12doc = new List<string>();
            List<string> oldprocs = new List<string>();

            // System specifications are skipped here and in the copy loop below, so positions in
            // oldtrsspec line up, in list order, with the non-system entries.
            foreach (WKSTramoSeatsSpec spec in m_trsSpecs)
            {
                if (!spec.IsSystem)
                {
                    oldtrsspec.Add(spec.FullName);
                }
            }
            foreach (WKSX12Spec spec in m_x12Specs)
            {
                if (!spec.IsSystem)
                    oldx12spec.Add(spec.FullName);
            }
            // Documents and processings are all recorded, with no filter.
            foreach (WKSTramoSeatsDoc doc in m_trsDocs)
            {
                oldtrsdoc.Add(doc.FullName);
            }
            foreach (WKSX12Doc doc in m_x12Docs)
            {
                oldx12doc.Add(doc.FullName);
            }
            foreach (WKSProcessing doc in m_processings)
            {
                oldprocs.Add(doc.FullName);
            }

            // Manager file names are captured before the rename for the same reason as the element
            // names.
            string fullnameVar = m_variables.FullName;
            string fullnameCal = m_calendars.FullName;

            // The second pass relies on each element's FullName now resolving under the new name
            // and path, and copies from the recorded old names to those.
            m_name = name;
            m_path = path;
            m_filename = file;
            CreateDirectories();
            // save the new state
            int n = 0;
            // n walks the old-name list in step with this enumeration. The pairing holds only
            // while no element is added, removed or reordered between the two passes.
            foreach (WKSTramoSeatsSpec spec in m_trsSpecs)
            {
                if (spec.IsSystem)
                    continue;
                string old = oldtrsspec[n++];
                // Elements never written to disk have no file to copy. Overwrite is on, so a file
                // already at the target is replaced.
                if (File.Exists(old))
                {
                    File.Copy(old, spec.FullName, true);
                }
            }
            n = 0;
            foreach (WKSX12Spec spec in m_x12Specs)
            {
                if (spec.IsSystem)
                    continue;
                string old = oldx12spec[n++];
                if (File.Exists(old))
                {
                    File.Copy(old, spec.FullName, true);
                }
            }
            n = 0;
            foreach (WKSTramoSeatsDoc doc in m_trsDocs)
            {
                string old = oldtrsdoc[n++];
                if (File.Exists(old))
                {
                    File.Copy(old, doc.FullName, true);
                }
            }
            n = 0;
            foreach (WKSX12Doc doc in m_x12Docs)
            {
                string old = oldx12doc[n++];
                if (File.Exists(old))
                {
                    File.Copy(old, doc.FullName, true);
                }
            }
            n = 0;
            foreach (WKSProcessing doc in m_processings)
            {
                string old = oldprocs[n++];
                if (File.Exists(old))
                {
                    File.Copy(old, doc.FullName, true);
                }
            }
            // Manager files are copied the same way as the element files.
            if (File.Exists(fullnameVar))
                File.Copy(fullnameVar, m_variables.FullName, true);
            if (File.Exists(fullnameCal))
                File.Copy(fullnameCal, m_calendars.FullName, true);
            // The managers are saved here and again after the elements.
            m_calendars.Save();
            m_variables.Save();

            // XmlWorkspace takes a snapshot of this workspace. The serializer writes it to
            // Filename, which now holds the new path, replacing any file already there.
            XmlWorkspace xws = new XmlWorkspace(this);
            using (StreamWriter writer = new StreamWriter(this.Filename))
            {
                XmlSerializer s = new XmlSerializer(typeof(XmlWorkspace));
                s.Serialize(writer, xws);
            }
            // Save specs
            foreach (WKSTramoSeatsSpec spec in m_trsSpecs)
                spec.Save();
            foreach (WKSX12Spec spec in m_x12Specs)
                spec.Save();
            // Save Documents
            foreach (WKSTramoSeatsDoc doc in m_trsDocs)
                doc.Save();
            foreach (WKSX12Doc doc in m_x12Docs)
                doc.Save();
            // Save SA Processings
            foreach (WKSProcessing doc in m_processings)
                doc.Save();

            m_calendars.Save();
            m_variables.Save();
            // Observers hear of the save only after every file is written; ResetDirty then clears
            // every flag.
            if (Changed != null)
                Changed(WKSEvent.Save);
            ResetDirty();
        }
        //
        // sauvegarde le workspace
        //
        public void Save()
        {
            string filename;
            // A null Filename means the workspace has not been saved yet, so its file name is
            // derived from Path and Name.
            if (this.Filename == null)
            {
                // Example: Path "C:\WS" and Name "Sales" give "C:\WS\Sales.xml". ChangeExtension
                // replaces any existing suffix, so the Name "a.b" would yield "a.xml".
                filename = System.IO.Path.Combine(Path, Name);
                filename = System.IO.Path.ChangeExtension(filename, ".xml");
                // An existing file with that name is not written over: the factory's save-as flow
                // starts instead, and this call ends without writing anything.
                if (File.Exists(filename))
                {
                    WorkspaceFactory.SaveAsWKS();
                    return;
                }
                else
                {
                    this.Filename = filename;
                }
                // On this first save, Changed fires here and once more at the end.
                if (Changed != null)
                    Changed(WKSEvent.Save);
            }

            // The snapshot is taken before CreateDirectories, but the file is only opened
            // afterwards, so its folder exists by then.
            XmlWorkspace xws = new XmlWorkspace(this);

            // Runs on every save, so the folder tree exists before the elements save themselves.
            CreateDirectories();

            using (StreamWriter writer = new StreamWriter(this.Filename))
            {
                XmlSerializer s = new XmlSerializer(typeof(XmlWorkspace));
                s.Serialize(writer, xws);
            }

            // Save specs
            foreach (WKSTramoSeatsSpec spec in m_trsSpecs)
                spec.Save();
            foreach (WKSX12Spec spec in m_x12Specs)
                spec.Save();
            // Save Documents
            foreach (WKSTramoSeatsDoc doc in m_trsDocs)
                doc.Save();
            foreach (WKSX12Doc doc in m_x12Docs)
                doc.Save();
            // Save Procesing
            foreach (WKSProcessing doc in m_processings)
                doc.Save();
            // The managers save last, after the XML and all the elements.
            m_calendars.Save();
            m_variables.Save();
            if (Changed != null)
                Changed(WKSEvent.Save);
            ResetDirty();
        }

        public Workspace DeepClone(string npath)
        {
            return null;
        }

        /// <summary>
        /// Deserializes the workspace file with the current XML types. Any failure, from a missing
        /// file to a namespace mismatch, yields null instead of an exception, which lets Load try
        /// the other reader.
        /// </summary>
        public static XmlWorkspace LoadNew(string file)
        {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(XmlWorkspace));
                    return serializer.Deserialize(reader) as XmlWorkspace;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Fallback reader for files whose namespace text uses "eu/tss:". It reads the whole text
        /// into memory and replaces every occurrence with "ec/tss.", the prefix of the
        /// "ec/tss.demetra" namespace the XML types declare, then deserializes the result. Any
        /// failure returns null.
        /// </summary>
        public static XmlWorkspace LoadOld(string file)
        {
            try
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    string str = reader.ReadToEnd();
                    str = str.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer serializer = new XmlSerializer(typeof(XmlWorkspace));
                    return serializer.Deserialize(new StringReader(str)) as XmlWorkspace;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Tries the current format first, then the text rewrite. The resulting XmlWorkspace builds
        /// the Workspace for the given file, and its dirty flags are cleared so a freshly loaded
        /// workspace counts as unchanged.
        /// </summary>
        public static Workspace Load(string file)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(XmlWorkspace));

                XmlWorkspace xws = Workspace.LoadNew(file);
                if (xws == null)
                    xws = Workspace.LoadOld(file);

                // When both readers return null, this call on xws throws, and the catch turns that
                // into a logged error and a null result.
                Workspace ws = xws.Create(file);
                ws.ResetDirty();
                return ws;
            }
            catch (Exception e)
            {
                LOGGER.Error("load workspace", e);
                return null;
            }
        }

        //
        // notifie les evenement sur les element associe au Workspace
        //
        public void Notify(IWKSElement element, WKSElementEvent ev)
        {
            // Forwards element events such as New, Exclude and Default to ElementChanged
            // subscribers; nothing happens if there are none.
            if (ElementChanged != null)
                ElementChanged(element, ev);
        }
        //
        // notifie les changements d'etat des element associe au Workspace
        //
        public void Notify(IWKSElement element, WKState newstate)
        {
            // Logs the element name and state at debug level before raising StateChanged.
            LOGGER.Debug(element.Name + " " + newstate.ToString());
            if (StateChanged != null)
                StateChanged(element, newstate);
        }

        public WKSProcessing NewSAProcessing(SAProcessing processing)
        {
            // A null argument creates an empty processing that later gets a moniker; a processing
            // passed in keeps its own moniker.
            bool init = (processing == null);
            if (init)
            {
                //create a processing
                processing = new SAProcessing();
            }

            // GetNextName proposes a name under the list's "SAProcessing-" prefix; the moniker
            // below uses the name returned by Add.
            WKSProcessing proc = new WKSProcessing(this, processing, m_processings.GetNextName());
            // attach it
            proc.Element = processing;
            // add it to the list
            string name;
            m_processings.Add(proc, out name);
            if (init)
            {
                // set a moniker, preventing that all time series of this processings will be added automatically to moniker's source           
                TSMoniker moniker = new TSMoniker(Name, name, null);
                processing.Moniker = moniker;
            }
            // notify new processing
            Notify(proc, WKSElementEvent.New);

            return proc;
        }

        public WKSTramoSeatsSpec NewTramoSeatsSpec(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec)
        {
            // Proposes the TramoSeats specification list's next name.
            return NewTramoSeatsSpec(spec, m_trsSpecs.GetNextName());
        }
        public WKSTramoSeatsSpec NewTramoSeatsSpec(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec, string name)
        {
            // A null spec becomes a new specification. In both cases it is bound to this
            // workspace's context, created here if needed, before it is wrapped, added and
            // announced.
            if (spec == null)
                spec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification();
            spec.Context = this.Context;
            // cree le wks avec la specification
            WKSTramoSeatsSpec wspec = new WKSTramoSeatsSpec(this, spec, name);
            // enregistre la specification dans la liste
            wspec.Element = spec;
            // Observers are told only after the element is in the list.
            m_trsSpecs.Add(wspec, out name);

            // notifie les observateurs
            Notify(wspec, WKSElementEvent.New);

            return wspec;
        }

        public WKSX12Spec NewX12Spec(CylaTec.SeasonalAdjustment.X12.Specification spec)
        {

            // Proposes the X12 specification list's next name.
            return NewX12Spec(spec, m_x12Specs.GetNextName());
        }

        /// <summary>
        /// Crée une nouvelle spécification X12
        /// à partir d'une spécification X12 et l'intègre dans le Workspace
        /// </summary>
        /// <param name="spec">Spécification X12</param>
        /// <returns>Specification nouvellement crée</returns>
        public WKSX12Spec NewX12Spec(CylaTec.SeasonalAdjustment.X12.Specification spec, string name)
        {
            // Mirrors the TramoSeats overload: a null spec becomes a new X12 specification, which
            // is bound to the workspace context before it is added and announced.
            if (spec == null)
                spec = new CylaTec.SeasonalAdjustment.X12.Specification();
            spec.Context = this.Context;
            WKSX12Spec wspec = new WKSX12Spec(this, spec, name);
            wspec.Element = spec;
            m_x12Specs.Add(wspec, out name);
            Notify(wspec, WKSElementEvent.New);

            return wspec;
        }
        /// <summary>
        /// Ajoute un nouvelle document d'analyse TramoSeats dans le Workspace
        /// </summary>
        /// <returns></returns>
        public WKSTramoSeatsDoc NewTramoSeats()
        {
            // The dialog starts from the library default when one exists and works in the
            // workspace context. On cancel nothing is created and null is returned.
            FormSpecSelection form = new FormSpecSelection();
            form.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.TramoSeats;
            if (CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default != null)
                form.Specification = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default;
            form.SetContext(Context);  
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TramoSeatsDocument doc = new TramoSeatsDocument();
                doc.Specification = form.Specification as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
                doc.Specification.Context = this.Context;
                WKSTramoSeatsDoc wdoc = new WKSTramoSeatsDoc(this, doc, doc.Name);
                wdoc.Element = doc;
                // Marking the new document dirty makes the workspace report changes until the next
                // save or ResetDirty.
                wdoc.IsDirty = true;
                string name;
                m_trsDocs.Add(wdoc, out name);
                Notify(wdoc, WKSElementEvent.New);

                return wdoc;
            }
            return null;
        }

        public WKSX12Doc NewX12()
        {
            // Same flow as NewTramoSeats, for X12: dialog, document bound to the context, marked
            // dirty, added and announced.
            FormSpecSelection form = new FormSpecSelection();
            form.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.X12;
            if (CylaTec.SeasonalAdjustment.X12.Specification.Default != null)
                form.Specification = CylaTec.SeasonalAdjustment.X12.Specification.Default;
            form.SetContext(Context);
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                X12Document doc = new X12Document();
                doc.Specification = form.Specification as CylaTec.SeasonalAdjustment.X12.Specification;
                doc.Specification.Context = this.Context;
                WKSX12Doc wdoc = new WKSX12Doc(this, doc, doc.Name);
                wdoc.Element = doc;
                wdoc.IsDirty = true;
                string name;
                m_x12Docs.Add(wdoc, out name);
                Notify(wdoc, WKSElementEvent.New);

                return wdoc;
            }
            return null;
        }
        /// <summary>
        /// Ajoute un document d'analyse TramoSeats a partir d'un document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public WKSTramoSeatsDoc NewTramoSeats(TramoSeatsDocument doc)
        {
            // Wraps an existing document. The name reported by Add is written back to doc.Name, so
            // the document and its entry carry the same name.
            WKSTramoSeatsDoc wdoc = new WKSTramoSeatsDoc(this, doc, doc.Name);

            wdoc.Element = doc;
            wdoc.IsDirty = true;
            string name;
            m_trsDocs.Add(wdoc, out name);

            doc.Name = name;
            Notify(wdoc, WKSElementEvent.New);

            return wdoc;
        }
        /// <summary>
        /// Ajoute un document d'analyse X12 a partir d'un document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public WKSX12Doc NewX12(X12Document doc)
        {
            // X12 counterpart of the document overload above, with the same name write-back.
            WKSX12Doc wdoc = new WKSX12Doc(this, doc, doc.Name);

            wdoc.Element = doc;
            wdoc.IsDirty = true;
            string name;
            m_x12Docs.Add(wdoc, out name);
            doc.Name = name;
            Notify(wdoc, WKSElementEvent.New);

            return wdoc;
        }

        /// <summary>
        /// Retourne le gestionnaire de calendriers
        /// </summary>
        public WKSCalendar WKSCalendar
        {
            get { return m_calendars; }
            // Replacing the manager drops the cached context, so Context rebuilds it from the new
            // manager, and sets the workspace's own dirty flag.
            set
            {
                m_calendars = value;
                m_context = null;
                m_dirty = true;
            }
        }

        /// <summary>
        /// Retourne le gestionnaire de variables
        /// </summary>
        public WKSVariables WKSVariables
        {
            get { return m_variables; }
            // Same as the calendar setter: clears the context and sets the dirty flag.
            set
            {
                m_variables = value;
                m_context = null;
                m_dirty = true;
            }
        }

        /// <summary>
        /// Setting a value makes Save write straight to that file, skipping the existence check
        /// used for a first save.
        /// </summary>
        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }
        /// <summary>
        /// Retourne le contexte de la session
        /// </summary>
        public TSContext Context
        {
            get
            {
                // Built on first access. Missing managers are created with the names "Variables"
                // and "Calendars", and the new context pairs their elements.
                if (m_context == null)
                {
                    if (m_variables == null)
                        m_variables = new WKSVariables(this, null, "Variables");
                    if (m_calendars == null)
                        m_calendars = new WKSCalendar(this, null, "Calendars");
                    // cree un nouveau contexte de session       
                    m_context = new TSContext(m_variables.Element, m_calendars.Element);
                }
                return m_context;
            }
        }

        public CalendarManager Calendars
        {
            // Reads and writes the manager's element directly; unlike the manager setters, this
            // neither resets the context nor sets the dirty flag.
            get { return m_calendars.Element; }
            set { m_calendars.Element = value; }
        }

        public TSVariableManager Variables
        {
            get { return m_variables.Element; }
            set { m_variables.Element = value; }
        }


        /// <summary>
        /// Returns the live list; changes made through it raise no workspace events.
        /// </summary>
        public WorkspaceList<WKSTramoSeatsDoc> TramoSeatsDocuments
        {
            get { return m_trsDocs; }
        }

        public WorkspaceList<WKSX12Doc> X12Documents { get { return m_x12Docs; } }

        public WorkspaceList<WKSTramoSeatsSpec> TramoSeatsSpecifications { get { return m_trsSpecs; } }

        public WorkspaceList<WKSX12Spec> X12Specifications { get { return m_x12Specs; } }

        public WorkspaceList<WKSProcessing> Processings { get { return m_processings; } }

        /// <summary>
        /// Changing Name or Path alone moves nothing on disk; only SaveAs copies element files to a
        /// new location.
        /// </summary>
        public string Name { get { return m_name; } set { m_name = value; } }

        public string Path { get { return m_path; } set { m_path = value; } }

        public bool IsDirty
        {
            get
            {
                // Returns true as soon as the workspace's own flag, any list or either manager
                // reports changes; the checks stop at the first hit.
                if (m_dirty) return true;

                if (m_trsDocs.IsDirty) return true;
                if (m_trsSpecs.IsDirty) return true;

                if (m_x12Docs.IsDirty) return true;
                if (m_x12Specs.IsDirty) return true;
                if (m_processings.IsDirty) return true;

                if (m_variables.IsDirty) return true;
                if (m_calendars.IsDirty) return true;

                return false;
            }
        }

        public void ResetDirty()
        {
            // Clears the own flag, every list and both managers; Load and both save methods call
            // it last.
            m_dirty = false;
            m_trsDocs.ResetDirty();
            m_trsSpecs.ResetDirty();

            m_x12Docs.ResetDirty();
            m_x12Specs.ResetDirty();
            m_processings.ResetDirty();

            m_calendars.IsDirty = false;
            m_variables.IsDirty = false;
        }
        //
        // Supprime un element du parent
        //
        public void Remove(IWKSElement elem)
        {
            {
                // Dispatches on runtime type to the matching typed overload, trying TramoSeats
                // documents, X12 documents, TramoSeats specs, X12 specs and processings in turn.
                // An element of any other type is ignored. Each test sits in its own block so the
                // variable names can repeat.
                WKSTramoSeatsDoc doc = elem as WKSTramoSeatsDoc;
                if (doc != null)
                {
                    Remove(doc);
                    return;
                }
            }
            {
                WKSX12Doc doc = elem as WKSX12Doc;
                if (doc != null)
                {
                    Remove(doc);
                    return;
                }
            }
            {
                WKSTramoSeatsSpec spec = elem as WKSTramoSeatsSpec;
                if (spec != null)
                {
                    Remove(spec);
                    return;
                }
            }
            {
                WKSX12Spec spec = elem as WKSX12Spec;
                if (spec != null)
                {
                    Remove(spec);
                    return;
                }
            }
            {
                WKSProcessing proc = elem as WKSProcessing;
                if (proc != null)
                {
                    Remove(proc);
                    return;
                }
            }
        }

        public void Remove(WKSTramoSeatsSpec spec)
        {
            // Takes the element out of its list, then raises Exclude, so observers receive it once
            // it is already gone from the workspace; the other typed overloads work the same way.
            m_trsSpecs.Remove(spec);
            Notify(spec, WKSElementEvent.Exclude);
        }
        public void Remove(WKSX12Spec spec)
        {
            m_x12Specs.Remove(spec);
            Notify(spec, WKSElementEvent.Exclude);
        }
        public void Remove(WKSTramoSeatsDoc doc)
        {
            m_trsDocs.Remove(doc);
            Notify(doc, WKSElementEvent.Exclude);
        }
        public void Remove(WKSX12Doc doc)
        {
            m_x12Docs.Remove(doc);
            Notify(doc, WKSElementEvent.Exclude);
        }
        public void Remove(WKSProcessing doc)
        {
            m_processings.Remove(doc);
            Notify(doc, WKSElementEvent.Exclude);
        }

        /// <summary>
        /// Indique la specification par default du workspace
        /// </summary>
        public IWKSElement DefaultSpec { get { return m_defSpec; } }

        public void SetDefaultSpec<T>(WKSSpec<T> spec) where T : class, CylaTec.SeasonalAdjustment.ISASpecification
        {
            // The batch UI default is updated on every call, even when spec is already the
            // default. The event part below runs only on a change.
            if (spec != null)
                TSSAdvancedUI.SABatchUI.DefaultSpecification = (CylaTec.SeasonalAdjustment.ISASpecification)spec.Element;
            else
                TSSAdvancedUI.SABatchUI.DefaultSpecification = null;

            // Compares against the stored default. Passing null clears the default and notifies
            // only the old one; otherwise the old default and then the new one get a Default
            // event.
            if (m_defSpec == spec)
                return;
            IWKSElement oldSpec = m_defSpec;
            m_defSpec = spec;

            if (oldSpec != null)
                Notify(oldSpec, WKSElementEvent.Default);            
            if (spec != null)
                Notify(spec, WKSElementEvent.Default);             
        }

        public void CloseDocument(Nevron.UI.WinForm.Controls.NUIDocument doc)
        {
            // Detaches the closing UI document from whichever element shows it, checking
            // calendars, variables, TramoSeats documents, TramoSeats specs, X12 specs, X12
            // documents and processings in that order and stopping at the first match. Exceptions
            // are swallowed, and the finally block forces a garbage collection on every path,
            // including the early returns.
            try
            {
                if (m_calendars.Document == doc)
                {
                    m_calendars.Document = null;
                    return;
                }
                if (m_variables.Document == doc)
                {
                    m_variables.Document = null;
                    return;
                }
                foreach (WKSTramoSeatsDoc d in m_trsDocs)
                {
                    if (d.Document == doc)
                    {
                        d.Document = null;
                        return;
                    }
                }
                foreach (WKSTramoSeatsSpec d in m_trsSpecs)
                {
                    if (d.Document == doc)
                    {
                        d.Document = null;
                        return;
                    }
                }
                foreach (WKSX12Spec d in m_x12Specs)
                {
                    if (d.Document == doc)
                    {
                        d.Document = null;
                        return;
                    }
                }
                foreach (WKSX12Doc d in m_x12Docs)
                {
                    if (d.Document == doc)
                    {
                        d.Document = null;
                        return;
                    }
                }
                foreach (WKSProcessing d in m_processings)
                {
                    if (d.Document == doc)
                    {
                        d.Document = null;
                        return;
                    }
                }
            }
            catch { }
            finally
            {
                System.GC.Collect();
            }
        }

    }

    /// <summary>
    /// Serialized form of one workspace item, typed demetraItemType in the "ec/tss.demetra"
    /// namespace that LoadOld's rewrite produces; name and file are child elements and readOnly is
    /// an attribute.
    /// </summary>
    [XmlType(Namespace = "ec/tss.demetra", TypeName = XmlWKSElement.NAME)]
    public class XmlWKSElement
    {
        /// <summary>
        /// Used as the XML type name in the attribute above, which can read it because it sits in
        /// the class's own scope.
        /// </summary>
        private const string NAME = "demetraItemType";

        [XmlElement]
        public string name;

        [XmlElement]
        public string file;

        [XmlAttribute]
        public bool readOnly;
    }
}
