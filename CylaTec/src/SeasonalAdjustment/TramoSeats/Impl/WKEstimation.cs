/*
 * Runs the Burman (Wiener-Kolmogorov) estimation on the raw series of a decomposition and writes
 * the results back into it. It writes series forecasts, plus values, standard errors, forecasts
 * and forecast errors for the first three components. It also derives the seasonally adjusted
 * series from component 1. It returns false, leaving m_wk null, when the decomposition has no
 * series value.
 */
using CylaTec.UCArima;
using CylaTec.UCArima.Estimation;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    public class WKEstimation
    {
        public WKEstimation()
        { }

        /// <summary>
        /// Both properties are meaningful only after a successful Estimate; before that m_wk is
        /// null.
        /// </summary>
        public InfiniteWKEstimators WKEstimators { get { return m_wk.Estimators; } }
        public BurmanEstimates WKEstimates { get { return m_wk; } }

        public bool Estimate(Decomposition sa, UCModel ucm, bool mean)
        {
            m_wk = null;
            TSData x = sa.Series(ComponentType.Series, ComponentInformation.Value);
            if ( x == null ) return false;
            m_wk = new BurmanEstimates();
            TSDomain domain = x.Domain;
            // The forecast horizon is two years of periods, for example 24 for a monthly series
            // with Frequency 12.
            int nfor = 2 * domain.Frequency;
            m_wk.ForecastsCount = nfor;
            m_wk.UCModel = ucm;
            m_wk.MeanCorrection = mean;
            m_wk.Data = x.Values.InternalStorage();
            TSPeriod p = domain[0];
            TSPeriod po = new TSPeriod(p);
            int n = m_wk.Data.Length;
            // po is the period just after the last observation: with n = 120 observations, po is
            // domain[0] moved 120 periods ahead. All forecast series start there.
            po.Move(n);

            TSData d = new TSData(po, nfor);
            d.Values.Copy(m_wk.SeriesForecasts);
            sa.AddSeries(d, ComponentType.Series, ComponentInformation.Forecast);

            for (int i = 0; i < 3; ++i)
            {
                ComponentType cmt = sa.Components[i];
                // A component gets real estimates if it has positive innovation variance.
                // Component 0 also gets them whenever mean correction is on, even with zero
                // variance.
                if (ucm.Component(i).InnovationVariance > 0 || (i == 0 && mean != false))
                {
                    double[] estimates = m_wk.Estimates(i, true);
                    double[] stdevs = m_wk.StdevEstimates(i);

                    TSData ts = new TSData(p, estimates.Length);
                    ts.Values.Copy(estimates);
                    sa.AddSeries(ts, cmt, ComponentInformation.Value);

                    TSData ds = new TSData(p, estimates.Length);
                    ds.Values.Copy(stdevs);
                    sa.AddSeries(ds, cmt, ComponentInformation.Stdev);


                    double[] forecasts = m_wk.Forecasts(i, true);
                    double[] fstdevs = m_wk.StdevForecasts(i, true);

                    TSData tsf = new TSData(po, nfor);
                    tsf.Values.Copy(forecasts);
                    sa.AddSeries(tsf, cmt, ComponentInformation.Forecast);

                    TSData dsf = new TSData(po, nfor);
                    dsf.Values.Copy(fstdevs);
                    sa.AddSeries(dsf, cmt, ComponentInformation.StdevForecast);
                    // Component 1 is the one that is removed from the series to give the
                    // seasonally adjusted series.
                    if (i == 1)
                    {
                        cmt = ComponentType.SeasonallyAdjusted;
                        fstdevs = m_wk.StdevForecasts(i, false);

                        TSData dsfs = new TSData(po, nfor);
                        dsfs.Values.Copy(fstdevs);
                        sa.AddSeries(dsfs, cmt, ComponentInformation.StdevForecast);
                        // The seasonally adjusted series reuses the component's estimation
                        // standard errors (the same ds), but its forecast errors come from a
                        // separate StdevForecasts call with false.
                        sa.AddSeries(ds, cmt, ComponentInformation.Stdev);



                        // The seasonally adjusted values are the series minus the component, and
                        // its forecasts are the series forecasts d minus the component forecasts.
                        TSData tsss = x - ts;
                        sa.AddSeries(tsss, cmt, ComponentInformation.Value);
                        TSData fsss = d - tsf;
                        sa.AddSeries(fsss, cmt, ComponentInformation.Forecast);
                    }
                }
                else
                {
                    // A component with no innovation variance is stored as an all-zero series
                    // through SetMissingValues(0), over both the sample and the forecast horizon.
                    TSData ts = new TSData(p, n);
                    ts.Values.SetMissingValues(0);
                    sa.AddSeries(ts, cmt, ComponentInformation.Value);
                    TSData tsf = new TSData(po, nfor);
                    tsf.Values.SetMissingValues(0);
                    sa.AddSeries(tsf, cmt, ComponentInformation.Forecast);
                    if (i == 1)
                    {
                        cmt = ComponentType.SeasonallyAdjusted;
                        // With component 1 at zero, the seasonally adjusted series is a copy of
                        // the series and its forecasts.
                        ts = new TSData(x);
                        sa.AddSeries(ts, cmt, ComponentInformation.Value);
                        tsf = new TSData(d);
                        sa.AddSeries(tsf, cmt, ComponentInformation.Forecast);
                    }
                }
            }
            return true;
        }

        private BurmanEstimates m_wk;
    }
}
