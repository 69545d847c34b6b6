namespace CylaTec.Ssf.ExtendedSsf
{
	using System;
	using CylaTec.Data;
	using CylaTec.Maths;
    /// <summary>
    /// Represents a ssf of with a log-transformed observation filter.
    /// </summary>
    /// <typeparam name="S"></typeparam>
    public partial class LogSsf<S> : INonLinearSsf, ICloneable
        where S : ISsf
    {
        private S m_ssf;
        /// <summary>
        /// Constructs an instance of ssf with a log transform for observations.
        /// </summary>
        /// <param name="ssf"></param>
        public LogSsf(S ssf)
		{
			// Keeps a private clone so that changes to the caller's model do not reach this
			// wrapper.
			m_ssf = (S)ssf.Clone();
		}

        /// <summary>
        /// Constructs an instance of ssf with a log transform for observations.
        /// </summary>
        /// <param name="ssf"></param>
        public LogSsf(LogSsf<S> ssf)
		{
			m_ssf = (S)ssf.m_ssf.Clone();
		}

        /// <summary>
        /// Return the linear model behind the nonlinear observation filter.
        /// </summary>
        public S Ssf
        {
            get { return m_ssf; }
        }
        #region INonLinearSsfModel Members

        /// <summary>
        /// Collects a linear approximation of the exponential model at given state. At return observations will contain a linearly transformed observations vector and new ls observation vector.
        /// </summary>
        /// <param name="observations"></param>
        /// <param name="lstates"></param>
        /// <returns></returns>
        public LinearizedLogSsf<S> LinearApproximation(RC observations, RC lstates)
        {
            double[] lso = new double[observations.Length];
            for (int i = 0; i < lso.Length; i++)
            {
                double d = lstates[i];
                lso[i] = d;
                // convert to modified form for the linear filter.
                observations.Add(i, -d*(1-Math.Log(d)));
            }
            return new LinearizedLogSsf<S>(m_ssf, lso);
        }
        
        /// <summary>
        /// Constructs linear approximation of the exponential model at a given state/
        /// </summary>
        /// <param name="observations"></param>
        /// <param name="lstates"></param>
        /// <returns></returns>
        public ISsf Linearize(RC observations, RC lstates)
        {
            return this.LinearApproximation(observations, lstates);
        }

        /// <summary>
        /// Transforms a linear value to an exponential value.
        /// </summary>
        /// <param name="pos">the index of observation.</param>
        /// <param name="x">the current exponential state.</param>
        /// <returns></returns>
        public double Z(int pos, RC x)
        {
            // The observation is the exponential of the linear model's measurement, so the linear
            // model works on a log scale.
            return Math.Exp(m_ssf.ZX(pos, x));
        }
        /// <summary>
        /// Applies the transition matrix of the linear model to a state.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="x"></param>
        public void TX(int pos, RC x)
        {
            m_ssf.TX(pos, x);
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// A deep copy: the inner model is cloned again by the copy constructor.
        /// </summary>
        public Object Clone()
        {
            return new LogSsf<S>(this);
        }

        #endregion
    }
}
