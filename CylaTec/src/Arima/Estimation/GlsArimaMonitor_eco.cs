/*
 * Fits the ARMA parameters of a regression model with ARIMA errors by handing a sum-of-squares
 * function to a minimizer and packing the result with its concentrated likelihood. Process asks
 * Initialize for a start model, then Optimize builds an ArmaFunction from the model's regression
 * part, missing positions and a mapper from MapperBuilder. Optimize wraps the start in an
 * ArmaEvaluation, picks a filter by regression-variable count and runs the minimizer. Each trial
 * parameter set is mapped into a cloned model whose likelihood is computed lazily and cached. The
 * best parameters are then mapped onto a clone of the ARIMA inside a copied model.
 */
using System;

using CylaTec.Arima;
using CylaTec.Arima.Estimation;
using CylaTec.Eco.Likelihood;
using CylaTec.Eco.Regression;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.RealFunctions.MinPack;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.Arima.Estimation
{
    /// <summary>
    /// Pairs an estimated model with the concentrated likelihood computed for it; both are fixed at
    /// construction.
    /// </summary>
    public class RegArimaEstimation<M> where M : IArimaModel
    {
        public readonly RegArimaModel<M> Model;
        public readonly ConcentratedLikelihood Likelihood;

        public RegArimaEstimation(RegArimaModel<M> model, ConcentratedLikelihood likelihood)
        {
            Model = model;
            Likelihood = likelihood;
        }
    }

    /// <summary>
    /// Estimates the ARMA parameters by minimising the least-squares form of the concentrated
    /// likelihood.
    /// </summary>
    public class GlsArimaMonitor<S> : IRegArimaProcessor<S>
        where S : class, IArimaModel
    {
        /// <summary>
        /// Used when the model has at most FilterLimit regression variables; m_filter2 covers the
        /// rest.
        /// </summary>
        IArmaFilter m_filter1 = new KalmanFilter(false);
        IArmaFilter m_filter2 = new KalmanFilter(true);
        /// <summary>
        /// The comparison is strict: with the default 1, one variable selects m_filter1 and two
        /// select m_filter2.
        /// </summary>
        int m_flimit = 1;

        /// <summary>
        /// Copied onto each ArmaFunction, and from there onto the UseML flag of every likelihood
        /// evaluation.
        /// </summary>
        bool m_ml = true;
        bool m_llog = false;
        double m_precision = 1e-7;
        /// <summary>
        /// Used only as a template: Optimize runs a copy from Exemplar, never this instance.
        /// </summary>
        ISsqRealFunctionMinimizer m_min;
        IMapperBuilder<S> m_mapperBuilder;
        /// <summary>
        /// Set only when Minimize returns, so an exception earlier in Optimize leaves the previous
        /// run's value.
        /// </summary>
        bool m_bconverged;

        /// <summary>
        /// Initialize returning null is not an error, because Optimize then falls back to
        /// regs.Arma.
        /// </summary>
        public virtual RegArimaEstimation<S> Process(RegArimaModel<S> regs)
        {
            S start = Initialize(regs);
            return Optimize(regs, start);
        }

        /// <summary>
        /// Restarts from the model's current ARMA part, skipping Initialize.
        /// </summary>
        public virtual RegArimaEstimation<S> Optimize(RegArimaModel<S> regs)
        {
            return Optimize(regs, regs.Arma);
        }

        public virtual S Initialize(RegArimaModel<S> regs)
        {
            // The base returns null, so Process starts from regs.Arma unless a subclass overrides
            // this.
            return null;
        }

        /// <summary>
        /// Any exception, including a missing MapperBuilder, makes this return null instead of
        /// throwing.
        /// </summary>
        public virtual RegArimaEstimation<S> Optimize(RegArimaModel<S> regs, S start)
        {
            try
            {
                ISsqRealFunctionMinimizer minimizer;
                // Exemplar gives a separate minimizer per call, so the configured one keeps no
                // state between runs.
                if (m_min != null)
                    minimizer = m_min.Exemplar();
                else
                {
                    minimizer = new LMMinimizer();
                    minimizer.ConvergenceCriterion = m_precision;
                }

                S estart = start;
                if (estart == null)
                    estart = regs.Arma;
                // The domain comes from regs.Arima, while each evaluation maps trial parameters
                // into a clone of estart.
                ArmaFunction<S> fn = new ArmaFunction<S>(regs.DModel, regs.Missings, m_mapperBuilder.Build(regs.Arima), estart);
                // The starting point costs nothing yet; its likelihood is estimated only when the
                // minimizer first reads its residuals.
                ArmaEvaluation<S> stvalue = new ArmaEvaluation<S>(fn, estart);

                // Models with more regression variables than FilterLimit (1 by default) use the
                // second filter, which is built with true.
                if (regs.VarsCount > m_flimit)
                    fn.filter = m_filter2;
                else
                    fn.filter = m_filter1;

                // This must precede Minimize, because each evaluation reads ml when it first
                // computes its likelihood.
                fn.ml = m_ml;

                m_bconverged = minimizer.Minimize(fn, stvalue);
                // The cast holds when the minimizer returns an instance produced by fn; otherwise
                // the InvalidCastException is caught below.
                ArmaEvaluation<S> e = (ArmaEvaluation<S>)minimizer.Result;

                RegArimaModel<S> nr = new RegArimaModel<S>(regs);
                // The estimated parameters are mapped onto a clone. If mapping fails, the copied
                // model keeps its original ARIMA.
                S nA = (S) regs.Arima.Clone();
                // A second mapper is built for the clone, and the parameters are written into it;
                // Map's result decides whether nr takes it.
                if (m_mapperBuilder.Build(nA).Map(e.Parameters, nA))
                    nr.Arima = nA;

                // Likelihood() may run the estimation now; if that fails, m_ll is null, the call
                // throws, and Optimize returns null.
                RegArimaEstimation<S> ret = new RegArimaEstimation<S>(nr, e.Likelihood());

                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public ISsqRealFunctionMinimizer Minimizer
        {
            get
            {
                return m_min;
            }

            // The minimizer takes the current precision; changing Precision later also updates it.
            set
            {
                m_min = value;
                if (m_min != null)
                    m_min.ConvergenceCriterion = m_precision;
            }
        }

        /// <summary>
        /// Takes effect from the next Optimize call, since it is copied into the function at that
        /// point.
        /// </summary>
        public bool UseML
        {
            get
            {
                return m_ml;
            }

            set
            {
                m_ml = value;
            }
        }

        public bool UseLogLikelihood
        {
            get
            {
                return m_llog;
            }

            set
            {
                m_llog = value;
            }
        }

        /// <summary>
        /// Reflects only the most recent Optimize call.
        /// </summary>
        public bool HasConverged
        {
            get
            {
                return m_bconverged;
            }
        }

        /// <summary>
        /// Must be set before Optimize; it is used both to define the search domain and to map the
        /// final parameters.
        /// </summary>
        public IMapperBuilder<S> MapperBuilder
        {
            get
            {
                return m_mapperBuilder;
            }

            set
            {
                m_mapperBuilder = value;
            }
        }

        public double Precision
        {
            get
            {
                return m_precision;
            }

            set
            {
                m_precision = value;
                if (m_min != null)
                    m_min.ConvergenceCriterion = value;
            }

        }

        public IArmaFilter Filter1
        {
            get
            {
                return m_filter1;
            }

            set
            {
                m_filter1 = value;
            }
        }

        public IArmaFilter Filter2
        {
            get
            {
                return m_filter2;
            }

            set
            {
                m_filter2 = value;
            }
        }

        /// <summary>
        /// Read once per Optimize call when the filter is chosen.
        /// </summary>
        public int FilterLimit
        {
            get
            {
                return m_flimit;
            }

            set
            {
                m_flimit = value;
            }
        }
    }

    /// <summary>
    /// Residual function for the minimizer; its domain is the mapper, so dimension and validation
    /// both come from it.
    /// </summary>
    class ArmaFunction<S> : ISsqRealFunction
        where S : IArimaModel
    {
        public readonly RegModel dmodel;
        public readonly int[] missings;
        public readonly IParametricMapper<S> mapper;
        public readonly S arma;

        /// <summary>
        /// These defaults hold only until Optimize overwrites both before minimizing.
        /// </summary>
        internal IArmaFilter filter = new KalmanFilter(true);
        internal bool ml = true;

        public ArmaFunction(RegModel dmodel, int[] missings, IParametricMapper<S> mapper, S arma)
        {
            this.dmodel = dmodel;
            this.missings = missings;
            this.mapper = mapper;
            this.arma = arma;
        }

        #region IRealFunction Members

        public IParametersDomain Domain
        {
            get 
            {
                return mapper;
            }

        }

        /// <summary>
        /// No analytic gradient: derivatives are estimated numerically around the given point.
        /// </summary>
        public ISsqDerivatives Derivatives(ISsqRealFunctionInstance point)
        {
            return new SsqNumericalDerivatives(this, point);
        }

        /// <summary>
        /// Returns null when the parameters cannot be mapped to a model.
        /// </summary>
        public ISsqRealFunctionInstance Evaluate(IRParametersSet parameters)
        {
            // Mapping into a clone keeps the base model shared by all trials unchanged by any
            // single trial.
            S candidate = (S) this.arma.Clone();
            if (!mapper.Map(parameters, candidate))
                return null;
            return new ArmaEvaluation<S>(this, candidate);
        }
        #endregion
    }

    /// <summary>
    /// One candidate model; its concentrated likelihood is estimated at most once and then reused
    /// by every accessor.
    /// </summary>
    class ArmaEvaluation<S> : ISsqRealFunctionInstance
        where S : IArimaModel
    {
        private readonly ArmaFunction<S> fn;
        internal readonly S arma;

        private DefaultLikelihoodEvaluation<ConcentratedLikelihood> m_ll;
        /// <summary>
        /// Records a failed estimation so later accessors do not retry it.
        /// </summary>
        private bool m_failed;

        internal ArmaEvaluation(ArmaFunction<S> fn, S arma)
        {
            this.fn = fn;
            this.arma = arma;
        }

        public IRParametersSet Parameters
        {
            // Recomputed from the stored model through the mapper on every read.
            get { return fn.mapper.Map(arma); }
        }

        public double SsqE
        {
            get
            { 
                // After a failed estimation m_ll stays null, so these accessors throw
                // NullReferenceException.
                if (m_ll == null && !m_failed)
                    calc();
                return m_ll.SsqValue();
            }
        }

        public double[] E
        {

            get
            {
                if (m_ll == null && !m_failed)
                    calc();
                return m_ll.E();
            }
        }

        public ConcentratedLikelihood Likelihood()
        {
            if (m_ll == null && !m_failed)
                calc();
            return m_ll.Likelihood;
        }

        private void calc()
        {
            // Estimation reads the function's filter and ml flag when it first runs, so changing
            // them afterwards does not affect cached results.
            ConcentratedLikelihoodEstimation est = new ConcentratedLikelihoodEstimation(fn.filter);
            // Estimation of the concentrated likelihood for the current candidate, using the
            // function's regression model and missing positions; a false result marks the instance
            // as failed.
            if (est.Estimate(fn.dmodel, fn.missings, arma))
            {
                m_ll = new DefaultLikelihoodEvaluation<ConcentratedLikelihood>(est.Likelihood);
                m_ll.UseML = fn.ml;
            }
            else
                m_failed = true;
        }
    }
}
