/*
 * Sums the series dropped on the input list, seasonally adjusts each one and their sum with the
 * method and specification chosen in the property grid, and shows the aggregate with its direct
 * and indirect adjustment in the upper chart and the gap between the two in the lower one. A
 * change of the list's content or of a property runs calc. calc clears both charts before
 * rebuilding them, so any early return or exception leaves them empty. The m_calc flag keeps a
 * second calc from starting while one is running.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using NPrileRix;
using PrileRix;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSTools
{
    /// <summary>
    /// Seasonal adjustment of an aggregate: the components dropped on the list are summed, the
    /// sum is adjusted directly and, indirectly, as the sum of the adjusted components; the lower
    /// chart shows the gap between the two.
    /// </summary>
    public class SAAggregateView : UserControl
    {
        /// <summary>
        /// True only while calc runs; a call that finds it set returns at once, and the finally
        /// block resets it even when calc throws.
        /// </summary>
        private bool m_calc;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        private TSList tsInput;
        private TSChart tsResults;
        private TSChart tsDel;
        private PropertyGrid algProperties;
        private Properties m_props = new Properties();

        public SAAggregateView()
        {
            InitializeComponent();
            algProperties.SelectedObject = m_props;
        }

        private void tsInput_Changed(TSEvent ev, object sender)
        {
            // Selection and display events leave the list's series unchanged, so only other events
            // trigger a new adjustment.
            if (ev != TSEvent.Selection && ev != TSEvent.Display)
                calc();
        }

        private void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            calc();
        }

        private void calc()
        {
            if (m_calc)
                return;
            m_calc = true;
            try
            {
                clear();
                // An aggregate needs at least two components.
                if (tsInput.TSCollection.Count < 2)
                    return;
                // A specification that can't be built for the chosen method stops the computation,
                // leaving the charts empty.
                ISASpecification spec = Utilities.CreateSpec(m_props.SeasonalAdjustmentMethod, m_props.Specification, false);
                if (spec == null)
                    return;

                TSData agg = null, indirect = null;
                foreach (TS ts in tsInput.TSCollection)
                {
                    // Data are loaded on demand; a single component still without data stops the
                    // whole aggregate.
                    if (ts.TSData == null)
                        ts.Load(TSInformationType.Data);
                    TSData data = ts.TSData;
                    if (data == null)
                        return;
                    ISeasonalAdjustment sa = SAManager.Instance.Process(data, null, spec);
                    if (sa == null)
                        return;
                    TSData sadata = sa.Series(SAComponentType.SA);
                    // The first component seeds both sums: with components A and B, agg ends as A
                    // + B and indirect ends as SA(A) + SA(B).
                    agg = agg == null ? data : agg + data;
                    indirect = indirect == null ? sadata : indirect + sadata;
                }
                // The direct adjustment treats the summed raw series as a series of its own and
                // uses the same specification.
                ISeasonalAdjustment dsa = SAManager.Instance.Process(agg, null, spec);
                if (dsa == null)
                    return;
                TSData direct = dsa.Series(SAComponentType.SA);

                List<TS> res = new List<TS>();
                res.Add(create("Aggregate", agg));
                res.Add(create("Direct SA", direct));
                res.Add(create("Indirect SA", indirect));
                tsResults.TSCollection.Replace(res);
                // Ratios for a multiplicative decomposition of the aggregate, differences otherwise.
                TSData delta = dsa.Mode != DecompositionMode.Additive ? direct / indirect : direct - indirect;
                // With direct 101 and indirect 100 at a period, delta is 1.01 for a multiplicative
                // decomposition and 1 otherwise; the series carries the same name either way.
                tsDel.TSCollection.Replace(create("Direct - indirect", delta));
            }
            catch { }
            finally
            {
                m_calc = false;
            }
        }

        private static TS create(string name, TSData data)
        {
            TS ts = TSFactory.Instance.CreateTS();
            ts.Moniker.Name = name;
            ts.Set(data);
            return ts;
        }

        private void clear()
        {
            tsResults.TSCollection.Clear();
            tsDel.TSCollection.Clear();
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.splitContainer3 = new SplitContainer();
            this.tsInput = new TSList();
            this.tsResults = new TSChart();
            this.tsDel = new TSChart();
            this.algProperties = new PropertyGrid();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(612, 288);
            this.splitContainer1.SplitterDistance = 430;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Size = new Size(430, 288);
            this.splitContainer2.SplitterDistance = 150;
            this.splitContainer2.Panel1.Controls.Add(this.tsInput);
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Orientation = Orientation.Horizontal;
            this.splitContainer3.Size = new Size(276, 288);
            this.splitContainer3.SplitterDistance = 180;
            this.splitContainer3.Panel1.Controls.Add(this.tsResults);
            this.splitContainer3.Panel2.Controls.Add(this.tsDel);
            this.tsInput.AllowDrop = true;
            this.tsInput.Dock = DockStyle.Fill;
            this.tsInput.Information = new TSInfoType[] { TSInfoType.Name, TSInfoType.Start, TSInfoType.End };
            this.tsInput.Interactive = true;
            this.tsInput.MultiSelection = true;
            this.tsInput.Name = "tsInput";
            this.tsInput.ShowHeader = true;
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = TSToolTipType.None;
            this.tsInput.UpdateMode = TSUpdateMode.Append;
            this.tsInput.Changed += new TSControlEvent(this.tsInput_Changed);
            this.tsResults.AllowDrop = true;
            this.tsResults.ColorScheme = new Color[] { Color.Gray, Color.Blue, Color.Red };
            this.tsResults.Dock = DockStyle.Fill;
            this.tsResults.Name = "tsResults";
            this.tsResults.ToolWindowLayout = false;
            this.tsResults.TSToolTip = TSToolTipType.None;
            this.tsResults.UpdateMode = TSUpdateMode.None;
            this.tsDel.AllowDrop = true;
            this.tsDel.Dock = DockStyle.Fill;
            this.tsDel.Name = "tsDel";
            this.tsDel.ToolWindowLayout = false;
            this.tsDel.TSToolTip = TSToolTipType.None;
            this.tsDel.UpdateMode = TSUpdateMode.None;
            this.algProperties.Dock = DockStyle.Fill;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SAAggregateView";
            this.Size = new Size(612, 288);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Backs the property grid: edits raise PropertyValueChanged and so rerun calc; the
        /// defaults are TramoSeats with RSA5.
        /// </summary>
        private class Properties
        {
            private SAMethod m_method = SAMethod.TramoSeats;
            private SASpec m_saspec = SASpec.RSA5;

            [Category("Seasonal adjustment"), DisplayName("SA method"), DefaultValue(SAMethod.TramoSeats)]
            public SAMethod SeasonalAdjustmentMethod { get { return m_method; } set { m_method = value; } }

            [Category("Seasonal adjustment"), DisplayName("SA specification"), DefaultValue(SASpec.RSA5)]
            public SASpec Specification { get { return m_saspec; } set { m_saspec = value; } }
        }
    }
}
