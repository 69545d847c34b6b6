using System;
using CylaTec.Data;

namespace CylaTec.Ssf.ExtendedSsf
{
    public partial class LogSsf<S>
    {
        /// <summary>
        /// Linear approximation around the given states: the levels Z(pos, state) are the
        /// linearization points.
        /// </summary>
        ISsf INonLinearSsf.LinearApproximation(RC observations, RCStorage states)
        {
            double[] levels = new double[observations.Length];
            for (int i = 0; i < levels.Length; i++)
                levels[i] = Z(i, states.RC(i));
            return LinearApproximation(observations, new RC(levels));
        }
    }
}
