/*
 * Holds Easter and trading-day regression results read from an unmanaged buffer of doubles, one
 * entry code per rentry call. Trading-day values and t-statistics share one array, so the two
 * codes may arrive in either order and fill the same elements when their sizes agree.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net {
    internal class Calendar {
        private bool m_beaster;
        Coeff m_easter;
        Coeff[] m_td;

        internal Calendar() { 
        }

        internal bool HasEaster {get { return m_beaster; }}
        internal int TDCount { get { return m_td != null ? m_td.Length : 0; } }
        internal Coeff Easter { get { return m_easter; } }
        internal Coeff TD( int td ) {
            return m_td[td];
        }
        /// <summary>
        /// Keeps the current array when its length already matches, so values stored by an earlier
        /// code survive. A count of zero or less drops the array, which makes TDCount 0 and makes
        /// TD throw.
        /// </summary>
        void alloctd( int n ) {
            if( n <= 0 ) {
                m_td = null;
                return;
            }
            if( m_td == null || m_td.Length != n )
                m_td = new Coeff[n];
        }
        internal unsafe bool rentry( EntryCode code, double* buffer, int size ) {
            switch( code ) {

                case EntryCode.NEaster:
                    // Any nonzero double counts as true.
                    m_beaster = (0.0 != (*buffer));
                    return true;
                case EntryCode.NTD:
                    alloctd( (int) (*buffer) );
                    return true;
                case EntryCode.EasterVal:
                    m_easter.val = *buffer;
                    return true;
                case EntryCode.EasterTstat:
                    m_easter.tstat = *buffer;
                    return true;
                case EntryCode.TDVal:
                    alloctd( size );
                    for( int i = 0; i < size; ++i )
                        m_td[i].val = buffer[i];
                    return true;
                case EntryCode.TDTstat:
                    alloctd( size );
                    for( int i = 0; i < size; ++i )
                        m_td[i].tstat = buffer[i];
                    return true;
                // Returning false tells the caller this code was not consumed here.
                default:
                    return false;
            }
        }
    }
}
