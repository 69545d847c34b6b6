/*
 * Carries the single series on the input chart back in time with TramoRetropolation. The
 * indicators are the series of the regressor list whose frequency matches that series. The
 * extended series is shown next to the original, with a short text report. Process returns false
 * when the inputs don't fit or any step fails.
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
    public class TramoRetropolationView : IndicatorToolView
    {
        private Properties m_props = new Properties();

        /// <summary>
        /// The base receives the report text box and a two-colour scheme for the two result series.
        /// </summary>
        public TramoRetropolationView()
            : base(new TextBox(), new Color[] { Color.Red, Color.Black })
        {
            algProperties.SelectedObject = m_props;
        }

        private class Properties
        {
            private SASpec m_saspec = SASpec.RSA3;

            [Category("Model"), DisplayName("Tramo specification"), DefaultValue(SASpec.RSA3)]
            public SASpec Specification { get { return m_saspec; } set { m_saspec = value; } }
        }


        protected override bool Process()
        {
            // Exactly one target series and at least one indicator are required; otherwise nothing
            // is computed.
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
                // The cast needs CreateSpec to return a Tramo specification; any exception, here
                // or in the retropolation, makes Process return false.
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
                // The count of backcast periods is the gap between the two starts: a monthly
                // series carried back five years reports 60.
                sb.Append("Backcasts\t").Append(data.Start - full.Start).AppendLine();
                rsltsTB.Text = sb.ToString();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
