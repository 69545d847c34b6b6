/*
 * SsfFunction ties together a model, a parametric mapper and an algorithm. Evaluating it at a
 * parameter set builds an SsfFunctionInstance. That instance clones the model's Ssf, writes the
 * parameters into the clone through the mapper, and runs the algorithm on a new SsfModel built
 * from the clone and the original model data. If the mapping fails, no likelihood is computed, and
 * Value and SsqE return NaN, Likelihood returns null and E returns an empty array. Derivatives for
 * both interfaces are numerical.
 */
#region using CylaTec namespaces
using CylaTec.Eco.Likelihood;
using CylaTec.Maths.RealFunctions;
#endregion

namespace CylaTec.Ssf
{
    #region class SsfFunctionInstance
    /// <summary>
    /// Evaluation of a state space function for a given set of parameters.
    /// </summary>
    public class SsfFunctionInstance<S> : ISsqRealFunctionInstance, IRealFunctionInstance where S : ISsf
    {
        #region Constructor
        public SsfFunctionInstance(SsfFunction<S> fn, IRParametersSet p)
        {
            m_fn = fn;
            // Cloning lets the mapper write the parameters without altering the Ssf shared by the
            // function and by other instances.
            m_ssf = (S)fn.Model.Ssf.Clone();
            if (fn.Mapper.Map(p, m_ssf))
            {
                // The model data is reused, and only the state space form is swapped for the
                // parameterized clone.
                SsfModel<S> model = new SsfModel<S>(m_ssf, (SsfModelData)fn.Model);
                m_ll = fn.Algorithm.Evaluate(model);
            }
        }
        #endregion

        #region Properties (public)
        public S Ssf
        {
            get { return m_ssf; }
        }

        public SsfFunction<S> Function
        {
            get { return m_fn; }
        }

        public DiffuseConcentratedLikelihood Likelihood
        {
            get
            {
                if (m_ll != null) return m_ll.Likelihood;
                return null;
            }
        }

        public IRParametersSet Parameters
        {
            // Read back from the instance's Ssf through the mapper rather than returning the set
            // passed in.
            get { return m_fn.Mapper.Map(m_ssf); }
        }

        public double Value
        {
            get
            {
                if (m_ll != null) return m_ll.Value();
                return double.NaN;
            }
        }

        public double SsqE
        {
            get
            {
                if (m_ll == null) return double.NaN;
                return m_ll.SsqValue();
            }
        }

        /// <summary>
        /// Like the other accessors, this one reports an empty residual vector for a failed mapping.
        /// </summary>
        public double[] E
        {
            get { return m_ll != null ? m_ll.E() : new double[0]; }
        }
        #endregion

        #region Members (private)
        private SsfFunction<S> m_fn;
        private S m_ssf;
        private DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> m_ll;
        #endregion
    }
    #endregion

    #region class SsfFunction
    /// <summary>
    /// Real function defined by a state space model, a parametric mapper and an algorithm.
    /// </summary>
    public class SsfFunction<S> : IRealFunction, ISsqRealFunction where S : ISsf
    {
        #region Constructor
        public SsfFunction(SsfModel<S> model, IParametricMapper<S> mapper, ISsfAlgorithm<S> algorithm)
        {
            m_model = model;
            m_mapper = mapper;
            m_alg = algorithm;
        }
        #endregion

        #region Properties (public)
        public SsfModel<S> Model
        {
            get { return m_model; }
        }

        public IParametricMapper<S> Mapper
        {
            get { return m_mapper; }
        }

        public ISsfAlgorithm<S> Algorithm
        {
            get { return m_alg; }
        }
        #endregion

        #region IRealFunction implementation
        IParametersDomain IRealFunction.Domain
        {
            // The mapper doubles as the parameter domain, supplying bounds and validation to
            // whatever optimizes this function.
            get { return m_mapper; }
        }

        IRealFunctionDerivatives IRealFunction.Derivatives(IRealFunctionInstance point)
        {
            return new NumericalDerivatives(this, point, true);
        }

        /// <summary>
        /// Both interfaces evaluate to the same instance type, so either kind of caller gets the
        /// same likelihood.
        /// </summary>
        IRealFunctionInstance IRealFunction.Evaluate(IRParametersSet parameters)
        {
            return new SsfFunctionInstance<S>(this, parameters);
        }
        #endregion

        #region ISsqRealFunction implementation
        IParametersDomain ISsqRealFunction.Domain
        {
            get { return m_mapper; }
        }

        ISsqDerivatives ISsqRealFunction.Derivatives(ISsqRealFunctionInstance point)
        {
            return new SsqNumericalDerivatives(this, point);
        }

        ISsqRealFunctionInstance ISsqRealFunction.Evaluate(IRParametersSet parameters)
        {
            return new SsfFunctionInstance<S>(this, parameters);
        }
        #endregion

        #region Members (private)
        private ISsfAlgorithm<S> m_alg;
        private IParametricMapper<S> m_mapper;
        private SsfModel<S> m_model;
        #endregion
    }
    #endregion
}
