/*
 * Parameter contracts. IParametric is a cloneable object with indexed parameters, and
 * IParametersDomain validates and bounds parameter sets and gives a per-index epsilon. The
 * instance interfaces pair the parameters with a function value, or with SsqE and an array E.
 */
using System;

namespace CylaTec.Maths.RealFunctions
{
    public interface IParametric : ICloneable
    {
        int ParametersCount { get; }
        double this[int idx] { get; set; }
        IRParametersSet Parameters { get; set; }

        IParametric Exemplar();
    }

    /// <summary>
    /// Valid is 1, Changed 0 and Invalid -1, so the sign of the cast value tells the three outcomes
    /// apart.
    /// </summary>
    public enum ParamValidation { Valid = 1, Changed = 0, Invalid = -1 }

    public interface IParametersDomain
    {
        ParamValidation Validate(IRWParametersSet ioparams);
        bool CheckBoundaries(IRParametersSet inparams);
        double Epsilon(IRParametersSet inparams, int idx);

        int Dim { get; }
        double LBound(int idx);
        double UBound(int idx);
    }

    public interface IRealFunctionInstance
    {
        IRParametersSet Parameters { get; }
        double Value { get; }
    }

    public interface ISsqRealFunctionInstance
    {
        IRParametersSet Parameters { get; }
        double SsqE { get; }
        double[] E { get; }
    }
}
