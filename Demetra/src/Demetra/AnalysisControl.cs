/*
 * Shows a series chart and a specification selector in a left navigation pane, and an analysis
 * view for the chosen method in the right panel. Setting Method stores it and calls InitControls,
 * which rebuilds the right panel; for TramoSeats it makes a named document from the selector's
 * specification and docks a TramoSeatsUI over it.
 */
using System.Windows.Forms;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using CylaTec.SeasonalAdjustment.SAProcessing;
using TSSAdvancedUI;
using CylaTec.Utilities;
using System.Linq;


namespace Demetra
{
    public partial class AnalysisControl : UserControl
    {
        public AnalysisControl()
        {
            InitializeComponent();
 
        }

        private SAMethod m_Method;

        public SAMethod Method
        {
            get { return m_Method; }
            set
            {
                m_Method = value;
                // Every set rebuilds the panel, even with an unchanged value, so each set creates
                // a new document.
                InitControls();
            }
        }

        public void InitControls()
        {
            // The selector gets the method before its Specification is read below; that value must
            // be a TramoSeats specification, or the cast throws.
            specSelectionControl1.Method = m_Method;
            // Clearing first keeps a single view in the panel; for any other method the panel
            // stays empty.
            nuiPanel1.Controls.Clear();

            if (m_Method == SAMethod.TramoSeats)
            {
                TramoSeatsDocument nDocument = new TramoSeatsDocument();
                nDocument.Specification = (CylaTec.SeasonalAdjustment.TramoSeats.Specification)specSelectionControl1.Specification;
                nDocument.Name = WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.GetNextName ();

                TSSAdvancedUI.TramoSeatsUI nControl = new TSSAdvancedUI.TramoSeatsUI(Demetra.Properties.Settings.Default.DefaultDisabledResults.m_DefaultDisabledResultsTramo.ToList());
                nControl.Document = nDocument;
                nControl.Dock = System.Windows.Forms.DockStyle.Fill;

                nuiPanel1.Controls.Add(nControl);
            }
        }

        private void specSelectionControl1_SpecChanged()
        {

        }

        private void tsChart1_Changed(PrileRix.TSEvent ev, object sender)
        {

        }
    }
}
