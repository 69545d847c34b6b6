/*
 * Runs Fernandez disaggregation whenever the base class calls Process, with the same input
 * handling as ChowLinView. The single input is aggregated to the chosen low frequency when it is
 * finer. Each indicator is aggregated to the chosen high frequency, or skipped when coarser. The
 * disaggregated series and its 1.9 standard-error band go to the right chart. The report is built
 * by FernandezDocument as RTF and shown in a RichTextBox, so there is no ro and no hand-built
 * text.
 */
using System;
using System.IO;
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
using CylaTec.RTFDocuments.Implementation;

namespace TSTools
{
    /// <summary>
    /// Fernandez temporal disaggregation (regression with random-walk errors) of the aggregate series on
    /// the upper left chart, with the indicators of the list below it; as LittermanView does
    /// Litterman.
    /// </summary>
    public class FernandezView : IndicatorToolView
    {
        private Properties m_props = new Properties();

        public FernandezView()
            : base(new RichTextBox(), new Color[] { Color.Black, Color.LightSeaGreen, Color.Aquamarine })
        {
            algProperties.SelectedObject = m_props;
        }

        private class Properties
        {
            private Aggregation m_agg = Aggregation.Sum;
            private bool m_cnt;
            private bool m_ltrend;
            private bool m_zeroinit;
            private bool m_diffuse;
            private AFreq m_afreq = AFreq.Year;
            private NFreq m_nfreq = NFreq.Quarter;

            [Category("Model"), DisplayName("Aggregation type"), DefaultValue(Aggregation.Sum)]
            public Aggregation AggregationType { get { return m_agg; } set { m_agg = value; } }

            /// <summary>
            /// Unlike ChowLinView, the constant is off by default.
            /// </summary>
            [Category("Model"), DisplayName("Constant"), DefaultValue(false)]
            public bool Const { get { return m_cnt; } set { m_cnt = value; } }

            [Category("Model"), DisplayName("Linear trend"), DefaultValue(false)]
            public bool Trend { get { return m_ltrend; } set { m_ltrend = value; } }

            [Category("Model"), DisplayName("Zero initialization"), DefaultValue(false)]
            public bool ZeroInit { get { return m_zeroinit; } set { m_zeroinit = value; } }

            [Category("Model"), DisplayName("Diffuse regressors"), DefaultValue(false)]
            public bool IsDiffuse { get { return m_diffuse; } set { m_diffuse = value; } }

            [DisplayName("Aggregated frequency"), DefaultValue(AFreq.Year)]
            public AFreq AFrequency { get { return m_afreq; } set { m_afreq = value; } }

            [DisplayName("Disaggregated frequency"), DefaultValue(NFreq.Quarter)]
            public NFreq NFrequency { get { return m_nfreq; } set { m_nfreq = value; } }
        }


        protected override bool Process()
        {
            // Exactly one aggregate series is needed; otherwise false makes the base class clear
            // the outputs.
            if (tsInput.TSCollection.Count != 1)
                return false;
            try
            {
                TSData aggs = tsInput.TSCollection[0].TSData;
                if (aggs == null)
                    return false;
                int afreq = (int)m_props.AFrequency;
                // An input finer than the chosen aggregated frequency is aggregated first, passing
                // true as the complete-periods argument; an equal or coarser one is used as is.
                if (aggs.Frequency > afreq)
                    aggs = aggs.ChangeFrequency(afreq, Utilities.Convert(m_props.AggregationType), true);

                Fernandez est = new Fernandez();
                est.Const = m_props.Const;
                est.Trend = m_props.Trend;
                est.UseZeroInitialization = m_props.ZeroInit;
                est.UseDiffuseRegressionCoefficients = m_props.IsDiffuse;
                est.AggregationType = Utilities.Convert(m_props.AggregationType);

                // Only the indicators go in det; the constant and trend reach the estimator
                // through est.Const and est.Trend, and no label list is kept because
                // FernandezDocument builds the report from the estimator.
                DeterministicComponent det = new DeterministicComponent();
                int efreq = (int)m_props.NFrequency;
                foreach (TS ts in tsRegs.TSCollection)
                {
                    TSData reg = ts.TSData;
                    // Example with a target of 4: frequency 12 is aggregated to 4, frequency 4 is
                    // used directly, and frequency 1 is skipped.
                    if (reg == null || reg.Frequency < efreq)
                        continue;
                    if (reg.Frequency > efreq)
                        reg = reg.ChangeFrequency(efreq, Utilities.Convert(m_props.AggregationType), true);
                    det.Add(new TSVariable(reg, ComponentType.Undefined));
                }

                // With no usable indicator, the frequency-only overload is called with the target
                // frequency for both arguments.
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
                // The bounds are the disaggregated series minus and plus 1.9 times its standard
                // error series.
                resML.Set(dis - 1.9 * disr);
                resML.Moniker.Name = "LBound";
                res.Add(resML);
                TS resMU = TSFactory.Instance.CreateTS();
                resMU.Set(dis + 1.9 * disr);
                resMU.Moniker.Name = "UBound";
                res.Add(resMU);
                tsResults.TSCollection.Replace(res);

                StringWriter sw = new StringWriter();
                // The RTF document is written into a string and assigned to Rtf; the cast holds
                // because the constructor passes a RichTextBox.
                new FernandezDocument(est).Document.Write(sw);
                ((RichTextBox)rsltsTB).Rtf = sw.ToString();
                return true;
            }
            catch
            {
                // Any exception becomes false, so the base class clears the chart and the text.
                return false;
            }
        }
    }
}
