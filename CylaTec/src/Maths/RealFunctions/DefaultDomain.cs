/*
 * Unconstrained parameter domain of fixed dimension: every parameter set validates and passes the
 * boundary check, and all bounds are infinite.
 */
using System;
using CylaTec.Data;
namespace CylaTec.Maths.RealFunctions
{
    public class DefaultDomain:IParametersDomain
    {
        private int m_n;
        private double m_eps;
        public DefaultDomain(int n, double eps) {
            m_n = n;
            m_eps = eps;
        }
        public ParamValidation Validate(IRWParametersSet ioparams) {
            return ParamValidation.Valid;
        }
        public bool CheckBoundaries(IRParametersSet inparams)
        {
            return true;
        }
        /// <summary>
        /// The step is relative to the parameter. For example, a value of 2 with eps 1e-6 gives
        /// 2e-6, while a zero parameter gives a zero step and a negative one gives a negative step.
        /// </summary>
        public double Epsilon(IRParametersSet inparams, int idx)
        {
            return inparams[idx] * m_eps;
        }
        public int Dim { get { return m_n; } }
        public double LBound(int idx) { return Double.NegativeInfinity; }
        public double UBound(int idx) { return Double.PositiveInfinity; }
    }
}
