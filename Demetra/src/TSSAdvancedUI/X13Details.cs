/*
 * Shows an X13 specification of a seasonal adjustment item in a property grid beside an X13UI
 * view, where the user edits, applies, restores and saves it. Set loads the item's series and a
 * clone of its chosen specification, keeping a second clone in m_curspec as the baseline. A grid
 * edit enables Apply, Apply pushes the grid's specification into the document and enables Restore
 * and Save, Restore rebuilds both from the baseline, and Save raises SaveSpecification.
 */
namespace TSSAdvancedUI
{
    using System;
    using System.Windows.Forms;

    using CylaTec;
    using CylaTec.SeasonalAdjustment;
    using CylaTec.SeasonalAdjustment.SAProcessing;
    using CylaTec.TimeSeries.SimpleTS.Series;
    using PrileRix.X13;

    using X13Specification = CylaTec.SeasonalAdjustment.X13.Specification;

    public partial class X13Details : UserControl
    {
        public delegate void SaveSpecificationEvent(CylaTec.SeasonalAdjustment.X13.Specification spec);

        public event SaveSpecificationEvent SaveSpecification;

        public X13Details()
        {
            InitializeComponent();
            // The placeholder document keeps x13UI.Document non-null, which Set and Clear rely on.
            X13Document doc = new X13Document("tmp");
            x13UI.Document = doc;
        }

        /// <summary>
        /// When true, Set reads the item's DomainSpecification instead of its
        /// EstimationSpecification.
        /// </summary>
        public bool UseResultSpec
        {
            get
            {
                return m_rsltSpec;
            }
            set
            {
                m_rsltSpec = value;
            }
        }

        public void Set(SAItem item)
        {
            // Save is offered only if a handler is attached when Set runs.
            if (SaveSpecification != null)
                saveBn.Visible = true;
            else saveBn.Visible = false;

            // Clearing first means an item without series data or an X13 specification leaves an
            // empty view with every button disabled.
            Clear();
            TS itemTS = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.GetTS(item.Moniker);
            if (itemTS == null || itemTS.TSData == null)
                return;

            X13Specification spec = m_rsltSpec ?
                item.DomainSpecification as X13Specification :
                item.EstimationSpecification as X13Specification;

            if (spec == null)
                return;
            // Two clones: m_curspec stays untouched as the restore baseline, while the other is
            // shown and edited.
            m_curspec = (X13Specification)spec.Clone();
            spec = (X13Specification)spec.Clone();
            x13UI.Document.Set(itemTS, spec);

            specProps.SelectedObject = new SpecProperties(spec, itemTS.TSData.Domain);
        }

        private void Clear()
        {
            m_curspec = null;
            x13UI.Document.Set((TS)null, (X13Specification)null);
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
                x13UI.Document.Specification = props.Specification;
                applyBn.Enabled = false;
                restoreBn.Enabled = true;
                saveBn.Enabled = true;
            }
        }

        private void restoreBn_Click(object sender, EventArgs e)
        {
            if (m_curspec == null)
                return;
            // A fresh clone each time keeps the baseline free of later edits, so Restore can be
            // repeated.
            X13Specification spec = (X13Specification)m_curspec.Clone();
            specProps.SelectedObject = new SpecProperties(spec, x13UI.Document.TS.TSData.Domain);
            x13UI.Document.Specification = spec;
            applyBn.Enabled = false;
        }

        private void saveBn_Click(object sender, EventArgs e)
        {
            if (SaveSpecification != null)
            {
                SaveSpecification(x13UI.Document.Specification);
                // Stays disabled until the next Apply.
                saveBn.Enabled = false;
            }
        }

        private void specProps_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            applyBn.Enabled = true;
        }

        bool m_rsltSpec;

        X13Specification m_curspec;
    }
}
