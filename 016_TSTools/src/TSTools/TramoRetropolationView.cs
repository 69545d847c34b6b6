using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using NPrileRix;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Series;
using TramoSpecification = CylaTec.SeasonalAdjustment.TramoSeats.Specification;

namespace TSTools
{
    /// <summary>
    /// Tramo-based retropolation (TramoRetropolation): the series on the upper left chart is
    /// carried back to the common start of the indicators of the list below it, by backcasts of a
    /// regression-ARIMA model with the indicators as regressors.
    /// </summary>
    public class TramoRetropolationView : UserControl
    {
        private SplitContainer splitContainer1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        private TSChart tsInput;
        private TSList tsRegs;
        private TSChart tsResults;
        private TextBox rsltsTB;
        private PropertyGrid algProperties;

        private Properties m_props = new Properties();

        public TramoRetropolationView()
        {
            InitializeComponent();
            algProperties.SelectedObject = m_props;
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.splitContainer2 = new SplitContainer();
            this.splitContainer3 = new SplitContainer();
            this.tsInput = new TSChart();
            this.tsRegs = new TSList();
            this.tsResults = new TSChart();
            this.rsltsTB = new TextBox();
            this.algProperties = new PropertyGrid();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(612, 288);
            this.splitContainer1.SplitterDistance = 403;
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabPage1.Text = "Main";
            this.tabPage1.Controls.Add(this.splitContainer2);
            this.tabPage2.Text = "Details";
            this.tabPage2.Controls.Add(this.rsltsTB);
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Size = new Size(389, 256);
            this.splitContainer2.SplitterDistance = 150;
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
            this.splitContainer2.Panel2.Controls.Add(this.tsResults);
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Orientation = Orientation.Horizontal;
            this.splitContainer3.Size = new Size(150, 256);
            this.splitContainer3.SplitterDistance = 94;
            this.splitContainer3.Panel1.Controls.Add(this.tsInput);
            this.splitContainer3.Panel2.Controls.Add(this.tsRegs);
            this.tsInput.AllowDrop = true;
            this.tsInput.Dock = DockStyle.Fill;
            this.tsInput.Name = "tsInput";
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = TSToolTipType.None;
            this.tsInput.UpdateMode = TSUpdateMode.Single;
            this.tsInput.Changed += new TSControlEvent(this.tsInput_Changed);
            this.tsRegs.AllowDrop = true;
            this.tsRegs.Dock = DockStyle.Fill;
            this.tsRegs.Information = new TSInfoType[] { TSInfoType.Name, TSInfoType.Start, TSInfoType.End };
            this.tsRegs.Interactive = true;
            this.tsRegs.MultiSelection = true;
            this.tsRegs.Name = "tsRegs";
            this.tsRegs.ShowHeader = true;
            this.tsRegs.ToolWindowLayout = false;
            this.tsRegs.TSToolTip = TSToolTipType.None;
            this.tsRegs.UpdateMode = TSUpdateMode.Replace;
            this.tsRegs.Changed += new TSControlEvent(this.tsRegs_Changed);
            this.tsResults.AllowDrop = true;
            this.tsResults.ColorScheme = new Color[] { Color.Red, Color.Black };
            this.tsResults.Dock = DockStyle.Fill;
            this.tsResults.Name = "tsResults";
            this.tsResults.ToolWindowLayout = false;
            this.tsResults.TSToolTip = TSToolTipType.None;
            this.tsResults.UpdateMode = TSUpdateMode.Replace;
            this.rsltsTB.Dock = DockStyle.Fill;
            this.rsltsTB.Multiline = true;
            this.rsltsTB.ReadOnly = true;
            this.rsltsTB.ScrollBars = ScrollBars.Both;
            this.rsltsTB.WordWrap = false;
            this.algProperties.Dock = DockStyle.Fill;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TramoRetropolationView";
            this.Size = new Size(612, 288);
            this.ResumeLayout(false);
        }

        private class Properties
        {
            private SASpec m_saspec = SASpec.RSA3;

            [Category("Model"), DisplayName("Tramo specification"), DefaultValue(SASpec.RSA3)]
            public SASpec Specification { get { return m_saspec; } set { m_saspec = value; } }
        }

        void tsInput_Changed(TSEvent ev, object sender)
        {
            calc();
        }

        void tsRegs_Changed(TSEvent ev, object sender)
        {
            calc();
        }

        void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            calc();
        }

        void calc()
        {
            if (!Process())
                clear();
        }

        bool Process()
        {
            if (tsInput.TSCollection.Count != 1 || tsRegs.TSCollection.Count == 0)
                return false;
            try
            {
                TS input = tsInput.TSCollection[0];
                TSData data = input.TSData;
                if (data == null)
                    return false;
                List<TSData> indicators = new List<TSData>();
                foreach (TS ts in tsRegs.TSCollection)
                    if (ts.TSData != null && ts.TSData.Frequency == data.Frequency)
                        indicators.Add(ts.TSData);
                if (indicators.Count == 0)
                    return false;

                TramoRetropolation retro = new TramoRetropolation();
                retro.Specification = (TramoSpecification)Utilities.CreateSpec(SAMethod.TramoSeats, m_props.Specification, false);
                if (!retro.Retropolate(data, indicators) || retro.RetropolatedSeries == null)
                    return false;

                TSData full = retro.RetropolatedSeries;
                List<TS> res = new List<TS>();
                TS rts = TSFactory.Instance.CreateTS();
                rts.Set(full);
                rts.Moniker.Name = input.Moniker.Name + " (retropolated)";
                res.Add(rts);
                res.Add(input);
                tsResults.TSCollection.Replace(res);

                StringBuilder sb = new StringBuilder();
                sb.Append("Tramo-based retropolation").AppendLine().AppendLine();
                sb.Append("Series\t").Append(data.Start).Append(" - ").Append(data.LastPeriod).AppendLine();
                sb.Append("Retropolated\t").Append(full.Start).Append(" - ").Append(full.LastPeriod).AppendLine();
                sb.Append("Backcasts\t").Append(data.Start - full.Start).AppendLine();
                rsltsTB.Text = sb.ToString();
                return true;
            }
            catch
            {
                return false;
            }
        }

        void clear()
        {
            tsResults.TSCollection.Clear();
            rsltsTB.Text = "";
        }
    }
}
