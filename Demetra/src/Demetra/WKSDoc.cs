/*
 * Wraps seasonal-adjustment documents as workspace items that are stored as XML files under a
 * per-type folder of the workspace directory. Each item loads its document lazily through the base
 * Element property, which calls Load and then Connect. Connect hooks the document's Changed event
 * to a static handler, which marks the matching item in the active workspace dirty. Save converts
 * the in-memory document into its XML form and serializes it, clearing the dirty flag only on
 * success. DeleteDocument and ExcludeDocument both detach the handler and remove the item from its
 * owner, but only DeleteDocument also closes the window and removes the file.
 */
using System;
using System.IO;
using Nevron.UI.WinForm.Controls;

using Jsp=CylaTec.SeasonalAdjustment.SAProcessing;
using Jtr=CylaTec.SeasonalAdjustment.TramoSeats;
using Jser=CylaTec.TimeSeries.SimpleTS.Series;


using TrXml=TSSXml.TramoSeats;
using X12Xml=TSSXml.X12;
using System.Xml.Serialization;

namespace Demetra
{
	/// <summary>
	/// TSDocument as elemeoent of a workspace
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal abstract class WKSDoc<T>:WKSElement<T> where T:class, Jser.ITSDocument
	{
		public WKSDoc(Workspace owner):base(owner)
		{
		}
		public WKSDoc(Workspace owner, T element):base (owner, element)
		{}
		public WKSDoc(Workspace owner, T element, string name):base(owner, element, name)
		{}
	}
	#region TramoSeatsDocument

	/// <summary>
	/// TramoSeatsDocument as an element of a workspace
	/// </summary>
	internal class WKSTramoSeatsDoc:WKSDoc<Jsp.TramoSeatsDocument>
	{
		/// <summary>
		/// Subfolder under the workspace directory: with Owner.Path "data", Owner.Name "w1" and
		/// FileName "doc1", FullName gives data\w1\TramoSeatsDoc\doc1.xml.
		/// </summary>
		public const string FOLDER="TramoSeatsDoc";


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		public WKSTramoSeatsDoc(Workspace owner):base(owner)
		{
		}
		public WKSTramoSeatsDoc(Workspace owner, Jsp.TramoSeatsDocument element):base (owner, element)
		{}
		public WKSTramoSeatsDoc(Workspace owner, Jsp.TramoSeatsDocument element, string name):base(owner, element, name)
		{}

		/// <summary>
		/// Gets the fullname of the associated file
		/// </summary>
		public string FullName
		{
			// Recomputed on every access, so a rename or a FileName change moves the target path;
			// Name is used only when FileName is null, and the result is null when both are null.
			get{ return GetFullName(FOLDER);}
		}

		/// <summary>
		/// Save the document
		/// </summary>
		/// <returns></returns>
		public override  bool Save()
		{
			// Nothing to write: an unloaded item holds no in-memory changes and a clean one
			// matches its file, so both count as success.
			if (!IsDirty || !IsLoaded)
				return true;
			try
			{
				using (StreamWriter wr=new StreamWriter(FullName))
				{
					// The processing document is copied into its XML counterpart, which is the
					// object the serializer writes.
					TrXml.XmlDocument t=new TrXml.XmlDocument();
					t.Copy(this.Element);

					XmlSerializer serializer = new XmlSerializer(t.GetType());
					serializer.Serialize(wr, t);
					// Cleared only after Serialize returns; any exception, including one from a
					// null FullName, is logged, leaves the item dirty and returns false.
					IsDirty=false;
					
					return true;
				}
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to save TramoSeatsDoc: "+this.Name, err);
				return false;
			}

		}

		/// <summary>
		/// Load the document from the associated file
		/// </summary>
		/// <returns></returns>
		internal static Jsp.TramoSeatsDocument LoadFile(string file)
		{
			// Plain deserialization is tried first; the text-rewriting reader is tried only if
			// that yields null, and null is returned when neither can read the file.
			TrXml.XmlDocument xml = LoadFileNew(file);
            if (xml == null)
            {
                xml = LoadFileOld(file);
            }
			if (xml == null)
				return null;
			// Exceptions from Create are not caught here; Load catches and logs them.
			return xml.Create();

		}
        internal static TrXml.XmlDocument LoadFileNew(string file)
        {
            try
            {
                using (StreamReader rd = new StreamReader(file))
                {
                    XmlSerializer xser = new XmlSerializer(typeof(TrXml.XmlDocument));
                    return xser.Deserialize(rd) as TrXml.XmlDocument;
                }
            }
            catch
            {
                // Any failure, such as a missing file, malformed XML or a different root element,
                // gives null so that LoadFile can fall back.
                return null;
            }
        }
        internal static TrXml.XmlDocument LoadFileOld(string file)
        {
            try
            {
                using (StreamReader rd = new StreamReader(file))
                {
                    string content = rd.ReadToEnd();
                    // Every occurrence of "eu/tss:" in the raw text becomes "ec/tss." before the
                    // same serializer runs, so files whose text uses the first form can still be
                    // read.
                    content = content.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer xser = new XmlSerializer(typeof(TrXml.XmlDocument));

                    return xser.Deserialize(new StringReader(content)) as TrXml.XmlDocument;
                }
            }
            catch
            {
                return null;
            }
        }

