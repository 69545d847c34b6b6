/*
 * A user control that pairs a time-series chart with a property grid and rebuilds a
 * higher-frequency series from the first series in the chart. Each property edit, and each chart
 * change other than selection or display, calls calc. It aggregates the input down to the chosen
 * aggregated frequency when the input is finer, then runs TSExpander toward the disaggregated
 * frequency. It then puts the input and the result back into the chart, with the input first. A
 * flag stops calc from running again while a run is under way.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TSTools
{
    public partial class TSExpanderView : UserControl
    {
        /// <summary>
        /// Settings object edited through the grid; calc reads it afresh on every run.
        /// </summary>
        private Properties m_props = new Properties();
        /// <summary>
        /// True only while calc is inside its try block; the finally block clears it.
        /// </summary>
        private bool m_calc;

        public TSExpanderView()
        {
            InitializeComponent();
            // Binding the grid to m_props routes edits through its setters and raises
            // PropertyValueChanged, which triggers calc.
            this.algProperties.SelectedObject = m_props;
        }

        /// <summary>
        /// Grid-facing settings: DisplayName gives the grid labels, and each DefaultValue matches
        /// its field initializer, so the grid shows changed values in bold.
        /// </summary>
        public class Properties 
        {
            /// <summary>
            /// Values are periods per year and are cast to int in calc, e.g. Quarter is 4.
            /// </summary>
            public enum AFreq
            {
                Year = 1,
                HalfYear = 2,
                QuadriMonth = 3,
                Quarter = 4,
                BiMonth = 6
            }

            /// <summary>
            /// calc runs only when this value divides exactly by the aggregated frequency, e.g.
            /// Month (12) over Quarter (4) gives 3, but QuadriMonth (3) over Quarter (4) stops the
            /// run.
            /// </summary>
            public enum NFreq
            {
                HalfYear = 2,
                QuadriMonth = 3,
                Quarter = 4,
                BiMonth = 6,
                Month = 12
            }

            public enum Aggregation
            {
                Sum, Average, Last, First
            }

            [DisplayName("Model"), DefaultValue(CylaTec.Benchmarking.TemporalDisaggregation.Model.I1)]
            public CylaTec.Benchmarking.TemporalDisaggregation.Model Model
            {
                get { return m_model; }
                set { m_model = value; }
            }

            [DisplayName("Aggregation type"), DefaultValue(Aggregation.Average)]
            public Aggregation AggregationType
            {
                get { return m_agg; }
                set { m_agg = value; }
            }

            [DisplayName("Aggregated frequency"), DefaultValue(AFreq.Year)]
            public AFreq AFrequency
            {
                get { return m_afreq; }
                set { m_afreq = value; }
            }

            [DisplayName("Disaggregated frequency"), DefaultValue(NFreq.Quarter)]
            public NFreq NFrequency
            {
                get { return m_nfreq; }
                set { m_nfreq = value; }
            }

            [DisplayName("Forecasts count"), DefaultValue(0)]
            public int NFcasts
            {
                get { return m_nfcasts; }
                // Negative counts are ignored and the previous value is kept.
                set { if (value >= 0) m_nfcasts = value; }
            }

            [DisplayName("Constant"), DefaultValue(false)]
            public bool Const
            {
                get { return m_cnt; }
                set { m_cnt = value; }
            }

            [DisplayName("Linear trend"), DefaultValue(false)]
            public bool Trend
            {
                get { return m_ltrend; }
                set { m_ltrend = value; }
            }

            [DisplayName("Show standard error"), DefaultValue(false)]
            public bool StdErr
            {
                get { return m_std; }
                set { m_std = value; }
            }

            [DisplayName("Estimate parapeter"), DefaultValue(true)]
            public bool Estimate
            {
                get { return m_estimate; }
                set { m_estimate = value; }
            }

            [DisplayName("Parameter"), DefaultValue(0)]
            public double Parameter 
            { 
                get { return m_param; } 
                set
                {
                    // Only the open interval (-1, 1) is accepted; on the exception the grid leaves
                    // the old value in place.
                    if (value <= -1 || value >= 1) throw new ArgumentOutOfRangeException();
                    m_param = value;
                } 
            }

            private CylaTec.Benchmarking.TemporalDisaggregation.Model m_model =
                CylaTec.Benchmarking.TemporalDisaggregation.Model.I1;
            private Aggregation m_agg = Aggregation.Average;
            private AFreq m_afreq = AFreq.Year;
            private NFreq m_nfreq = NFreq.Quarter;
            private int m_nfcasts = 0;
            private bool m_cnt = false;
            private bool m_ltrend = false;
            private bool m_estimate = true;
            private bool m_std = false;
            private double m_param = 0;

        }

        private void tsInput_Changed(PrileRix.TSEvent ev, object sender)
        {
            // Selection and display changes don't trigger a run; other chart changes do.
            if (ev != PrileRix.TSEvent.Selection && ev != PrileRix.TSEvent.Display)
                calc();
        }

        private void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            calc();
        }

        private void calc()
        {
            // Ignores calls made while a run is already in progress.
            if (m_calc)
                return;
            // With no series in the chart there is nothing to expand.
            if (tsInput.TSCollection.Count == 0)
                return;

            CylaTec.TimeSeries.SimpleTS.Series.TS tsInTS = tsInput.TSCollection[0];
            // Loads the data before TSData is read below.
            tsInTS.Load(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);

            CylaTec.TimeSeries.SimpleTS.Data.TSData tsInData = tsInTS.TSData;

            if (tsInData == null)
                return;

            try
            {
                m_calc = true;

                int afreq = (int)m_props.AFrequency;

                // A finer input is aggregated to afreq, which must divide its frequency exactly,
                // e.g. monthly 12 to yearly 1 works, but quarterly 4 to QuadriMonth 3 stops. An
                // input at or below afreq keeps its own frequency as afreq.
                if (tsInData.Frequency > afreq)
                {
                    if (tsInData.Frequency % afreq != 0)
                        return;

                    tsInData = tsInData.ChangeFrequency(afreq, Convert(m_props.AggregationType), true);
                }
                else
                    afreq = tsInData.Frequency;

                int nfreq = (int)m_props.NFrequency;

                if (nfreq % afreq != 0)
                    return;

                // Observations per aggregated period, e.g. yearly 1 to quarterly 4 gives n = 4.
                int n = nfreq / afreq;

                // The target keeps the start year and scales position and length by n, then adds
                // forecasts, e.g. 10 yearly values from position 0 with 2 forecasts give quarterly
                // position 0, length 42.
                CylaTec.TimeSeries.SimpleTS.Data.TSDomain targetDom =
                    new CylaTec.TimeSeries.SimpleTS.Data.TSDomain(nfreq,
                    tsInData.Start.Year,
                    tsInData.Start.Position * n,
                    tsInData.Length * n + m_props.NFcasts);

                CylaTec.Benchmarking.TemporalDisaggregation.TSExpander exp =
                    new CylaTec.Benchmarking.TemporalDisaggregation.TSExpander();

                // The expander takes every setting from the grid, and Type uses the same
                // aggregation mapping as the frequency change above.
                exp.Model = m_props.Model;
                exp.Type = Convert(m_props.AggregationType);
                exp.UseConst = m_props.Const;
                exp.UseTrend = m_props.Trend;
                exp.Parameter = m_props.Parameter;
                exp.EstimateParameter = m_props.Estimate;

                CylaTec.TimeSeries.SimpleTS.Data.TSData result = exp.Expand(tsInData, targetDom); 

                // A null result leaves the chart unchanged.
                if(result != null)
                {
                    CylaTec.TimeSeries.SimpleTS.Series.TS tsOutTS = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS();

                    tsOutTS.Moniker.Name = "Expanded series";
                    tsOutTS.Set(result);

                    // Replacing the whole collection drops any earlier output and keeps the input
                    // at index 0, so the next run expands the same series.
                    tsInput.TSCollection.Replace(new CylaTec.TimeSeries.SimpleTS.Series.TS[] { tsInTS, tsOutTS });
                }
            }
            catch
            { 
            }
            finally
            {
                // Also runs on the early returns inside try and after swallowed exceptions, so
                // later runs are not blocked.
                m_calc = false;
            }
        }

        /// <summary>
        /// Maps the grid's aggregation choice to the library enum; the default branch is reached
        /// only by values outside the four named members.
        /// </summary>
        private CylaTec.TimeSeries.TSAggregationType Convert(Properties.Aggregation aggregation)
        {
            switch (aggregation)
            {
                case Properties.Aggregation.Sum:
                    return CylaTec.TimeSeries.TSAggregationType.Sum;
                case Properties.Aggregation.Average:
                    return CylaTec.TimeSeries.TSAggregationType.Average;
                case Properties.Aggregation.First:
                    return CylaTec.TimeSeries.TSAggregationType.First;
                case Properties.Aggregation.Last:
                    return CylaTec.TimeSeries.TSAggregationType.Last;
                default:
                    return CylaTec.TimeSeries.TSAggregationType.Sum;
            }
        }

    }
}
