using System;
using CylaTec.Data;

namespace CylaTec.Ssf.ExtendedSsf
{
    /// <summary>
    /// Summary description for WLogSsf.
    /// </summary>
    public partial class WLogSsf<S> : INonLinearSsf, ICloneable where S : CylaTec.Ssf.ISsf
    {
        S m_ssf;
        double[] m_w;
        /// <summary>
        /// Creates a new Log-Ssf from another one and appropriate weights.
        /// Note that the ssf is cloned. Hence, any changes will not show up in the original
        /// version.
        /// </summary>
        public WLogSsf(S ssf,double[] w)
        {
            // Only the model is cloned; the weight array is shared with the caller, so changing it
            // afterwards changes this model.
            m_ssf = (S)ssf.Clone();
            m_w = w;
        }
        /// <summary>
        /// Cloning constructor.
        /// </summary>
        public WLogSsf(WLogSsf<S> ssf)
        {
            this.m_ssf = (S)ssf.m_ssf.Clone();
            this.m_w = ssf.m_w;
        }
        /// <summary>
        /// Gets a copy of the original Ssf.
        /// </summary>
        public S Ssf
        {
            get
            {
                return m_ssf;
            }
        }

        public CylaTec.Data.RC Weights
        {
            get
            {
              return new CylaTec.Data.RC(this.m_w);
            }
        }

        /// <summary>
        /// Provides a linear approximation around a set of linear states.
        /// </summary>
        public CylaTec.Ssf.ExtendedSsf.LinearizedLogSsf<S> LinearApproximation(RC observations, RC lstates)
        {
            double[] mymean = new double[observations.Length];
            for (int i = 0; i < mymean.Length; i++)
            {
                double elstates = lstates[i];
                mymean[i] = elstates;
                // Example: with elstates = 2 and w = 2 the log term is 0, so the observation is
                // reduced by 2.
                observations.Add(i, -elstates * (1.0 - Math.Log(elstates / m_w[i])));
            }
            return new LinearizedLogSsf<S>(this.m_ssf, mymean);
        }
        /// <summary>Implementation of INonLinearSsf.Z
        /// see <see cref="INonLinearSsf.Z"/>.
        /// </summary>
        public double Z(int pos, CylaTec.Data.RC x)
        {
            // Weight times the exponential of the linear signal; the weight at pos must exist.
            return this.m_w[pos] * Math.Exp(m_ssf.ZX(pos, x));
        }
        /// <summary>
        /// Implementation of TX. Calls underlying Ssf implementation of TX.
        /// <see cref="CylaTec.Ssf.ISsf.TX"/>.
        /// </summary>
        public void TX(int pos, CylaTec.Data.RC x)
        {
            m_ssf.TX(pos, x);
        }
        /// <summary>
        /// Implementation of ICloneable.Clone.
        /// </summary>
        public object Clone()
        {
            return new WLogSsf<S>(this);
        }
    }
}
