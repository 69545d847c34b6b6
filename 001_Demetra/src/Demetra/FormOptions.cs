using System;
using System.Windows.Forms;
using Demetra.Properties;

namespace Demetra
{
	/// <summary>
	/// Options dialog: the user settings groups (directories, default specifications, disabled
	/// results, formatters) in a property grid; OK saves the settings, Cancel reloads them.
	/// </summary>
	internal class FormOptions : Nevron.UI.WinForm.Controls.NForm
	{
		private readonly PropertyGrid m_grid = new PropertyGrid();
		private readonly ComboBox m_groups = new ComboBox();

		public FormOptions()
		{
			Text = "Options";
			Size = new System.Drawing.Size(520, 480);
			StartPosition = FormStartPosition.CenterParent;
			m_groups.Dock = DockStyle.Top;
			m_groups.DropDownStyle = ComboBoxStyle.DropDownList;
			m_groups.Items.AddRange(new object[] { "Directories", "Default specifications", "Disabled results", "Excel formatter", "Text formatter" });
			m_groups.SelectedIndexChanged += delegate { m_grid.SelectedObject = Group(m_groups.SelectedIndex); };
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

		private static object Group(int idx)
		{
			switch (idx)
			{
				case 0: return Settings.Default.DefaultDirectories;
				case 1: return Settings.Default.DefaultSpecifications;
				case 2: return Settings.Default.DefaultDisabledResults;
				case 3: return Settings.Default.ExcelFormatterSettings;
				case 4: return Settings.Default.TxtFormatterSettings;
				default: return null;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				Settings.Default.Save();
			else
				Settings.Default.Reload();
			base.OnFormClosed(e);
		}
	}
}
