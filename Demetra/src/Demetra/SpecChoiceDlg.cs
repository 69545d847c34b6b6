/*
 * Lets the user pick a method, then one of the active workspace's specifications for it, and makes
 * that the default. Checking a radio button refills the list and disables OK until an item is
 * selected. OK uses the list index directly on the same workspace collection, so the list order
 * must match that collection.
 */
using System;
using System.Windows.Forms;

namespace Demetra {
	public partial class SpecChoiceDlg : Nevron.UI.WinForm.Controls.NForm {
		public SpecChoiceDlg() {
			InitializeComponent();
		}

		/// <summary>
		/// Wired to both Click and CheckedChanged, so it can run twice; clearing first prevents
		/// duplicate entries.
		/// </summary>
		private void nRadioButtonTramo_CheckedChanged(object sender, EventArgs e) {
			if (nRadioButtonTramo.Checked) {
				specList.Items.Clear();
				foreach (WKSTramoSeatsSpec spec in WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications)
					specList.Items.Add(spec.Name);
                okBn.Enabled = false;
			}
		}
		private void nRadioButtonX12_CheckedChanged(object sender, EventArgs e) {
			if (nRadioButtonX12.Checked) {
				specList.Items.Clear();
				foreach (WKSX12Spec spec in WorkspaceFactory.ActiveWorkspace.X12Specifications)
					specList.Items.Add(spec.Name);
                okBn.Enabled = false;
			}
		}

		private void okBn_Click(object sender, EventArgs e) {
			// Never -1 here, since OK is enabled only while an item is selected.
			int i = specList.SelectedIndex;
			if (nRadioButtonX12.Checked) {
				WorkspaceFactory.ActiveWorkspace.SetDefaultSpec<CylaTec.SeasonalAdjustment.X12.Specification>(WorkspaceFactory.ActiveWorkspace.X12Specifications[i]);
			}
			else if (nRadioButtonTramo.Checked) {
                WorkspaceFactory.ActiveWorkspace.SetDefaultSpec<CylaTec.SeasonalAdjustment.TramoSeats.Specification>(WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications[i]);
			}
			this.Close();
		}

		private void specList_SelectedIndexChanged(object sender, EventArgs e) {
			okBn.Enabled = specList.SelectedIndex >= 0;
		}
	}
}
