/*
 * Adapts a sum-of-squares function to IEstimationProblem, treating each residual of the evaluated
 * instance as a measurement with target 0 and weight 1. Parameter estimates live in a private
 * copy, m_p; the evaluated instance m_ftry and the derivatives m_derivatives are computed lazily
 * on first use. Any change to a parameter value drops both caches, so the next read evaluates the
 * function again at the new point. Measurements cannot be ignored, and no parameter is bound.
 */
using System;

namespace CylaTec.Maths.RealFunctions.MinPack
{
    public class SsqEstimationProblem : IEstimationProblem
    {
        ISsqRealFunction m_fn;
        ParametersSet m_p;
        ISsqRealFunctionInstance m_ftry;
        ISsqDerivatives m_derivatives;

        /// <summary>
        /// The given instance stands for the evaluation at its own parameters, so nothing is
        /// evaluated until a parameter changes.
        /// </summary>
        public SsqEstimationProblem(ISsqRealFunction fn, ISsqRealFunctionInstance start)
        {
            m_fn = fn;
            m_ftry = start;
            m_p = new ParametersSet(start.Parameters);
        }

        /// <summary>
        /// Without a start instance, the first read of a result, residual or derivative triggers
        /// the evaluation.
        /// </summary>
        public SsqEstimationProblem(ISsqRealFunction fn, IRParametersSet start)
        {
            m_fn = fn;
            m_p = new ParametersSet(start);
        }

        public ISsqRealFunctionInstance Result
        {
            get 
            {
                if (m_ftry == null)
                    calc();
                return m_ftry;
            }
        }

        public int MeasurementsCount
        {
            get 
            {
                if (m_ftry == null)
                    calc();
                return m_ftry.E.Length;
            }
        }

        public bool IsMeasurementIgnore(int idx)
        {
            return false;
        }

        public void IgnoreMeasurement(int idx, bool ignore)
        {
        }

        public double GetMeasurementWheight(int idx)
        {
            return 1.0;
        }

        public double GetMeasurementValue(int idx)
        {
            if (m_ftry == null)
                calc();
            return m_ftry.E[idx];
        }

        /// <summary>
        /// Derivatives are computed once per evaluated point from m_ftry and returned with the sign
        /// of dEdX reversed.
        /// </summary>
        public double GetMeasurementParialDerivative(int midx, int pidx)
        {
            if (m_ftry == null)
                calc();
            if (m_derivatives == null)
                m_derivatives = m_fn.Derivatives(m_ftry);

            return - m_derivatives.dEdX(pidx)[midx];
        }

        public double GetTheoreticalValue(int midx)
        {
            return 0.0;
        }

        public double GetResidual(int midx)
        {
            if (m_ftry == null)
                calc();
            return m_ftry.E[midx];
        }

        public int ParametersCount
        {
            get 
            {
                return m_fn.Domain.Dim;
            }
        }

        public bool IsBound(int idx)
        {
            return false;
        }

        public void Bound(int idx, bool bound)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reads from the evaluated instance, evaluating first if a parameter change dropped it.
        /// </summary>
        public double GetParameterEstimate(int idx)
        {
            if (m_ftry == null)
                calc();
            return m_ftry.Parameters[idx];
        }

        /// <summary>
        /// Only a real change of value clears the caches; setting the same value keeps the current
        /// evaluation and derivatives.
        /// </summary>
        public void SetParameterEstimate(int idx, double val)
        {
            if (m_p[idx] != val)
            {
                m_p[idx] = val;
                clear();
            }
        }

        /// <summary>
        /// Counts the entries of m_p, whereas ParametersCount reads the dimension of the domain.
        /// </summary>
        public int UnboundParametersCount
        {
            get { return m_p.Count; }
        }

        public double GetUnboundParameterEstimate(int idx)
        {
            return m_p[idx];
        }

        public void SetUnboundParameterEstimate(int idx, double val)
        {
            if (m_p[idx] != val)
            {
                m_p[idx] = val;
                clear();
            }
        }

        private void clear()
        {
            m_derivatives = null;
            m_ftry = null;
        }

        /// <summary>
        /// The domain validates m_p before evaluation, and the new instance replaces the cleared
        /// one.
        /// </summary>
        private void calc()
        {
            m_fn.Domain.Validate(m_p);
            m_ftry = m_fn.Evaluate(m_p);
        }
    }
}
