/*
 * Gathers TRAMO regression output from unmanaged buffers of doubles keyed by entry code:
 * regression coefficients with t-statistics, missing-value estimates with their positions and
 * standard errors, and the interpolated series with its forecasts. Arrays are sized by the
 * incoming size and filled by index, so each value and its matching statistic land in the same
 * element. The parameter sz is the observed series length and is used only to split the
 * interpolated buffer.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net {
    class Regression {
        private Coeff[] m_regs;
        private Missing[] m_missings;
        private double[] m_interpolated;
        private double [] m_fcast;
        private double[] m_fcastse;

        internal Regression() { 
        }
        internal int RegsCount { get { return m_regs != null ? m_regs.Length : 0; } }
        internal Coeff RegCoeff( int idx ) {
            return m_regs[idx];
        }

        internal int MissingsCount { get { return m_missings != null ? m_missings.Length : 0; } }
        internal Missing MissingEstimate( int idx ) {
            return m_missings[idx];
        }

        internal double[] InterpolatedSeries { get { return m_interpolated; } }
        internal double[] Forecast { get { return m_fcast; } }
        internal double[] ForecastErrors { get { return m_fcastse; } }
        internal unsafe bool rentry( int sz, EntryCode code, double* buffer, int size ) {
            switch( code ) {
                case EntryCode.TramoForecastSE:
                    m_fcastse = Results.Copy( buffer, size );
                    return false;
                case EntryCode.RInterpTransformedVal:
                    allocn( size );
                    // j walks down from the last element while i only counts, so buffer[j] still
                    // goes to missing value j.
                    for( int i = 0, j = size - 1; i < size; ++i, --j ) {
                        m_missings[j].val = buffer[j];
                    }
                    return true;
                case EntryCode.RInterpSE:
                    allocn( size );
                    // The standard errors are written in the same order as the values: buffer[0]
                    // goes to the first missing value.
                    for( int i = 0, j = size - 1; i < size; ++i, --j ) {
                        m_missings[i].se = buffer[i];
                    }
                    return true;
                case EntryCode.InterpPos:
                    allocn( size );
                    for( int i = 0; i < size; ++i ) {
                        // Positions arrive 1-based and are stored 0-based.
                        m_missings[i].pos = (int) buffer[i] - 1;
                    }
                    return true;
                case EntryCode.InterpolatedSeries:
                    // The first sz values are the series, and any extra values are forecasts. For
                    // example, sz = 100 and size = 112 give 12 forecasts read from buffer + 100.
                    m_interpolated = Results.Copy( buffer, sz );
                    if( size > sz )
                        m_fcast = Results.Copy( buffer + sz, size - sz );
                    
                    return true;
                case EntryCode.RegsVal:
                    allocr( size );
                    for( int i = 0; i < size; ++i ) {
                        m_regs[i].val = buffer[i];
                    }
                    return true;
                case EntryCode.RegsTVal:
                    allocr( size );
                    for( int i = 0; i < size; ++i ) {
                        m_regs[i].tstat = buffer[i];
                    }
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Both allocators follow the same rule: a non-positive count drops the array, an equal
        /// length keeps it along with the values already stored, and any other length allocates a
        /// new one.
        /// </summary>
        void allocn( int n ) {
            if( n <= 0 ) {
                m_missings = null;
                return;
            }
            if( m_missings == null || m_missings.Length != n )
                m_missings = new Missing[n];
        }
        void allocr( int n ) {
            if( n <= 0 ) {
                m_regs = null;
                return;
            }
            if( m_regs == null || m_regs.Length != n )
                m_regs = new Coeff[n];
        }
    }
}
