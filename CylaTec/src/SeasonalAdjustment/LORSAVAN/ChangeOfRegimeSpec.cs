/*
 * Holds a change-of-regime specification as a type and a date, with field-by-field cloning and
 * equality over both values.
 */
using System;
using System.Xml.Serialization;

using CylaTec.TimeSeries;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    /// <summary>
    /// Encapsulates the specification of a change of regime dummy variable in terms
    /// of its occurrence date.
    /// </summary>
    [Serializable]
    public class ChangeOfRegimeSpec : ICloneable, IEquatable<ChangeOfRegimeSpec>
    {
        private LORSAVANChangeOfRegimeType m_type;
        private Day m_date;

        /// <summary>Constructor</summary>
        public ChangeOfRegimeSpec() { }

        public LORSAVANChangeOfRegimeType Type {
            get { return m_type; }
            set { m_type = value; }
        }

        public Day Date {
            get { return m_date; }
            set { m_date = value; }
        }

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>The copy</returns>
        public object Clone()
        {
            ChangeOfRegimeSpec that = new ChangeOfRegimeSpec();
            that.m_type = this.m_type;
            that.m_date = this.m_date;
            return that;
        }

        #region IEquatable<ChangeOfRegimeSpec> Members

        /// <summary>
        /// Compares both date and type; other must be non-null, because its fields are read without
        /// a check.
        /// </summary>
        public bool Equals(ChangeOfRegimeSpec other)
        {
            return this.m_date.Equals(other.m_date) && this.m_type == other.m_type;
        }

        /// <summary>
        /// Handles identity and nulls first: the same reference or two nulls give true, and exactly
        /// one null gives false. Otherwise the instance Equals decides.
        /// </summary>
        public static bool Equals(ChangeOfRegimeSpec l, ChangeOfRegimeSpec r)
        {
            if (Object.ReferenceEquals(l, r))
                return true;
            if (l == null || r == null)
                return false;
            return r.Equals(l);
        }

        #endregion

    }
}
