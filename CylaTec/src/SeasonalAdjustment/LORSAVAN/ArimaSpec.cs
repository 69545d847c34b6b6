/*
 * Restricts a seasonal ARIMA description to small orders. It inherits coefficient storage and
 * model conversion from SArimaStochasticComponent and hides the six order properties with versions
 * that throw LORSAVANException above their limits: AR and MA up to 4, differencing up to 3,
 * seasonal orders up to 1. Only an upper limit is tested. The checks apply only when the
 * properties are reached through an ArimaSpec reference; base-class code such as Airline, the copy
 * constructors and the Arima setter writes the base properties directly.
 */
using System;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    using CylaTec.TimeSeries.SimpleTS.Regression;

    /// <summary>
    /// Specification of an ARIMA model.
    /// </summary>
    public class ArimaSpec : SArimaStochasticComponent,
        ICloneable
    {
        public ArimaSpec()
        {
            // Airline(0) gives (0,1,1)(0,1,1) with period 0. The seasonal part stays because the S
            // setter removes it only for period 1.
            Airline(0);
        }

        public ArimaSpec(int freq)
        {
            Airline(freq);
        }

        public ArimaSpec(ArimaSpec spec) :
            base(spec)
        {
        }

        /// <summary>
        /// Goes through the base copy constructor, so orders copied from a base instance are not
        /// checked against the limits here.
        /// </summary>
        public ArimaSpec(
            SArimaStochasticComponent spec) :
            base(spec)
        {
        }

        public bool HasParameters
        {
            get
            {
                // True when Parameter.IsDefault judges at least one of the four coefficient arrays
                // as not default; the orders themselves play no part.
                return
                    !Parameter.IsDefault(Phi) ||
                    !Parameter.IsDefault(Theta) ||
                    !Parameter.IsDefault(BPhi) ||
                    !Parameter.IsDefault(BTheta);
            }
        }

        /// <summary>
        /// Get/set the non seasonal autoregressive order.
        /// </summary>
        public new int P
        {
            get
            {
                return base.P;
            }
            set
            {
                // Example: P = 5 throws, while P = 4 or any smaller value, negatives included,
                // goes to the base setter, which builds a new coefficient array.
                if (value > 4)
                    throw new LORSAVANException("P must be <= 4");
                base.P = value;
            }
        }

        /// <summary>
        ///  Get/set the non seasonal integration order.
        /// </summary>
        public new int D
        {
            get
            {
                return base.D;
            }
            set
            {
                if (value > 3)
                    throw new LORSAVANException("D must be <= 3");
                base.D = value;
            }
        }

        /// <summary>
        /// Get/set the non seasonal moving average order.
        /// </summary>
        public new int Q
        {
            get
            {
                return base.Q;
            }
            set
            {
                if (value > 4)
                    throw new LORSAVANException("Q must be <= 4");
                base.Q = value;
            }
        }

        /// <summary>
        /// Get/set the seasonal autoregressive order.
        /// </summary>
        public new int BP
        {
            get
            {
                return base.BP;
            }
            set
            {
                if (value > 1)
                    throw new LORSAVANException("BP must be <= 1");
                base.BP = value;
            }
        }

        /// <summary>
        /// Get/set the seasonal integration order.
        /// </summary>
        public new int BD
        {
            get
            {
                return base.BD;
            }
            set
            {
                if (value > 1)
                    throw new LORSAVANException("BD must be <= 1");
                base.BD = value;
            }
        }

        /// <summary>
        /// Get/set the seasonal moving average order.
        /// </summary>
        public new int BQ
        {
            get
            {
                return base.BQ;
            }
            set
            {
                if (value > 1)
                    throw new LORSAVANException("BQ must be <= 1");
                base.BQ = value;
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            // The copy constructor clones the coefficient arrays through the base class.
            return new ArimaSpec(this);
        }
        #endregion
    }
}
