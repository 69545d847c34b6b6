/*
 * Defines an open-ended validity interval and a calendar provider that merges several weighted
 * providers into one. The composite asks each member with a nonzero weight for the same
 * regressors, for both calendar data and holidays, and adds them scaled by that weight. Its
 * dimension follows fixed day-of-week and length-of-period counts, not its members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars {
    /// <summary>
    /// Day.BEG and Day.END mark an unbounded start or end. The default constructor makes a period
    /// open on both sides, which ToString shows as "... - ...".
    /// </summary>
    public class ValidityPeriod : IEquatable<ValidityPeriod> {
        public ValidityPeriod() {
            m_beg = Day.BEG; m_end = Day.END;
        }

        public ValidityPeriod(Day beg, Day end) {
            m_beg = beg; m_end = end;
        }

        public Day Start {
            get {
                return m_beg;
            }
            set {
                m_beg = value;
            }
        }

        public bool IsStartSpecified {
            get {
                return m_beg != Day.BEG;
            }
        }

        public Day End {
            get {
                return m_end;
            }
            set {
                m_end = value;
            }
        }

        public bool IsEndSpecified {
             get {
                return m_end != Day.END;
            }
        }

        public override string ToString()  {
            var sb = new System.Text.StringBuilder();
            if (m_beg == Day.BEG) sb.Append("...");
            else sb.Append(m_beg);
            sb.Append(" - ");
            if (m_end == Day.END) sb.Append("...");
            else sb.Append(m_end);
            return sb.ToString();
        }

        #region Implementation of IEquatable<ValidityPeriod>
        /// <summary>
        /// A null argument counts as equal to a period open on both sides, so Equals(null, new
        /// ValidityPeriod()) returns true.
        /// </summary>
        public bool Equals(ValidityPeriod other) {
            if (other == null) return m_beg == Day.BEG && m_end == Day.END;
            return m_beg.Equals(other.m_beg) && m_end.Equals(other.m_end);
        }

        /// <summary>
        /// Compares references first, then calls Equals on whichever side is not null; when l is
        /// null, r cannot be null here because the reference check failed.
        /// </summary>
        public static bool Equals(ValidityPeriod l, ValidityPeriod r) {
            if (l == r) return true;
            if (l != null) return l.Equals(r);
            return r.Equals(l);
        }
        #endregion

        private Day m_beg;
        private Day m_end;
    }

    public class CompositeCalendarProvider : WeightedItems<ICalendarProvider>, ICalendarProvider, IEquatable<ICalendarProvider> {
        public CompositeCalendarProvider() {}

        #region Implementation of ICalendarProvider
        public void CalendarData(DayOfWeekType dtype,LengthOfPeriodType ltype,TSDomain domain, IList<RC> buffer, int start) {
            int dim = Dim(dtype, ltype);
            if (dim == 0) return;

            int len = domain.Length;

            // Each member writes its output through the columns of tmp held in arr, and sum
            // accumulates tmp times the weight. For example, two members weighted 0.5 each give
            // their average, and a member with zero weight is never called.
            var sum = new Matrix(len,dim);
            var tmp = new Matrix(len,dim);
            var arr = new RC[dim];

            for(int i=0;i<dim;i++) arr[i] = tmp.Column(i);

            foreach(var o in m_items) {
                if(o.Weight != 0) {
                    o.Item.CalendarData(dtype,ltype,domain,arr,0);
                    sum += tmp*o.Weight;
                }
            }
            // Copies the columns of sum in order into buffer[start], buffer[start+1] and so on.
            // The do-while reads the first column before advancing, which needs dim to be at least
            // 1, as checked above.
            var it = sum.Columns();
            do {
                buffer[start+it.Position].Copy(it.Current);
            }while(it.Next());

        }

        /// <summary>
        /// Returns null only when dim is 0. Otherwise it returns the dim columns of tmp, holding
        /// the weighted sum of member holidays, even if no member contributed.
        /// </summary>
        public IList<RC> Holidays(DayOfWeekType dtype, TSDomain domain) {
            int dim = Dim(dtype, LengthOfPeriodType.None);
            if (dim == 0) return null;

            int len = domain.Length;
            var tmp = new Matrix(len,dim);
            var arr = new RC[dim];
            int i;
            for(i=0;i<dim;i++) arr[i]= tmp.Column(i);
            
            foreach(var o in m_items) {
                if(o.Weight != 0) {
                    var h = o.Item.Holidays(dtype,domain);
                    // A member without holidays returns null and adds nothing; otherwise it must
                    // return at least dim holiday columns of the same length as the domain.
                    if (h != null) for(i=0;i<dim;i++) arr[i].AddAY(o.Weight,h[i]);
                }
            }

            return arr;
        }

        /// <summary>
        /// Six columns for trading days, one for working days and none otherwise, plus one for any
        /// length-of-period type but None. TDCount plus LPCount give the same total.
        /// </summary>
        public int Dim(DayOfWeekType dtype, LengthOfPeriodType ltype) {
            int dim = 0;
            switch(dtype) {
                case DayOfWeekType.TradingDays:
                    dim += 6;
                    break;
                case DayOfWeekType.WorkingDays:
                    dim++;
                    break;
            }
            if (ltype != LengthOfPeriodType.None) dim++;
            return dim;
        }

        #region Implementation of IEquatable<ICalendarProvider>
        /// <summary>
        /// Matches items as an unordered collection: each item here must pair with a distinct, not
        /// yet used item of other that has an equal provider and an exactly equal weight. For
        /// example, {A:1, B:2} equals {B:2, A:1}, but {A:1, A:1} does not equal {A:1, B:1}.
        /// </summary>
        public bool Equals(ICalendarProvider other) {
            var that = other as CompositeCalendarProvider;
            if(that == null) return false;
            if(that.m_items.Count != m_items.Count) return false;
            var used = new bool[m_items.Count];
            
            foreach(var i in m_items) {
                int j=0;
                for(;j<used.Length;j++) {
                    var oth = that.m_items[j];
                    if(!used[j] && oth.Item.Equals(i.Item) && oth.Weight == i.Weight) {
                        used[j] = true;
                        break;
                    }
                }
                if(j == used.Length) return false;
            }
            return true;
        }
        #endregion

        public int TDCount(DayOfWeekType type) {
            switch(type) {
                case DayOfWeekType.TradingDays:
                    return 6;
                case DayOfWeekType.WorkingDays:
                    return 1;
                default:
                    return 0;
            }
        }

        public int LPCount(LengthOfPeriodType type) {
            return type == LengthOfPeriodType.None ? 0 : 1;
        }

        public string GetDescription(DayOfWeekType dtype, int idx) {
            return DefaultCalendarProvider.Description(dtype,idx);
        }

        public string GetDescription(LengthOfPeriodType dtype) {
            return DefaultCalendarProvider.Description(dtype);
        }

        #endregion
    }
}
