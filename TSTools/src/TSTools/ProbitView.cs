/*
 * Fits a logit or probit model of a 0/1 series on the listed regressors. Process intersects the
 * series' domain with that of each regressor that has data at the same frequency, and keeps the
 * periods where every value is present. It builds the design matrix, with a leading column of ones
 * when Const is set, and passes it to DiscreteModel. The right chart gets the 0/1 values used and
 * the fitted probabilities on the intersected domain, with NaN in unused periods. The text lists
 * each parameter by name, then the loglikelihood.
 */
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
    public class ProbitView : IndicatorToolView
    {
        private Properties m_props = new Properties();

        public ProbitView()
            : base(new TextBox(), new Color[] { Color.Black, Color.Red })
        {
            algProperties.SelectedObject = m_props;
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


        protected override bool Process()
        {
            // One series and at least one regressor are required; otherwise the base class clears
            // the outputs.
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
                    // Skipped regressors get no name, so names stays aligned with the matrix
                    // columns and with rslt.Parameters.
                    if (ts.TSData == null || ts.TSData.Frequency != dom.Frequency)
                        continue;
                    // Example: a series over 2000Q1–2010Q4 and a regressor over 2005Q1–2015Q4
                    // leave 2005Q1–2010Q4.
                    dom = dom.Intersection(ts.TSData.Domain);
                    regs.Add(ts.TSData);
                    names.Add(ts.Moniker.Name);
                }
                // Also catches an empty or null intersection, where the series and regressors
                // share no period.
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
                // There must be more observations than parameters; for example, two regressors
                // plus a constant need at least four usable rows.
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

                // The cast gives both branches of the conditional a common type.
                ICumulativeDistributionFunction fn = m_props.Model == DiscreteModelType.Probit ? (ICumulativeDistributionFunction)new Probit() : new Logit();
                DiscreteModelEvaluation rslt = new DiscreteModel(fn).Process(yv, x);
                if (rslt == null)
                    return false;

                // Both arrays start as NaN, so periods dropped for missing values show as gaps on
                // the chart.
                double[] p = new double[dom.Length], yfit = new double[dom.Length];
                for (int t = 0; t < p.Length; ++t)
                    p[t] = yfit[t] = double.NaN;
                double[] prob = rslt.Probabilities;
                for (int i = 0; i < rows.Count; ++i)
                {
                    p[rows[i]] = prob[i];
                    // yfit holds the 0/1 values the model saw, not the raw input, so the chart
                    // shows what was fitted.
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
                // The evaluation's Value is printed negated; for example, a Value of 35.2 is shown
                // as -35.2000.
                sb.AppendLine().Append("Loglikelihood\t").Append((-rslt.Value).ToString("F4")).AppendLine();
                rsltsTB.Text = sb.ToString();
                return true;
            }
            catch
            {
                // Any exception becomes false, so the chart and the text are cleared.
                return false;
            }
        }
    }
}