		protected override Jsp.TramoSeatsDocument Load()
		{
			try
			{
				// A null FullName or an unreadable file yields null without a log entry, because
				// LoadFileNew and LoadFileOld swallow their own errors.
				return LoadFile(FullName);
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to load TramoSeatsDoc: "+this.Name, err);
				return null;
			}
		}

		/// <summary>
		/// Connect t to the workspace
		/// </summary>
		/// <param name="t"></param>
		protected override void Connect(Jsp.TramoSeatsDocument t)
		{
			// The handler is static, so the new delegate for the same method built in Disconnect
			// matches this subscription and removes it.
			t.Changed += new CylaTec.TimeSeries.SimpleTS.Series.TSDocumentChanged(t_Changed);
		}

		/// <summary>
		/// Disconnect t from the workspace
		/// </summary>
		/// <param name="t"></param>
		protected override void Disconnect(Jsp.TramoSeatsDocument t)
		{
			t.Changed -= new CylaTec.TimeSeries.SimpleTS.Series.TSDocumentChanged(t_Changed);
		}
		/// <summary>
		/// Mark the element containing t as 'dirty'
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ev"></param>
		/// <param name="details"></param>
		static  void t_Changed(CylaTec.TimeSeries.SimpleTS.Series.ITSDocument sender, CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent ev, object details)
		{
			// Looks the sender up in the active workspace rather than in Owner; when no item is
			// returned, nothing is marked dirty.
			IWKSElement el=WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.SearchElement(sender);
			if (el != null)
				el.IsDirty=true;
		}

