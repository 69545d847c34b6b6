using System;
using System.Collections.Generic;
using CylaTec.Data;

namespace CylaTec.Ssf.ExtendedSsf
{
    /// <summary>
    /// Repeats linear approximations of a non-linear model until successive state estimates settle
    /// or an iteration limit is reached.
    /// </summary>
    public abstract class AbstractLinearizedSsfAlgorithm : ICloneable
    {
        INonLinearSsf m_nlssf;
        ISsf m_lssf; 
        RCStorage m_states;     // array containing the intermediate states
        double[] m_y;           // observations
        double[] m_yc;          // modified observations
        double m_eps = 1.0e-6;   // difference abort criterion
        int m_maxiter = 20;     // maximum number of iterations
        int m_niter;            // number of iterations done

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="y">Observation vector with arbitrary range</param>
        /// <param name="nlssf">Non-linear ssf with matching range</param>
        protected AbstractLinearizedSsfAlgorithm(RC y, INonLinearSsf nlssf)
        {
            // The non-linear model is cloned so that later changes to the caller's instance do not
            // affect this algorithm.
            m_nlssf = (INonLinearSsf)nlssf.Clone();
            m_y = new double[y.Length];
            y.CopyTo(m_y, 0);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="alg">alg profile to clone</param>
        protected AbstractLinearizedSsfAlgorithm(AbstractLinearizedSsfAlgorithm alg)
        {
            // Only the non-linear model is cloned; states, observations and the linear model are
            // shared with the source.
            m_nlssf = (INonLinearSsf)alg.m_nlssf.Clone();
            m_lssf = alg.m_lssf;
            m_maxiter = alg.m_maxiter;
            m_niter = alg.m_niter;
            m_eps = alg.m_eps;
            m_states = alg.m_states;
            m_y = alg.m_y;
            m_yc = alg.m_yc;
        }

        #endregion

        /// <summary>
        /// Default calculation.
        /// </summary>
        protected virtual bool Calc()
        {
            // Resets the results of any earlier run so that a failed run leaves no stale states
            // behind.
            Clear();
            // init measurement residual vector
            m_yc = (double[])m_y.Clone();
            // first approximation
            if (!CalcInitialApproximation())
            {
                return false;
            }

            // run iterations until convergence or maximum number of iterations
            m_niter = 0;
            // Each pass builds a new linear approximation from the latest states; the states from
            // the first pass are never compared, because MustStop returns false while m_states is
            // null.
            RCStorage states;
            do
            {
                // calc states based on last linear approximation
                states = Iterate();
                // if series is pertubated, stop
                if (states == null)
                {
                    // A null result from Iterate aborts the whole calculation with failure.
                    return false;
                }
                // On convergence the loop stops before storing next, so m_states and m_lssf remain
                // those of the previous pass.
                if (MustStop(states))
                {
                    break;
                }
                // update states storage
                m_states = states;
                // nest interation
                m_yc = (double[])m_y.Clone();
                // The approximation is given a fresh copy of the raw observations and may rewrite
                // it into the modified observations.
                m_lssf = m_nlssf.LinearApproximation(new RC(m_yc), m_states);
            }
            while (++m_niter < m_maxiter);

            // Reaching m_maxiter counts as failure even if the last pass was close; with the
            // default of 20, at most 20 passes run.
            return !(m_niter == m_maxiter);
        }

        /// <summary>
        /// Reset to init state.
        /// </summary>
        protected virtual void Clear()
        {
            m_states = null;
            m_yc = null;
            m_niter = 0;
            m_lssf = null;
        }

        /// <summary>
        /// Calculate the first linear approximation.
        /// </summary>
        protected abstract bool CalcInitialApproximation();

        /// <summary>
        /// Perform one iteration.
        /// </summary>
        protected abstract RCStorage Iterate();

        /// <summary>
        /// Abort criterium.
        /// </summary>
        protected virtual bool MustStop(CylaTec.Data.RCStorage next)
        {
            // With no previous states there is nothing to compare, so the first iteration never
            // stops the loop.
            if (m_states == null)
            {
                return false;
            }
            // Only the first m_y.Length entries, one block per observation, are compared between
            // passes.
            RC prev = m_states.Storage(0, m_y.Length);
            RC current = next.Storage(0, m_y.Length);
            double dist = prev.Distance(current);
            // Stops when the distance between successive state paths is below m_eps, 1e-6 by
            // default.
            return (dist < m_eps);
        }

        #region Public Properties

        public INonLinearSsf NonLinearSsf
        {
            get { return m_nlssf; }
        }

        public RCStorage States
        {
            get { return m_states; }
        }

        public ISsf LinearizedModel
        {
            get { return m_lssf; }
        }

        public RC ModifiedObservations
        {
            // Throws if read before Calc has set m_yc or after Clear, depending on how RC handles
            // null.
            get { return new RC(m_yc); }
        }
        #endregion
        #region ICloneable Members

        public abstract object Clone();
        #endregion
    }
}
