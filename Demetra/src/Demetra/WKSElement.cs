using System;
using System.IO;
using log4net;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using System.Xml.Serialization;

using Jdr = CylaTec.TimeSeries.SimpleTS.Data;
using Jreg = CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;

using Jsa = CylaTec.SeasonalAdjustment;
using Jtr = CylaTec.SeasonalAdjustment.TramoSeats;
using Jx12 = CylaTec.SeasonalAdjustment.X12;

using Jp = CylaTec.SeasonalAdjustment.SAProcessing;
using Jf = CylaTec.Fmt;
using NevronControls = Nevron.UI.WinForm.Controls;

namespace Demetra
{
#if false // declared in IWKSElement.cs, the copy WKSElement<T> implements
	/// <summary>
	/// Element of a workspace
	/// </summary>
	internal interface IWKSElement : IDisposable
	{
		/// <summary>
		/// Gets the workspace owning the element
		/// </summary>
		Workspace Owner { get;}

		/// <summary>
		/// Gets true if the element is loaded
		/// </summary>
		bool IsLoaded { get;}

		/// <summary>
		/// Close the element
		/// </summary>
		void Close();

		/// <summary>
		/// Gets or Sets the name
		/// </summary>
		string Name { get; set;}
		/// <summary>
		/// Gets or Sets the associated file
		/// </summary>
		string FileName { get; set;}

		/// <summary>
		/// Gets or Sets the flag indicating whether the element can be modified
		/// </summary>
		bool IsReadOnly { get; set;}

		/// <summary>
		/// Gets or Sets the flag indicating whether the element must be saved
		/// </summary>
		bool IsDirty { get; set;}

		/// <summary>
		/// Gets true if the element is open
		/// </summary>
		bool IsOpen { get;}

		/// <summary>
		/// Gets or Sets the associated document
		/// </summary>
		NUIDocument Document { get; set;}

		/// <summary>
		/// Gets true if the element is the default one
		/// </summary>
		bool IsDefault { get;}

		/// <summary>
		/// Save the element if dirty
		/// </summary>
		bool Save();

		/// <summary>
		/// Set the element as the default one
		/// </summary>
		/// <returns></returns>
		bool SetAsDefault();

		/// <summary>
		/// Open the document associated to this element
		/// </summary>
		/// <returns></returns>
		bool OpenDocument();

		/// <summary>
		/// Deletes the document from disk
		/// </summary>
		/// <returns></returns>
		bool DeleteDocument();

		/// <summary>
		/// Remove the document from the workspace
		/// </summary>
		/// <returns></returns>
		bool ExcludeDocument();

		/// <summary>
		/// Indicates whether the given name is available
		/// </summary>
		/// <param name="newname"></param>
		/// <returns></returns>
		bool CanRename(string newname);

		/// <summary>
		/// Gets the dataobject for drag drop
		/// </summary>
		/// <returns></returns>
		IDataObject GetDataObject();

		/// <summary>
		/// DoDragDrop
		/// </summary>
		/// <param name="owner"></param>
		void DoDragDrop(Form owner);
	}
	
#endif
	/// <summary>
	/// Base for every workspace item: holds the name, file, dirty flag and open document, and loads
	/// the wrapped element lazily on first access to Element.
	/// </summary>
	internal abstract class WKSElement<T>:IWKSElement where T:class 
	{
		Workspace m_owner;
		string m_name;
		string m_file;
		bool m_readonly;
		/// <summary>
		/// Starts dirty so that an item built in memory is written on the first save; loading from
		/// file through Element clears the flag.
		/// </summary>
		bool m_dirty=true;
		T m_element;
		NUIDocument m_document;

		/// <summary>
		/// Drag-drop state; every change is reported to the owning workspace through State.
		/// </summary>
		WKState m_state;

		public WKSElement(Workspace owner)
		{
			m_owner = owner;
		}
		public WKSElement(Workspace owner, T element)
		{
			m_owner = owner;
			m_element = element;
		}
		public WKSElement(Workspace owner, T element, string name)
		{
			m_owner = owner;
			m_element = element;
			m_name = name;
		}

		/// <summary>
		/// Disconnect t from the workspace
		/// </summary>
		/// <param name="t"></param>
		protected abstract void Disconnect(T t);

		/// <summary>
		/// Connect t to the workspace
		/// </summary>
		/// <param name="t"></param>
		protected abstract void Connect(T t);
		/// <summary>
		/// Save t
		/// </summary>
		/// <returns></returns>
		public abstract bool Save();

		/// <summary>
		/// Load t
		/// </summary>
		/// <returns></returns>
		protected abstract T Load();

		/// <summary>
		/// Indicates whether the given name is availaibel for t
		/// </summary>
		/// <param name="newname"></param>
		/// <returns></returns>
		public abstract bool CanRename(string newname);

		/// <summary>
		/// Open the document associated to t
		/// </summary>
		/// <returns></returns>
		public abstract bool OpenDocument();

		/// <summary>
		/// Deletes the document associoated to t
		/// </summary>
		/// <returns></returns>
		public abstract bool DeleteDocument();

		/// <summary>
		/// Removes the document associated to t
		/// </summary>
		/// <returns></returns>
		public abstract bool ExcludeDocument();
		protected string GetFullName(string folder)
		{
			string str=System.IO.Path.Combine(Owner.Path, Owner.Name);
			if (str != null)
				str = System.IO.Path.Combine(str, folder);
			else
				str=folder;
			if (FileName != null)
				str = System.IO.Path.Combine(str, FileName);
			else if (Name != null)
				str = System.IO.Path.Combine(str, Name);
			else
				return null;
			// Any extension already on the file or name is replaced, so "a.old" becomes "a.xml".
			str=System.IO.Path.ChangeExtension(str, ".xml");
			return str;
		}

