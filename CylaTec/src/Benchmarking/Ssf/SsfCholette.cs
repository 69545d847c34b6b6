using System;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.Ssf
{
    /// <summary>
    /// Cholette benchmarking model: as SsfDenton, but state 1 is a stationary AR(1) with
    /// coefficient ro (variance 1/(1-ro^2) at the start) instead of a random walk.
    /// </summary>
    public class SsfCholette : SsfDenton
    {
        public SsfCholette(int conv, double ro, double[] w)
            : base(conv, w)
        {
            m_ro = ro;
        }

        public SsfCholette(SsfCholette ssf)
            : base(ssf)
        {
        }

        public double Ro
        {
            get { return m_ro; }
        }

        public override void Pf0(SubMatrix pf0)
        {
            pf0.Set(0.0);
            pf0[1, 1] = 1.0 / (1.0 - m_ro * m_ro);
        }

        public override void Pi0(SubMatrix pi0)
        {
            pi0.Set(0.0);
        }

        public override void DiffuseConstraints(SubMatrix b)
        {
        }

        public override int NonStationaryDim
        {
            get { return 0; }
        }

        public override bool IsDiffuse
        {
            get { return false; }
        }

        public override object Clone()
        {
            return new SsfCholette(this);
        }
    }
}
