using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace Demetra
{
	/// <summary>
	/// Chooses the outputs of a processing among the registered output factories (those
	/// available), each with its properties; on OK, Output holds one instance per checked factory.
	/// </summary>
	internal class FormOutput : Nevron.UI.WinForm.Controls.NForm
	{
		private readonly CheckedListBox m_list = new CheckedListBox();
		private readonly PropertyGrid m_grid = new PropertyGrid();
		private readonly List<ISAOutputFactory> m_factories = new List<ISAOutputFactory>();
		// the properties edited in the grid, one per factory (a factory hands out a copy of its own)
		private readonly List<object> m_properties = new List<object>();
		private readonly List<ISAOutputInstance> m_output = new List<ISAOutputInstance>();

		public FormOutput()
		{
			Text = "Output";
			Size = new System.Drawing.Size(560, 420);
			StartPosition = FormStartPosition.CenterParent;
			foreach (ISAOutputFactory f in SAManager.Instance.Output)
			{
				if (!f.IsAvailable)
					continue;
				m_factories.Add(f);
				m_properties.Add(f.Properties);
				m_list.Items.Add(f.Name, f.IsEnabled);
			}
			m_list.Dock = DockStyle.Left;
			m_list.Width = 200;
			m_list.CheckOnClick = true;
			m_list.SelectedIndexChanged += delegate
			{
				int i = m_list.SelectedIndex;
				m_grid.SelectedObject = i < 0 ? null : m_properties[i];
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
			Controls.Add(m_list);
			Controls.Add(buttons);
		}

		/// <summary>
		/// The output instances of the checked factories (built when the dialog closes with OK)
		/// </summary>
		public IList<ISAOutputInstance> Output
		{
			get { return m_output; }
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_output.Clear();
			if (DialogResult == DialogResult.OK)
			{
				for (int i = 0; i < m_factories.Count; ++i)
				{
					bool on = m_list.GetItemChecked(i);
					m_factories[i].IsEnabled = on;
					if (on)
					{
						m_factories[i].Properties = m_properties[i];
						m_output.Add(m_factories[i].Create(m_properties[i]));
					}
				}
			}
			base.OnFormClosed(e);
		}
	}
}
