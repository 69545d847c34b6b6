/*
 * Orders list-view rows, or series directly, by one piece of series information chosen at
 * construction: name, source or identifier from the moniker as strings, or frequency, start, end
 * or length from the series data. The non-generic IComparer entry unwraps each ListViewItem's Tag
 * as a TS and passes it to the public Compare, so an instance can be installed as a ListView
 * sorter. Missing strings and missing data both sort last in ascending order. The whole result is
 * negated for descending order, which puts them first.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace NPrileRix
{
    public class TSItemComparer : IComparer
    {
        #region members

        bool m_ascending;
        /// <summary>
        /// The kind of information compared; any value without a case in Compare makes every pair
        /// compare equal.
        /// </summary>
        TSInfoType m_criterion;
        #endregion

        public TSItemComparer(TSInfoType info, bool ascending)
        {
            m_criterion = info;
            m_ascending = ascending;            
        }

        #region IComparer Members

        int IComparer.Compare(object x, object y)
        {
            ListViewItem xi = x as ListViewItem;
            ListViewItem yi = y as ListViewItem;
            
            TS xts = xi.Tag as TS;
            TS yts = yi.Tag as TS;
            return Compare(xts, yts);            
        }

        /// <summary>
        /// Null-aware string ordering: with l = "A" and r = null the result is -1, so a missing
        /// string sorts after a present one. Two nulls are equal; otherwise string.CompareTo
        /// decides.
        /// </summary>
        private int Compare(string l, string r)
        {
            if (l == null && r == null)
                return 0;
            if (r == null)
                return -1;
            if (l == null)
                return 1;
            return (l.CompareTo(r));
        }

        public int Compare(TS x, TS y)
        {
            int res = 0;
            switch (m_criterion)
            {
                case TSInfoType.Name:
                    res = Compare(x.Moniker.Name, y.Moniker.Name);
                    break;
                case TSInfoType.Source:
                    res = Compare(x.Moniker.Source, y.Moniker.Source);
                    break;
                case TSInfoType.Identifier:
                    res = Compare(x.Moniker.Id, y.Moniker.Id);
                    break;
                case TSInfoType.Frequency:
                    // When either series has no data, a series without data sorts after one with
                    // data, as null strings do.
                    if (x.TSData == null || y.TSData==null)
                    {
                        // With only x lacking data, res = 1 - 0 = 1 and x goes after y; with both
                        // lacking, 1 - 1 = 0.
                        res = (x.TSData == null ? 1 : 0) - (y.TSData == null ? 1 : 0);
                        break;
                    }
                    int ixf = x.TSData.Frequency;
                    res = (ixf.CompareTo(y.TSData.Frequency));
                    break;
                case TSInfoType.Start:
                    if (x.TSData == null || y.TSData == null)
                    {
                        res = (x.TSData == null ? 1 : 0) - (y.TSData == null ? 1 : 0);
                        break;
                    }
                    // Start and end are compared by the first day of their period, so two series
                    // whose end falls in the same period compare equal.
                    CylaTec.TimeSeries.Day xday = x.TSData.Start.FirstDay;                    
                    res = (xday.CompareTo(y.TSData.Start.FirstDay));
                    break;
                case TSInfoType.End:
                    if (x.TSData == null || y.TSData == null)
                    {
                        res = (x.TSData == null ? 1 : 0) - (y.TSData == null ? 1 : 0);
                        break;
                    }
                    res = x.TSData.End.FirstDay.CompareTo(y.TSData.End.FirstDay);                    
                    break;
                case TSInfoType.Length:
                    if (x.TSData == null || y.TSData == null)
                    {
                        res = (x.TSData == null ? 1 : 0) - (y.TSData == null ? 1 : 0);
                        break;
                    }
                    res = (x.TSData.Length.CompareTo(y.TSData.Length));
                    break;                
                default:
                    res = 0;
                    break;
            }
            // Negating flips every case, including the null rules: a missing value that gave 1
            // ascending gives -1 and comes first when descending.
            if (m_ascending)
                return res;
            return -res;            
        }
        #endregion
    }
}
