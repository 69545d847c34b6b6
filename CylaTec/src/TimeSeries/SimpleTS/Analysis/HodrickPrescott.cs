/*
 * Runs the signal-noise smoother of CylaTec.Eco.Cycle.HodrickPrescott on a dated series and
 * returns the trend and the cycle as dated series. When a seasonal adjustment specification is
 * set, the series is adjusted first and the adjusted series is filtered instead. Lambda comes
 * either from the frequency table in DefaultLambda or from a value the caller sets, and setting a
 * value switches the table off. All calls go through the single m_impl instance, which keeps its
 * cached model while Lambda stays unchanged.
 */
using CylaTec.Maths.RealFunctions;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    public class HodrickPrescott
    {
        public HodrickPrescott ()
        {
        }

        public bool Process(TSData s)
        {
            // Results are cleared first, so Trend and Cycle are null after any failed call.
            m_s = null;
            m_n = null;
            m_y = s;
            if (m_spec != null)
            {
                // A null adjustment result fails the whole call. Otherwise the filter runs on the
                // series returned for SAComponentType.Undefined, which Series then reports.
                ISeasonalAdjustment sa = CylaTec.SeasonalAdjustment.SAProcessing.SAManager.Instance.Process (s, string.Empty , m_spec);
                if (sa == null)
                    return false;
                m_y = sa.Series (SAComponentType.Undefined);
            }
            if (m_usedef)
            {
                // With the default on, each call sets Lambda from the input's frequency. The value
                // changes, and the model is rebuilt, only when the frequency maps to a different
                // value.
                m_impl.Lambda = DefaultLambda (s.Frequency);
            }
            if (!m_impl.Process (m_y.Values.InternalStorage ()))
                return false;
            // Both outputs are dated from the input's start, with one value per filtered
            // observation.
            m_s = new TSData (s.Start, m_impl.Signal, false);
            m_n = new TSData(s.Start, m_impl.Noise, false);
            return true;
        }

        public TSData Series
        {
            get
            {
                return m_y;
            }
        }

        public TSData Trend
        {
            get
            {
                return m_s;
            }
        }
        public TSData Cycle
        {
            get
            {
                return m_n;
            }
        }

        public static int DefaultLambda(int freq)
        {
            // Frequencies not listed, including 12, fall through to 120000; for example, 4 gives
            // 1600 and 1 gives 50.
            switch (freq)
            {
                case 1:
                    return 50;
                case 2:
                    return 200;
                case 3:
                    return 800;
                case 4:
                    return 1600;
                case 6:
                    return 20000;
            }
            // 12, m
            return 120000;
        }

        public bool UseDefaultLambda
        {
            get
            {
                return m_usedef;
            }
            set
            {
                m_usedef = value;
            }
            
        }
        public double Lambda
        {
            get
            {
                // Reports 0 while the default is in use, because the value actually applied then
                // depends on the frequency of the next series.
                if (m_usedef)
                    return 0;
                else
                    return m_impl.Lambda;
            }
            set
            {
                // Setting any value, even the current one, turns the default table off.
                m_impl.Lambda = value;
                m_usedef = false;
            }
        }

        public ISASpecification SASpecification
        {
            get { return m_spec; }
            set { m_spec = value; }
        }

        


        private TSData m_s, m_n, m_y;
        private ISASpecification m_spec;
        private bool m_usedef = true;
        private CylaTec.Eco.Cycle.HodrickPrescott m_impl = new CylaTec.Eco.Cycle.HodrickPrescott();
    }
}
