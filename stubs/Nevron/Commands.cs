// Stand-in for the commercial Nevron UI command framework (namespace Nevron.UI.WinForm.Controls):
// NCommand/NCommandContext are plain command objects; NMenuBar, NToolbar and NContextMenu turn them into
// real WinForms menu and toolbar items (MenuStrip, ToolStrip, ContextMenuStrip) whose clicks raise the
// commands' Click/Executed events, and whose drop-downs raise Popup/CommandPopup when they open.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Nevron.UI.WinForm.Controls
{
	public enum CommandStyle { Standard, Flat, Image, ImageAndText, Text, TextAndImage, ToolBar, MenuItem }
	public enum ShowArrowStyle { Default, ShowAlways, ShowWhenNeeded }
	public enum DropDownBehaviour { Standard, Immediate, SequentialDropDown, WholeCommand }
	public enum BackgroundType { Plain, MenuBackground }
	public enum MenuAnimation { None }

	public class CommandEventArgs : EventArgs
	{
		public CommandEventArgs(NCommand command) { Command = command; }
		public NCommand Command { get; private set; }
	}
	public delegate void CommandEventHandler(object sender, CommandEventArgs e);

	public class CommandContextEventArgs : EventArgs
	{
		public CommandContextEventArgs(NCommandContext context) { Context = context; }
		public NCommandContext Context { get; private set; }
	}
	public delegate void CommandContextEventHandler(object sender, CommandContextEventArgs e);

	public class CommandContextCancelEventArgs : CancelEventArgs
	{
		public CommandContextCancelEventArgs(NCommandContext context) { Context = context; }
		public NCommandContext Context { get; private set; }
	}
	public delegate void CommandContextCancelEventHandler(object sender, CommandContextCancelEventArgs e);

	public class NImageInfo
	{
		internal Action Changed;
		Image m_image;
		public Image Image { get { return m_image; } set { m_image = value; Changed?.Invoke(); } }
	}

	/// <summary>What a command shows; a change is passed on to the items made from it.</summary>
	public class NCommandProperties
	{
		internal Action Changed;
		string m_text = "";
		bool m_visible = true, m_beginGroup;
		public NCommandProperties() { ImageInfo = new NImageInfo { Changed = () => Changed?.Invoke() }; }
		public string Text { get { return m_text; } set { m_text = value; Changed?.Invoke(); } }
		public bool Visible { get { return m_visible; } set { m_visible = value; Changed?.Invoke(); } }
		public bool BeginGroup { get { return m_beginGroup; } set { m_beginGroup = value; Changed?.Invoke(); } }
		public string TooltipText { get; set; }
		public object Tag { get; set; }
		public CommandStyle Style { get; set; }
		public ShowArrowStyle ShowArrowStyle { get; set; }
		public DropDownBehaviour DropDownBehaviour { get; set; }
		public NImageInfo ImageInfo { get; private set; }
	}

	public class NCommandCollection : Collection<NCommand>
	{
		internal Action Changed;
		public void AddRange(NCommand[] commands) { foreach (var c in commands) Add(c); }
		/// <summary>Removes all commands and disposes them.</summary>
		public void DisposeChildren() { var old = this.ToArray(); Clear(); foreach (var c in old) c.Dispose(); }
		protected override void InsertItem(int index, NCommand item) { base.InsertItem(index, item); Changed?.Invoke(); }
		protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
		protected override void SetItem(int index, NCommand item) { base.SetItem(index, item); Changed?.Invoke(); }
		protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
	}

	public class NCommand : Component
	{
		bool m_enabled = true, m_checked;
		// the WinForms items currently showing this command
		readonly List<ToolStripItem> m_items = new List<ToolStripItem>();

		public NCommand()
		{
			Properties = new NCommandProperties { Changed = Sync };
			Commands = new NCommandCollection { Changed = Sync };
		}

		public NCommandProperties Properties { get; protected set; }
		public NCommandCollection Commands { get; private set; }
		/// <summary>The context this command was made from (FromContext), or null.</summary>
		public NCommandContext Context { get; private set; }
		public bool Enabled { get { return m_enabled; } set { m_enabled = value; Sync(); } }
		public bool Checked { get { return m_checked; } set { m_checked = value; Sync(); } }

		public event CommandEventHandler Click;
		public event CommandEventHandler Popup;

		/// <summary>A command that shows the context and its child contexts, and executes it when clicked.</summary>
		public static NCommand FromContext(NCommandContext context)
		{
			var cmd = new NCommand { Context = context };
			cmd.Properties = context.Properties;
			context.Changed += cmd.Sync;
			foreach (var c in context.Contexts) cmd.Commands.Add(FromContext(c));
			cmd.Sync();
			return cmd;
		}

		internal void PerformClick()
		{
			if (Context != null) Context.Execute();
			Click?.Invoke(this, new CommandEventArgs(this));
		}

		internal void OnPopup() { Popup?.Invoke(this, new CommandEventArgs(this)); }

		internal bool HasDropDown { get { return Commands.Count > 0 || Popup != null; } }

		void Sync()
		{
			if (Context != null) { m_enabled = Context.Enabled; m_checked = Context.Checked; }
			foreach (var item in m_items.ToArray())
			{
				// a toolbar button whose first sub-commands come later (a starred list) becomes a drop-down
				if (HasDropDown && !(item is ToolStripDropDownItem) && item.Owner is NToolbar) ((NToolbar)item.Owner).Rebuild();
				else Apply(item);
			}
		}

		internal virtual void Apply(ToolStripItem item)
		{
			item.Text = Properties.Text;
			item.Image = Properties.ImageInfo.Image;
			item.ToolTipText = Properties.TooltipText;
			item.Enabled = m_enabled;
			item.Visible = Properties.Visible;
			var mi = item as ToolStripMenuItem;
			if (mi != null) mi.Checked = m_checked;
			var bi = item as ToolStripButton;
			if (bi != null) bi.Checked = m_checked;
			if (!(item is ToolStripMenuItem) && item.Image != null)
				item.DisplayStyle = Properties.Style == CommandStyle.Image ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
			// a menu item opens a drop-down when it has commands (a menu bar's items always do);
			// an empty placeholder makes it open before its commands are filled in
			var dd = item as ToolStripDropDownItem;
			if (dd != null && dd.DropDownItems.Count == 0 && (HasDropDown || dd.Owner is MenuStrip))
				dd.DropDownItems.Add(new ToolStripMenuItem());
		}

		/// <summary>Makes the WinForms item for this command; popup is raised before its drop-down opens.</summary>
		internal virtual ToolStripItem CreateItem(bool inMenu, Action<NCommand> popup)
		{
			ToolStripDropDownItem dd = null;
			if (inMenu) dd = new ToolStripMenuItem();
			else if (HasDropDown) dd = new ToolStripDropDownButton();
			ToolStripItem item = dd ?? (ToolStripItem)new ToolStripButton();
			if (dd != null)
				dd.DropDownOpening += (s, e) =>
				{
					OnPopup();
					popup?.Invoke(this);
					CommandBuilder.Fill(dd.DropDownItems, Commands, true, popup);
				};
			item.Click += (s, e) => { if (dd == null || Commands.Count == 0) PerformClick(); };
			m_items.Add(item);
			item.Disposed += (s, e) => m_items.Remove(item);
			item.OwnerChanged += (s, e) => Apply(item);
			Apply(item);
			return item;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) foreach (var item in m_items.ToArray()) item.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>A command that hosts a combo box; choosing an item raises Click.</summary>
	public class NComboBoxCommand : NCommand
	{
		public NComboBoxCommand()
		{
			var box = new NComboBox();
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.SelectedIndexChanged += (s, e) => PerformClick();
			HostedControl = box;
		}
		public Control HostedControl { get; private set; }
		public NListBoxItemCollection Items { get { return ((NComboBox)HostedControl).Items; } }
		public string ControlText { get; set; }
		public int PrefferedWidth { get { return HostedControl.Width; } set { HostedControl.Width = value; } }
		public NListProperties ListProperties { get { return ((NComboBox)HostedControl).ListProperties; } }

		internal override ToolStripItem CreateItem(bool inMenu, Action<NCommand> popup)
		{
			return new ToolStripControlHost(HostedControl) { ToolTipText = Properties.TooltipText };
		}
	}

	public class NCommandContextCollection : Collection<NCommandContext>
	{
		/// <summary>Raised after a context is added; the sender is that context.</summary>
		public event EventHandler AfterInsert;
		/// <summary>Raised after a context is removed; the sender is that context.</summary>
		public event EventHandler AfterRemove;
		public void AddRange(NCommandContext[] contexts) { foreach (var c in contexts) Add(c); }
		protected override void InsertItem(int index, NCommandContext item) { base.InsertItem(index, item); AfterInsert?.Invoke(item, EventArgs.Empty); }
		protected override void RemoveItem(int index) { var item = this[index]; base.RemoveItem(index); AfterRemove?.Invoke(item, EventArgs.Empty); }
	}

	/// <summary>A command independent of where it is shown; NCommand.FromContext shows it.</summary>
	public class NCommandContext
	{
		internal event Action Changed;
		NCommandProperties m_properties;
		public NCommandContext()
		{
			Properties = new NCommandProperties();
			Contexts = new NCommandContextCollection();
		}
		public NCommandProperties Properties
		{
			get { return m_properties; }
			set { m_properties = value; m_properties.Changed = () => Changed?.Invoke(); }
		}
		public NCommandContextCollection Contexts { get; private set; }
		internal bool Enabled = true, Checked;

		public event CommandContextEventHandler Executed;
		public event CommandContextCancelEventHandler Executing;

		public void SetEnabled(bool value) { Enabled = value; Changed?.Invoke(); }
		public void SetChecked(bool value) { Checked = value; Changed?.Invoke(); }
		public bool GetChecked() { return Checked; }

		internal void Execute()
		{
			var c = new CommandContextCancelEventArgs(this);
			Executing?.Invoke(this, c);
			if (!c.Cancel) Executed?.Invoke(this, new CommandContextEventArgs(this));
		}
	}

	static class CommandBuilder
	{
		/// <summary>Replaces the items by those of the commands (a separator before each BeginGroup).</summary>
		internal static void Fill(ToolStripItemCollection items, NCommandCollection commands, bool inMenu, Action<NCommand> popup)
		{
			var old = items.Cast<ToolStripItem>().ToArray();
			items.Clear();
			foreach (var it in old) if (!(it is ToolStripControlHost)) it.Dispose();
			foreach (var c in commands)
			{
				if (c.Properties.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
				items.Add(c.CreateItem(inMenu, popup));
			}
		}
	}

	public class NMenuOptions
	{
		public bool FitInWorkingArea { get; set; }
		public MenuAnimation Animation { get; set; }
	}

	/// <summary>A context menu (ContextMenuStrip) built from its Commands each time it opens.</summary>
	public class NContextMenu : ContextMenuStrip
	{
		public NContextMenu()
		{
			Commands = new NCommandCollection();
			MenuOptions = new NMenuOptions();
			Items.Add(new ToolStripMenuItem());	// an empty strip does not open
		}
		public NCommandCollection Commands { get; private set; }
		public NMenuOptions MenuOptions { get; private set; }
		public event CancelEventHandler Showing;

		protected override void OnOpening(CancelEventArgs e)
		{
			Showing?.Invoke(this, e);
			CommandBuilder.Fill(Items, Commands, true, null);
			if (Items.Count == 0) e.Cancel = true;
			base.OnOpening(e);
		}
	}

	/// <summary>A tool bar (ToolStrip) showing its Commands.</summary>
	public class NToolbar : ToolStrip
	{
		public NToolbar()
		{
			Commands = new NCommandCollection();
			Commands.Changed = Rebuild;
		}
		public NCommandCollection Commands { get; private set; }
		public bool HasGripper { get { return GripStyle == ToolStripGripStyle.Visible; } set { GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden; } }
		/// <summary>Colours set by the callers; kept as values.</summary>
		public NPalette Palette { get; } = new NPalette();
		internal Action<NCommand> PopupHandler;
		internal void Rebuild() { CommandBuilder.Fill(Items, Commands, false, PopupHandler); }
	}

	/// <summary>The main menu (MenuStrip) showing its Commands.</summary>
	public class NMenuBar : MenuStrip
	{
		public NMenuBar()
		{
			Commands = new NCommandCollection();
			Commands.Changed = Rebuild;
		}
		public NCommandCollection Commands { get; private set; }
		public bool AutoDropDownDelay { get; set; }
		public BackgroundType BackgroundType { get; set; }
		public bool CanFloat { get; set; }
		public CommandStyle DefaultCommandStyle { get; set; }
		public Point DefaultLocation { get; set; }
		public bool HasGripper { get { return GripStyle == ToolStripGripStyle.Visible; } set { GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden; } }
		public bool HasPendantCommand { get; set; }
		public int PrefferedRowIndex { get; set; }
		public int RowIndex { get; set; }
		public bool ShowTooltips { get { return ShowItemToolTips; } set { ShowItemToolTips = value; } }
		internal Action<NCommand> PopupHandler;
		internal void Rebuild() { CommandBuilder.Fill(Items, Commands, true, PopupHandler); }
	}

	/// <summary>Places its tool bars at the top of ParentControl and raises CommandPopup when a command drops down.</summary>
	public class NCommandBarsManager : Component, ISupportInitialize
	{
		Control m_parent;
		public NCommandBarsManager(IContainer container)
		{
			container?.Add(this);
			Toolbars = new NToolbarCollection(this);
		}
		public NToolbarCollection Toolbars { get; private set; }
		public event CommandEventHandler CommandPopup;
		public Control ParentControl
		{
			get { return m_parent; }
			set { m_parent = value; foreach (var t in Toolbars) Attach(t); }
		}
		internal void Attach(ToolStrip strip)
		{
			Action<NCommand> popup = c => CommandPopup?.Invoke(this, new CommandEventArgs(c));
			var bar = strip as NMenuBar;
			if (bar != null) { bar.PopupHandler = popup; bar.Rebuild(); }
			var tb = strip as NToolbar;
			if (tb != null) { tb.PopupHandler = popup; tb.Rebuild(); }
			if (m_parent == null) return;
			strip.Dock = DockStyle.Top;
			m_parent.Controls.Add(strip);
			var form = m_parent as Form;
			if (form != null && bar != null) form.MainMenuStrip = bar;
		}
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class NToolbarCollection : Collection<ToolStrip>
	{
		readonly NCommandBarsManager m_owner;
		internal NToolbarCollection(NCommandBarsManager owner) { m_owner = owner; }
		protected override void InsertItem(int index, ToolStrip item) { base.InsertItem(index, item); m_owner.Attach(item); }
	}
}
