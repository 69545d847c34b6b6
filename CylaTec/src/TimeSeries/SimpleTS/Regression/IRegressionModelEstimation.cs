/*
 * Read-only view of an estimated regression model: Mean, Coefficients with Variance and StdErrors,
 * forecasts, backcasts and residuals, the estimation domain, degrees of freedom and missing-value
 * estimates. Estimates returns RegressionEstimates for a p0 to p1 range.
 */
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public interface IRegressionModelEstimation
    {
        CylaTec.Eco.Regression.CoefficientEstimation Mean { get; }
        RC Coefficients { get; }
        SubMatrix Variance { get; }
        RC StdErrors { get; }
        double[] Forecasts { get; }
        double[] Backcasts { get; }
        double[] Residuals { get; }
        RegressionEstimates Estimates(int p0, int p1);
        TSDomain EstimationDomain { get; }
        int DegreesofFreedom { get; }
        IList<MissingValueEstimation> Missings { get; }
    }

}
