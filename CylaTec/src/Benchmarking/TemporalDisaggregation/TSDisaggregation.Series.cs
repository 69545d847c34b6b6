using CylaTec.Data;
using CylaTec.Ssf;
using CylaTec.Benchmarking.Ssf;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    public partial class TSDisaggregation<S>
    {
        /// <summary>
        /// Sums and averages: the estimated model is wrapped in the cumulating Disaggregation
        /// model (and in XSsf for the cumulated regressors) and smoothed on the whole
        /// high-frequency domain. The series is the smoothed signal plus the regression effects.
        /// </summary>
        private void CalcSmoothedSeries() {
            Disaggregation<S> des = new Disaggregation<S>( m_data.FRatio, m_ssfrslt);
            SubMatrix ex = EX(true);
            ISsf ssf = ex == null ? (ISsf)des : new XSsf<Disaggregation<S>>( des, ex);
            CalcSeries( ssf, 1);
        }

        /// <summary>
        /// Point values (first, last...): the estimated model (with the regressors in XSsf) is
        /// smoothed directly.
        /// </summary>
        private void CalcInterpolatedSeries() {
            SubMatrix ex = EX(true);
            ISsf ssf = ex == null ? (ISsf)m_ssfrslt : new XSsf<S>( m_ssfrslt, ex);
            CalcSeries( ssf, 0);
        }

        /// <summary>
        /// The high-frequency value at t is z(t)'a(t), where z(t) holds the measurement of the
        /// underlying model (starting at offset in the state) and the regressors at t. The smoothed
        /// variances are those of the unit-variance model, so they are scaled by the estimated sigma^2.
        /// </summary>
        private void CalcSeries( ISsf ssf, int offset) {
            SsfData data = new SsfData( m_data.hY, null);
            int n = m_data.hDom.Length;
            SmoothingResults sr;
            if( m_calcVar || m_nodsmoother) {
                Smoother sm = new Smoother();
                sm.Ssf = ssf;
                sm.CalcVar = m_calcVar;
                sr = new SmoothingResults( true, m_calcVar);
                if( !sm.Process( data, sr)) {
                    m_yl = null;
                    m_vyl = null;
                    return;
                }
            }
            else {
                DisturbanceSmoother dsm = new DisturbanceSmoother();
                dsm.Ssf = ssf;
                if( !dsm.Process( data)) {
                    m_yl = null;
                    m_vyl = null;
                    return;
                }
                sr = dsm.CalcSmoothedStates();
            }

            int r = ssf.StateDim;
            int ms = m_ssfrslt.StateDim;
            SubMatrix x = m_data.hX == null ? null : m_data.hX.SubMatrix();
            m_yl = new double[n];
            m_vyl = m_calcVar ? new double[n] : null;
            RC z = new RC(r);
            for( int t=0; t<n; t++) {
                z.Set(0);
                m_ssfrslt.Z( t, z.Range( offset, offset+ms));
                if( x != null)
                    z.Range( offset+ms, r).Copy( x.Row(t));
                m_yl[t] = sr.A(t).Dot(z);
                if( m_vyl != null)
                    m_vyl[t] = sr.ZVariance( t, z) * m_ll.Sigma;
            }
        }
    }
}
