using System;
namespace CylaTec.SeasonalAdjustment.LORSAVAN {
    /// <summary>
    /// Specifies the ARIMA model and its options for TRAMO related to Auto models.
    /// </summary>
    [Serializable]
    public class AutoModelSpec : ICloneable, IEquatable<AutoModelSpec> {
        public const double DEF_LJUNGBOX = 0.95;
        public const double DEF_TSIG = 1;
        /// <summary>
        /// Default value for PercentReductionCV; it lies inside the [0.05, 0.3] range that the
        /// setter enforces.
        /// </summary>
        public const double DEF_PREDCV = 0.14268;//%
        public const double DEF_UBFINAL = 1.05;
        /// <summary>
        /// 25 / 24.0 is about 1.0417, which meets the InitialUnitRootLimit rule that the value be
        /// greater than 1.
        /// </summary>
        public const double DEF_UB1 = 25 / 24.0;//%
        /// <summary>
        /// Meets the FinalUnitRootLimit rule that the value be less than 1.
        /// </summary>
        public const double DEF_UB2 = 0.88;
        public const double DEF_CANCEL = 0.1;
        /// <summary>
        /// 80 / 79.0 is about 1.0127, which satisfies the PercentRSE setter's lower bound of 1.
        /// </summary>
        public const double DEF_FCT = 80 / 79.0;//%;

        private OrderSpec m_diff;
        private OrderSpec m_order;
        private bool m_acceptdef, m_balanced, m_hr;
        /// <summary>
        /// A new spec is enabled.
        /// </summary>
        private bool m_enabled = true;
        private bool m_checkmu = true;
        private bool m_mixed = true;
        private double m_cancel = DEF_CANCEL, m_fct = DEF_FCT, m_pcr = DEF_LJUNGBOX, m_predcv = DEF_PREDCV;
        private double m_tsig = DEF_TSIG, m_ub1 = DEF_UB1, m_ub2 = DEF_UB2, m_ubfin = DEF_UBFINAL;

        public AutoModelSpec() {
        }

        /// <summary>
        /// Constructs a default AutoModelSpec with the specified enable value.
        /// </summary>
        /// <param name="enabled"></param>
        public AutoModelSpec(bool enabled) {
            m_enabled = enabled;
        }

        /// <summary>
        /// Copy constructor. The difference and order specs are cloned, and everything else is a
        /// value type copied as is.
        /// </summary>
        public AutoModelSpec(AutoModelSpec spec) {
            m_enabled = spec.m_enabled;
            m_acceptdef = spec.m_acceptdef;
            m_balanced = spec.m_balanced;
            m_checkmu = spec.m_checkmu;
            if (spec.m_diff != null)
                m_diff = (OrderSpec)spec.m_diff.Clone();
            m_hr = spec.m_hr;
            m_mixed = spec.m_mixed;
            if (spec.m_order != null)
                m_order = (OrderSpec)spec.m_order.Clone();
            m_cancel = spec.m_cancel;
            m_fct = spec.m_fct;
            m_pcr = spec.m_pcr;
            m_predcv = spec.m_predcv;
            m_tsig = spec.m_tsig;
            m_ub1 = spec.m_ub1;
            m_ub2 = spec.m_ub2;
            m_ubfin = spec.m_ubfin;
        }

        public override string ToString() {
            return "";
        }

