/*
 * Wraps an X12 specification as a workspace item whose file lives in the X12Spec folder of the
 * workspace directory. New builds a default specification, lets the user edit it in a modal dialog
 * and, when asked, registers it with the active workspace. Specifications load lazily through the
 * base Element property via Load, which deserializes the XML form and attaches the owner's
 * context. No change events are hooked, so edits reach the dirty flag through the Element
 * assignment in OpenDocument. System specifications are shown read-only and are skipped by Save.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using Jdr=CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

using Jsa=CylaTec.SeasonalAdjustment;
using Jx12=CylaTec.SeasonalAdjustment.X12;
using Jp=CylaTec.SeasonalAdjustment.SAProcessing;
using Jf=CylaTec.Fmt;

using PrileRix.X12;


using TSSXml.X12;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace Demetra
{
	/// <summary>
	/// X12Spec as a element of a workspace
	/// </summary>
	internal class WKSX12Spec: WKSSpec<Jx12.Specification>
	{
		public const string FOLDER="X12Spec";

		/// <summary>
		/// Create a new element
		/// </summary>
		/// <returns></returns>
		public static WKSX12Spec New(bool add)
		{
			try
			{
				// The provisional name serves as the dialog caption through OpenDocument.
				WKSX12Spec el=new WKSX12Spec(WorkspaceFactory.ActiveWorkspace, new CylaTec.SeasonalAdjustment.X12.Specification(), "X12 specifications" );
				if (el.OpenDocument())
				{
					if (add)
					{
						// Clearing the name goes through Rename and marks the item dirty; the name
						// Add reports through its out parameter is not used here.
						el.Name=null;
						string name;
						WorkspaceFactory.ActiveWorkspace.X12Specifications.Add(el, out name);
						WorkspaceFactory.ActiveWorkspace.Notify(el, WKSElementEvent.New);
					}
					// With add false, the item is returned unregistered and keeps its provisional
					// name; a cancelled dialog returns null instead.
					return el;
				}
				else
					return null;
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to Create new X12Spec", err);
				return null;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		public WKSX12Spec(Workspace owner):base(owner)
		{
		}
		public WKSX12Spec(Workspace owner, Jx12.Specification element):base (owner, element)
		{}
		public WKSX12Spec(Workspace owner, Jx12.Specification element, string name):base(owner, element, name)
		{}

		/// <summary>
		/// Gets the fullname of the associated file 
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
			// System specifications are never written; like a clean or unloaded item, they report
			// success.
			if (IsSystem || !IsDirty || !IsLoaded)
				return true;
			try
			{
				using (StreamWriter wr=new StreamWriter(FullName))
				{
					XmlSpec t=new XmlSpec();
					t.Copy(this.Element);

					XmlSerializer serializer = new XmlSerializer(t.GetType());
					serializer.Serialize(wr, t);

					IsDirty=false;
					return true;
				}
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to save X12Spec: "+this.Name, err);
				return false;
			}
		}

		/// <summary>
		/// Load the specification from the associated file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		internal static Jx12.Specification LoadFile(string file, CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
		{
            XmlSpec spec = LoadFileNew(file);
            if (spec == null)
            {
                spec = LoadFileOld(file);
            }
            if (spec == null)
                return null;
			// A fresh specification is filled from the XML form; the context is not read from the
			// file but taken from the caller, which is Owner.Context in Load.
			Jx12.Specification t=new Jx12.Specification();
			
			spec.CopyTo(t);
				t.Context = context;
			return t;
		}

        internal static XmlSpec LoadFileNew(string file)
        {
            try
            {
                using (StreamReader rd = new StreamReader(file))
                {
                    XmlSerializer xser = new XmlSerializer(typeof(XmlSpec));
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
                using (StreamReader rd = new StreamReader(file))
                {
                    string content = rd.ReadToEnd();
                    // "eu/tss:" becomes "ec/tss." in the raw text before this second attempt, the
                    // same rewrite the document loaders use.
                    content = content.Replace("eu/tss:", "ec/tss.");
                    XmlSerializer xser = new XmlSerializer(typeof(XmlSpec));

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
        protected override Jx12.Specification  Load()
		{
			try
			{
				return LoadFile(FullName, Owner.Context);
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to load X12Spec: "+this.Name, err);
				return null;
			}
		}

		/// <summary>
		/// nothing to do
		/// </summary>
		/// <param name="t"></param>
		protected override void Connect(Jx12.Specification t)
		{
		}

		/// <summary>
		/// nothing to do
		/// </summary>
		/// <param name="t"></param>
		protected override void Disconnect(Jx12.Specification t)
		{
		}

		/// <summary>
		/// Open the specification in read-only mode for a system one
		/// </summary>
		/// <returns></returns>
		public override bool OpenDocument()
		{
			// Reading Element may load the file first; when nothing can be loaded, false is
			// returned.
			if (Element == null)
				return false;
			X12SpecDlg dlg=new X12SpecDlg(null);
			dlg.Set(Element, null);
			// A system specification is shown read-only.
			dlg.IsReadOnly=IsSystem;
			dlg.Text=Name;
			if (dlg.ShowDialog(Nevron.UI.WinForm.Controls.NUIManager.MainWindow)==DialogResult.OK)
			{
				// On OK, the dialog's specification replaces Element through its setter, which
				// marks the item dirty; Save still skips system specifications.
				Element = dlg.Specification;
				// After the replacement, SetAsDefault is called again so that the workspace's
				// default is set anew for this item.
				if (this.IsDefault)
					SetAsDefault();
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Deletes the associated file
		/// </summary>
		/// <returns></returns>
		public override bool DeleteDocument()
		{
			try
			{
				// The item leaves the workspace before the file is deleted, so a failed delete is
				// logged and returns false with the item already removed and no Delete
				// notification sent.
				Owner.Remove(this);
				string fullName=this.FullName;
				if (File.Exists(fullName))
					File.Delete(fullName);
				Owner.Notify(this, WKSElementEvent.Delete);
				return true;
			}
			catch(Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to delete "+Name, err);
				return false;
			}
		}

		/// <summary>
		/// removes from workspace
		/// </summary>
		/// <returns></returns>
		public override bool ExcludeDocument()
		{
			Owner.Remove(this);
			// The file stays on disk; only the workspace entry is dropped, and listeners are told
			// with Exclude.
			Owner.Notify(this, WKSElementEvent.Exclude);
			return true;
		}

		/// <summary>
		/// check availability
		/// </summary>
		/// <param name="newname"></param>
		/// <returns></returns>
		public override bool CanRename(string newname)
		{
			// Available when no specification has the name or it already belongs to this item.
			WKSX12Spec el=Owner.X12Specifications.Search(newname);
			return el == this || el == null;
		}
				/// <summary>
		/// gets the dataobject
		/// </summary>
		/// <param name="owner"></param>
		public override void DoDragDrop(Form owner)
		{
			// Element is read here, so dragging an unloaded specification loads it first.
			Jf.SASpecificationDataObject.DoDragDrop(owner, Element);
		}

		public override IDataObject GetDataObject()
		{
			return new Jf.SASpecificationDataObject(Element);
		}
	}
}
