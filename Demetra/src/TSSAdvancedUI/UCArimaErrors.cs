/*
 * Shows the error autocorrelations of each component's final error model. For the component
 * selected in the tool bar, it also shows the total and revision error variances over 24 lags. Set
 * stores the estimators and the components. Set and every change of selection in the tool bar run
 * ShowErrors, which clears both tabs and refills them from the stored estimators.
 */
using System;
using System.Windows.Forms;
using CylaTec.Arima;
using CylaTec.UCArima;

namespace TSSAdvancedUI
{
	/// <summary>
	/// Errors of the Wiener-Kolmogorov estimators of the selected component: the autocorrelations
	/// of the final error model, and the total and revision error variances of the concurrent and
	/// preliminary estimators (lags 0 to Lags-1).
	/// </summary>
	public class UCArimaErrors : UserControl
	{
		private const int Lags = 24;
		private InfiniteWKEstimators m_wk;
		private readonly CmpDescView cmpDescView = new CmpDescView();
		private readonly Nevron.UI.WinForm.Controls.NTabControl nTabControl1 = new Nevron.UI.WinForm.Controls.NTabControl();
		private readonly LORVOTRA.ACGFView errACGF = new LORVOTRA.ACGFView();
		private readonly DataGridView errVariances = new DataGridView();

		public UCArimaErrors()
		{
			TabPage p1 = new Nevron.UI.WinForm.Controls.NTabPage();
			p1.Text = "Final error ACF";
			errACGF.Dock = DockStyle.Fill;
			errACGF.Length = Lags;
			p1.Controls.Add(errACGF);
			TabPage p2 = new Nevron.UI.WinForm.Controls.NTabPage();
			p2.Text = "Error variances";
			errVariances.Dock = DockStyle.Fill;
			errVariances.ReadOnly = true;
			errVariances.AllowUserToAddRows = false;
			errVariances.Columns.Add("lag", "Lag");
			errVariances.Columns.Add("total", "Total error variance");
			errVariances.Columns.Add("revision", "Revision error variance");
			p2.Controls.Add(errVariances);
			nTabControl1.Controls.Add(p1);
			nTabControl1.Controls.Add(p2);
			nTabControl1.Dock = DockStyle.Fill;
			cmpDescView.Dock = DockStyle.Top;
			cmpDescView.HasGripper = false;
			cmpDescView.SelectedIndexChanged += delegate(object sender, EventArgs e) { ShowErrors(); };
			Controls.Add(nTabControl1);
			Controls.Add(cmpDescView);
		}

		public void Set(InfiniteWKEstimators wk, CmpDesc[] cmps)
		{
			// m_wk is set before Data because setting Data can raise SelectedIndexChanged, which
			// already calls ShowErrors. The explicit call covers an empty component list, where
			// the index stays -1 and no event is raised.
			m_wk = wk;
			cmpDescView.Data = cmps;
			ShowErrors();
		}

		private void ShowErrors()
		{
			errACGF.Clear();
			errVariances.Rows.Clear();
			if (m_wk == null || cmpDescView.Data == null)
				return;
			// An exception stops the filling and is not passed on; whatever was added before it
			// stays shown.
			try
			{
				foreach (CmpDesc cmp in cmpDescView.Data)
				{
					// Components without a final error model are left out of the chart.
					ArimaModel err = m_wk.FinalError(cmp.iCmp);
					if (err != null)
						errACGF.Add(cmp.sName, err.ACGF, cmp.rgbColor);
				}
				int sel = cmpDescView.SelectedIndex;
				errACGF.Select(sel);
				if (sel < 0)
					return;
				CmpDesc cur = cmpDescView.Data[sel];
				double[] total = m_wk.TotalErrorVariance(cur.iCmp, cur.bSignal, 0, Lags);
				double[] rev = m_wk.RevisionErrorVariance(cur.iCmp, cur.bSignal, 0, Lags);
				// Rows are lags 0 to 23, with values in six significant digits; 0.000123456789,
				// for example, shows as 0.000123457.
				for (int i = 0; i < Lags; ++i)
					errVariances.Rows.Add(i, total[i].ToString("G6"), rev[i].ToString("G6"));
			}
			catch
			{
			}
		}
	}
}
