/*
 * Minimizer contracts for plain and sum-of-squares functions. Minimize takes a function and a
 * start instance and returns a bool, and Result and Curvature are read afterwards.
 * ConvergenceCriterion is settable on both.
 */
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions
{
    public interface IRealFunctionMinimizer
    {
        double ConvergenceCriterion { get; set; }

        bool Minimize(IRealFunction function, IRealFunctionInstance start);
        IRealFunctionInstance Result { get; }
        Matrix Curvature { get; }
        IRealFunctionMinimizer Exemplar();
    }

    public interface ISsqEvaluation
    {
        double SsqE { get; }
        double[] E { get; }
    }

    public interface ISsqRealFunctionMinimizer
    {
        double ConvergenceCriterion { get; set; }

        bool Minimize(ISsqRealFunction function, ISsqRealFunctionInstance start);
        ISsqRealFunctionInstance Result { get; }
        Matrix Curvature { get; }
        ISsqRealFunctionMinimizer Exemplar();
    }
}
