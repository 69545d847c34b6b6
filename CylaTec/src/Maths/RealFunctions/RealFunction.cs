/*
 * Function contracts. A real function evaluates a parameter set into an instance and gives a
 * gradient and Hessian at that instance. In the sum-of-squares variant, instances carry SsqE and
 * E, and the derivatives add dEdX for each index. Both variants expose their parameter domain.
 */
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions
{
    public interface IRealFunctionDerivatives
    {
        double[] Gradient { get; }
        Matrix Hessian { get; }
    }

    public interface IRealFunction
    {
        IParametersDomain Domain { get; }

        IRealFunctionDerivatives Derivatives(IRealFunctionInstance point);
        IRealFunctionInstance Evaluate(IRParametersSet parameters);
    }

    public interface ISsqDerivatives
    {
        double[] Gradient { get; }
        Matrix Hessian { get; }
        double[] dEdX(int idx);
    }

    public interface ISsqRealFunction
    {
        IParametersDomain Domain { get; }

        ISsqDerivatives Derivatives(ISsqRealFunctionInstance point);
        ISsqRealFunctionInstance Evaluate(IRParametersSet parameters);
    }
}
