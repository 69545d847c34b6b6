/*
 * Runs two estimators over the same data, one after the other: a BurmanEstimates fit supplies Ser,
 * and a KalmanSmootherEstimates run with that Ser produces every series written into the
 * Decomposition. Estimate publishes the smoother through Estimates only after the smoother has
 * returned series forecasts. Each of the first three components gets smoother output when it has a
 * positive innovation variance, and zero-filled series otherwise.
 */
using CylaTec.UCArima;
using CylaTec.UCArima.Estimation;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    /// <summary>
    /// Copies Kalman smoother estimates of the series and its first three components, with
    /// standard deviations and forecasts, into a Decomposition (same layout as WKEstimation).
    /// </summary>
    public class KalmanEstimation
    {
        public KalmanEstimation()
        { }

        public KalmanSmootherEstimates Estimates { get { return m_ks; } }

        /// <summary>
        /// Returns false when the decomposition holds no series value or the smoother fails.
        /// </summary>
        public bool Estimate(Decomposition sa, UCModel ucm, bool mean)
        {
            // Cleared first, so a call that fails before the smoother succeeds does not leave the
            // estimates of an earlier call in Estimates.
            m_ks = null;
            TSData x = sa.Series(ComponentType.Series, ComponentInformation.Value);
            if (x == null) return false;
            TSDomain domain = x.Domain;
            // Forecasts cover two years, as in WKEstimation.
            int nfor = 2 * domain.Frequency;
            // The same array is handed to both estimators, and its length n later sets the length
            // of the zero-filled components.
            double[] data = x.Values.InternalStorage();

            // The standard error of the innovations comes from the ARIMA fit of the aggregate
            // model (the smoother works with a unit innovation variance).
            BurmanEstimates burman = new BurmanEstimates();
            burman.UCModel = ucm;
            burman.MeanCorrection = mean;
            burman.Data = data;
            burman.ForecastsCount = nfor;
            // A null SeriesForecasts counts as a failed fit, and Ser is read only after this
            // check.
            if (burman.SeriesForecasts == null) return false;

            KalmanSmootherEstimates ks = new KalmanSmootherEstimates();
            ks.UCModel = ucm;
            ks.MeanCorrection = mean;
            ks.Data = data;
            ks.ForecastsCount = nfor;
            ks.Ser = burman.Ser;
            if (ks.SeriesForecasts == null) return false;
            m_ks = ks;

            // Forecasts start n periods after the first observation, at the period that follows
            // the last one; for example, 120 monthly values give forecasts starting at period 120,
            // and nfor = 24.
            TSPeriod p = domain[0];
            TSPeriod po = new TSPeriod(p);
            int n = data.Length;
            po.Move(n);

            TSData d = new TSData(po, nfor);
            d.Values.Copy(ks.SeriesForecasts);
            sa.AddSeries(d, ComponentType.Series, ComponentInformation.Forecast);

            for (int i = 0; i < 3; ++i)
            {
                ComponentType cmt = sa.Components[i];
                // Component 0 is still estimated when mean is true, even if its innovation
                // variance is zero.
                if (ucm.Component(i).InnovationVariance > 0 || (i == 0 && mean != false))
                {
                    double[] estimates = ks.Estimates(i, true);
                    double[] stdevs = ks.StdevEstimates(i);
                    // Returning here leaves the series forecast and any earlier components already
                    // added to sa, and m_ks stays set.
                    if (estimates == null || stdevs == null) return false;

                    TSData ts = new TSData(p, estimates.Length);
                    ts.Values.Copy(estimates);
                    sa.AddSeries(ts, cmt, ComponentInformation.Value);

                    TSData ds = new TSData(p, stdevs.Length);
                    ds.Values.Copy(stdevs);
                    sa.AddSeries(ds, cmt, ComponentInformation.Stdev);

                    double[] forecasts = ks.Forecasts(i, true);
                    double[] fstdevs = ks.StdevForecasts(i, true);

                    TSData tsf = new TSData(po, nfor);
                    tsf.Values.Copy(forecasts);
                    sa.AddSeries(tsf, cmt, ComponentInformation.Forecast);

                    TSData dsf = new TSData(po, nfor);
                    dsf.Values.Copy(fstdevs);
                    sa.AddSeries(dsf, cmt, ComponentInformation.StdevForecast);
                    // Component 1 also yields the seasonally adjusted series (series minus the
                    // seasonal component).
                    if (i == 1)
                    {
                        cmt = ComponentType.SeasonallyAdjusted;
                        fstdevs = ks.StdevForecasts(i, false);

                        TSData dsfs = new TSData(po, nfor);
                        dsfs.Values.Copy(fstdevs);
                        sa.AddSeries(dsfs, cmt, ComponentInformation.StdevForecast);
                        // The SA series shares the seasonal component's Stdev series object ds
                        // instead of receiving a copy.
                        sa.AddSeries(ds, cmt, ComponentInformation.Stdev);

                        TSData tsss = x - ts;
                        sa.AddSeries(tsss, cmt, ComponentInformation.Value);
                        TSData fsss = d - tsf;
                        sa.AddSeries(fsss, cmt, ComponentInformation.Forecast);
                    }
                }
                else
                {
                    // A zero-filled series covers the n sample periods, and a second one covers
                    // the nfor forecast periods.
                    TSData ts = new TSData(p, n);
                    ts.Values.SetMissingValues(0);
                    sa.AddSeries(ts, cmt, ComponentInformation.Value);
                    TSData tsf = new TSData(po, nfor);
                    tsf.Values.SetMissingValues(0);
                    sa.AddSeries(tsf, cmt, ComponentInformation.Forecast);
                    if (i == 1)
                    {
                        cmt = ComponentType.SeasonallyAdjusted;
                        // With a zero seasonal, the seasonally adjusted series and its forecasts
                        // are new series built from x and d.
                        ts = new TSData(x);
                        sa.AddSeries(ts, cmt, ComponentInformation.Value);
                        tsf = new TSData(d);
                        sa.AddSeries(tsf, cmt, ComponentInformation.Forecast);
                    }
                }
            }
            return true;
        }

        private KalmanSmootherEstimates m_ks;
    }
}
