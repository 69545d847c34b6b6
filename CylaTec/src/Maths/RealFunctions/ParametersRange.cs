namespace CylaTec.Maths.RealFunctions
{
    /// <summary>
    /// A raw parameterized restriction to a domain 
    /// </summary>
    /// <remarks>
    /// Defines a common restriction condition to all the parameters defined in the parameter's set
    /// </remarks>
    public class ParametersRange : IParametersDomain
    {
        #region Constructors

        /// <summary>
        /// Initializes a single parameter range supports closed and open intervals
        /// </summary>
        /// <remarks>
        /// For the excluded bool, if true the interval is a (a,b) open interval, if false [a,b] closed
        /// </remarks>
        /// <param name="a">Lower bound</param>
        /// <param name="b">Upper bound</param>
        /// <param name="excluded">If false is closed, open otherwise</param>
        public ParametersRange(double a, double b, bool excluded)
        {
            m_np = 1;
            m_a = a;
            m_b = b;
            m_excluded = excluded;

        }
        /// <summary>
        /// Initializes for several parameters supports closed and open intervals
        /// </summary>
        /// <remarks>
        /// For the excluded bool, if true the interval is a (a,b) open interval, if false [a,b] closed
        /// </remarks>
        /// <param name="nparams">Number of parameters</param>
        /// <param name="a">Lower bound</param>
        /// <param name="b">Upper bound</param>
        /// <param name="excluded">If false is closed, open otherwise</param>
        public ParametersRange(int nparams, double a, double b, bool excluded)
        {
            m_np = nparams;
            m_a = a;
            m_b = b;
            m_excluded = excluded;
        }
        #endregion
        #region BoundsBase Members
        /// <summary>
        /// Gets the number of parameters in the set
        /// </summary>
        /// <returns></returns>
        public int Dim
        {
            get { return m_np; }
        }

        /// <summary>
        /// Restricts a parameter set to satisfy the range limit
        /// </summary>
        /// <param name="ioparams"></param>
        /// <returns></returns>
        public ParamValidation Validate(IRWParametersSet ioparams)
        {
            // Changed is returned if any parameter was moved. Invalid is never returned.
            ParamValidation ret = ParamValidation.Valid;
            for (int i = 0; i < m_np; ++i)
            {
                double v = ioparams[i];
                if ( m_excluded )
                {
                    if ( v <= m_a )
                    {
                        // For an open interval, an out-of-range value is pushed inside by m_eps
                        // times the width. For example, (0,1) maps -0.5 to 1e-6.
                        double delta = (m_b - m_a) * m_eps;
                        ioparams[i] = m_a + delta;
                        ret = ParamValidation.Changed;
                    }
                    else if (v >= m_b)
                    {
                        double delta = (m_b - m_a) * m_eps;
                        ioparams[i] = m_b - delta;
                        ret = ParamValidation.Changed;
                    }
                }
                else
                {
                    if (v < m_a)
                    {
                        ioparams[i] = m_a;
                        ret = ParamValidation.Changed;
                    }
                    else if (v > m_b)
                    {
                        ioparams[i] = m_b;
                        ret = ParamValidation.Changed;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Check the restrictions
        /// </summary>
        /// <param name="inparams"></param>
        /// <returns></returns>
        public bool CheckBoundaries(IRParametersSet inparams)
        {
            for (int i = 0; i < m_np; ++i)
            {
                double v = inparams[i];
                if (m_excluded)
                {
                    if (v <= m_a || v >= m_b) return false;
                }
                else
                {
                    if (v < m_a || v > m_b) return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Gets the domian dependent epsilon
        /// </summary>
        /// <param name="inparams"></param>
        /// <param name="idx"></param>
        /// <returns></returns>
        public double Epsilon(IRParametersSet inparams, int idx)
        {
            // The step is relative to the range width. Its sign flips near the upper bound so that
            // inparams+delta stays below m_b.
            double delta = (m_b - m_a) * m_eps;
            if (inparams[idx] + delta >= m_b)
                return -delta;
            else
                return delta;
        }
        /// <summary>
        /// Sets the delta used in epsilon calculation
        /// </summary>
        /// <remarks>
        /// To calculate numerical derivatives with the 
        /// NumericalDerivatives construct, make sure the delta too small will cause loss of precision
        /// </remarks>
        public double Delta
        {
            get { return m_eps; }
            set { m_eps = value; }
        }
        #endregion
        #region IParametersDomain Members


        double IParametersDomain.LBound(int idx)
        {
            if (!m_excluded)
                return m_a;
            else
                return m_a + m_eps;
        }

        double IParametersDomain.UBound(int idx)
        {
            if (!m_excluded)
                return m_b;
            else
                return m_b - m_eps;
        }

        #endregion

        /// <summary>
        /// The number of parameters 
        /// </summary>
        int m_np;
        /// <summary>
        /// The restriction bounds
        /// </summary>
        double m_a;
        double m_b;
        /// <summary>
        /// Flag true if open
        /// </summary>
        bool m_excluded;
        /// <summary>
        /// Relative lenght used to advance in overlaping boundaries
        /// </summary>
        double m_eps = 1.0E-6;
    }
}
