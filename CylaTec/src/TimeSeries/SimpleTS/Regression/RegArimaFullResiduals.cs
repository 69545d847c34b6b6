/*
 * Computes one-step-ahead residuals of the linearized series. The series is differenced by a
 * BFilter that DoStationary fills from the model's nonstationary part, and the estimated mean is
 * removed when mean correction is on. The stationary ARMA model is then run through a Kalman
 * filter. Residuals stays null when the Kalman processing fails.
 */
using CylaTec.Arima;
using CylaTec.Arima.Estimation;
using CylaTec.Data;
using CylaTec.Eco.Likelihood;
using CylaTec.Maths.LinearFilters;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public class RegArimaFullResiduals
    {
        public RegArimaFullResiduals(RegressionModel<SArimaStochasticComponent> regarima)
        {
            TSData ls_y = regarima.LinearizedSeries(true);
            IArimaModel origarma = regarima.StochasticComponent.Arima;

            BFilter bFilter = new BFilter(0);
            IArimaModel statarma = origarma.DoStationary(bFilter);

            double[] z = bFilter.Filter(ls_y.Values.InternalStorage());
            // remove the mean
            if (regarima.StochasticComponent.MeanCorrection)
            {
                double M = regarima.Estimation.Mean.Value;
                for (int i = 0; i < z.Length; i++)
                    z[i] -= M;
            }
            ArmaKF skalman = new ArmaKF(statarma);

            Likelihood lk = new Likelihood();
            if (skalman.Process(new RC(z), lk))
            {
                // Differencing consumes bFilter.Degree observations, so the residuals start that
                // many periods later; for example, a degree of 13 moves the start 13 periods
                // forward.
                TSPeriod pos = ls_y.Start + bFilter.Degree;
                m_res = new TSData(pos, lk.Residuals);
            }
        }

        public TSData Residuals { get { return m_res; } }

        #region Fields
        private TSData m_res;
        #endregion
    }
}
