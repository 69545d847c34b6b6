/*
 * A Windows Forms control that splits the first series in an input chart into trend and cycle with
 * a Hodrick-Prescott filter. Its settings are edited in a side property grid. Any change to the
 * input chart, other than a selection or display change, and any edit in the grid triggers calc.
 * calc clears the cycle chart and loads the input data if needed. On success it rebuilds the input
 * chart as the input, an optional seasonally adjusted series and the trend, and puts the cycle in
 * the lower chart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using NPrileRix;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Analysis;

namespace TSTools
{
    public class HPView : UserControl
    {
        // Set while a calculation is running, to suppress re-entrant updates
        private bool m_calc;

        private IContainer components;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private TSChart tsInput;
        private TSChart tsCycle;
        private PropertyGrid algProperties;

        // The algorithm settings shown in the property grid
        private Properties m_props = new Properties();

        public HPView()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the grid. Edits in the grid write
            // straight into m_props and raise PropertyValueChanged, which recalculates.
            algProperties.SelectedObject = m_props;
        }


        private void tsInput_Changed(PrileRix.TSEvent ev, object sender)
        {
            // Recalculate on every change event except selection and display changes.
            if (ev != PrileRix.TSEvent.Selection && ev != PrileRix.TSEvent.Display)
                calc();
        }

        private void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            calc();
        }



        // Calculate the HP components
        private void calc()
        {
            // The flag makes any call that arrives while a recalculation is running return at
            // once, so one run never starts another.
            if (m_calc)
                return;

            m_calc = true;
            try
            {
                // Only the cycle chart is emptied. The input chart keeps its series, so index 0 is
                // still there to read.
                clear();

                if (tsInput.TSCollection.Count == 0)
                    return;

                // Only the first series is used. A successful run adds the input first when
                // rebuilding the collection, so later runs keep filtering the raw series rather
                // than the previous trend.
                TS input = tsInput.TSCollection[0];

                // Ensure the data is available
                if (input.HasData == TSStatus.Undefined)
                    input.Load(TSInformationType.Data);

                HodrickPrescott p = new HodrickPrescott();

                p.UseDefaultLambda = m_props.UseDefaultLambda;
                // A user lambda is passed only when the default is off. With the initial settings,
                // lambda is 1600.
                if (!p.UseDefaultLambda)
                    p.Lambda = m_props.Lambda;
                p.SASpecification = Utilities.CreateSpec(m_props.SeasonalAdjustmentMethod, m_props.Specification, true);

                // When Process returns false, the input chart is left as it was and the cycle
                // chart stays empty.
                if (p.Process(input.TSData))
                {
                    TSCollection inputs = TSFactory.Instance.CreateTSCollection();
                    inputs.Add(input);
                    // The seasonally adjusted series is added only when CreateSpec produced a
                    // specification. The input chart then ends with three series, otherwise two:
                    // input, then the optional SA series, then Trend.
                    if (p.SASpecification != null)
                    {
                        TS sa = TSFactory.Instance.CreateTS();
                        sa.Moniker.Name = "SA series";
                        sa.Set(p.Series);
                        inputs.Add(sa);
                    }
                    TS trend = TSFactory.Instance.CreateTS();
                    trend.Moniker.Name = "Trend";
                    trend.Set(p.Trend);
                    inputs.Add(trend);

                    tsInput.TSCollection.Replace(inputs);

                    TS cycle = TSFactory.Instance.CreateTS();
                    cycle.Moniker.Name = "Cycle";
                    cycle.Set(p.Cycle);
                    tsCycle.TSCollection.Replace(cycle);
                }
            }
            catch { }
            finally
            {
                // Reset in finally so that an exception, swallowed by the catch above, does not
                // leave every later recalculation disabled.
                m_calc = false;
            }
        }

        // Clear the data
        private void clear()
        {
            tsCycle.TSCollection.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.tsInput = new TSChart();
            this.tsCycle = new TSChart();
            this.algProperties = new PropertyGrid();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.splitContainer1.Size = new Size(357, 251);
            this.splitContainer1.SplitterDistance = 234;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.tsInput);
            this.splitContainer2.Panel2.Controls.Add(this.tsCycle);
            this.splitContainer2.Size = new Size(234, 251);
            this.splitContainer2.SplitterDistance = 164;
            this.splitContainer2.TabIndex = 1;
            // 
            // tsInput
            // 
            this.tsInput.AllowDrop = true;
            this.tsInput.ColorScheme = new Color[] {
                Color.Black,
                Color.Blue,
                Color.Red,
                Color.Green,
                Color.Gray,
                Color.LightBlue,
                Color.Orange,
                Color.LightGreen};
            this.tsInput.Dock = DockStyle.Fill;
            this.tsInput.Location = new Point(0, 0);
            this.tsInput.Name = "tsInput";
            this.tsInput.Size = new Size(234, 164);
            this.tsInput.TabIndex = 0;
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsInput.UpdateMode = PrileRix.TSUpdateMode.Single;
            this.tsInput.Changed += new PrileRix.TSControlEvent(this.tsInput_Changed);
            // 
            // tsCycle
            // 
            this.tsCycle.AllowDrop = true;
            this.tsCycle.ColorScheme = new Color[] {
                Color.Black,
                Color.Blue,
                Color.Red,
                Color.Green,
                Color.Gray,
                Color.LightBlue,
                Color.Orange,
                Color.LightGreen};
            this.tsCycle.Dock = DockStyle.Fill;
            this.tsCycle.Location = new Point(0, 0);
            this.tsCycle.Name = "tsCycle";
            this.tsCycle.Size = new Size(234, 83);
            this.tsCycle.TabIndex = 0;
            this.tsCycle.ToolWindowLayout = false;
            this.tsCycle.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsCycle.UpdateMode = PrileRix.TSUpdateMode.None;
            // 
            // algProperties
            // 
            this.algProperties.Dock = DockStyle.Fill;
            this.algProperties.Location = new Point(0, 0);
            this.algProperties.Name = "algProperties";
            this.algProperties.Size = new Size(119, 251);
            this.algProperties.TabIndex = 0;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            // 
            // HPView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "HPView";
            this.Size = new Size(357, 251);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // The HP properties
        private class Properties
        {
            private SAMethod m_seasonalAdjustmentMethod;

            // The selection for SA method in the HP algorithm.
            [Category("Seasonal adjustment"), DisplayName("SA method")]
            public SAMethod SeasonalAdjustmentMethod
            {
                set { m_seasonalAdjustmentMethod = value; }
                get { return m_seasonalAdjustmentMethod; }
            }

            // The seasonal adjustment specification
            private SASpec m_saspec = SASpec.RSA5;
            [Category("Seasonal adjustment"), DisplayName("SA specification")]
            public SASpec Specification
            {
                set { m_saspec = value; }
                get { return m_saspec; }
            }

            // When TRUE, use the HP algorithm's default lambda value
            private bool m_deflambda; 
            /// <summary>
            /// The backing field starts false, so a new view uses the user lambda of 1600 until
            /// this is ticked.
            /// </summary>
            [Category("Trend-cycle"), DisplayName("Use default lambda")]
            public bool UseDefaultLambda
            {
                set { m_deflambda = value; }
                get { return m_deflambda; }
            }

            // The user-specified lambda value
            private double m_lambda = 1600;
            [DisplayName("Lambda"), Category("Trend-cycle")]
            public double Lambda
            {
                set { m_lambda = value; }
                get { return m_lambda; }
            }
        }
    }
}