        /// <summary>
        /// Gets or sets a value indicating whether the examination to be carried
        /// on process will try the ’default’ model prior to the search and select the default model is
        /// its likelihood is not accepted.
        /// For series requiring a large degree of differencing (d+D&gt;=3) or that are too short
        /// (length / (full period+1)) &lt; 3.5, it does not take place.
        /// </summary>
        public bool AcceptDefault {
            get { return m_acceptdef; }
            set { m_acceptdef = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the mean of the transformed series
        /// will be tested in the examination process.
        /// </summary>
        public bool CheckMu {
            get { return m_checkmu; }
            set { m_checkmu = value; }
        }

        /// <summary>
        /// Gets or sets an <see cref="OrderSpec"/> object that specifies the maximum
        /// degree of the autoregressive (AR) and moving average (MA) models for
        /// the regular and seasonal parts in the regARIMA model. If this value is set, the
        /// specified values will override the DegreeOfAR and DegreeOfMA properties in the
        /// TramoSeatsSpec.
        /// </summary>
        public OrderSpec Arma {
            get { return m_order; }
            set { m_order = value; }
        }

        /// <summary>
        /// Gets or sets the order of the differences (regular and seasonal) in
        /// the ARIMA part of the regARIMA model. For example, for a regARIMA(p,d,q)(P,D,Q) model:
        /// Diff.D =d, and Diff.DS = D, d + D &lt;= 2.
        /// </summary>
        public OrderSpec Diff {
            get { return m_diff; }
            set { m_diff = value; }
        }

        /// <summary>
        /// Gets or sets the type of model that examines the model process to determine
        /// the best RegArima model.
        /// This specification controls what model is to be selected by the automatic model identification
        /// procedure. This is accomplished by including models in the set of models to be considered.
        /// If Mixed is true and the starting values of the regular moving average and autoregressive
        /// parameters (or their seasonal equivalents) produced by the identification procedure are such
        /// that the estimated constants yield an invertible mixed ARMA model, the mixed
        /// ARMA model is selected instead of a pure AR model.
        /// </summary>
        public bool Mixed {
            get { return m_mixed; }
            set { m_mixed = value; }
        }

        /// <summary>
        /// Gets or sets the T-ratio used to check for residual mean and seasonality.
        /// </summary>
        public double LjungBoxLimit {
            get { return m_pcr; }
            set { m_pcr = value; }
        }

        /// <summary>
        /// Gets or sets the upper bound for t-values of AR and MA coefficients 
        /// at which they are set to 0.
        /// </summary>
        public double ArmaLimit {
            get { return m_tsig; }
            set {
                // Values below 0.5 are rejected; 0.5 itself is accepted.
                if (value < .5)
                    throw new LORSAVANException("Arma T-value limit must be greater than .5");
                m_tsig = value;
            }
        }

        /// <summary>
        /// Gets or sets (FCT) - percentage of root mean square error
        /// change that will cause automatic modelling to select a new but similar
        /// model to improve the forecast performance of the model.
        /// </summary>
        public double PercentRSE {
            get { return m_fct; }
            set {
                // The check rejects values below 1, whatever the message says, so DEF_FCT (about
                // 1.0127) passes.
                if (value < 1) throw new LORSAVANException("Must be greater than .5");
                m_fct = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if differencing operator are applies to 
        /// allow the treatment as a balanced model on both AR and MA.
        /// </summary>
        public bool Balanced {
            get { return m_balanced; }
            set { m_balanced = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether hannan and rissanen estimation
        /// will be used in the examination process when the likelihood estimation is not select.
        /// Otherwise, less precise innovation method is used.
        /// </summary>
        public bool HR {
            get { return m_hr; }
            set { m_hr = value; }
        }

        /// <summary>
        /// Gets or sets the fractional multiplier 
        /// used to check the sum of the AR coefficients at the seasonal lag in a regular
        /// AR root test. Usually a value of .05 to .3.
        /// </summary>
        public double PercentReductionCV {
            get { return m_predcv; }
            set {
                // Both ends are inclusive, so 0.05 and 0.3 are accepted.
                if (value < .05 || value > .3)
                    throw new LORSAVANException("Percent reduction of critical value must be in [0.05, .3]");
                m_predcv = value;
            }
        }

        /// <summary>
        /// Gets or sets the upper range of the initial root for mixed
        /// ARMA models
        /// </summary>
        public double InitialUnitRootLimit {
            get { return m_ub1; }
            set {
                // Strict bound: exactly 1 is rejected.
                if (value <= 1) throw new LORSAVANException("Initial unit root limit must be greater than 1");
                m_ub1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the upper range of the final root for AR
        /// and mixed ARMA models.
        /// </summary>
        public double FinalUnitRootLimit {
            get { return m_ub2; }
            set {
                // Strict bound: exactly 1 is rejected.
                if (value >= 1) throw new LORSAVANException("Final unit root limit must be less than 1");
                m_ub2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the  prior to
        /// automatic differencing whenever an ARMA parameter (regular or seasonal)
        /// is smaller (in absolute value) than this value.
        /// </summary>
        public double CancelationLimit {
            get { return m_cancel; }
            set {
                // Accepts the closed range [0, 0.2].
                if (value < 0 || value > .2) throw new LORSAVANException("Cancelation limit must be in [0, .2]");
                m_cancel = value;
            }
        }

        /// <summary>
        /// Gets or sets the final cut-off value for unit root tests.
        /// </summary>
        public double UnitRootLimit {
            get { return m_ubfin; }
            set {
                // Exactly 1 is accepted.
                if (value < 1) throw new LORSAVANException("Unit root limit must be greater than 1");
                m_ubfin = value;
            }
        }

        #region Enable Members
        /// <summary>
        /// HR is not part of the check. The doubles are compared exactly against the DEF_
        /// constants.
        /// </summary>
        public bool IsDefault {
            get {
                return ((!m_acceptdef)
                    && m_diff == null
                    && m_order == null
                    && m_tsig == DEF_TSIG
                    && m_pcr == DEF_LJUNGBOX
                    && m_predcv == DEF_PREDCV
                    && m_ubfin == DEF_UBFINAL
                    && m_checkmu
                    && m_mixed
                    && !m_balanced
                    && m_cancel == DEF_CANCEL
                    && m_fct == DEF_FCT
                    && m_ub1 == DEF_UB1
                    && m_ub2 == DEF_UB2
                    );
            }
        }

        public bool IsEnabled {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
        #endregion
        #region ICloneable Members
        /// <summary>
        /// Deep copy made through the copy constructor.
        /// </summary>
        public object Clone() {
            return new AutoModelSpec(this);
        }
        #endregion

        #region IEquatable<AutoModelSpec> Members

        public bool Equals(AutoModelSpec other) {
            // A disabled spec counts as equal to null.
            if (other == null) return !m_enabled;
            // m_cancel, m_fct, m_ub1 and m_ub2 are not compared, so specs that differ only in
            // those fields are equal.
            return (
                m_acceptdef.Equals(other.m_acceptdef)
                && m_tsig.Equals(other.m_tsig)
                && m_balanced.Equals(other.m_balanced)
                && m_checkmu.Equals(other.m_checkmu)
                && OrderSpec.Equals(m_diff, other.m_diff)
                && m_enabled.Equals(other.m_enabled)
                && m_hr.Equals(other.m_hr)
                && m_pcr.Equals(other.m_pcr)
                && m_mixed.Equals(other.m_mixed)
                && OrderSpec.Equals(m_order, other.m_order)
                && m_predcv.Equals(other.m_predcv)
                && m_ubfin.Equals(other.m_ubfin)
                );
        }
        public static bool Equals(AutoModelSpec l, AutoModelSpec r) {
            if (Object.ReferenceEquals(l, r)) return true;
            if (l != null) return l.Equals(r);
            // Reached only when l is null and r is not, so this returns whether r is disabled.
            return r.Equals(l);
        }
        #endregion
    }
}
