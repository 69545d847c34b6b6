/*
 * Contracts for weighted least-squares estimation. A problem exposes measurements with weights,
 * values, partial derivatives, theoretical values and residuals, plus parameters that can be
 * bound. An estimator fits the problem and reports RMS, covariance, curvature and guessed
 * parameter errors.
 */
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions.MinPack
{
    public interface IEstimationProblem
    {
        int MeasurementsCount { get; }
        /// <summary>
        /// Measurements can be flagged as ignored one by one; parameters can likewise be bound one
        /// by one, and the unbound subset has its own count and accessors.
        /// </summary>
        bool IsMeasurementIgnore(int idx);
        void IgnoreMeasurement(int idx, bool ignore);
        double GetMeasurementWheight(int idx);
        double GetMeasurementValue(int idx);
        double GetMeasurementParialDerivative(int midx, int pidx);
        double GetTheoreticalValue(int midx);
        double GetResidual(int midx);

        int ParametersCount { get; }
        bool IsBound(int idx);
        void Bound(int idx, bool bound);
        double GetParameterEstimate(int idx);
        void SetParameterEstimate(int idx, double val);

        int UnboundParametersCount { get; }
        double GetUnboundParameterEstimate(int idx);
        void SetUnboundParameterEstimate(int idx, double val);
    }

    public interface IEstimator
    {
        void Estimate(IEstimationProblem problem);

        double RMS(IEstimationProblem problem);
        Matrix Covariance(IEstimationProblem problem);
        Matrix Curvature(IEstimationProblem problem);
        double[] GuessParametersErrors(IEstimationProblem problem);
    }
}
