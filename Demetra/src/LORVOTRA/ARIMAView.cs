/*
 * Displays an ARIMA model in two child views, its spectrum and the ACGF of its stationary form,
 * both drawn in blue under one series name.
 */
using System.Drawing;
using System.Windows.Forms;

using CylaTec.Arima;
using CylaTec.Maths.LinearFilters;

using Nevron.UI.WinForm.Controls;

namespace LORVOTRA
{
	public partial class ArimaView : UserControl
	{
		private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
		private Nevron.UI.WinForm.Controls.NCommand nCopy;
		private Nevron.UI.WinForm.Controls.NCommand nExport;
		private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
		private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
		private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
		private Nevron.UI.WinForm.Controls.NCommand nPrint;

        public ArimaView()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Each call clears both views before adding, so only the latest model is shown; the
        /// spectrum comes from the model as given, the ACGF from the result of DoStationary(null).
        /// </summary>
        public void Set(string name, IArimaModel model)
        {
            spectrumView1.Clear();
            spectrumView1.Add(name, model.Spectrum, Color.Blue);
            acgfView1.Clear();
            acgfView1.Add(name, model.DoStationary(null).ACGF, Color.Blue);
        }
	}
}
