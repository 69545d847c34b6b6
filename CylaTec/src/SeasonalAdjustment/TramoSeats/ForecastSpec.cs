/*
 * Holds two forecast options, a prediction count and a log flag, which start at 0 and false. A
 * spec with those starting values counts as default, and both Equals methods treat a null spec as
 * equal to any default spec. Clone is a memberwise copy of the two value fields.
 */
using System;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public class ForecastSpec : ICloneable, IEquatable<ForecastSpec>
    {
        private int m_npred = 0;
        private bool m_logn = false;

        public ForecastSpec()
        {}

        public int NPred
        {
            get
            {
                return m_npred;
            }
            set
            {
                m_npred = value;
            }
        }

        public bool LogN
        {
            get
            {
                return m_logn;
            }
            set
            {
                m_logn = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return m_npred == 0 && m_logn == false;
            }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// A null argument matches only when this spec is default, so a spec with NPred 0 and LogN
        /// false equals null.
        /// </summary>
        public bool Equals(ForecastSpec other)
        {
            if (other == null)
                return this.IsDefault;
            return (m_npred == other.m_npred && m_logn == other.m_logn);
        }

        /// <summary>
        /// Reference equality settles identical or doubly null arguments; if only l is null, the
        /// call is turned round so that r.Equals(null) returns r.IsDefault, which keeps the result
        /// symmetric.
        /// </summary>
        public static bool Equals(ForecastSpec l, ForecastSpec r)
        {
            if (l == r)
                return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }
    }
}
