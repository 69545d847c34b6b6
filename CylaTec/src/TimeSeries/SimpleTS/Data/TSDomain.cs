using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    /// <summary>
    /// Defines a set of periods in a Time Series.
    /// </summary>
    /// <remarks>
    /// New domains are always based on the frequency and the identifier
    /// for the initial period.
    /// </remarks>
    public class TSDomain : IEquatable<TSDomain>, IEnumerable<TSPeriod>
    {
        /// <summary>
        /// Id of the first period. Positions are computed as m_beg + index, so consecutive periods
        /// of one frequency have consecutive ids.
        /// </summary>
        int       m_beg;
        int       m_c;
        int       m_freq = 12;  // defaults to monthly.

        /// <summary>
        /// Gives an empty monthly domain: frequency 12, first id 0, length 0.
        /// </summary>
        public TSDomain()
        {
        }

        /// <summary>
        /// Create a new domain from a frequency, the first year and period, and a count.
        /// </summary>
        /// <param name="freq"></param>
        /// <param name="firstyear"></param>
        /// <param name="firstperiod"></param>
        /// <param name="count"></param>
        public TSDomain( int freq, int firstyear, int firstperiod, int count )
        {
            TSPeriod.CheckFrequency( freq );

            m_freq = freq;
            m_beg  = TSPeriod.CalcId( freq, firstyear, firstperiod );
            m_c    = count;
        }

        internal TSDomain( int freq, int beg, int count )
        {
            TSPeriod.CheckFrequency( freq );

            m_freq = freq;
            m_beg  = beg;
            m_c    = count;
        }

        /// <summary>
        /// Create a new domain given a start point and a count,
        /// using the frequency of the start point.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        public TSDomain( TSPeriod start, int count )
        {
            m_freq = start.Frequency;
            m_beg  = start.Id;
            m_c    = count;
        }

        public TSDomain( TSDomain domain )
        {
            m_beg  = domain.m_beg;
            m_freq = domain.m_freq;
            m_c    = domain.m_c;
        }

        #region IEquatable<TSDomain> Members

        public bool Equals( TSDomain other )
        {
            if( other == null )
            {
                return false;
            }

            return ( m_freq == other.m_freq && m_beg == other.m_beg && m_c == other.m_c );
        }

        #endregion

        public override bool Equals( object obj )
        {
            TSDomain d = obj as TSDomain;

            if( d == null )
            {
                return false;
            }

            return ( Equals( d ) );
        }

        /// <summary>
        /// Both sides are cast to object so the null checks compare references instead of calling
        /// this operator again.
        /// </summary>
        public static bool operator ==( TSDomain l, TSDomain r )
        {
            object o1 = l;
            object o2 = r;

            if( o1 == o2 )
            {
                return ( true );
            }

            if( o1 == null && o2 != null )
            {
                return ( false );
            }
            if( o2 == null && o1 != null )
            {
                return ( false );
            }

            return ( l.Equals( r ) );
        }

        public static bool operator !=( TSDomain l, TSDomain r )
        {
            return ( !( l == r ) );
        }

        /// <summary>
        /// Returns the hash code as a function of m_freq,m_beg,m_c.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal domains give equal sums; unequal ones may collide, as with (12, 5, 7) and (12,
            // 7, 5).
            return ( m_freq.GetHashCode() + m_beg.GetHashCode() + m_c.GetHashCode() );
        }

        public int Length
        {
            get
            {
                return ( m_c );
            }
        }

        /// <summary>
        /// Return the frequency of each period in the domain.
        /// </summary>
        public int Frequency
        {
            get
            {
                return ( m_freq );
            }
        }

        /// <summary>
        /// Return the date for the given index.
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public TSPeriod this[ int idx ]
        {
            // idx is not range checked, so -1 or Length return periods outside the domain.
            get
            {
                return ( new TSPeriod( m_freq, m_beg + idx ) );
            }
        }

        /// <summary>
        /// Returns the first period in the domain.
        /// </summary>
        public TSPeriod Start
        {
            get
            {
                return ( new TSPeriod( m_freq, m_beg ) );
            }
        }

        /// <summary>
        /// The last period in the domain.
        /// </summary>
        public TSPeriod LastPeriod
        {
            // On an empty domain this is the period just before Start.
            get
            {
                return ( new TSPeriod( m_freq, m_beg + m_c-1 ) );
            }
        }

        /// <summary>
        /// Return the first period not in this domain; i.e.,
        /// the period after the last period in this domain.
        /// </summary>
        public TSPeriod End
        {
            get
            {
                return ( new TSPeriod( m_freq, m_beg + m_c ) );
            }
        }

        public object Clone()
        {
            return new TSDomain( m_freq, m_beg, m_c );
        }

        /// <summary>
        /// nbefore and nafter count the periods cut from the front and back. For example, 12
        /// periods with Excluding N0=2, N1=3 start 2 later and keep 7.
        /// </summary>
        public TSDomain Select( TSPeriodSelector ps )
        {
            int nbefore = 0;
            int nafter = 0;

            TSPeriodSelectionType t = ps.Type;
            if( t == TSPeriodSelectionType.None )
            {
                nbefore = m_c;
            }
            else if( t == TSPeriodSelectionType.First )
            {
                int n0 = ps.N0;
                // Keeps the first N0 periods by cutting the rest from the end.
                nafter = m_c - n0;
            }
            else if( t == TSPeriodSelectionType.Last )
            {
                int n1 = ps.N1;
                nbefore = m_c - n1;
            }
            else if( t == TSPeriodSelectionType.Excluding )
            {
                nbefore = ps.N0;
                nafter = ps.N1;
            }
            else
            {
                if( t == TSPeriodSelectionType.From || t == TSPeriodSelectionType.Between )
                {
                    Day d0 = ps.D0;

                    TSPeriod tp = new TSPeriod( m_freq );
                    tp.Set( d0 );

                    // Position of the period holding d0. If it is negative, d0 falls before the
                    // domain and nothing is cut from the front.
                    int dbeg_idx = tp.Id - m_beg;
                    if( dbeg_idx >= m_c )
                    {
                        nbefore = m_c;
                    }
                    else if( dbeg_idx >= 0 )
                    {
                        // A period that starts before d0 is only partly covered, so it is dropped
                        // as well.
                        if( tp.FirstDay < d0 )
                        {
                            nbefore = dbeg_idx + 1;
                        }
                        else
                        {
                            nbefore = dbeg_idx;
                        }
                    }
                }

                if( t == TSPeriodSelectionType.To || t == TSPeriodSelectionType.Between )
                {
                    Day d1 = ps.D1;

                    TSPeriod tp = new TSPeriod( m_freq );
                    tp.Set( d1 );

                    int dend_idx = tp.Id - m_beg;
                    // If the position is m_c or more, d1 falls after the domain and nothing is cut
                    // from the end.
                    if( dend_idx < 0 )       // totally below the range.
                    {
                        nafter = m_c;
                    }
                    else if( dend_idx < m_c )
                    {
                        // A period that ends after d1 is only partly covered, so it is dropped as
                        // well.
                        if( tp.LastDay > d1 )
                        {
                            nafter = m_c - dend_idx;
                        }
                        else
                        {
                            nafter = m_c - dend_idx - 1;
                        }
                    }
                }
            }

            // Clamping covers counts larger than the domain, such as First with N0 > m_c, which
            // makes nafter negative. Cuts that overlap, such as Excluding with N0 + N1 > m_c, give
            // an empty domain.
            if( nbefore < 0 )
            {
                nbefore = 0;
            }

            if( nafter < 0 )
            {
                nafter = 0;
            }

            return new TSDomain( m_freq, m_beg + nbefore, Math.Max( 0, m_c - nbefore - nafter ) );
        }

        /// <summary>
        /// Move this domain along the x axis by nperiods.
        /// </summary>
        /// <param name="nperiods"></param>
        public void Move( int nperiods )
        {
            // Changes this instance, unlike + and -, which return new domains. Because m_beg feeds
            // Equals and GetHashCode, a domain moved while used as a hash key can no longer be
            // found.
            m_beg += nperiods;
        }

        public static TSDomain operator +( TSDomain domain, int np )
        {
            return ( new TSDomain( domain.m_freq, domain.m_beg + np, domain.m_c ) );
        }

        public static TSDomain operator -( TSDomain domain, int np )
        {
            return ( new TSDomain( domain.m_freq, domain.m_beg - np, domain.m_c ) );
        }

        /// <summary>
        /// Grow or shrink the receiver before and after, depending on sign and magnitude of parameters.
        /// </summary>
        /// <param name="nbefore">A positive value to grow before, a negative value to shrink.</param>
        /// <param name="nafter">A positive value to grow after, a negative value to shrink.</param>
        /// <remark>
        /// Negative cnt will always use zero.
        /// </remark>
        /// <returns>The new domain.</returns>
        public TSDomain Extend( int nbefore, int nafter )
        {
            // The length is floored at 0, but the start still shifts. For example, with 5 periods,
            // Extend(-2, -1) starts 2 later and keeps 2; Extend(2, 0) starts 2 earlier and has 7.
            int esize = Math.Max( 0, m_c + nbefore + nafter );
            return new TSDomain( m_freq, m_beg - nbefore, esize );
        }

        public TSDomain Intersection( TSDomain d )
        {
            // Uses operator ==, so an equal domain that is a different object also returns this. d
            // must not be null, since d.m_freq is read next.
            if( d == this )
            {
                return this;
            }

            if( d.m_freq != m_freq )
            {
                return null;
            }

            int c  = m_c;
            int c2 = d.m_c;

            int b  = m_beg;
            int b2 = d.m_beg;

            // e and e2 are exclusive ends, one past the last period.
            int e  = b  + c;
            int e2 = b2 + c2;

            // The later start and the earlier end. For example, ids 10..14 and 12..21 give start
            // 12, end 15 and length 3. Disjoint domains give length 0.
            int mb = ( b <= b2 ) ? b2 : b;
            int me = ( e >= e2 ) ? e2 : e;

            return new TSDomain( m_freq, mb, Math.Max( 0, me - mb ) );
        }

        /// <summary>
        /// Calculate the union of this domain and the specified domain.
        /// </summary>
        /// <remarks>
        /// The domains must have the same frequency to produce a valid union.
        /// </remarks>
        /// <param name="d">The domain to union with the receiver.</param>
        /// <returns>The new domain if possible; else null.</returns>
        public TSDomain Union( TSDomain d )
        {
            if( d == this )
            {
                return this;
            }

            if( d.m_freq != m_freq )
            {
                return null;
            }

            int c  = m_c;
            int c2 = d.m_c;

            int b  = m_beg;
            int b2 = d.m_beg;

            int e  = b  + c;
            int e2 = b2 + c2;

            // The earlier start and the later end, so any gap is included. For example, ids 0..2
            // and 10..11 give ids 0..11, length 12.
            int mb = ( b <= b2 ) ? b : b2;
            int me = ( e >= e2 ) ? e : e2;

            return new TSDomain( m_freq, mb, me - mb );
        }

        /// <summary>
        /// Search for the position in this domain of the given day.
        /// </summary>
        /// <param name="day">The day we care about.</param>
        /// <returns>
        /// -1 if the day is not part of the domain;
        /// otherwise, the index representing the position of the day.
        /// </returns>
        public int Search( Day day )
        {
            // Maps the day to the period of this domain's frequency that contains it.
            TSPeriod t = new TSPeriod( m_freq );
            t.Set( day );
            return Search( t );
        }

        public int Search( TSPeriod p )
        {
            // Periods of another frequency are never found, even if their dates overlap.
            if( p.Frequency != m_freq )
            {
                return ( -1 );
            }

            int idx = p.Id;

            idx -= m_beg;

            if( idx < 0 || idx >= m_c )
            {
                return ( -1 );                          // not found in domain.
            }
            return ( idx );
        }

        // Shrink the domain; remove the first and last periods.
        public TSDomain Drop( int nfirst, int nlast )   // returns the new domain...
        {
            return ( Extend( -nfirst, -nlast ) );
        }

        internal int FirstId
        {
            get
            {
                return ( m_beg );
            }
        }
        
        // traversal of a TSDomain will give you the TSPeriods...
        public IEnumerator<TSPeriod> GetEnumerator()
        {
            return ( new TSPeriodIterator( this ) );
        }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ( new TSPeriodIterator( this ) );
        }

        private class TSPeriodIterator : IEnumerator<TSPeriod>
        {
            TSDomain m_dom;
            /// <summary>
            /// Starts before the first period, so MoveNext must be called before Current.
            /// </summary>
            int      m_cur = -1;

            internal TSPeriodIterator( TSDomain domain )
            {
                m_dom = domain;
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return ( Current );
                }
            }

            public TSPeriod Current
            {
                get
                {
                    // Reads the domain each time, so a Move during enumeration shifts the periods
                    // returned.
                    return ( m_dom[ m_cur ] );
                }
            }

            public bool MoveNext()
            {
                m_cur++;
                return ( m_cur < m_dom.Length );
            }

            public void Reset()
            {
                m_cur = -1;
            }

            public void Dispose()
            {
                return;
            }
        }
    }
}
