/*
 * Workspace entry for one seasonal-adjustment batch, stored as an XML file under the SAProcessing
 * folder of its workspace. Load reads the file, trying one XML layout and then falling back to
 * another with prefixes rewritten, and binds the result to the workspace context and a moniker
 * naming workspace and entry. Save serializes the batch back and clears the dirty flags of both
 * the entry and the processing. The open, delete and exclude operations tie the entry to its
 * NUIMultiProcessing document in the document manager, and delete also removes the file.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using TSSAdvancedUI;
using TSSXml.SA;
using CylaTec;
using CylaTec.SeasonalAdjustment.X13;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Arima;

namespace Demetra {
    /// <summary>
    /// WKSProcessing
    /// Workspace items :
    /// A set of items that share a common context
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class WKSProcessing : WKSElement<SAProcessing> {

        /// <summary>
        /// Folder name passed to GetFullName to build the path of each batch file.
        /// </summary>
        public const String FOLDER = "SAProcessing";

        public WKSProcessing(Workspace owner, SAProcessing processing, String name)
            : base(owner, processing, name) {
                }

        public WKSProcessing(Workspace owner, SAProcessing processing)
            : base(owner,processing) {
                }

        public WKSProcessing(Workspace owner)
            : base(owner) {
        }

        public String FullName{get{
            return GetFullName(FOLDER);
        }}

        /// <summary>
        /// Returns true without writing when there is nothing to save or the batch was never
        /// loaded. On any failure it logs, returns false, and leaves the dirty flag as it was.
        /// </summary>
        public override Boolean Save() {
            if (!IsDirty || !IsLoaded)
                return true;
            Cursor cursor = Form1.Current().Cursor;
            try {
                Form1.Current().Cursor = AdvancedCursors.WaitCursor;

                // The dirty flag is cleared only after serialization succeeds; the time stamp
                // taken by the XML copy is then stored in the processing's metadata, and an open
                // document refreshes its info.
                using (StreamWriter writer = new StreamWriter(FullName)) {
                    XmlSAProcessing xml = new XmlSAProcessing();
                    xml.Copy(Element);
                    XmlSerializer s = new XmlSerializer(xml.GetType());
                    s.Serialize(writer, xml);
                    IsDirty = false;
                    Element.MetaData.Set("TimeStamp", xml.timeStamp.ToString());
                    if (IsOpen) {
                        NUIMultiProcessing nui = Document as NUIMultiProcessing;
                        if (nui != null)
                            nui.RefreshInfo();
                    }
                    State = WKState.Saved;
                    return true;
                }
            }
            catch (Exception ex) {
                WorkspaceFactory.LOGGER.Error("Unable to save batch: " + Name, ex);
                return false;
            }
            finally {
                // The previous cursor is restored whether the save succeeded or threw.
                Form1.Current().Cursor = cursor;
            }
        }


        /// <summary>
        /// Dirty if either the processing's own changes or the entry's flag say so; the processing
        /// is consulted only when loaded.
        /// </summary>
        public override Boolean IsDirty {
            get {
                if (IsLoaded && Element.IsDirty)
                    return true;
                return base.IsDirty;
            }
            set {
                // Clearing the flag also resets the loaded processing's dirty state, so the getter
                // reports clean afterwards.
                base.IsDirty = value;
                if (!value && IsLoaded)
                    Element.ResetDirty();
            }
        }


        /// <summary>
        /// Tries the main layout first and uses the fallback only when that returns null. Both
        /// readers catch every exception, so the cursor is always put back, and null means neither
        /// layout could be read.
        /// </summary>
        internal static SAProcessing LoadFile(String file) {
            Cursor c = Form1.Current().Cursor;
            Form1.Current().Cursor = AdvancedCursors.WaitCursor;
            SAProcessing spec = LoadNewFile(file);
            if (spec == null)
                spec = LoadOldFile(file);
            Form1.Current().Cursor = c;
            return spec;
        }

        /// <summary>
        /// DTDs are rejected and no resolver is set, so external entities and DTD references are
        /// not fetched while reading batch files.
        /// </summary>
        private static XmlReaderSettings SafeSettings() {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }
        
        /// <summary>
        /// Deserializes the file straight into XmlSAProcessing and converts it; any failure,
        /// including a missing file or a schema mismatch, gives null.
        /// </summary>
        internal static SAProcessing LoadNewFile(String file) {
            try {
                using (StreamReader reader = new StreamReader(file))
                using (XmlReader xreader = XmlReader.Create(reader, SafeSettings())) {
                    XmlSerializer s = new XmlSerializer(typeof(XmlSAProcessing));
                    XmlSAProcessing xml = s.Deserialize(xreader) as XmlSAProcessing;
                    if (xml == null)
                        return null;
                    return xml.Create();
                }
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Reads the whole file as text so the prefixes can be rewritten before deserializing with
        /// the same serializer and reader settings as LoadNewFile.
        /// </summary>
        internal static SAProcessing LoadOldFile(String file) {
            try {
                using (StreamReader reader = new StreamReader(file)) {
                    String content = reader.ReadToEnd();
  
                    // Every occurrence of the first prefix text in the file, not only those inside
                    // namespace declarations, is replaced.
                    content = content.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer s = new XmlSerializer(typeof(XmlSAProcessing));
                    using (XmlReader xreader = XmlReader.Create(new StringReader(content), SafeSettings())) {
                        XmlSAProcessing xml = s.Deserialize(xreader) as XmlSAProcessing;
                        if (xml == null)
                            return null;
                        return xml.Create();
                    }
                }
            }
            catch  {
                return null;
            }
        }

        /// <summary>
        /// When neither layout can be read, LoadFile returns null and the SetContext call throws
        /// into the catch, so Load logs the error and returns null.
        /// </summary>
        protected override SAProcessing Load()
        {
            try {
                SAProcessing p = LoadFile(FullName);
                p.SetContext(Owner.Context);
                // The moniker pairs the workspace name with the entry name, the same pair
                // NUIMultiProcessing.CheckMoniker expects.
                TSMoniker moniker = new TSMoniker(Owner.Name, Name, null);
                p.Moniker = moniker;
                // Setting the context and moniker counts as a change, so the dirty state is reset
                // to make a freshly loaded batch read as unsaved-free.
                p.ResetDirty();
                return p;
            }
            catch(Exception ex) {
                WorkspaceFactory.LOGGER.Error("Unable to load batch: " + Name, ex);
                return null;
            }
        }

        protected override void Connect(SAProcessing t) {
            // nothing to do
        }

        protected override void Disconnect(SAProcessing t) {
            // nothing to do
        }

        /// <summary>
        /// A name is accepted if no entry in the workspace uses it or the only user is this entry
        /// itself, so renaming to the current name succeeds.
        /// </summary>
        public override Boolean CanRename(String newname) {
            WKSProcessing other = Owner.Processings.Search(newname);
            return other == this || other == null;
        }

        /// <summary>
        /// Fails when the processing cannot be obtained; otherwise an interactive document is
        /// built, linked to this entry and handed to the document manager.
        /// </summary>
        public override Boolean OpenDocument() {
            if (Element == null)
                return false;
            NUIMultiProcessing nui = NUIMultiProcessing.Create(Name, Element,true);
            if (nui != null) {
                Document = nui;
                WorkspaceFactory.DocumentManager.AddDocument(nui);
                return true;
            }
            return false;
        }

		/// <summary>
		/// Unlike ExcludeDocument, this also deletes the batch file from disk when it exists,
		/// before removing the entry from the workspace.
		/// </summary>
		public override Boolean DeleteDocument() {
			if (IsLoaded)
				Disconnect(Element);
			if (Document != null)
				WorkspaceFactory.DocumentManager.RemoveDocument(Document);
			String fullName = FullName;
			if (File.Exists(fullName))
				File.Delete(fullName);
			Owner.Remove(this);
            return true;
		}

		/// <summary>
		/// Removes the entry and its open document from the workspace but leaves the file on disk.
		/// </summary>
		public override Boolean ExcludeDocument() {
			if (IsLoaded)
				Disconnect(Element);
			if (Document != null)
				WorkspaceFactory.DocumentManager.RemoveDocument(Document);
			Owner.Remove(this);
            return true;
		}
    }
}
