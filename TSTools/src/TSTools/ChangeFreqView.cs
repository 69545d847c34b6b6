/*
 * Lets the user drop a series on the upper chart, pick a target frequency, an aggregation and a
 * complete-periods flag in the property grid, and see the converted series on the lower chart. Any
 * input-chart event other than Selection or Display, and any edit in the grid, calls calc. calc
 * clears the lower chart, converts the first input series and shows the result under a derived
 * name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using NPrileRix;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSTools
{
    /// <summary>
    /// Converts the series dropped on the upper chart to a lower frequency (TSData.ChangeFrequency);
    /// the lower chart shows the converted series.
    /// </summary>
    public class ChangeFreqView : UserControl
    {
        /// <summary>
        /// Set while calc runs, so a call that arrives meanwhile returns at once and a change event
        /// raised during the computation can't start a second one.
        /// </summary>
        private bool m_calc;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private TSChart tsInput;
        private TSChart tsResult;
        private PropertyGrid algProperties;
        private Properties m_props = new Properties();

        public ChangeFreqView()
        {
            InitializeComponent();
            algProperties.SelectedObject = m_props;
        }

        private void tsInput_Changed(PrileRix.TSEvent ev, object sender)
        {
            if (ev != PrileRix.TSEvent.Selection && ev != PrileRix.TSEvent.Display)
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
                // The chart is cleared first, so every early return below, and any exception
                // swallowed by the catch, leaves the lower chart empty instead of showing an old
                // result.
                tsResult.TSCollection.Clear();
                if (tsInput.TSCollection.Count == 0)
                    return;
                TS input = tsInput.TSCollection[0];
                // A series without data is loaded first; if it still has none, the check below
                // returns.
                if (input.TSData == null)
                    input.Load(TSInformationType.Data);
                TSData data = input.TSData;
                int freq = (int)m_props.Frequency;
                // Only a conversion to a lower frequency that divides the series' own is made.
                if (data == null || data.Frequency <= freq || data.Frequency % freq != 0)
                    return;
                // Example: a series with Frequency 12 and a target whose value is 4 passes the
                // check above (12 > 4, 12 % 4 == 0) and is converted with the grid's aggregation
                // and complete-periods setting; a null conversion leaves the chart empty.
                TSData converted = data.ChangeFrequency(freq, Utilities.Convert(m_props.AggregationType), m_props.FullPeriods);
                if (converted == null)
                    return;
                TS result = TSFactory.Instance.CreateTS();
                // The name is the input's name followed by the enum name of the target frequency,
                // so a series named X becomes "X (Year)".
                result.Moniker.Name = input.Moniker.Name + " (" + m_props.Frequency + ")";
                result.Set(converted);
                tsResult.TSCollection.Replace(result);
            }
            catch { }
            finally
            {
                // Runs on every exit, including the early returns inside try, so later events can
                // compute again.
                m_calc = false;
            }
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.tsInput = new TSChart();
            this.tsResult = new TSChart();
            this.algProperties = new PropertyGrid();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.splitContainer1.Size = new Size(357, 251);
            this.splitContainer1.SplitterDistance = 234;
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Orientation = Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.tsInput);
            this.splitContainer2.Panel2.Controls.Add(this.tsResult);
            this.splitContainer2.Size = new Size(234, 251);
            this.splitContainer2.SplitterDistance = 125;
            this.tsInput.AllowDrop = true;
            this.tsInput.Dock = DockStyle.Fill;
            this.tsInput.Name = "tsInput";
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsInput.UpdateMode = PrileRix.TSUpdateMode.Single;
            this.tsInput.Changed += new PrileRix.TSControlEvent(this.tsInput_Changed);
            this.tsResult.AllowDrop = true;
            this.tsResult.Dock = DockStyle.Fill;
            this.tsResult.Name = "tsResult";
            this.tsResult.ToolWindowLayout = false;
            this.tsResult.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsResult.UpdateMode = PrileRix.TSUpdateMode.None;
            this.algProperties.Dock = DockStyle.Fill;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ChangeFreqView";
            this.Size = new Size(357, 251);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private class Properties
        {
            private AFreq m_freq = AFreq.Year;
            private Aggregation m_agg = Aggregation.Sum;
            private bool m_full = true;

            [DisplayName("New frequency"), DefaultValue(AFreq.Year)]
            public AFreq Frequency
            {
                get { return m_freq; }
                set { m_freq = value; }
            }

            [DisplayName("Aggregation type"), DefaultValue(Aggregation.Sum)]
            public Aggregation AggregationType
            {
                get { return m_agg; }
                set { m_agg = value; }
            }

            [DisplayName("Complete periods only"), DefaultValue(true)]
            public bool FullPeriods
            {
                get { return m_full; }
                set { m_full = value; }
            }
        }
    }
}
