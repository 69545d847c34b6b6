using System ;
using CylaTec.TimeSeries.SimpleTS.Regression ;
using CylaTec.TimeSeries.SimpleTS.Data ;
using CylaTec.TimeSeries ;
using CylaTec.Information ;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    /// <summary>
    /// contains all information about the outliers requested, including the calendar effects
    /// </summary>
    [Serializable()]
    public class OutlierSpec :  ICloneable, IEquatable<OutlierSpec>
    {
        #region default constants
        public const double DEF_TCRATE = 0.7 ;
        public const double DEF_VA = 4 ;
        #endregion
        #region members
        double m_defcv ;
        int    m_lsrun ;
        /// <summary>
        /// The transitory change rate starts at DEF_TCRATE, so IsDefault can hold for a fresh
        /// instance.
        /// </summary>
        double       m_tc = DEF_TCRATE ;
        TSPeriodSelector m_span = new TSPeriodSelector () ;
        OutliersDetectionMethod m_method ;
        List<SingleOutlierSpec> m_types = new List<SingleOutlierSpec>() ;
        #endregion
        public OutlierSpec ()
        {
        }

        public OutlierSpec(OutlierSpec spec)
        {
            m_lsrun = spec.m_lsrun;
            m_method = spec.m_method;
            m_defcv = spec.m_defcv;
            m_tc = spec.m_tc;
            // Copies the span and each single spec, so the clone shares no mutable state with the
            // source.
            if (spec.m_span != null)
                m_span = new TSPeriodSelector(spec.m_span);
            foreach (SingleOutlierSpec s in spec.m_types)
                m_types.Add((SingleOutlierSpec)s.Clone());
        }

        #region types
        /// <summary>
        /// returns an array of type requested as input or ouput by the outliers spec
        /// </summary>
        public int TypesCount
        {
            get { return m_types.Count; }
        }
        /// <summary>
        /// returns or stores the types accepted for automatic detection.
        /// </summary>
        public SingleOutlierSpec[] Types
        {
            // An empty list is returned as null, not as an empty array.
            get { return m_types.Count == 0 ? null : m_types.ToArray(); }
            set
            {
                m_types.Clear();
                if (value != null)
                    foreach (SingleOutlierSpec s in value)
                        m_types.Add(s) ;
            }
        }
        /// <summary>
        /// clears the type
        /// </summary>
        public void ClearTypes ()
        {
            m_types.Clear ();
        }
        /// <summary>
        /// adds a type to the accepted list of types for automatic outliers detection, default critical values.
        /// </summary>
        /// <param name="type">the type to add to the list or to modify</param>
        public void Add(OutlierType type)
        {
            SingleOutlierSpec so = new SingleOutlierSpec();
            // The new type takes the current default critical value; if the type is already
            // present, only its critical value is replaced.
            so.CriticalValue = m_defcv;
            so.Type = type;
            Add(so);
        }
        /// <summary>
        /// adds a single spec, or replace the critical value.
        /// </summary>
        /// <param name="spec">the spec to insert</param>
        public void Add(SingleOutlierSpec spec)
        {
            // The list holds at most one spec per outlier type: adding a duplicate type updates
            // the existing spec and keeps its object.
            foreach (SingleOutlierSpec testso in m_types)
                if (testso.Type == spec.Type)
                {
                    testso.CriticalValue = spec.CriticalValue;
                    return;
                }

            m_types.Add(spec);
        }
        /// <summary>
        /// searches for a type of outlier
        /// </summary>
        /// <param name="type">the type to search for</param>
        /// <returns>the single spec, or null if not found</returns>
        public SingleOutlierSpec Search(OutlierType type)
        {
            foreach (SingleOutlierSpec so in m_types)
                if (so.Type == type)
                    return so ;
            return null;
        }
        /// <summary>
        /// removes a type from the list of accepted asked and detected
        /// </summary>
        /// <param name="type">the type to remove</param>
        public void Remove (OutlierType type)
        {
            foreach (SingleOutlierSpec so in m_types)
                if (so.Type == type)
                {
                    // Only the first match is removed, and the loop breaks at once so that the
                    // enumerator is not used after the list changes.
                    m_types.Remove (so) ;
                    break ;
                }
        }
        #endregion

        /// <summary>
        /// the minimum number of obs for automatic detection of obs
        /// </summary>
        public int LSRun
        {
            get { return m_lsrun; }
            set { m_lsrun = value; }
        }
        /// <summary>
        /// the method used for detection of outliers
        /// </summary>
        public OutliersDetectionMethod Method
        {
            get { return m_method; }
            set { m_method = value; }
        }
        /// <summary>
        /// the selection for the span used for outlier detection and computation. if null, usually means all. By default, all the series is searched for.
        /// </summary>
        public TSPeriodSelector Span
        {
            get { return m_span; }
            set 
            {
                // Null does not clear the span; it resets the existing selector to all periods.
                if (value == null)
                    m_span.All() ;
                else
                    m_span = value; 
            }
        }
        /// <summary>
        /// the transitory change rate, for monthly series only (0.7 by default)
        /// </summary>
        public double MonthlyTCRate
        {
            get { return m_tc; }
            set { m_tc = value; }
        }
        /// <summary>
        /// the default critical value for the outlier types
        /// </summary>
        public double DefaultCriticalValue
        {
            get { return m_defcv ; }
            set 
            { 
                // Setting the default also overwrites the critical value of every type already in
                // the list.
                m_defcv = value;
                foreach (SingleOutlierSpec so in m_types)
                    so.CriticalValue = value;
            }
        }
        /// <summary>
        /// returns true if and only if the specs has defaults values, in order not to be stored in spec files.
        /// </summary>
        public bool IsDefault
        {
            // m_span is set by every constructor and the Span setter never stores null, so the
            // span is compared with a freshly built selector covering all periods.
            get { return m_tc == DEF_TCRATE && TSPeriodSelector.Equals(m_span, new TSPeriodSelector()) && m_types.Count == 0 && m_method == OutliersDetectionMethod.AddOne; }
        }
        
        #region ICloneable Members
        /// <summary>
        /// deep clone of the object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new OutlierSpec(this);
        }

        #endregion
        #region IEquatable<OutlierSpec> Members

        public bool Equals(OutlierSpec other)
        {
            // A null other counts as equal when this spec has no types.
            if (other == null)
                return m_types.Count == 0;
            return m_defcv == other.m_defcv
                && m_lsrun == other.m_lsrun
                && m_method == other.m_method
                && TSPeriodSelector.Equals(m_span, other.m_span)
                && m_tc == other.m_tc
                && SingleOutlierSpec.Equals((IList<SingleOutlierSpec>)m_types, (IList<SingleOutlierSpec>)other.m_types);
        }

        public static bool Equals(OutlierSpec l, OutlierSpec r)
        {
            if (Object.ReferenceEquals(l, r))
                return true;
            if (l != null)
                return l.Equals(r);
            // Here l is null and r is not, so the call goes through r.Equals(null), which is true
            // only when r has no types.
            return r.Equals(l);
        }
        #endregion
    } // class OutlierSpec
} // namespace
