/*
 * Holds the inputs of one regression-with-ARIMA estimation (series, regressors, model, mean flag)
 * and, after DoEstimation succeeds, its likelihood statistics and fitted model.
 */
namespace CylaTec.SeasonalAdjustment.X13
{
    using CylaTec.TimeSeries.SimpleTS.Regression;
    using CylaTec.SArima;

    internal class ModelEstimation
    {
        internal Series y;
        internal DeterministicComponent x;
        internal SArimaModel arima;
        internal bool mean;

        internal RegressionModel<SArimaStochasticComponent> regarima;
        internal LikelihoodStatistics stats;
        internal Arima.Estimation.RegArimaModel<SArimaModel> model;

        internal ModelEstimation()
        {
        }

        /// <summary>
        /// Clones the three inputs, so old's y, x and arima must all be set. The results are not
        /// copied, so DoEstimation has to run again on the copy.
        /// </summary>
        internal ModelEstimation(ModelEstimation old)
        {
            y = (Series)old.y.Clone();
            x = (DeterministicComponent)old.x.Clone();
            arima = (SArimaModel)old.arima.Clone();
            mean = old.mean;
        }

        internal bool DoEstimation(
            Arima.Estimation.IRegArimaProcessor<SArimaModel> monitor)
        {
            regarima = new RegressionModel<SArimaStochasticComponent>();
            regarima.Y = y;
            regarima.X = x;
            SArimaStochasticComponent spec = new SArimaStochasticComponent();
            spec.MeanCorrection = mean;
            spec.Arima = arima;
            regarima.StochasticComponent = spec;

            DefaultRegArimaEstimation<SArimaModel> proc =
                new DefaultRegArimaEstimation<SArimaModel>();
            // On failure, stats and model keep whatever they held before, while regarima has
            // already been replaced.
            if (proc.Process<SArimaStochasticComponent>(regarima, 2, null, monitor))
            {
                stats = proc.Statistics;
                model = proc.Model;
                return true;
            }
            return false;
        }
    }
}
