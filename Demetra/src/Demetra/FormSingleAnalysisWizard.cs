/*
 * A four-step wizard that builds one seasonal-adjustment document. Its steps are series, method,
 * specification and finishing, listed in taskList. Each list item's Tag holds a bool that says
 * whether the step can be opened, and its state image shows done (0) or to-do (1). Enable switches
 * these flags as events arrive: picking a series opens step 1, picking a method reopens step 2 and
 * closes step 3, and a non-null specification opens step 3. Selecting an enabled item shows that
 * step's panel. OK calls End, which creates the document from m_TS, the chosen method, the
 * specification and the name.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.SAProcessing;
using TSSAdvancedUI;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.X13;

namespace Demetra
{
    public partial class FormSingleAnalysisWizard : Nevron.UI.WinForm.Controls.NForm
    {
        /// <summary>
        /// Series picked in the browser. End assigns it to the new document.
        /// </summary>
        TS m_TS;
        /// <summary>
        /// Every step panel is docked to fill the same area, and only one is visible at a time. The
        /// loop gives every item a Tag before taskList_ItemSelectionChanged casts it to bool. Item
        /// 0 keeps Tag true even after Enable(0, false).
        /// </summary>
        public FormSingleAnalysisWizard(CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
        {
            InitializeComponent();
            nuiPanelSeries.Dock = System.Windows.Forms.DockStyle.Fill;
            nuiPanelSeries.Visible = true;
            specSelectionControl1.Dock = DockStyle.Fill;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = false;
            nuiPanelMethod.Dock = DockStyle.Fill;
            nuiFinishing.Visible = false;
            nuiFinishing.Dock = DockStyle.Fill;
            Form1.Current().InitBrowser(TsBrowsers);
            for (int i = 0; i < taskList.Items.Count; ++i)
                Enable(i, false);
            Enable(0, true);
            helpTB.Text = global::Demetra.Properties.Resources.AnalysisWizard_1;
            specSelectionControl1.SetContext(context);
        }
        #region Private methods
        private void Series()
        {
            nuiPanelSeries.Visible = true;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = false;
            nuiFinishing.Visible = false;
            helpTB.Text = global::Demetra.Properties.Resources.AnalysisWizard_1;
        }
        /// <summary>
        /// Preselects the radio button that matches the saved default method. A change of Checked
        /// fires CheckedChanged and so MethodChanged, which sets the method and proposes a name. If
        /// the default is neither method, no button is changed.
        /// </summary>
        private void Method()
        {
            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = true;
            nuiFinishing.Visible = false;
            helpTB.Text = global::Demetra.Properties.Resources.AnalysisWizard_2;
            if (global::Demetra.Properties.Settings.Default.DefaultSpecifications.m_SAMethod == SAMethod.TramoSeats)
                nRadioButtonTramo.Checked = true;
            else if (global::Demetra.Properties.Settings.Default.DefaultSpecifications.m_SAMethod == SAMethod.X12)
                nRadioButtonX12.Checked = true;
        }
        /// <summary>
        /// Each time this step opens, the chosen specification is replaced by the library default
        /// for the current method, but only when that default is not null.
        /// </summary>
        private void Spec()
        {
            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = true;
            nuiPanelMethod.Visible = false;
            nuiFinishing.Visible = false;
            helpTB.Text = global::Demetra.Properties.Resources.AnalysisWizard_3;
            if (specSelectionControl1.Method == SAMethod.TramoSeats && CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default != null)
                specSelectionControl1.Specification = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default;
            else if (specSelectionControl1.Method == SAMethod.X12 && CylaTec.SeasonalAdjustment.X12.Specification.Default != null)
                specSelectionControl1.Specification = CylaTec.SeasonalAdjustment.X12.Specification.Default;
            else if (specSelectionControl1.Method == SAMethod.X13 && CylaTec.SeasonalAdjustment.X13.Specification.Default != null)
                specSelectionControl1.Specification = CylaTec.SeasonalAdjustment.X13.Specification.Default;
        }
        private void Process()
        {
            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = false;
            nuiFinishing.Visible = true;
            // Image 0 marks the finishing step as done.
            taskList.Items[3].StateImageIndex = 0;
            taskList.Update();
            helpTB.Text = global::Demetra.Properties.Resources.AnalysisWizard_4;
        }
        #endregion
        #region Private events
        private void nRadioButtonTramo_CheckedChanged(object sender, EventArgs e)
        {
            MethodChanged();
        }
        /// <summary>
        /// Enable(2, false), then Enable(3, false), then Enable(2, true) greys the finishing step
        /// and resets the specification step. This forces the user back through that step after a
        /// method change. The final call also marks step 1 as done. X12 is used whenever TramoSeats
        /// is not checked.
        /// </summary>
        private void MethodChanged()
        {
            if (nRadioButtonTramo.Checked)
            {
                specSelectionControl1.Method = SAMethod.TramoSeats;
                nameTB.Text = WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.GetNextName();
            }
            else
            {
                specSelectionControl1.Method = SAMethod.X12;
                nameTB.Text = WorkspaceFactory.ActiveWorkspace.X12Documents.GetNextName();
            }
            Enable(2, false);
            Enable(3, false);
            Enable(2, true);
        }
        private void FormAnalysisWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void TsBrowsers_SelectedTS(TS ts)
        {
            // Loads all of the series' information before the property grid and the document use
            // it.
            if (ts != null) ts.Load(TSInformationType.All);
            tsProperties.TS = ts;
            m_TS = ts;
            // A null selection clears m_TS but leaves step 1's state as it was.
            if (m_TS != null) Enable(1, true);
        }
        private void specSelectionControl1_SpecChanged()
        {
            // The finishing step is available only while a specification is chosen.
            Enable(3, specSelectionControl1.Specification != null);
        }

        private void taskList_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Disabling any item except 0 greys it and sets Tag to false. Item 0 always gets Tag true.
        /// Disabling resets the state image to to-do (1), except on item 3. Enabling item n &gt; 0
        /// marks item n-1 as done (image 0). For example, Enable(2, true) turns "Choose a method"
        /// to Checked.
        /// </summary>
        private void Enable(int item, bool enabled)
        {
            ListViewItem it = taskList.Items[item];
            if (!enabled && item != 0)
            {
                it.ForeColor = Color.LightGray;
                it.Tag = false;
            }
            else
            {
                it.Tag = true;
                it.ForeColor = Color.Black;
                if (item == 4)
                    it.Font = new System.Drawing.Font(it.Font, System.Drawing.FontStyle.Bold);
            }
            if (!enabled)
            {
                if (item != 3) it.StateImageIndex = 1;
            }
            else if (item > 0)
            {
                it = taskList.Items[item - 1];
                it.StateImageIndex = 0;
            }
        }
        #region Private events
        private void taskList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Deselection events and greyed items (Tag false) are ignored, so the user cannot jump
            // ahead to a step that is not yet available.
            if (e.IsSelected)
            {
                bool ok = (bool)e.Item.Tag;
                if (ok)
                {
                    switch (e.ItemIndex)
                    {
                        case 0:
                            Series();
                            break;
                        case 1:
                            Method();
                            break;
                        case 2:
                            Spec();
                            break;

                    }
                    if (e.ItemIndex == 3)
                        Process();
                }
            }

        }
        private void taskList_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Stops the task labels from being renamed in place.
            e.CancelEdit = true;
        }

        private void nCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Returns false only when the name already exists in the chosen method's document
        /// collection. The wizard then stays open so the name can be changed. Otherwise it casts
        /// the selected specification to the chosen method's type. It creates the document and its
        /// dock window, adds the window to the main form's document manager, and adds it to the
        /// workspace when the checkbox is ticked. If Create returns null, nothing is added, but
        /// true is still returned.
        /// </summary>
        private bool End()
        {
            bool add=nAdd.Checked;
            if (nRadioButtonTramo.Checked)
            {
                if (WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.Search(nameTB.Text) != null)
                {
                    MessageBox.Show(nameTB.Text + " is already in use. Choose another name!", "Multi-processing",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                TramoSeatsDocument doc = new TramoSeatsDocument();
                
                doc.Specification =(CylaTec.SeasonalAdjustment.TramoSeats.Specification) specSelectionControl1.Specification;
                doc.Name = nameTB.Text;
                doc.TS = m_TS;
                // The disabled-results list comes from the Tramo entry of the saved settings.
                TramoSeatsUI ui = new TramoSeatsUI(global::Demetra.Properties.Settings.Default.DefaultDisabledResults.m_DefaultDisabledResultsTramo.ToList<string>());
                ui.Document = doc;
                ui.Dock = DockStyle.Fill;
                NUITramoSeats nui = NUITramoSeats.Create(nameTB.Text, doc);
                if (nui != null)
                {
                    Form1.Current().DockManager.DocumentManager.AddDocument(nui);
                    if (add)
                        nui.AddToWorkspace();
                }
            }
            else
            {
                if (WorkspaceFactory.ActiveWorkspace.X12Documents.Search(nameTB.Text) != null)
                {
                    MessageBox.Show(nameTB.Text + " is already in use. Choose another name!", "Multi-processing",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                X12Document doc = new X12Document();
                doc.Specification = (CylaTec.SeasonalAdjustment.X12.Specification)specSelectionControl1.Specification;
                doc.Name = nameTB.Text;
                // The X12 branch reads the X12 entry of the same settings.
                X12UI ui = new X12UI(global::Demetra.Properties.Settings.Default.DefaultDisabledResults.m_DefaultDisabledResultsX12.ToList<string>());
                doc.TS = m_TS;
                ui.Document = doc;
                ui.Dock = DockStyle.Fill;
                NUIX12 nui = NUIX12.Create(nameTB.Text, doc);
                if (nui != null)
                {
                    Form1.Current().DockManager.DocumentManager.AddDocument(nui);
                    if (add)
                        nui.AddToWorkspace();
                }
            }
            return true;
        }

        private void nOK_Click(object sender, EventArgs e)
        {
            // The form closes with DialogResult OK only after End succeeds.
            if (End())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void nRadioButtonX12_CheckedChanged(object sender, EventArgs e)
        {
            MethodChanged();
        }
        #endregion

    }
}
