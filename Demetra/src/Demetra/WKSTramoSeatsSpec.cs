using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment;

using PrileRix.TramoSeats;

using Jsa = CylaTec.SeasonalAdjustment;
using Jtr = CylaTec.SeasonalAdjustment.TramoSeats;
using Jp = CylaTec.SeasonalAdjustment.SAProcessing;
using Jf = CylaTec.Fmt;

using TSSXml.TramoSeats;

namespace Demetra
{
	internal interface IWKSSpec:IWKSElement
	{
		/// <summary>
		/// Gets or Sets whether the specification corresponds to a system one
		/// useful for default specification just as spec chosen by time
		/// if an element is linked to a system specification,
		/// then the associated UI will not be able to modify the specification
		/// </summary>
		bool IsSystem { get; set;}
	}

	/// <summary>
	/// TramoSeats specification as an element of the workspace
	/// </summary>
	internal class WKSTramoSeatsSpec: WKSSpec<Jtr.Specification>
	{
		public const string FOLDER="TramoSeatsSpec";

		/// <summary>
		/// Create a new element
		/// </summary>
		/// <returns></returns>
		public static WKSTramoSeatsSpec New()
		{
			try
			{
				// The name given here is only the dialog caption; it is cleared before the item is
				// added so the collection chooses a name.
				WKSTramoSeatsSpec el=new WKSTramoSeatsSpec(WorkspaceFactory.ActiveWorkspace, new CylaTec.SeasonalAdjustment.TramoSeats.Specification(), "Tramo-Seats specifications" );
				// The item joins the workspace only if the user confirms the dialog; cancelling
				// discards it.
				if (el.OpenDocument())
				{
					el.Name=null;
					string name;
					// The generated name comes back through the out parameter and is not used
					// here.
					WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications.Add(el, out name);
					WorkspaceFactory.ActiveWorkspace.Notify(el, WKSElementEvent.New);
					return el;
				}
				else
					return null;
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to Create new TramoSeatsSpec", err);
				return null;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		public WKSTramoSeatsSpec(Workspace owner):base(owner)
		{
		}
		public WKSTramoSeatsSpec(Workspace owner, Jtr.Specification element):base (owner, element)
		{}
		public WKSTramoSeatsSpec(Workspace owner, Jtr.Specification element, string name):base(owner, element, name)
		{}

		/// <summary>
		/// Gets the name of the associated file 
		/// </summary>
		public string FullName
		{
			get{ return GetFullName(FOLDER);}
		}

		/// <summary>
		/// Save the specification
		/// </summary>
		/// <returns></returns>
		public override bool Save()
		{
			// System specifications are never written, and an unloaded item has nothing to save;
			// both count as success.
			if (IsSystem || !IsDirty || !IsLoaded)
				return true;
			try
			{
				// Overwrites the file; a failure partway through can leave it truncated, and the
				// item then stays dirty.
				using (StreamWriter wr=new StreamWriter(FullName))
				{
					XmlSpec t=new XmlSpec();
					t.Copy(this.Element);
					
					XmlSerializer serializer = new XmlSerializer(t.GetType());
					serializer.Serialize(wr, t);
					// Cleared only after serialization succeeded, so a failed save is retried
					// later.
					IsDirty=false;
					return true;
				}
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to save TramoSeatsSpec: "+this.Name, err);
				return false;
			}
		}

		/// <summary>
		/// Load the specification from a file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		internal static Jtr.Specification LoadFile(string file, TSContext context)
		{
			// The current format is tried first; only if it cannot be read is the older layout
			// tried.
			XmlSpec spec=LoadFileNew(file);
			if (spec == null)
				spec=LoadFileOld(file);
			if (spec == null)
				return null;

			Jtr.Specification t=new Jtr.Specification();		
			spec.CopyTo(t);
			// The workspace context is attached after copying from XML, because the XML form does
			// not carry it.
			t.Context = context;
			return t;
		}

		internal static XmlSpec LoadFileNew(string file)
		{
			try
			{
				using (StreamReader rd=new StreamReader(file))
				{
					XmlSerializer xser=new XmlSerializer (typeof(XmlSpec));
					return xser.Deserialize(rd) as XmlSpec;
				}
			}
			catch
			{
				return null;
			}
		}
		internal static XmlSpec LoadFileOld(string file)
		{
			try
			{
				using (StreamReader rd=new StreamReader(file))
				{
					string content=rd.ReadToEnd();
					// Older files are read by rewriting their namespace prefix in the raw text
					// before deserializing with the current type.
					content=content.Replace("eu/tss:", "ec/tss.");
					XmlSerializer xser=new XmlSerializer (typeof(XmlSpec));

					return xser.Deserialize(new StringReader(content)) as XmlSpec;
				}
			}
			catch
			{
				return null;
			}
		}


		/// <summary>
		/// Load the specification from a file
		/// </summary>
		/// <returns></returns>
		protected override Jtr.Specification Load()
		{
			try
			{
				// LoadFile itself catches read errors and returns null, so a missing file usually
				// ends here as null without a log entry.
				return LoadFile(this.FullName, Owner.Context);
			}
			catch (System.Exception)
			{
				WorkspaceFactory.LOGGER.Error("Unable to load TramoSeatsSpec: "+this.Name);
				return null;
			}
		}

		/// <summary>
		/// norhing to do
		/// </summary>
		/// <param name="t"></param>
		protected override void Connect(Jtr.Specification t)
		{
		}
		/// <summary>
		/// Nothing to do...
		/// </summary>
		/// <param name="t"></param>
		protected override void Disconnect(Jtr.Specification t)
		{
		}

		/// <summary>
		/// Open the specification in read-only mode for a system one
		/// </summary>
		/// <returns></returns>
		public override bool OpenDocument()
		{
			// Touching Element loads the specification; a file that cannot be read stops the
			// dialog from opening.
			if (Element == null)
				return false;
			TramoSeatsSpecDlg dlg=new TramoSeatsSpecDlg(null);
			dlg.Set(Element, null);
			dlg.IsReadOnly=IsSystem;
			dlg.Text=Name;
			if (dlg.ShowDialog(Nevron.UI.WinForm.Controls.NUIManager.MainWindow)==DialogResult.OK)
			{
				// A system specification opens read-only, so even OK leaves it unchanged and
				// returns false.
				if (!IsSystem)
				{
					Element = dlg.Specification;
					// Re-registers the edited specification as default, since the workspace holds
					// the replaced element.
					if (this.IsDefault)
						SetAsDefault();
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Deletes from disk
		/// </summary>
		/// <returns></returns>
		public override bool DeleteDocument()
		{
			// System specifications can be neither deleted nor excluded.
			if (IsSystem)
				return false;
			try
			{
				// Removed from the workspace before deleting the file; if deletion fails the item
				// is already gone from the workspace.
				Owner.Remove(this);
				string fullName=this.FullName;
				if (File.Exists(fullName))
					File.Delete(fullName);
				return true;
			}
			catch(Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to delete "+Name, err);
				return false;
			}
		}
		/// <summary>
		/// Exclude from workspace
		/// </summary>
		/// <returns></returns>
		public override bool ExcludeDocument()
		{
			if (IsSystem)
				return false;
			Owner.Remove(this);
			return true;
		}

		/// <summary>
		/// check availability
		/// </summary>
		/// <param name="newname"></param>
		/// <returns></returns>
		public override bool CanRename(string newname)
		{
			WKSTramoSeatsSpec el=Owner.TramoSeatsSpecifications.Search(newname);
			// A name is available if no specification holds it or this one already does.
			return el == this || el == null;
		}
		/// <summary>
		/// gets the dataobject
		/// </summary>
		/// <param name="owner"></param>
		public override void DoDragDrop(Form owner)
		{
			Jf.SASpecificationDataObject.DoDragDrop(owner, Element);
		}

		public override IDataObject GetDataObject()
		{
			return new Jf.SASpecificationDataObject(Element);
		}
	}
}
