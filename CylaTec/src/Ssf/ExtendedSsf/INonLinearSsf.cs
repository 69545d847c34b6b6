/*
 * Clonable non-linear counterpart to ISsf: Z and TX act at a position on an RC vector, and
 * LinearApproximation builds an ISsf from observations and an RCStorage of states.
 */
using System;
using CylaTec.Data;

namespace CylaTec.Ssf.ExtendedSsf
{
    public interface INonLinearSsf : ICloneable
    {
        double Z(int pos, RC x);
        void TX(int pos, RC x);
        ISsf LinearApproximation(RC observations, RCStorage states);
    }
}
