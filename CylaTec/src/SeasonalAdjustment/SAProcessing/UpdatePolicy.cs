/*
 * Plain, mutable set of update-policy settings (a policy type, length, maximum years, month and
 * year) with a Clone that copies them into a new instance.
 */
using System;
using CylaTec.TimeSeries;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class UpdatePolicy : ICloneable
    {
        private UpdatePolicyType m_type;
        private int m_length;
        private int m_maxyears;
        /// <summary>
        /// Month starts at December; the other fields start at their type's default value.
        /// </summary>
        private Month m_month = Month.December;
        private int m_year;

        public UpdatePolicy()
        {

        }
 
        
        public UpdatePolicyType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public int Length
        {
            get { return m_length; }
            set { m_length = value; }
        }
        public Month Month
        {
            get { return m_month; }
            set { m_month = value; }
        }
        public int MaxYears
        {
            get { return m_maxyears; }
            set { m_maxyears = value; }
        }
        public int Year
        {
            get { return m_year; }
            set { m_year = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Copies all five fields into a fresh instance, so assigning fields on the clone leaves
        /// this policy unchanged.
        /// </summary>
        public object Clone()
        {
            UpdatePolicy u = new UpdatePolicy();
            u.m_type = this.m_type;
            u.m_length = this.m_length;
            u.m_maxyears = this.m_maxyears;
            u.m_month = this.m_month;
            u.m_year = this.m_year;

            return u;

        }

        #endregion

    }
}
