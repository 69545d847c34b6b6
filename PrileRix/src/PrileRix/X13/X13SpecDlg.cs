/*
 * Hosts the specification editor in a dialog with three modes: read-only with one Close button,
 * modal with OK/Cancel setting DialogResult, or modeless where OK acts as Apply, raising Changed
 * and clearing the editor's changed flag.
 */
using System;
using System.Windows.Forms;

using CylaTec.SeasonalAdjustment.X13;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PrileRix.X13
{
	public partial class X13SpecDlg : Form
	{
		public delegate void SpecChanged(Specification newspec);
		public event SpecChanged Changed;

		public X13SpecDlg(TSContext context)
		{
			InitializeComponent();

			specUI.SetContext(context);
		}

		public Specification Specification
		{
			get { return specUI.Specification; }
		}

		public bool IsReadOnly
		{
			get { return specUI.IsReadOnly; }
			set { specUI.IsReadOnly = value; }
		}

		public bool IsChanged
		{
			get { return specUI.IsChanged; }
		}

		public void Set(Specification spec)
		{
			specUI.Initialize(spec, null);
		}
		public void Set(Specification spec, TSDomain domain)
		{
			specUI.Initialize(spec, domain);
		}

		private void okBn_Click(object sender, EventArgs e)
		{
			// Modal or read-only dialogs simply close; otherwise the button applies pending edits
			// and the dialog stays open.
			if (this.Modal || this.IsReadOnly)
			{
				DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				if (specUI.IsChanged)
				{
					if (Changed != null)
					{
						Changed(this.Specification);
					}
					// Clearing the flag means a second Apply with no new edits raises nothing.
					specUI.ResetChanged();
				}
			}
		}

		private void cancelBn_Click(object sender, EventArgs e)
		{
			if (Modal) DialogResult = DialogResult.Cancel;
			Close();
		}

		private void X13SpecDlg_Load(object sender, EventArgs e)
		{
			// Read-only is checked first, so it wins over modal; IsReadOnly must be set before
			// showing, since labels are only set here.
			if (this.IsReadOnly)
			{
				okBn.Text = "Close";
				cancelBn.Visible = false;
			}
			else if (this.Modal)
			{
				okBn.Text = "OK";
				cancelBn.Text = "Cancel";
				cancelBn.Visible = true;
			}
			else
			{
				okBn.Text = "Apply";
				cancelBn.Text = "Close";
				cancelBn.Visible = true;
			}
		}

		private void UpdateApply()
		{
			okBn.Focus(); // Remove focus from the current ctr, (needed to overcome the polling)
		}

		private void specUI_Changing(object sender, EventArgs e)
		{
			new DelayedEvent(new DelayedEvent.Function(this.UpdateApply), 50);
		}
	}
}
