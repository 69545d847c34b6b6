/*
 * Adapts between sum-of-squares functions and general real functions, in both directions.
 * SsqProxyFunction and SsqProxyFunctionInstance present an ISsqRealFunction as an IRealFunction
 * whose value is the instance's SsqE, so a general minimizer can work on it. SsqProxyMinimizer
 * runs a general minimizer this way and unwraps its result back to the underlying SSQ instance.
 * ProxyMinimizer goes the other way: it hands a general call to an SSQ minimizer only when the
 * function also implements ISsqRealFunction.
 */
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions
{
    /// <summary>
    /// Proxy of SSQ functions to enable optimization.
    /// </summary>
    public class SsqProxyFunction : IRealFunction
    {
        internal ISsqRealFunction m_fn;
        public SsqProxyFunction(ISsqRealFunction fn)
        {
            m_fn = fn;
        }

        #region IRealFunction Members

        public IParametersDomain Domain
        {
            get { return m_fn.Domain; }
        }

        /// <summary>
        /// Derivatives are computed numerically through this proxy's own Evaluate, not taken from
        /// the wrapped SSQ function.
        /// </summary>
        public IRealFunctionDerivatives Derivatives(IRealFunctionInstance point)
        {
            return new NumericalDerivatives(this, point, false);
        }

        public IRealFunctionInstance Evaluate(IRParametersSet parameters)
        {
            // Each evaluation wraps a fresh SSQ instance and keeps it in m_f, so
            // SsqProxyMinimizer.Result can recover it.
            return new SsqProxyFunctionInstance(m_fn.Evaluate(parameters));
        }

        #endregion
    }

    /// <summary>
    /// Proxy of SSQ function instance.
    /// </summary>
    public class SsqProxyFunctionInstance : IRealFunctionInstance
    {
        internal ISsqRealFunctionInstance m_f;
        public SsqProxyFunctionInstance(ISsqRealFunctionInstance f)
        {
            m_f = f;
        }

        #region IRealFunctionInstance Members

        public IRParametersSet Parameters
        {
            get { return m_f.Parameters; }
        }

        public double Value
        {
            // The general minimizer sees only SsqE, so minimizing this value minimizes the sum of
            // squares.
            get { return m_f.SsqE; }
        }

        #endregion
    }

    /// <summary>
    /// Proxy to regular minimizer to allow minimizing SSQ function.
    /// </summary>
    public class SsqProxyMinimizer : ISsqRealFunctionMinimizer
    {
        private IRealFunctionMinimizer m_min;
        public SsqProxyMinimizer(IRealFunctionMinimizer min)
        {
            m_min = min;
        }
        #region ISsqRealFunctionMinimizer Members

        public double ConvergenceCriterion
        {
            get
            {
                return m_min.ConvergenceCriterion;
            }
            set
            {
                m_min.ConvergenceCriterion = value;
            }
        }

        public bool Minimize(ISsqRealFunction function, ISsqRealFunctionInstance start)
        {
            // The start instance is wrapped as it is, without being evaluated again.
            return m_min.Minimize(new SsqProxyFunction(function), new SsqProxyFunctionInstance(start));
        }

        public ISsqRealFunctionInstance Result
        {
            get
            {
                // The cast assumes the inner minimizer's result is one of these proxy instances,
                // either the wrapped start or one from SsqProxyFunction.Evaluate. Any other type
                // throws InvalidCastException.
                SsqProxyFunctionInstance ri = (SsqProxyFunctionInstance) m_min.Result;
                return ri.m_f;
            }
        }

        public Matrix Curvature
        {
            get { return m_min.Curvature; }
        }

        /// <summary>
        /// The copy wraps the inner minimizer's exemplar, so copies keep the adapter around them.
        /// </summary>
        public ISsqRealFunctionMinimizer Exemplar()
        {
            return new SsqProxyMinimizer(m_min.Exemplar());
        }

        #endregion
    }

    /// <summary>
    /// Opposite of SsqProxyMinimizer.
    /// This class makes any Ssq minimizer available as a general minimizer.
    /// This is basically duck typing.
    /// </summary>
    public class ProxyMinimizer : IRealFunctionMinimizer
    {
        private ISsqRealFunctionMinimizer m_min;
        public ProxyMinimizer(ISsqRealFunctionMinimizer min)
        {
            m_min = min;
        }
        #region IRealFunctionMinimizer Members

        public double ConvergenceCriterion
        {
            get
            {
                return m_min.ConvergenceCriterion;
            }
            set
            {
                m_min.ConvergenceCriterion = value;
            }
        }

        public bool Minimize(IRealFunction function, IRealFunctionInstance start)
        {
            ISsqRealFunction ssq_fn = function as ISsqRealFunction;
            // A function without the SSQ interface is refused with false, and the SSQ minimizer is
            // never run.
            if (ssq_fn == null)
                return false;

            // The SSQ minimizer needs an SSQ instance, so the start is evaluated again at its
            // parameters. This costs one extra function evaluation.
            ISsqRealFunctionInstance ssq_start = ssq_fn.Evaluate(start.Parameters);
            return m_min.Minimize(ssq_fn, ssq_start);
        }

        public IRealFunctionInstance Result
        {
            get
            {
                // The as operator yields null when the SSQ result does not also implement
                // IRealFunctionInstance.
                return m_min.Result as IRealFunctionInstance;
            }
        }

        public Matrix Curvature
        {
            get { return m_min.Curvature; }
        }

        public IRealFunctionMinimizer Exemplar()
        {
            return new ProxyMinimizer(m_min.Exemplar());
        }

        #endregion
    }
}
