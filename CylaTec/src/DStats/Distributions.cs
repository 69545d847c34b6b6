/*
 * Declares the contracts for probability distributions. IDistribution holds the moments, the bound
 * kinds, probability and inverse-probability lookups and random draws. It is specialised into
 * discrete (long bounds) and continuous (double bounds, density, interval probability) forms. The
 * file also has the enums those members take and a simple interval contract.
 */
using System;

namespace CylaTec.DStats
{
    public enum BoundaryType
    {
        None, Finite, Asymptotical
    }

    public enum ProbabilityType
    {
        Point, Lower, Upper
    }

    public enum TestType
    {
        Undefined, Lower, Upper, TwoSided
    }

    internal delegate double Evaluator(double val);

    public interface IDistribution
    {
        double Expectation { get; }
        double Variance { get; }
        bool IsSymmetrical { get; }
        BoundaryType HasLeftBound { get; }
        BoundaryType HasRightBound { get; }
        string Description { get; }

        /// <summary>
        /// The ProbabilityType argument selects which probability is returned, and
        /// ProbabilityInverse takes the same selector.
        /// </summary>
        double Probability(double x, ProbabilityType pt);
        double ProbabilityInverse(double p, ProbabilityType pt);

        double Random();
    }

    public interface IDiscreteDistribution : IDistribution
    {
        /// <summary>
        /// Discrete bounds are whole positions, while continuous ones are doubles; HasLeftBound and
        /// HasRightBound report the BoundaryType of each side.
        /// </summary>
        long LeftBound { get; }
        long RightBound { get; }
    }

    public interface IContinuousDistribution : IDistribution
    {
        double LeftBound { get; }
        double RightBound { get; }

        double ProbabilityForInterval(double x, double y);
        double Density(double x);
    }

    public interface IInterval
    {
        double LBound { get; set; }
        double UBound { get; set; }
        double Length { get; }
        bool IsValid { get; }
        bool IsEmpty { get; }
    }
}
