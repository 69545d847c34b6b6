using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Estimates of a range of regression coefficients: the coefficients, their standard errors
    /// and their covariance matrix (null when unknown).
    /// </summary>
    public class RegressionEstimates
    {
        public RC Coefficients;
        public RC StdErrors;
        public SubMatrix Variance;

        public RegressionEstimates()
        {
        }
    }
}
