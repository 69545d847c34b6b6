using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using Nevron.UI.WinForm.Controls;
using PrileRix;
using PrileRix.Calendars;
using TSSXml.Calendar;
using TSSXml.Regression;

namespace Demetra
{
	/// <summary>
	/// The calendars of a workspace, kept in the file Calendars/&lt;name&gt;.xml of the workspace
	/// folder. The manager starts empty; Load(TSContext) fills the context's manager from the file.
	/// </summary>
	internal class WKSCalendar : WKSElement<CalendarManager>
	{
		public const string FOLDER = "Calendars";

		public WKSCalendar(Workspace owner) : base(owner)
		{
		}

		public WKSCalendar(Workspace owner, CalendarManager element, string name) : base(owner, element, name)
		{
		}

		public string FullName
		{
			get { return GetFullName(FOLDER); }
		}

		/// <summary>
		/// Dirty when this item or the calendars it holds have changed
		/// </summary>
		public override bool IsDirty
		{
			get { return base.IsDirty || (IsLoaded && Element.IsDirty); }
			set
			{
				base.IsDirty = value;
				if (!value && IsLoaded)
					Element.ResetDirty();
			}
		}

		/// <summary>
		/// Reads the calendars file into the context's manager; false when there is no file or it
		/// can't be read.
		/// </summary>
		public bool Load(TSContext context)
		{
			string file = FullName;
			if (context == null || file == null || !File.Exists(file))
				return false;
			try
			{
				bool ok = new XmlCalendarSerializer(file).Load(context.Calendars);
				context.Calendars.ResetDirty();
				return ok;
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to load calendars: " + Name, err);
				return false;
			}
		}

		protected override CalendarManager Load()
		{
			return new CalendarManager();
		}

		public override bool Save()
		{
			if (!IsDirty || !IsLoaded)
				return true;
			try
			{
				if (Name == null)
					Name = FOLDER;
				new XmlCalendarSerializer(FullName).Save(Element);
				IsDirty = false;
				return true;
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to save calendars: " + Name, err);
				return false;
			}
		}

		/// <summary>
		/// Edits the calendars in the properties dialog; OK replaces the calendars by the edited
		/// ones.
		/// </summary>
		public bool Edit()
		{
			CalendarManager cal = Element;
			PropertiesDlg dlg = new PropertiesDlg();
			CalendarManagerProperties mngr = new CalendarManagerProperties(cal);
			dlg.SelectedObject = mngr;
			if (dlg.ShowDialog() != DialogResult.OK)
				return false;
			mngr = (CalendarManagerProperties)dlg.SelectedObject;
			cal.Clear();
			mngr.CopyTo(cal);
			IsDirty = true;
			Owner.Notify(this, WKSElementEvent.Content);
			return true;
		}

		public override bool OpenDocument()
		{
			return Edit();
		}

		public override bool DeleteDocument()
		{
			return false;
		}

		public override bool ExcludeDocument()
		{
			return false;
		}

		public override bool CanRename(string newname)
		{
			return false;
		}

		protected override void Connect(CalendarManager t)
		{
		}

		protected override void Disconnect(CalendarManager t)
		{
		}
	}

	/// <summary>
	/// The user-defined variables of a workspace, kept in the file Variables/&lt;name&gt;.xml of
	/// the workspace folder and shown in a VariablesView document.
	/// </summary>
	internal class WKSVariables : WKSElement<TSVariableManager>
	{
		public const string FOLDER = "Variables";

		public WKSVariables(Workspace owner) : base(owner)
		{
		}

		public WKSVariables(Workspace owner, TSVariableManager element, string name) : base(owner, element, name)
		{
		}

		public string FullName
		{
			get { return GetFullName(FOLDER); }
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || (IsLoaded && Element.IsDirty); }
			set
			{
				base.IsDirty = value;
				if (!value && IsLoaded)
					Element.ResetDirty();
			}
		}

		/// <summary>
		/// Reads the variables file into the context's manager; false when there is no file or it
		/// can't be read.
		/// </summary>
		public bool Load(TSContext context)
		{
			string file = FullName;
			if (context == null || file == null || !File.Exists(file))
				return false;
			try
			{
				using (StreamReader reader = new StreamReader(file))
				{
					XmlVariables xvars = (XmlVariables)new XmlSerializer(typeof(XmlVariables)).Deserialize(reader);
					bool ok = xvars.CopyTo(context.Variables);
					context.Variables.ResetDirty();
					return ok;
				}
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to load variables: " + Name, err);
				return false;
			}
		}

		protected override TSVariableManager Load()
		{
			return new TSVariableManager();
		}

		public override bool Save()
		{
			if (!IsDirty || !IsLoaded)
				return true;
			try
			{
				if (Name == null)
					Name = FOLDER;
				XmlVariables xvars = new XmlVariables();
				xvars.Copy(Element);
				using (StreamWriter writer = new StreamWriter(FullName))
					new XmlSerializer(typeof(XmlVariables)).Serialize(writer, xvars);
				IsDirty = false;
				return true;
			}
			catch (Exception err)
			{
				WorkspaceFactory.LOGGER.Error("Unable to save variables: " + Name, err);
				return false;
			}
		}

		/// <summary>
		/// Shows the variables in a document window (brought to front when already open)
		/// </summary>
		public override bool OpenDocument()
		{
			if (IsOpen)
			{
				WorkspaceFactory.DocumentManager.ActiveDocument = Document;
				return true;
			}
			VariablesView view = new VariablesView(Element);
			view.Dock = DockStyle.Fill;
			NUIDocument doc = new NUIDocument(Name ?? FOLDER, -1, view);
			Document = doc;
			WorkspaceFactory.DocumentManager.AddDocument(doc);
			return true;
		}

		public override bool DeleteDocument()
		{
			return false;
		}

		public override bool ExcludeDocument()
		{
			return false;
		}

		public override bool CanRename(string newname)
		{
			return false;
		}

		protected override void Connect(TSVariableManager t)
		{
		}

		protected override void Disconnect(TSVariableManager t)
		{
		}
	}
}
