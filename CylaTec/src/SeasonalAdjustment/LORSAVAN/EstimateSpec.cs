using System;

namespace CylaTec.SeasonalAdjustment.LORSAVAN {
	/// <summary>
	/// Limits for likelihood estimation. The defaults are 1500 iterations, tolerance 1e-5 and Arma
	/// exact likelihood.
	/// </summary>
	[Serializable]
    public class EstimateSpec : ICloneable, IEquatable<EstimateSpec> {
        public const int DEF_MAXITER = 1500;
        public const double DEF_TOL = 0.00001;

        public EstimateSpec() { }
        public EstimateSpec(EstimateSpec spec) {
            m_maxiter = spec.m_maxiter;
            m_tol = spec.m_tol;
            m_likelihood = spec.m_likelihood;
        }

        public ExactLikelihood Likelihood { get { return m_likelihood; } set { m_likelihood = value; } }

        /// <summary>Maximum number of iterations allowed in likelihood optimization.</summary>
        public int MaxIter { get { return m_maxiter; } set { m_maxiter = value; } }

        /// <summary>Parameter (likelihood) convergence tolarance.  On each iteration the maximum ration parameter on any iteration divided by parameter on previous iteration is compared to TOL.  Optimal (slowest) converengence is .001.  Anything smaller increases likelihood of parameter estimates but increases number of iterations.</summary>
        public double Tol { get { return m_tol; } set { m_tol = value; } }

        public bool IsDefault {
            get {
                // The default enum value of m_likelihood is only counted as default if it equals
                // ExactLikelihood.Arma.
                return m_maxiter == DEF_MAXITER && m_tol == DEF_TOL && m_likelihood == ExactLikelihood.Arma;
            }
        }

        public object Clone() {
            return new EstimateSpec(this);
        }

        public bool Equals(EstimateSpec other) {
            // Null counts as equal to a default spec, so Equals(null, new EstimateSpec()) is true.
            if (other == null) return IsDefault;
            return m_likelihood == other.m_likelihood && m_maxiter == other.m_maxiter && m_tol == other.m_tol;
        }
        public static bool Equals(EstimateSpec l, EstimateSpec r) {
            if (l == r) return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }
        private ExactLikelihood m_likelihood;
        private int m_maxiter = DEF_MAXITER;
        private double m_tol = DEF_TOL;
    }
}
