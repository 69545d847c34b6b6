/*
 * Collects detected outliers from an unmanaged buffer of doubles, one entry code per call: a
 * count, then per-outlier positions, coefficients, t-statistics and types. Each code writes into
 * the same Outlier objects by index. Because every code resizes only when its size differs, codes
 * with matching sizes complete one another in any order.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net {
    class Outlier {
        public Outlier() { }
        internal OutlierType Type;
        internal int Position;
        internal Coeff Coefficient;
    }

    class Outliers {
        private Outlier[] m_outliers;
        internal Outliers() { }
        internal int Count { get { return m_outliers != null ? m_outliers.Length : 0; } }
        /// <summary>
        /// Exposes the internal array itself, which is null when no outliers are held.
        /// </summary>
        internal IList<Outlier> List { get { return m_outliers; } }

        private void alloc( int n ) {
            if( n == 0 ) {
                m_outliers = null;
                return;
            }

            // A new array of a class type holds only nulls, so it is filled with fresh Outlier
            // objects; without them the field writes in rentry would fail.
            if( m_outliers == null || m_outliers.Length != n ) {
                m_outliers = new Outlier[n];
                for( int i = 0; i < n; ++i ) {
                    m_outliers[i] = new Outlier();
                }
            }
        }

        internal unsafe bool rentry( EntryCode code, double* buffer, int size ) {
            switch( code ) {
                case EntryCode.NOutliers:
                    alloc( (int) (*buffer) );
                    return true;
                case EntryCode.OutliersPos:
                    alloc( size );
                    for( int i = 0; i < size; ++i ) {
                        // Buffer positions are 1-based and are stored 0-based, so a 1 becomes 0.
                        m_outliers[i].Position = (int) buffer[i] - 1;
                    }
                    return true;
                case EntryCode.OutliersVal:
                    alloc( size );
                    for( int i = 0; i < size; ++i ) {
                        m_outliers[i].Coefficient.val = buffer[i];
                    }
                    return true;
                case EntryCode.OutliersTstat:
                    alloc( size );
                    for( int i = 0; i < size; ++i ) {
                        m_outliers[i].Coefficient.tstat = buffer[i];
                    }
                    return true;
                case EntryCode.OutliersType:
                    alloc( size );
                    for( int i = 0; i < size; ++i ) {
                        // The double is converted straight to the enum value.
                        m_outliers[i].Type = (OutlierType) buffer[i];
                    }
                    return true;
                default:
                    return false;
            }
        }
    }

}
