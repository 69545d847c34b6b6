using System;

namespace CylaTec.Eco.Regression
{
    /// <summary>
    /// Coefficient estimation.
    /// </summary>
    /// <remarks>
    /// Includes value and standard error.
    /// </remarks>
    public class CoefficientEstimation
    {
        /// <summary>
        /// A standard error of zero or less marks the coefficient as unused (see IsUsed).
        /// </summary>
        private double m_ser;
        private double m_val;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <remarks>
        /// Creates the object.
        /// </remarks>
        public CoefficientEstimation()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <remarks>
        /// Creates this objec by copying argument.
        /// </remarks>
        /// <param name="ce">
        /// Object to be copied.
        /// </param>
        public CoefficientEstimation(CoefficientEstimation ce)
        {
            m_val = ce.m_val;
            m_ser = ce.m_ser;
        }

        /// <summary>
        /// Constructs the object.
        /// </summary>
        /// <remarks>
        /// Constructs the object by setting value and standard error.
        /// </remarks>
        /// <param name="val">
        /// Value to be set.
        /// </param>
        /// <param name="ser">
        /// Standard error.
        /// </param>
        public CoefficientEstimation(double val, double ser)
        {
            m_val = val;
            m_ser = ser;
        }

        /// <summary>
        /// Is the parameter used.
        /// </summary>
        /// <remarks>
        /// Parameter is usd when standard error is greater than zero.
        /// </remarks>
        public bool IsUsed { get { return m_ser > 0.0; } }

        /// <summary>
        /// Returns value of parameters.
        /// </summary>
        /// <remarks>
        /// Does not check if parameter is used.
        /// </remarks>
        public double Value { get { return m_val; } }

        /// <summary>
        /// Returns the standard statistic (of the null hypothesis).
        /// </summary>
        /// <remarks>
        /// Is calculated as the value divided by the standard error.
        /// </remarks>
        public double TStat { get { return m_val / m_ser; } }

        /// <summary>
        /// Returns the standard error of the parameter.
        /// </summary>
        /// <remarks>
        /// No checks are made.
        /// </remarks>
        public double Stdev { get { return m_ser; } }
    }
}
