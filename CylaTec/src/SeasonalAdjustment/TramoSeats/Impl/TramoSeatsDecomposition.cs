/*
 * Decomposition of a TRAMO-SEATS model, which is multiplicative for log models and additive
 * otherwise. DoFinalEstimation completes the components, with an optional overall bias corrector,
 * and then CorrectBias renormalises them. In multiplicative mode it divides the seasonal and
 * irregular components by their means and scales the trend and seasonally adjusted series to
 * compensate. It then rebuilds the seasonally adjusted and series forecasts from the trend,
 * irregular and seasonal forecasts.
 */
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.UCArima;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    public class TramoSeatsDecomposition : RegArimaSADecomposition
    {
        private bool m_mean;
        private TramoSeatsModel m_model;

        #region ctors

        /// <summary>
        /// Log models give a multiplicative decomposition, otherwise an additive one. ucm is
        /// stored as the unobserved-components model.
        /// </summary>
        internal TramoSeatsDecomposition(TramoSeatsModel model, UCModel ucm, bool mean) :
            base(model.IsLog?DecompositionMode.Multiplicative:DecompositionMode.Additive)
        {
            UCModel = ucm;
            m_model = model;
            m_mean = mean;
        }
        #endregion

        #region methods
        /// <summary>
        /// returns true if mu was not estimated in the regression model.
        /// In this case the value of mu represent the mean effect for the series.
        /// </summary>
        public bool IsMeanCorrected
        {
            get { return m_mean; }
        }
        #endregion
        /// <summary>
        /// Complete must run before CorrectBias, which reads the component series from Finals.
        /// </summary>
        public  void DoFinalEstimation(bool biascorrection)
        {
            Complete(m_model, biascorrection ? new OverallBiasCorrector(): null);
            CorrectBias();
        }

        private void CorrectBias()
        {
            // Forecast series of each component, rescaled and recombined below; d11 is the
            // forecast of the series itself.
            TSData STrend_value = Finals.Series(ComponentType.Seasonal, ComponentInformation.Forecast);
            TSData IrrTrend_value = Finals.Series(ComponentType.Irregular, ComponentInformation.Forecast);
            TSData Trend_value = Finals.Series(ComponentType.Trend, ComponentInformation.Forecast);
            TSData SA_value = Finals.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
            TSData d11 = Finals.Series(ComponentType.Series, ComponentInformation.Forecast);
            
            if(DecompositionType == DecompositionMode.Multiplicative)
            {
                // The means default to 1 so that the trend scaling stays neutral when a component
                // is missing.
                double str_m1 = 1, irr_m1 = 1;
                TSData str_v = Finals.Series(ComponentType.Seasonal, ComponentInformation.Value);
                if(str_v != null)
                {
                    int l = str_v.Domain.Length;
                    // Uses only whole years: with 30 monthly values, k = 30 - 30%12 = 24.
                    int k =  l - l%str_v.Domain.Frequency; // el ultimo periodo completo
                    double[] data = str_v.Values.InternalStorage();
                    str_m1 = 0;
                    for (int i = 0; i < k; i++)
                        str_m1 += data[i];
                    str_m1 /= k;
                    
                    str_v.Values.Div(str_m1);
                    if (STrend_value != null) STrend_value.Values.Div(str_m1);
                }

                TSData irr_v = Finals.Series(ComponentType.Irregular, ComponentInformation.Value);
                if(irr_v != null)
                {
                    int l = irr_v.Domain.Length;
                    int k = l;
                    double[] data = irr_v.Values.InternalStorage();
                    irr_m1 = 0;
                    for(int i = 0; i < k; i++)
                        irr_m1 += data[i];
                   irr_m1 /= k;
                    irr_v.Values.Div(irr_m1);
                    IrrTrend_value.Values.Div(irr_m1);
                }

                TSData ctrend_v = Finals.Series(ComponentType.Trend, ComponentInformation.Value);
                if (ctrend_v != null)
                {
                    ctrend_v.Values.Mul(str_m1 * irr_m1);
                }
                if(Trend_value != null) Trend_value.Values.Mul(str_m1 * irr_m1);

                TSData saitem = Finals.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                if (saitem != null) saitem.Values.Mul(str_m1);
                if (SA_value != null)
                    SA_value.Values.Mul(str_m1);
            }
            // Forecasts combine multiplicatively for log models and additively otherwise, matching
            // the decomposition mode chosen in the constructor.
            bool biscorrection = m_model.IsLog;
            // For each forecast period the irregular is combined with the trend, giving the
            // seasonally adjusted forecast. The seasonal is combined next, giving the series
            // forecast.
            for (int i = 0; i < d11.Domain.Length; i++)
            {
                double value = 0;
                if (Trend_value != null)
                    value += Trend_value[i];
                if (IrrTrend_value != null)
                {
                    if (biscorrection)
                        value *= IrrTrend_value[i];
                    else
                        value += IrrTrend_value[i];
                }
                if (STrend_value != null&&SA_value.Domain.Length >0)
                {
                    SA_value[i] = value;
                    if (biscorrection)
                        value *= STrend_value[i];
                    else
                        value += STrend_value[i];
                }
                d11[i] = value;
            }
        }
    }
}
