using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Demetra.Properties;

namespace Demetra
{
	/// <summary>
	/// Options dialog: the user settings groups (workspace, directories, default specifications, disabled
	/// results, formatters, one per browser) in a property grid. The grid edits each group's pending
	/// values (Initialize copies the saved ones in when the dialog opens); OK commits the groups shown and
	/// saves the settings, Cancel leaves the saved values as they were.
	/// </summary>
	internal class FormOptions : Nevron.UI.WinForm.Controls.NForm
	{
		private readonly PropertyGrid m_grid = new PropertyGrid();
		private readonly ComboBox m_groups = new ComboBox();
		private readonly List<object> m_items = new List<object>();
		private readonly HashSet<object> m_shown = new HashSet<object>();

		public FormOptions()
		{
			Text = "Options";
			Size = new System.Drawing.Size(520, 480);
			StartPosition = FormStartPosition.CenterParent;
			m_groups.Dock = DockStyle.Top;
			m_groups.DropDownStyle = ComboBoxStyle.DropDownList;
			Add("Workspace", Settings.Default.WKSSetting);
			Add("Directories", Settings.Default.DefaultDirectories);
			Add("Default specifications", Settings.Default.DefaultSpecifications);
			Add("Disabled results", Settings.Default.DefaultDisabledResults);
			Add("Excel formatter", Settings.Default.ExcelFormatterSettings);
			Add("Text formatter", Settings.Default.TxtFormatterSettings);
			foreach (BrowserSetting b in Settings.Default.BrowsersSettings.BSDico.Values)
				Add("Browser " + b.Name, b);
			m_groups.SelectedIndexChanged += delegate
			{
				object item = m_items[m_groups.SelectedIndex];
				m_shown.Add(item);
				m_grid.SelectedObject = item;
			};
			m_grid.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 34;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(m_grid);
			Controls.Add(m_groups);
			Controls.Add(buttons);
			m_groups.SelectedIndex = 0;
		}

		/// <summary>A group whose settings object is missing (its formatter was not loaded) is not listed.</summary>
		private void Add(string name, object item)
		{
			if (item == null || (item is TxtFormatterSettings && ((TxtFormatterSettings)item).Formatter == null)
				|| (item is ExcelFormatterSettings && ((ExcelFormatterSettings)item).Formatter == null))
				return;
			Call(item, "Initialize");
			m_items.Add(item);
			m_groups.Items.Add(name);
		}

		// each group has its own internal Initialize and Commit
		private static void Call(object item, string method)
		{
			item.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				foreach (object item in m_items)
					if (m_shown.Contains(item))
						Call(item, "Commit");
				Settings.Default.Save();
			}
			base.OnFormClosed(e);
		}
	}
}
