/*
 * Evaluates real functions of a parameter vector by copying a template object, loading the
 * parameters into the copy, and handing it to an algorithm that returns an evaluation. Function
 * and SsqFunction hold the template (Exemplar), the algorithm and the domain; their Calc builds a
 * fresh instance on every call, so evaluations never share one parameter set. The result comes
 * back wrapped in FunctionInstance or SsqFunctionInstance, which pair the parametrized instance
 * with its evaluation. Derivatives are always computed numerically by passing the function itself
 * and the evaluated point to the derivative classes. Exemplar and Algorithm must both be set
 * before the first Evaluate call.
 */
#region

using System;

#endregion

namespace CylaTec.Maths.RealFunctions
{
    /// <summary>
    /// Base for parametric models that wrap a core object of type T; subclasses map the parameter
    /// index and parameter-set accessors onto that core and provide Exemplar and Clone.
    /// </summary>
    public abstract class Parametric<T> : IParametric, ICloneable
    {
        /// <summary>
        /// Set once by the constructor; the reference cannot be replaced afterwards, though the
        /// object it points to may still change.
        /// </summary>
        public readonly T Core;

        public Parametric(T t)
        {
            Core = t;
        }

        public abstract int ParametersCount { get; }
        public abstract double this[int idx] { get; set; }
        public abstract IRParametersSet Parameters { get; set; }
        public abstract IParametric Exemplar();
        public abstract object Clone();
    }

    /// <summary>
    /// Pairs the parameter values that were evaluated with the result of that evaluation, so
    /// callers can read both without holding the model or the algorithm.
    /// </summary>
    public class FunctionInstance<I, E> : IRealFunctionInstance
        where I : IParametric
        where E : IEvaluation
    {
        private I m_instance;
        private E m_evaluation;

        public FunctionInstance(I i, E e)
        {
            m_instance = i;
            m_evaluation = e;
        }

        private I Instance
        {
            get { return m_instance; }
        }

        private E Evaluation
        {
            get { return m_evaluation; }
        }

        public IRParametersSet Parameters
        {
            get { return m_instance.Parameters; }
        }

        public double Value
        {
            get { return m_evaluation.Value; }
        }
    }

    /// <summary>
    /// Same pairing as FunctionInstance, but the evaluation also carries the residual vector E and
    /// the sum of squares SsqE, and the typed Instance and Evaluation are public.
    /// </summary>
    public class SsqFunctionInstance<I, V> : ISsqRealFunctionInstance, IRealFunctionInstance
        where I : IParametric
        where V : ISsqEvaluation, IEvaluation
    {
        private I m_instance;
        private V m_evaluation;

        public SsqFunctionInstance(I i, V e)
        {
            m_instance = i;
            m_evaluation = e;
        }

        public I Instance
        {
            get { return m_instance; }
        }

        public V Evaluation
        {
            get { return m_evaluation; }
        }

        #region ISsqRealFunctionInstance Membres

        IRParametersSet ISsqRealFunctionInstance.Parameters
        {
            get { return m_instance.Parameters; }
        }

        double ISsqRealFunctionInstance.SsqE
        {
            get
            {
                ISsqEvaluation ev = (ISsqEvaluation) m_evaluation;
                return ev.SsqE;
            }
        }

        double[] ISsqRealFunctionInstance.E
        {
            get { return m_evaluation.E; }
        }

        #endregion

        #region IRealFunctionInstance Membres

        IRParametersSet IRealFunctionInstance.Parameters
        {
            get { return m_instance.Parameters; }
        }

        double IRealFunctionInstance.Value
        {
            get
            {
                IEvaluation ev = (IEvaluation) m_evaluation;
                return ev.Value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Generic real function; the IRealFunction members are implemented explicitly, so callers
    /// reach Evaluate, Domain and Derivatives through the interface.
    /// </summary>
    public class Function<I, E> : IRealFunction
        where I : IParametric
        where E : IEvaluation
    {
        private IParametersDomain m_domain;

        public I Exemplar
        {
            get { return m_exemplar; }
            set { m_exemplar = value; }
        }

        public IParametersDomain Domain
        {
            get { return m_domain; }
            set { m_domain = value; }
        }

        private I m_exemplar;

        public IAlgorithm<I, E> Algorithm
        {
            get { return m_algorithm; }
            set { m_algorithm = value; }
        }

        private IAlgorithm<I, E> m_algorithm;

        private FunctionInstance<I, E> Calc(IRParametersSet parameters)
        {
            I 
                m_instance = (I) m_exemplar.Exemplar();
            m_instance.Parameters = parameters;
            return new FunctionInstance<I, E>(m_instance, m_algorithm.Evaluate(m_instance));
        }

        #region IRealFunction Membres

        IParametersDomain IRealFunction.Domain
        {
            get { return m_domain; }
        }

        /// <summary>
        /// The derivatives object gets this function and the point; it can re-evaluate the function
        /// around that point as needed.
        /// </summary>
        IRealFunctionDerivatives IRealFunction.Derivatives(IRealFunctionInstance point)
        {
            return new NumericalDerivatives(this, point, false);
        }

        IRealFunctionInstance IRealFunction.Evaluate(IRParametersSet parameters)
        {
            return Calc(parameters);
        }

        #endregion
    }

    /// <summary>
    /// Variant whose evaluations also expose residuals and their sum of squares. The same function
    /// can serve as a plain IRealFunction or as an ISsqRealFunction, and both interfaces share one
    /// Calc.
    /// </summary>
    public class SsqFunction<I, V> : IRealFunction , ISsqRealFunction
        where I : IParametric
        where V : ISsqEvaluation, IEvaluation
    {
        private IParametersDomain m_domain;

        public I Exemplar
        {
            get { return m_exemplar; }
            set { m_exemplar = value; }
        }

        public IParametersDomain Domain
        {
            get { return m_domain; }
            set { m_domain = value; }
        }

        private I m_exemplar;

        public IAlgorithm<I, V> Algorithm
        {
            get { return m_algorithm; }
            set { m_algorithm = value; }
        }

        private IAlgorithm<I, V> m_algorithm;

        /// <summary>
        /// Same copy, then assign, then evaluate sequence as Function.Calc, but it reads through
        /// the public properties rather than the fields.
        /// </summary>
        private SsqFunctionInstance<I, V> Calc(IRParametersSet parameters)
        {
            I m_instance = (I) Exemplar.Exemplar();

            m_instance.Parameters = parameters;
            return new SsqFunctionInstance<I, V>(m_instance, Algorithm.Evaluate(m_instance));
        }

        #region IRealFunction Membres

        IParametersDomain IRealFunction.Domain
        {
            get { return Domain; }
        }

        IRealFunctionDerivatives IRealFunction.Derivatives(IRealFunctionInstance point)
        {
            return new NumericalDerivatives(this, point, false);
        }

        IRealFunctionInstance IRealFunction.Evaluate(IRParametersSet parameters)
        {
            return Calc(parameters);
        }

        #endregion

        #region ISsqRealFunction Membres

        IParametersDomain ISsqRealFunction.Domain
        {
            get { return Domain; }
        }

        /// <summary>
        /// The sum-of-squares interface gets derivatives tailored to residual vectors, while the
        /// plain interface above uses generic numerical derivatives.
        /// </summary>
        ISsqDerivatives ISsqRealFunction.Derivatives(ISsqRealFunctionInstance point)
        {
            return new SsqNumericalDerivatives(this, point);
        }

        ISsqRealFunctionInstance ISsqRealFunction.Evaluate(IRParametersSet parameters)
        {
            return Calc(parameters);
        }

        #endregion
    }
}
