/*
 * Groups the section specifications of one X12 setup, each created with its defaults;
 * preprocessing is off unless set.
 */
using CylaTec.Eco.Regression;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    class Spec
    {
        internal bool Preprocess = false;
        internal TransformSpec Transform = new TransformSpec();
        internal ArimaSpec Arima = new ArimaSpec();
        internal AutoModelSpec AutoModel = new AutoModelSpec();
        internal OutlierSpec Outliers = new OutlierSpec();
        internal EstimateSpec Estimate = new EstimateSpec();
        internal ForecastSpec Forecast = new ForecastSpec();
        internal RegressionSpec Regression = new RegressionSpec();
        internal X11Spec X11 = new X11Spec();
    }
}
