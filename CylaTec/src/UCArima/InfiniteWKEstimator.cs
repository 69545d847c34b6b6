/*
 * Holds an RFilter and a LinearModel given at construction and exposes both read-only, with no
 * computation of its own.
 */
using CylaTec.Arima.Estimation;
using CylaTec.Arima;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.UCArima
{
    public class InfiniteWKEstimator
    {
        public InfiniteWKEstimator(RFilter filter, LinearModel model)
        {
            m_filter = filter;
            m_model = model;
        }
        public LinearModel Model
        {
            get { return m_model; }
        }
        public RFilter Filter
        {
            get { return m_filter; }
        }

        LinearModel m_model;
        RFilter m_filter;
    }
}
