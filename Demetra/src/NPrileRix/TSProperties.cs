/*
 * Shows one time series in four panes: a moniker header, a tree of metadata and statistics, a
 * chart and a grid. The chart and grid share the m_collection field, and all three series controls
 * share one formatter that reads m_tsDataFormatter on demand. RedrawTS rebuilds the tree and
 * re-points the header whenever a series is drawn. A definition change made in the header is fed
 * back through the TS property.
 */
using Nevron.UI.WinForm.Controls;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TSGrid;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
namespace NPrileRix
{
    public partial class TSProperties : ATSView
    {
        public TSProperties()
		{
			// The lines below dereference child controls, so this call must come first.
			InitializeComponent();

			// Both views get the same collection object, so they display the same series.
			tsChart1.TSCollection = tsGridView1.TSCollection = m_collection;
			// The designer sets Replace on the chart only; this line sets it on the grid too.
			tsChart1.UpdateMode = tsGridView1.UpdateMode = TSUpdateMode.Replace;
            // The lambda reads m_tsDataFormatter at each call instead of capturing its current
            // value, so later assignments to that field reach all three controls.
            tsMonikerView.TSDataFormatter = tsChart1.TSDataFormatter = tsGridView1.TSDataFormatter = new ProviderTSDataFormatter(() => m_tsDataFormatter);

            tsGridView1.AdaptiveBehaviourEnabled = false;
            // This overrides the designer's AllowDrop = true on the chart and grid; only the
            // moniker view still accepts drops.
            tsChart1.AllowDrop = tsGridView1.AllowDrop = false;
            tsMonikerView.Changed += new TSControlEvent(tsMonikerView_Changed);
        }

        private void tsMonikerView_Changed(TSEvent ev, object sender)
        {
            // Only Definition events are passed on; all other events from the header are ignored.
            if (ev == TSEvent.Definition)
            {
                TS = tsMonikerView.TS;
            }
        }

        protected override void RedrawTS(TS ts)
        {
            // The tree is cleared and the header updated before the null check, so a null series
            // leaves both empty.
            propTree.Nodes.Clear();
            tsMonikerView.TS = ts;
            if (ts != null)
            {
                TreeNode metadataRootNode = new TreeNode("Metadata");
                if (ts.MetaData != null)
                {
                    // Entries with a null key or value are skipped; each remaining entry becomes
                    // one "key: value" node.
                    metadataRootNode.Nodes.AddRange(ts.MetaData.Dictionary.Where(o => o.Key != null && o.Value != null).Select(o =>
                    {
                        return new TreeNode(o.Key + ": " + o.Value);
                    }).ToArray());

                }
                TreeNode statisticsRootNode = new TreeNode("Statistics");
                TSData data = ts.TSData;        
                // When TSData is null, the Statistics node is still added to the tree, but with no
                // children.
                if (data != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Time span: ").Append(data.Domain.Start).Append(" to ").Append(data.Domain.LastPeriod);
                    statisticsRootNode.Nodes.Add(sb.ToString());

                    DescriptiveStatistics dStats = new DescriptiveStatistics(ts.TSData.Values);
                    sb = new StringBuilder();
                    sb.Append("Number of observations: ").Append(data.Values.Length);
                    statisticsRootNode.Nodes.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append("Number of missing values: ").Append(data.Values.MissingValuesCount);
                    statisticsRootNode.Nodes.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append("Min: ").Append(dStats.Min);
                    statisticsRootNode.Nodes.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append("Max: ").Append(dStats.Max);
                    statisticsRootNode.Nodes.Add(sb.ToString());
                    sb = new StringBuilder();
                    // Only the average is formatted, to eight significant digits; 3.14159265358
                    // shows as 3.1415927.
                    sb.Append("Average: ").Append(dStats.Average.ToString("G8"));
                    statisticsRootNode.Nodes.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append("Median: ").Append(dStats.Median);
                    statisticsRootNode.Nodes.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append("Stdev: ").Append(dStats.Stdev);
                    statisticsRootNode.Nodes.Add(sb.ToString());
                }

                propTree.Nodes.Add(metadataRootNode);
                propTree.Nodes.Add(statisticsRootNode);

                propTree.ExpandAll();
                
                // A Data query is issued only for a series whose data status is Undefined. The
                // Statistics node built in this pass reflects whatever TSData held before the
                // query.
                if(ts.HasData == TSStatus.Undefined)
                    ts.Query(TSInformationType.Data);
            }
        }

		#region public properties
		/// <summary>
		/// The host receives only the moniker header as the presentation, not the whole control.
		/// </summary>
		public override System.Windows.Forms.Control Presentation
		{
			get { return tsMonikerView; }
		}

        private NUIPanel nuiPanelLeftBottom;
        private NUIPanel nuiPanelLeftTop;
        private NTreeView propTree;
        private TSChart tsChart1;
        private TSGridView tsGridView1;
        private NUIPanel nuiPanelRight;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private TSMonikerView tsMonikerView;
        #endregion
    }
}