		/// <summary>
		/// Gets or Sets the element.
		/// The element is loaded if it is null
		/// </summary>
		public T Element
		{
			get
			{
				// Lazy load: a failed load leaves m_element null, so every later access tries the
				// file again.
				if (m_element == null)
				{
					m_element = this.Load();
					if (m_element != null)
								Connect(m_element);
					// Cleared even when loading failed, so an item that could not be read is not
					// written back over its file.
					m_dirty=false;
				}
				return m_element;
			}
			set
			{
				// The old element is detached first so its change events no longer mark this item
				// dirty after replacement.
				if (m_element != null)
					Disconnect(m_element);
				m_element = value;
				if (m_element != null)
					Connect(m_element);
				// Any assignment, including null or the same instance, marks the item for saving.
				m_dirty = true;
			}
		}
		/// <summary>
		/// Indicate whether the given element is the same as this element
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public bool Contains(object element)
		{
			// Reference comparison on the loaded element only; never triggers a load, so an
			// unloaded item never matches.
			return m_element == element;
		}
		/// <summary>
		/// Gets the workspace owning this element
		/// </summary>
		public Workspace Owner
		{
			get { return m_owner; }
		}
		/// <summary>
		/// Gets true if this element is loaded
		/// </summary>
    	public bool IsLoaded
		{
			// Does not trigger a load, unlike Element.
			get { return m_element != null; }
		}
		/// <summary>
		/// Close this element
		/// </summary>
		public virtual void Close()
		{
			// Only the document window is removed; Document keeps its reference and the element
			// stays loaded.
			if (IsOpen)
				WorkspaceFactory.DocumentManager.RemoveDocument(Document);
		}
		/// <summary>
		/// Gets or Sets the name. The element is renamed
		/// </summary>
		public string Name
		{
			get { return m_name; }
			set 
			{ 
				// Assigning the current name is a no-op and does not set the dirty flag.
				if (m_name != value) 
					Rename(value); 
			}
		}
		/// <summary>
		/// Gets or Sets the associated file
		/// </summary>
		public string FileName
		{
			get { return m_file; }
			set 
			{ 
				// Changing the file marks the item dirty so the next save writes to the new path.
				m_file=value; 
				m_dirty=true;
			}
		}
		/// <summary>
		/// Gets or Sets teh read-only flag
		/// </summary>
		public bool IsReadOnly
		{
			get { return m_readonly; }
			set { m_readonly=value; }
		}

		/// <summary>
		/// Gets or Sets the father-dirty flag
		/// </summary>
		public virtual bool IsDirty
		{
			get { return m_dirty; }
			set { m_dirty=value; }
		}
		/// <summary>
		/// Gets or Sets the document
		/// </summary>
		public NUIDocument Document
		{
			get { return m_document; }
			set
			{
				m_document=value;
			}		
		}
		/// <summary>
		/// Gets true if a document is opened
		/// </summary>
		public bool IsOpen
		{
			// Open means a document window is attached, not that the element is loaded.
			get { return m_document != null; }
		}

		/// <summary>
		/// Gets true if this element is the default one
		/// </summary>
		public virtual bool IsDefault
		{
			get { return false; }
		}

		/// <summary>
		/// Set the element as the default one
		/// </summary>
		/// <returns></returns>
		public virtual bool SetAsDefault()
		{
			return false;
		}

		/// <summary>
		/// Rename the element
		/// </summary>
		/// <param name="newname"></param>
		protected virtual void Rename(string newname)
		{
			m_name = newname;
			m_dirty = true;
			// Keeps an open document window's caption in step with the new name.
			if (m_document != null)
				m_document.Text = m_name;
		}

		/// <summary>
		/// Gets the data object
		/// </summary>
		/// <returns></returns>
		public virtual IDataObject GetDataObject()
		{
			return null;
		}
		/// <summary>
		/// DoDragDrop
		/// </summary>
		/// <param name="owner"></param>
		public virtual void DoDragDrop(Form owner)
		{
		}

		/// <summary>
		/// Gets or Sets a state of this elemetn (for drag drop)
		/// </summary>
		public WKState State
		{
			get { return m_state; }
			set
			{
				// Notifies the workspace only on an actual change of state.
				if (m_state != value)
				{
					m_state=value;
					this.Owner.Notify(this, value);
				}		
			}
		}


	}

	/// <summary>
	/// Seasonal adjustment specification as an element of the workspace
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal abstract class WKSSpec<T>:WKSElement<T> where T:class, Jsa.ISASpecification
	{
		bool m_system;

		public WKSSpec(Workspace owner):base(owner)
		{
		}
		public WKSSpec(Workspace owner, T element):base(owner, element)
		{}
		public WKSSpec(Workspace owner, T element, string name):base(owner, element, name)
		{}

		/// <summary>
		/// Gets true if this specification is the default one of the workspace
		/// </summary>
		public override bool IsDefault
		{
			// Reference comparison with the workspace's current default specification.
			get { return Owner.DefaultSpec == this; }
		}

		/// <summary>
		/// Set this specification as the default one of the workspace
		/// </summary>
		/// <returns></returns>
		public override bool SetAsDefault()
		{
			// Always reports success; the workspace does the actual switch.
			Owner.SetDefaultSpec<T>(this);
			return true;
		}

		/// <summary>
		/// Gets or Sets whether the specification is a system one
		/// </summary>
		public bool IsSystem
		{
			get { return m_system; }
			set { m_system=value; }
		}
	}
}
