using System;
using System.Drawing;
using System.Windows.Forms;

namespace TSSAdvancedUI
{
	/// <summary>
	/// Tool bar with one button per component (its colour and name); clicking a button selects
	/// that component. SelectedIndex is -1 when there is no component.
	/// </summary>
	public class CmpDescView : Nevron.UI.WinForm.Controls.NToolbar
	{
		private CmpDesc[] m_data;
		private int m_selected = -1;

		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// The components shown; setting them rebuilds the buttons and selects the first one
		/// </summary>
		public CmpDesc[] Data
		{
			get { return m_data; }
			set
			{
				m_data = value;
				Items.Clear();
				if (m_data != null)
				{
					for (int i = 0; i < m_data.Length; ++i)
					{
						ToolStripButton b = new ToolStripButton(m_data[i].sName, Swatch(m_data[i].rgbColor));
						b.Tag = i;
						b.Click += delegate(object sender, EventArgs e) { SelectedIndex = (int)((ToolStripButton)sender).Tag; };
						Items.Add(b);
					}
				}
				m_selected = -1;
				SelectedIndex = m_data != null && m_data.Length > 0 ? 0 : -1;
			}
		}

		public int SelectedIndex
		{
			get { return m_selected; }
			set
			{
				if (m_selected == value)
					return;
				m_selected = value;
				for (int i = 0; i < Items.Count; ++i)
				{
					ToolStripButton b = Items[i] as ToolStripButton;
					if (b != null)
						b.Checked = i == value;
				}
				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		private static Image Swatch(Color color)
		{
			Bitmap bmp = new Bitmap(12, 12);
			using (Graphics g = Graphics.FromImage(bmp))
			using (SolidBrush brush = new SolidBrush(color))
				g.FillRectangle(brush, 0, 0, 12, 12);
			return bmp;
		}
	}
}