		/// <summary>
		/// Opens the associated document
		/// </summary>
		/// <returns></returns>
		public override bool OpenDocument()
		{
			// Reading Element loads the document from file if needed; a failed load returns false.
			if (this.Element == null)
				return false;
			if (IsOpen)
			{
				// An already open window is only activated, so this method does not create a
				// second window for the item.
				WorkspaceFactory.DocumentManager.ActiveDocument=Document;
				return true;
			}
			NUIDocument doc=NUITramoSeats.Create(Name, Element);
			if (doc != null)
			{
				// Storing the window makes IsOpen true for later calls.
				Document=doc;
				WorkspaceFactory.DocumentManager.AddDocument(doc);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Deletes the associated file
		/// </summary>
		/// <returns></returns>
		public override bool DeleteDocument()
		{
			// IsLoaded is checked instead of Element, so deleting does not load the file just to
			// detach it; detaching stops later edits from marking a removed item dirty.
			if (IsLoaded)
				Disconnect(Element);
			if (Document != null)
				WorkspaceFactory.DocumentManager.RemoveDocument(Document);
			string fullName=FullName;
			// A missing file is not an error; the item is still removed and true is returned.
			if (File.Exists(fullName))
				File.Delete(fullName);
			Owner.Remove(this);
			return true;
		}
		/// <summary>
		/// Excludes from the workspace
		/// </summary>
		/// <returns></returns>
		public override bool ExcludeDocument()
		{
			// Unlike DeleteDocument, the file on disk and any open window are left in place.
			if (IsLoaded)
				Disconnect(Element);
			Owner.Remove(this);
			return true;
		}

		/// <summary>
		/// Check availibility
		/// </summary>
		/// <param name="newname"></param>
		/// <returns></returns>
		public override bool CanRename(string newname)
		{
			WKSTramoSeatsDoc el=Owner.TramoSeatsDocuments.Search(newname);
			// A name is available when no item has it or it already belongs to this item, so
			// keeping the current name is allowed.
			return el == this || el == null;
		}
	}

	#endregion

	#region X12Document

	/// <summary>
	/// X12Document as an eleemnt of a workspace
	/// </summary>
	internal class WKSX12Doc:WKSDoc<CylaTec.SeasonalAdjustment.SAProcessing.X12Document>
	{
		public const string FOLDER="X12Doc";
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		public WKSX12Doc(Workspace owner):base(owner)
		{
		}
		public WKSX12Doc(Workspace owner, CylaTec.SeasonalAdjustment.SAProcessing.X12Document element):base (owner, element)
		{}
		public WKSX12Doc(Workspace owner, CylaTec.SeasonalAdjustment.SAProcessing.X12Document element, string name):base(owner, element, name)
		{}

		/// <summary>
		/// Gets the fullname of the associated file
		/// </summary>
		public string FullName
		{
			get{ return GetFullName(FOLDER);}
		}

		/// <summary>
		/// Save the document
		/// </summary>
		/// <returns></returns>
		public override bool Save()
		{
			// Same rule as the Tramo-Seats document: an unloaded or clean item counts as saved.
			if (!IsDirty || !IsLoaded)
				return true;
			try
			{
				using (StreamWriter wr=new StreamWriter(FullName))
				{
					X12Xml.XmlDocument t=new X12Xml.XmlDocument();
					t.Copy(this.Element);

					XmlSerializer serializer = new XmlSerializer(t.GetType());
					serializer.Serialize(wr, t);
					IsDirty=false;

					return true;
				}
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to save X12Doc: "+this.Name, err);
				return false;
			}
		}

		/// <summary>
		/// Load the document from the associated file
		/// </summary>
		/// <returns></returns>
		internal static Jsp.X12Document  LoadFile(string file)
		{
            X12Xml.XmlDocument xml = LoadFileNew(file);
            if (xml == null)
            {
                xml = LoadFileOld(file);
            }
            if (xml == null)
                return null;
			return xml.Create();

		}
        internal static X12Xml.XmlDocument LoadFileNew(string file)
        {
            try
            {
                using (StreamReader rd = new StreamReader(file))
                {
                    XmlSerializer xser = new XmlSerializer(typeof(X12Xml.XmlDocument));
                    return xser.Deserialize(rd) as X12Xml.XmlDocument;
                }
            }
            catch
            {
                return null;
            }
        }
        internal static X12Xml.XmlDocument LoadFileOld(string file)
        {
            try
            {
                using (StreamReader rd = new StreamReader(file))
                {
                    string content = rd.ReadToEnd();
                    // Same rewrite as the Tramo-Seats loader, applied only after plain
                    // deserialization has failed.
                    content = content.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer xser = new XmlSerializer(typeof(X12Xml.XmlDocument));

                    return xser.Deserialize(new StringReader(content)) as X12Xml.XmlDocument;
                }
            }
            catch
            {
                return null;
            }
        }
        protected override Jsp.X12Document  Load()
		{
			try
			{
				return LoadFile(FullName);
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to load X12Doc: "+this.Name, err);
				return null;
			}
		}

		/// <summary>
		/// Connect t
		/// </summary>
		/// <param name="t"></param>
		protected override void Connect(Jsp.X12Document t)
		{
			t.Changed += new CylaTec.TimeSeries.SimpleTS.Series.TSDocumentChanged(t_Changed);
		}

		/// <summary>
		/// Disconnect t
		/// </summary>
		/// <param name="t"></param>
		protected override void Disconnect(Jsp.X12Document t)
		{
			t.Changed -= new CylaTec.TimeSeries.SimpleTS.Series.TSDocumentChanged(t_Changed);
		}

		/// <summary>
		/// Mark the element containing t as 'dirty'
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ev"></param>
		/// <param name="details"></param>
		static  void t_Changed(CylaTec.TimeSeries.SimpleTS.Series.ITSDocument sender, CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent ev, object details)
		{
			// Searches the X12 collection of the active workspace, not Owner.
			IWKSElement el=WorkspaceFactory.ActiveWorkspace.X12Documents.SearchElement(sender);
			if (el != null)
				el.IsDirty=true;
		}

		/// <summary>
		/// Open the associated document, or activate it
		/// </summary>
		/// <returns></returns>
		public override bool OpenDocument()
		{
			if (this.Element == null)
				return false;
			if (IsOpen)
			{
				WorkspaceFactory.DocumentManager.ActiveDocument=Document;
				return true;
			}
			// Unlike the Tramo-Seats document, this opens an X12 window for the element.
			NUIDocument doc=NUIX12.Create(Name, Element);
			if (doc != null)
			{
				Document=doc;
				WorkspaceFactory.DocumentManager.AddDocument(doc);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Deletes the associated file
		/// </summary>
		/// <returns></returns>
		public override bool DeleteDocument()
		{
			if (IsLoaded)
				Disconnect(Element);
			if (Document != null)
				WorkspaceFactory.DocumentManager.RemoveDocument(Document);
			string fullName=FullName;
			if (File.Exists(fullName))
				File.Delete(fullName);
			Owner.Remove(this);
			return true;
		}

		/// <summary>
		/// Excludes from the workspace
		/// </summary>
		/// <returns></returns>
		public override bool ExcludeDocument()
		{
			if (IsLoaded)
				Disconnect(Element);
			Owner.Remove(this);
			return true;
		}

		/// <summary>
		/// Check availibility
		/// </summary>
		/// <param name="newname"></param>
		/// <returns></returns>
		public override bool CanRename(string newname)
		{
			WKSX12Doc el=Owner.X12Documents.Search(newname);
			return el == this || el == null;
		}
	}
	#endregion
}
