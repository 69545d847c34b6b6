using System;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl {

    #region class SeatsSpecification
    /// <summary>
    /// Summary description for SeatsSpecification.
    /// </summary>
    public class SeatsSpecification : ICloneable {
        public SeatsSpecification() {
            SetDefault();
        }

        /// <summary>
        /// Copies every field, so Clone gives an independent specification.
        /// </summary>
        public SeatsSpecification(SeatsSpecification spec) {
            TrendBound = spec.TrendBound;
            SeasTol = spec.SeasTol;
            ForceModel = spec.ForceModel;
            ShowTransitory = spec.ShowTransitory;
            BiasCorrection = spec.BiasCorrection;
            Method = spec.Method;
            XLBound = spec.XLBound;
        }

        /// Clone
        public object Clone() {
            return new SeatsSpecification(this);
        }

        public void SetDefault() {
            // These defaults are the values used whenever a specification is created without a
            // source.
            XLBound = 0.99;
            TrendBound = 0.5;
            SeasTol = 3.0;
            ForceModel = true;
            ShowTransitory = true;
            BiasCorrection = true;
            Method = ComponentsEstimationMethod.WienerKolmogorov;
        }
        // bounds :
        /// <summary>
        /// Extreme Linnerband Root
        /// </summary>
        public double XLBound;

        /// <summary>
        /// Tolerance in computation of trend/cycle. set the minimum modulus of the AR root that could be assigned to the cycle
        /// </summary>
        public double TrendBound;
        /// <summary>
        /// Tolerance in AR(1) seas. set the maximum modulus of the AR roots (i.e. the minimum of their period) that could be assigned to the seasonal component
        /// </summary>
        public double SeasTol;

        // decomposition
        /// <summary>
        /// Flag checking whether le model should be decomposed too, if the IMA evaluated for the ARIMA model doesn't modifyed very much.
        /// </summary>
        public bool ForceModel;
        /// <summary>
        /// Flag checking if the user want to print the table with the Log-spectral densities in the Log file.
        /// </summary>
        public bool ShowTransitory;
        /// <summary>
        /// Flag checking if the Bias Correction is true
        /// </summary>
        public bool BiasCorrection;
        /// <summary>
        /// ComponentsEstimation
        /// </summary>
        public ComponentsEstimationMethod Method;
    }
    #endregion
}
