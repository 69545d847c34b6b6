using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using NPrileRix;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Benchmarking.TemporalDisaggregation;

namespace TSTools
{
    /// <summary>
    /// Chow-Lin temporal disaggregation (regression with AR(1) errors) of the aggregate series on
    /// the upper left chart, with the indicators of the list below it; as LittermanView does
    /// Litterman.
    /// </summary>
    public class ChowLinView : UserControl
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

        public ChowLinView()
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
            this.tsResults.ColorScheme = new Color[] { Color.Black, Color.LightSeaGreen, Color.Aquamarine };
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
            this.Name = "ChowLinView";
            this.Size = new Size(612, 288);
            this.ResumeLayout(false);
        }

        private class Properties
        {
            private Aggregation m_agg = Aggregation.Sum;
            private bool m_cnt = true;
            private bool m_ltrend;
            private bool m_zeroinit;
            private bool m_diffuse;
            private bool m_estim = true;
            private double m_ro = 0.1;
            private bool m_ml = true;
            private double m_eps = 1e-9;
            private AFreq m_afreq = AFreq.Year;
            private NFreq m_nfreq = NFreq.Quarter;

            [Category("Model"), DisplayName("Aggregation type"), DefaultValue(Aggregation.Sum)]
            public Aggregation AggregationType { get { return m_agg; } set { m_agg = value; } }

            [Category("Model"), DisplayName("Constant"), DefaultValue(true)]
            public bool Const { get { return m_cnt; } set { m_cnt = value; } }

            [Category("Model"), DisplayName("Linear trend"), DefaultValue(false)]
            public bool Trend { get { return m_ltrend; } set { m_ltrend = value; } }

            [Category("Model"), DisplayName("Zero initialization"), DefaultValue(false)]
            public bool ZeroInit { get { return m_zeroinit; } set { m_zeroinit = value; } }

            [Category("Model"), DisplayName("Diffuse regressors"), DefaultValue(false)]
            public bool IsDiffuse { get { return m_diffuse; } set { m_diffuse = value; } }

            [Category("Model"), DisplayName("Estimate ro"), DefaultValue(true)]
            public bool IsEstimated { get { return m_estim; } set { m_estim = value; } }

            [Category("Model"), DisplayName("Ro"), DefaultValue(0.1)]
            public double Ro { get { return m_ro; } set { m_ro = value; } }

            [DisplayName("Aggregated frequency"), DefaultValue(AFreq.Year)]
            public AFreq AFrequency { get { return m_afreq; } set { m_afreq = value; } }

            [DisplayName("Disaggregated frequency"), DefaultValue(NFreq.Quarter)]
            public NFreq NFrequency { get { return m_nfreq; } set { m_nfreq = value; } }

            [Category("Optimization"), DisplayName("Max Likelihood"), DefaultValue(true)]
            public bool UseML { get { return m_ml; } set { m_ml = value; } }

            [Category("Optimization"), DisplayName("Precision"), DefaultValue(1e-9)]
            public double Precision { get { return m_eps; } set { m_eps = value; } }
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
            if (tsInput.TSCollection.Count != 1)
                return false;
            try
            {
                TSData aggs = tsInput.TSCollection[0].TSData;
                if (aggs == null)
                    return false;
                int afreq = (int)m_props.AFrequency;
                if (aggs.Frequency > afreq)
                    aggs = aggs.ChangeFrequency(afreq, Utilities.Convert(m_props.AggregationType), true);

                ChowLin est = new ChowLin();
                est.Const = m_props.Const;
                est.Trend = m_props.Trend;
                est.UseML = m_props.UseML;
                est.UseZeroInitialization = m_props.ZeroInit;
                est.UseDiffuseRegressionCoefficients = m_props.IsDiffuse;
                est.Precision = m_props.Precision;
                est.AggregationType = Utilities.Convert(m_props.AggregationType);
                est.EstimateRo = m_props.IsEstimated;
                est.Ro = m_props.Ro;

                // The regressors in the order ChowLin puts them, for the coefficient table.
                DeterministicComponent all = new DeterministicComponent();
                if (m_props.Const)
                    all.Add(new Constant());
                if (m_props.Trend)
                    all.Add(new LinearTrend(aggs.Start.FirstDay.ToDateTime()));
                DeterministicComponent det = new DeterministicComponent();
                int efreq = (int)m_props.NFrequency;
                foreach (TS ts in tsRegs.TSCollection)
                {
                    TSData reg = ts.TSData;
                    if (reg == null || reg.Frequency < efreq)
                        continue;
                    if (reg.Frequency > efreq)
                        reg = reg.ChangeFrequency(efreq, Utilities.Convert(m_props.AggregationType), true);
                    TSVariable v = new TSVariable(reg, ComponentType.Undefined);
                    det.Add(v);
                    all.Add(v);
                }

                bool ok = det.VariablesCount == 0 ? est.Process(aggs, efreq, efreq) : est.Process(aggs, det);
                if (!ok)
                    return false;

                TSData dis = est.DisaggregatedSeries;
                TSData disr = est.DisaggregatedSeriesStde;
                List<TS> res = new List<TS>();
                TS resDis = TSFactory.Instance.CreateTS();
                resDis.Set(dis);
                resDis.Moniker.Name = "Disaggregated series";
                res.Add(resDis);
                TS resML = TSFactory.Instance.CreateTS();
                resML.Set(dis - 1.9 * disr);
                resML.Moniker.Name = "LBound";
                res.Add(resML);
                TS resMU = TSFactory.Instance.CreateTS();
                resMU.Set(dis + 1.9 * disr);
                resMU.Moniker.Name = "UBound";
                res.Add(resMU);
                tsResults.TSCollection.Replace(res);

                StringBuilder sb = new StringBuilder();
                sb.Append("Chow-Lin").AppendLine().AppendLine();
                sb.Append("Ro\t").Append(est.Ro.ToString("G6"));
                if (est.EstimateRo)
                    sb.Append(" [").Append(est.StdeRo.ToString("G4")).Append(']');
                sb.AppendLine();
                LikelihoodStatistics ll = est.LikelihoodStatistics;
                sb.Append("Loglikelihood\t").Append(ll.LogLikelihood.ToString("F4")).AppendLine();
                sb.Append("AIC\t").Append(ll.AIC.ToString("F4")).AppendLine();
                sb.Append("BIC\t").Append(ll.BIC.ToString("F4")).AppendLine().AppendLine();
                Utilities.Format(all, est.Likelihood, sb);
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
