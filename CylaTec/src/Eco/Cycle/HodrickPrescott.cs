/*
 * Splits a plain array into a smooth signal and a noise part by smoothing a two-component model in
 * state-space form. The model is built lazily from Lambda and cached in m_ucm. Changing Lambda
 * drops that cache, so the next Process rebuilds the model. Signal and Noise hold data only after
 * a successful Process, and a failed call leaves earlier results in place.
 */
using CylaTec.Data;
using CylaTec.UCArima;
using CylaTec.Arima;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.LinearFilters;
using CylaTec.Ssf;
using CylaTec.Ssf.Impl;

namespace CylaTec.Eco.Cycle
{
    public class HodrickPrescott
    {
        public HodrickPrescott ()
        {
        }

        public bool Process(double[] x)
        {
            if (m_ucm == null)
                InitModel ();

            SsfUCArima ssf = new SsfUCArima (m_ucm);
            Smoother s = new Smoother ();
            s.Ssf = ssf;
            SmoothingResults sr = new SmoothingResults ();

            // A false return stops here, so m_s and m_n keep whatever an earlier call stored.
            if (!s.Process (new SsfRefData (new RC(x), new RC ()), sr))
                return false;

            // Component positions follow the AddComponent order in InitModel: position 0 is the
            // model built from the squared polynomial, and position 1 is the noise model.
            m_s = sr.Component (ssf.CmpPos(0));
            m_n = sr.Component (ssf.CmpPos(1));

            return true;
        }

        public double[] Signal
        {
            get
            {
                return m_s;
            }
        }

        public double[] Noise
        {
            get
            {
                return m_n;
            }
        }

        public double Lambda
        {
            get
            {
                return m_lambda;
            }

            set
            {
                // Assigning the value already held keeps the cached model, so only a real change
                // forces a rebuild.
                if (m_lambda != value)
                {
                    m_lambda = value;
                    m_ucm = null;
                }
            }
        }


        private void InitModel()
        {
            Polynomial d = UnitRoots.D (1);
            // The first component is built from the square of UnitRoots.D(1). The second component
            // gets Lambda as its innovation variance, which is how Lambda enters the smoothing.
            ArimaModel tc = new ArimaModel (null, BFilter.Promote (d*d), null, 1.0);

            ArimaModel n = new ArimaModel ();
            n.SetInnovationVariance (m_lambda);

            m_ucm = new UCModel ();
            m_ucm.AddComponent (tc);
            m_ucm.AddComponent (n);
        }


        private UCModel m_ucm;
        private double[] m_s;
        private double[] m_n;
        private double m_lambda = 1600.0;
    }
}
