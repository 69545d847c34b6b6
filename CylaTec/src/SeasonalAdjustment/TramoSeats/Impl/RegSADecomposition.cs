using System;
using System.Collections.Generic;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    /// <summary>
    /// Decomposition class of the regsa.
    /// There are three decompositions that are managed: components, stochastics and finals.
    /// The complete (see also below) function will finish the rest.
    /// </summary>
    public class RegSADecomposition
    {
        private Decomposition m_finals;
        private Decomposition m_stochastics;
        private Decomposition m_components;
        
        // The decomposition type is initialized at construction time...
        private DecompositionMode m_type;

        /// <summary>
        /// Construction with the decomposition type
        /// </summary>
        /// <param name="type"></param>
        public RegSADecomposition(DecompositionMode type)
        {
            m_type = type;
            // The component decomposition is always additive, even for a multiplicative type; in
            // that case it holds logged components that CompleteStochastics later exponentiates.
            m_components = new Decomposition(DecompositionMode.Additive);
            // The stochastic decomposition exists only in multiplicative mode; it stays null in
            // additive mode, and CompleteFinals reads from m_components there instead.
            if (type == DecompositionMode.Multiplicative)
            {
                m_stochastics = new Decomposition(type);
            }
            m_finals = new Decomposition(type);
        }
        /// <summary>
        /// Access to the component decomposition. This is always an additive decomposition.
        /// </summary>
        public Decomposition Components
        {
            get
            {
                return m_components;
            }
        }
        /// <summary>
        /// Access the pure decomposition (forecasts and estimates) without regression and interpolation components.
        /// Only available in multiplicative decompositions.
        /// </summary>
        public Decomposition Stochastics
        {
            get
            {
                return m_stochastics;
            }
        }
        /// <summary>
        /// Access to the final decomposition.
        /// 
        /// It includes the regression effects, the interpolated series and the forecasts.
        /// CompleteStochastics and CompleteFinals functions are the ones that complete the calculations
        /// </summary>
        public Decomposition Finals
        {
            get
            {
                return m_finals;
            }
        }
        /// <summary>
        /// This function will (1) complete the calculation of the stochastic decomposition,
        /// (2) complete the final decomposition with the regression effects, the interpolations and the forecasts,
        /// (3) correct the bias of the final decomposition.
        /// </summary>
        /// <param name="reg"></param>
        /// <param name="bias"></param>
        public void Complete(IRegModelEstimation reg, IBiasCorrector bias)
        {
            // The order matters: CompleteFinals reads m_stochastics, which this call fills, and
            // CorrectBias rescales the finals that CompleteFinals builds.
            CompleteStochastics(reg, bias);
            CompleteFinals(reg);
            CorrectBias();
        }

        /// <summary>
        /// Bias correction. In multiplicative decompositions, the seasonal and the irregular are
        /// normalized to mean 1 and their means are transferred to the trend (and the seasonal mean
        /// to the seasonally adjusted series). The forecasts of the series are then rebuilt.
        /// </summary>
        private void CorrectBias()
        {
            // The forecast series are fetched before rescaling so that the same instances are
            // divided or multiplied and then used to rebuild the series forecasts below.
            TSData seasf = Finals.Series(ComponentType.Seasonal, ComponentInformation.Forecast);
            TSData irrf = Finals.Series(ComponentType.Irregular, ComponentInformation.Forecast);
            TSData trdf = Finals.Series(ComponentType.Trend, ComponentInformation.Forecast);
            TSData saaf = Finals.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
            TSData serf = Finals.Series(ComponentType.Series, ComponentInformation.Forecast);
            if (DecompositionType == DecompositionMode.Multiplicative)
            {
                // The means of the seasonal and of the irregular are removed
                // and added to the trend.
                double meanS = 1.0;
                double meanI = 1.0;

                // Check the seasonal mean...
                TSData sss = Finals.Series(ComponentType.Seasonal, ComponentInformation.Value);
                if (sss != null)
                {
                    int N = sss.Domain.Length;
                    // The mean is taken over complete years only, so a partial last year does not
                    // weight some periods twice. For example, with 40 monthly values, Ns = 40 - 40
                    // % 12 = 36.
                    int Ns = N - N % sss.Domain.Frequency;
                    double[] s = sss.Values.InternalStorage();

                    meanS = 0.0;
                    for (int i = 0; i < Ns; i++)
                    {
                        meanS += s[i];
                    }
                    // If fewer values than one full year are present, Ns is 0 and this division
                    // yields NaN.
                    meanS /= (Ns);
                    // Only the (complete) years count in a seasonal series to define the mean...
                    sss.Values.Div(meanS);
                    if (seasf != null)
                    {
                        seasf.Values.Div(meanS);
                    }
                }

                // Check the irregular mean...
                TSData ssi = Finals.Series(ComponentType.Irregular, ComponentInformation.Value);
                if (ssi != null)
                {
                    int Ni = ssi.Domain.Length;
                    double[] yi = ssi.Values.InternalStorage();

                    meanI = 0.0;
                    for (int i = 0; i < Ni; i++)
                    {
                        meanI += yi[i];
                    }
                    meanI /= (Ni);
                    ssi.Values.Div(meanI);
                    // irrf is null-checked here as seasf is above, so an irregular value
                    // series without a forecast series is handled.
                    if (irrf != null)
                    {
                        irrf.Values.Div(meanI);
                    }
                }

                // Add the products of the means...
                TSData sst = Finals.Series(ComponentType.Trend, ComponentInformation.Value);
                if (sst != null)
                {
                    sst.Values.Mul(meanS * meanI);
                }
                if (trdf != null)
                {
                    trdf.Values.Mul(meanS * meanI);
                }

                // Plus update the adjusted...
                {
                    TSData ssu = Finals.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                    if (ssu != null)
                    {
                        ssu.Values.Mul(meanS);
                    }
                    if (saaf != null)
                    {
                        saaf.Values.Mul(meanS);
                    }
                }
            }
            // Reconstruct the rest....
            for (int i = 0; serf != null && i < serf.Domain.Length; i++)
            {
                double value = 0.0;
                if (trdf != null)
                {
                    value += trdf[i];
                }
                if (irrf != null)
                {
                    if (DecompositionType == DecompositionMode.Multiplicative)
                    {
                        value *= irrf[i];
                    }
                    else
                    {
                        value += irrf[i];
                    }
                }
                // saaf is dereferenced whenever seasf exists, so a seasonal forecast without an
                // adjusted forecast throws.
                if (seasf != null && saaf.Domain.Length != 0)
                {
                    // At this point value holds trend combined with irregular, which is the
                    // adjusted forecast; it is stored before the seasonal is applied.
                    saaf[i] = value;
                    if (DecompositionType == DecompositionMode.Multiplicative)
                    {
                        value *= seasf[i];
                    }
                    else
                    {
                        value += seasf[i];
                    }
                }
                // The series forecast is rebuilt from its rescaled components, so it overwrites
                // the forecast supplied by the regression model.
                serf[i] = value;
            }
        }
        /// <summary>
        /// The decomposition type, either multiplicative or additive
        /// </summary>
        public DecompositionMode DecompositionType
        {
            get
            {
                return m_type;
            }
        }
        /// <summary>
        /// This function builds the stochastic decomposition (multiplicative decompositions only)
        /// from the components decomposition, either by taking the exponential of the components or
        /// by using the bias corrected series. The linearized series and the seasonally adjusted
        /// series are then added.
        /// </summary>
        /// <param name="reg"></param>
        /// <param name="bias"></param>
        private void CompleteStochastics(IRegModelEstimation reg, IBiasCorrector bias)
        {
            if (m_stochastics != null)
            {
                // First copy the series removing lin log effects....
                if (bias == null || !bias.Process(m_components))
                {
                    foreach (KeyValuePair<SaId, TSData> c in m_components.m_series)
                    {
                        // Series and SA values are excluded here because they are rebuilt below
                        // from the linearized series and the seasonal, not taken from the log
                        // components.
                        if ((c.Key.Info == ComponentInformation.Value && c.Key.Type != ComponentType.Series && c.Key.Type != ComponentType.SeasonallyAdjusted) ||
                            c.Key.Info == ComponentInformation.Forecast)
                        {
                            TSData serie = c.Value.Exp();
                            // Dictionary.Add throws on a duplicate key, so this method must run
                            // only once per instance.
                            m_stochastics.m_series.Add(c.Key, serie);
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<SaId, TSData> c in m_components.m_series)
                    {
                        if ((c.Key.Info == ComponentInformation.Value && c.Key.Type != ComponentType.Series && c.Key.Type != ComponentType.SeasonallyAdjusted) ||
                            c.Key.Info == ComponentInformation.Forecast)
                        {
                            TSData serie = bias.CorrectedSeries(c.Key.Type, c.Key.Info);
                            if (serie != null)
                            {
                                m_stochastics.m_series.Add(c.Key, serie);
                            }
                        }
                    }
                }
                {
                    //  Recompute the ratio decomposition
                    TSData tserie = new TSData(reg.LinearizedSeries);
                    m_stochastics.AddSeries(tserie, ComponentType.Series, ComponentInformation.Value);
                    {
                        TSData tseas = m_stochastics.Series(ComponentType.Seasonal, ComponentInformation.Value);
                        {
                            TSData sa = null;
                            if (tseas == null)
                            {
                                sa = new TSData(tserie);
                            }
                            else
                            {
                                // In the multiplicative decomposition the adjusted series is the
                                // series divided by the seasonal.
                                sa = tserie / tseas;
                            }
                            m_stochastics.AddSeries(sa, ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This final completion adds the regression effects to the components, the interpolated series,
        /// the forecasts of the series and the corresponding seasonally adjusted series. The effects are
        /// multiplied in multiplicative decompositions and added in additive ones.
        /// </summary>
        /// <param name="reg">Regression model to check interpolations and forecasts</param>
        private void CompleteFinals(IRegModelEstimation reg)
        {
            if (m_type == DecompositionMode.Multiplicative)
            {
                // Only values and forecasts of components are carried over; Series and SA values
                // are rebuilt from the interpolated series afterwards.
                foreach (KeyValuePair<SaId, TSData> c in m_stochastics.m_series)
                {
                    if ((c.Key.Info == ComponentInformation.Value && c.Key.Type != ComponentType.Series && c.Key.Type != ComponentType.SeasonallyAdjusted) || c.Key.Info == ComponentInformation.Forecast)
                    {
                        TSData x = c.Value;
                        TSData rlin = reg.RegressionEffects(x.Domain, c.Key.Type);
                        TSData ss = null;
                        if (rlin == null)
                        {
                            ss = new TSData(x);
                        }
                        else
                        {
                            // Regression effects are multiplied in, consistent with the ratio form
                            // of the multiplicative decomposition.
                            ss = x * rlin;
                        }
                        m_finals.m_series.Add(c.Key, ss);
                    }
                }
                // Complete series, seasonally adjusted and irregular...
                TSData s = reg.InterpolatedSeries;
                m_finals.AddSeries(s, ComponentType.Series, ComponentInformation.Value);

                TSData seas = m_finals.Series(ComponentType.Seasonal, ComponentInformation.Value);
                TSData sa = null;
                if (seas == null)
                {
                    sa = new TSData(s);
                }
                else
                {
                    sa = s / seas;
                }
                m_finals.AddSeries(sa, ComponentType.SeasonallyAdjusted, ComponentInformation.Value);

                TSData snf = reg.Forecasts;

                m_finals.AddSeries(snf, ComponentType.Series, ComponentInformation.Forecast);

                TSData seasf = m_finals.Series(ComponentType.Seasonal, ComponentInformation.Forecast);
                TSData saf = null;
                if (seasf == null)
                {
                    saf = new TSData(snf);
                }
                else
                {
                    saf = snf / seasf;
                }
                m_finals.AddSeries(saf, ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
            }
            else
            {
                foreach (KeyValuePair<SaId, TSData> c in m_components.m_series)
                {
                    if ((c.Key.Info == ComponentInformation.Value && c.Key.Type != ComponentType.Series && c.Key.Type != ComponentType.SeasonallyAdjusted) || c.Key.Info == ComponentInformation.Forecast)
                    {
                        TSData x = c.Value;
                        TSData rlin = reg.RegressionEffects(x.Domain, c.Key.Type);
                        TSData ss = null;
                        if (rlin == null)
                        {
                            ss = new TSData(x);
                        }
                        else
                        {
                            // Corrections in the components are added here...
                            ss = x + rlin;
                        }
                        m_finals.m_series.Add(c.Key, ss);

                    }
                }
                // Complete series, seasonally adjusted and irregular...
                TSData s = reg.InterpolatedSeries;
                // In the additive branch the interpolated series and the forecasts are optional;
                // without them the Series and SA entries are simply not added.
                if (s != null)
                {
                    m_finals.AddSeries(s, ComponentType.Series, ComponentInformation.Value);

                    TSData seas = m_finals.Series(ComponentType.Seasonal, ComponentInformation.Value);
                    TSData sa = null;
                    if (seas == null)
                    {
                        sa = new TSData(s);
                    }
                    else
                    {
                        sa = s - seas;
                    }
                    m_finals.AddSeries(sa, ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                }
                TSData snf = reg.Forecasts;
                if (snf != null)
                {
                    m_finals.AddSeries(snf, ComponentType.Series, ComponentInformation.Forecast);
                    TSData seasf = m_finals.Series(ComponentType.Seasonal, ComponentInformation.Forecast);
                    TSData saf = null;
                    if (seasf == null)
                    {
                        saf = new TSData(snf);
                    }
                    else
                    {
                        saf = snf - seasf;
                    }
                    m_finals.AddSeries(saf, ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
                }
            }
        }
    };

}
