/*
 * Edits the X12 specification of one batch item and shows the X12 results it gives. Set takes the
 * item's series and either its domain or its estimation specification, keeps one clone as the
 * restore point and gives another clone to both the results document and the property grid. Grid
 * edits enable Apply, which passes the grid's specification to the document. Restore brings back a
 * fresh clone of the restore point, and Save raises SaveSpecification with the document's current
 * specification. Set and Clear leave all three buttons disabled until an edit.
 */
namespace TSSAdvancedUI
{
    using System;
    using System.Windows.Forms;

    using CylaTec.SeasonalAdjustment.SAProcessing;
    using CylaTec.TimeSeries.SimpleTS.Series;
    using PrileRix.X12;

    using X12Specification = CylaTec.SeasonalAdjustment.X12.Specification;

    /// <summary>
    /// Details of one X12 item of a batch, as X13Details for X13: the specification in a property
    /// grid beside the X12 results; Apply re-estimates with the edited specification, Restore goes
    /// back to the item's one and Save hands the edited one to SaveSpecification.
    /// </summary>
    public class X12Details : UserControl
    {
        /// <summary>
        /// Handler type for SaveSpecification; it receives the specification the results document
        /// currently holds.
        /// </summary>
        public delegate void SaveSpecificationEvent(X12Specification spec);

        public event SaveSpecificationEvent SaveSpecification;

        private readonly SplitContainer splitContainer1 = new SplitContainer();
        private readonly PropertyGrid specProps = new PropertyGrid();
        private readonly ToolStrip toolStrip1 = new ToolStrip();
        private readonly X12UI x12UI = new X12UI();
        private readonly ToolStripButton applyBn = new ToolStripButton("Apply");
        private readonly ToolStripButton restoreBn = new ToolStripButton("Restore");
        private readonly ToolStripButton saveBn = new ToolStripButton("Save");

        /// <summary>
        /// Chooses in Set between the item's domain specification (true) and its estimation
        /// specification (false). It is read only in Set, so a change takes effect at the next Set.
        /// </summary>
        bool m_rsltSpec;
        X12Specification m_curspec;

        public X12Details()
        {
            specProps.Dock = DockStyle.Fill;
            specProps.HelpBackColor = System.Drawing.SystemColors.Info;
            specProps.PropertySort = PropertySort.NoSort;
            specProps.ToolbarVisible = false;
            specProps.PropertyValueChanged += specProps_PropertyValueChanged;
            applyBn.Click += applyBn_Click;
            restoreBn.Click += restoreBn_Click;
            saveBn.Click += saveBn_Click;
            toolStrip1.Items.AddRange(new ToolStripItem[] { applyBn, restoreBn, saveBn });
            x12UI.Dock = DockStyle.Fill;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(specProps);
            splitContainer1.Panel1.Controls.Add(toolStrip1);
            splitContainer1.Panel2.Controls.Add(x12UI);
            Controls.Add(splitContainer1);
            // A document exists from the start, so Set, Clear and the buttons can use
            // x12UI.Document directly.
            x12UI.Document = new X12Document("tmp");
        }

        public bool UseResultSpec
        {
            get { return m_rsltSpec; }
            set { m_rsltSpec = value; }
        }

        public void Set(SAItem item)
        {
            // Save is shown only if a handler was attached before this Set.
            saveBn.Visible = SaveSpecification != null;
            Clear();
            TS itemTS = TSFactory.Instance.GetTS(item.Moniker);
            // A missing series, or one without data, leaves the view cleared.
            if (itemTS == null || itemTS.TSData == null)
                return;
            X12Specification spec = m_rsltSpec ?
                item.DomainSpecification as X12Specification :
                item.EstimationSpecification as X12Specification;
            if (spec == null)
                return;
            // Two clones are kept: m_curspec stays unedited for Restore, while spec is the one
            // shown and edited.
            m_curspec = (X12Specification)spec.Clone();
            spec = (X12Specification)spec.Clone();
            x12UI.Document.Set(itemTS, spec);
            specProps.SelectedObject = new SpecProperties(spec, itemTS.TSData.Domain);
        }

        private void Clear()
        {
            m_curspec = null;
            x12UI.Document.Set((TS)null, (X12Specification)null);
            specProps.SelectedObject = null;
            applyBn.Enabled = false;
            restoreBn.Enabled = false;
            saveBn.Enabled = false;
        }

        private void applyBn_Click(object sender, EventArgs e)
        {
            if (m_curspec == null)
                return;
            SpecProperties props = specProps.SelectedObject as SpecProperties;
            if (props != null)
            {
                x12UI.Document.Specification = props.Specification;
                applyBn.Enabled = false;
                restoreBn.Enabled = true;
                saveBn.Enabled = true;
            }
        }

        private void restoreBn_Click(object sender, EventArgs e)
        {
            if (m_curspec == null)
                return;
            // A new clone each time keeps m_curspec unedited, so Restore still works after further
            // edits.
            X12Specification spec = (X12Specification)m_curspec.Clone();
            // The grid's domain comes from the series that Set gave to the document.
            specProps.SelectedObject = new SpecProperties(spec, x12UI.Document.TS.TSData.Domain);
            x12UI.Document.Specification = spec;
            applyBn.Enabled = false;
        }

        private void saveBn_Click(object sender, EventArgs e)
        {
            if (SaveSpecification != null)
            {
                SaveSpecification(x12UI.Document.Specification);
                // Save stays disabled until the next Apply.
                saveBn.Enabled = false;
            }
        }

        private void specProps_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            applyBn.Enabled = true;
        }
    }
}
