using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Eco.Likelihood;
using CylaTec.Eco.Regression;

namespace CylaTec.Ssf
{
    /// <summary>
    /// State Space Algorithm, that can evaluate the likelihood
    /// of a <see cref="ISsf"/> for a given observation series.
    /// </summary>
    /// <typeparam name="F">Type of state space form</typeparam>
    public class SsfAlgorithm<F> : AbstractSsfAlgorithm, ISsfAlgorithm<F>
        where F : ISsf
    {
        /// <summary>
        /// Optional initializer; when null the filter keeps whatever initializer it starts with.
        /// </summary>
        ISsfInitializer<F> m_initializer;

        #region Constructors

        public SsfAlgorithm()
        {
        }

        public SsfAlgorithm(ISsfInitializer<F> initializer)
        {
            m_initializer = initializer;
        }

        #endregion

        #region ISsfAlgorithm Members

        /// <summary>
        /// Evaluate the fully specified <see cref="SsfModel"/>
        /// </summary>
        /// <param name="instance"><see cref="SsfModel"/> instance to be evaluated.</param>
        /// <returns><see cref="DefaultLikelihoodEvaluation"/> for evaluated likelihood function</returns>
        public DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> Evaluate(SsfModel<F> instance)
        {
            // A null regression matrix selects the plain prediction-error path; any non-null X
            // goes through full filtering results.
            if (instance.X == null)
            {
                return CalcNoRegs(instance);
            }
            else
            {
                return CalcRegs(instance);
            }
        }

        /// <summary>
        /// Evaluates a SSF model without regression components.
        /// </summary>
        /// <param name="instance">SsfModel instance to be evaluated</param>
        /// <returns><see cref="DefaultLikelihoodEvaluation"/> for evaluated likelihood function</returns>
        public DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> CalcNoRegs(SsfModel<F> instance)
        {
            Filter<F> filter = new Filter<F>();
            filter.Ssf = instance.Ssf;
            if (m_initializer != null)
            {
                filter.Initializer = m_initializer;
            }
            // Built with true, as the regression path builds its results, so both paths handle
            // diffuse elements the same way.
            DiffusePredictionErrorDecomposition pe = new DiffusePredictionErrorDecomposition(true);

            // A failed filter run yields null rather than an exception, so callers must check the
            // result for null.
            if (filter.Process(instance.Data, pe))
            {
                return CalcLikelihood(pe);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Used whenever a model also has regression components.
        /// </summary>
        DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> CalcRegs(SsfModel<F> instance)
        {
            Filter<F> filter = new Filter<F>();
            filter.Ssf = instance.Ssf;
            if (m_initializer != null)
            {
                filter.Initializer = m_initializer;
            }

            DiffuseFilteringResults results = new DiffuseFilteringResults(true);

            // Full filtering results are kept here because the concentrated likelihood with
            // regressors needs them, not only the prediction errors.
            if (!filter.Process(instance.Data, results))
            {
                return null;
            }

            // The instance is passed as model data so the regression variables can be used
            // together with the filtering results.
            return CalcLikelihood((SsfModelData)instance, results);
        }


        #endregion
    }
}
