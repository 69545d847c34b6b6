using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using NPrileRix;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Eco.Probit;

namespace TSTools
{
    /// <summary>
    /// Logit or probit model (DiscreteModel) of the 0/1 series on the upper left chart (any non-zero
    /// value counts as 1) on the regressors of the list below it, estimated on the periods where all
    /// of them have values; the right chart shows the series with the fitted probabilities.
    /// </summary>
    public class ProbitView : UserControl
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

        public ProbitView()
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
            this.tsResults.ColorScheme = new Color[] { Color.Black, Color.Red };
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
            this.Name = "ProbitView";
            this.Size = new Size(612, 288);
            this.ResumeLayout(false);
        }

        public enum DiscreteModelType
        {
            Logit,
            Probit
        }

        private class Properties
        {
            private DiscreteModelType m_model = DiscreteModelType.Logit;
            private bool m_cnt = true;

            [Category("Model"), DisplayName("Distribution"), DefaultValue(DiscreteModelType.Logit)]
            public DiscreteModelType Model { get { return m_model; } set { m_model = value; } }

            [Category("Model"), DisplayName("Constant"), DefaultValue(true)]
            public bool Const { get { return m_cnt; } set { m_cnt = value; } }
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
                TS yts = tsInput.TSCollection[0];
                if (yts.TSData == null)
                    return false;
                TSDomain dom = yts.TSData.Domain;
                List<TSData> regs = new List<TSData>();
                List<string> names = new List<string>();
                if (m_props.Const)
                    names.Add("Const");
                foreach (TS ts in tsRegs.TSCollection)
                {
                    if (ts.TSData == null || ts.TSData.Frequency != dom.Frequency)
                        continue;
                    dom = dom.Intersection(ts.TSData.Domain);
                    regs.Add(ts.TSData);
                    names.Add(ts.Moniker.Name);
                }
                if (regs.Count == 0 || dom == null || dom.Length == 0)
                    return false;

                TSData y = yts.TSData.FitToDomain(dom);
                for (int i = 0; i < regs.Count; ++i)
                    regs[i] = regs[i].FitToDomain(dom);
                // the periods where the series and every regressor have a value
                List<int> rows = new List<int>();
                for (int t = 0; t < dom.Length; ++t)
                {
                    bool ok = !double.IsNaN(y[t]);
                    foreach (TSData r in regs)
                        ok &= !double.IsNaN(r[t]);
                    if (ok)
                        rows.Add(t);
                }
                int c0 = m_props.Const ? 1 : 0;
                if (rows.Count <= regs.Count + c0)
                    return false;
                int[] yv = new int[rows.Count];
                Matrix x = new Matrix(rows.Count, regs.Count + c0);
                for (int i = 0; i < rows.Count; ++i)
                {
                    yv[i] = y[rows[i]] != 0 ? 1 : 0;
                    if (c0 == 1)
                        x[i, 0] = 1;
                    for (int j = 0; j < regs.Count; ++j)
                        x[i, j + c0] = regs[j][rows[i]];
                }

                ICumulativeDistributionFunction fn = m_props.Model == DiscreteModelType.Probit ? (ICumulativeDistributionFunction)new Probit() : new Logit();
                DiscreteModelEvaluation rslt = new DiscreteModel(fn).Process(yv, x);
                if (rslt == null)
                    return false;

                double[] p = new double[dom.Length], yfit = new double[dom.Length];
                for (int t = 0; t < p.Length; ++t)
                    p[t] = yfit[t] = double.NaN;
                double[] prob = rslt.Probabilities;
                for (int i = 0; i < rows.Count; ++i)
                {
                    p[rows[i]] = prob[i];
                    yfit[rows[i]] = yv[i];
                }
                List<TS> res = new List<TS>();
                TS ys = TSFactory.Instance.CreateTS();
                ys.Set(new TSData(dom.Start, yfit));
                ys.Moniker.Name = yts.Moniker.Name;
                res.Add(ys);
                TS ps = TSFactory.Instance.CreateTS();
                ps.Set(new TSData(dom.Start, p));
                ps.Moniker.Name = "Probabilities (" + m_props.Model + ")";
                res.Add(ps);
                tsResults.TSCollection.Replace(res);

                StringBuilder sb = new StringBuilder();
                sb.Append(m_props.Model).Append(" model, ").Append(rows.Count).Append(" observations").AppendLine().AppendLine();
                for (int i = 0; i < names.Count; ++i)
                    sb.Append(names[i]).Append('\t').Append(rslt.Parameters[i].ToString("G6")).AppendLine();
                sb.AppendLine().Append("Loglikelihood\t").Append((-rslt.Value).ToString("F4")).AppendLine();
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
