/*
 * Configures the Seats variance/covariance diagnostic: an enable flag and two thresholds, Bad and
 * Uncertain. Check requires 0 <= Bad <= Uncertain <= 1 and throws BaseException otherwise; for
 * example, Bad 0.05 with Uncertain 0.01 fails. Clone is a memberwise copy, and since every field
 * is a value type the copy is independent.
 */
using System;
using System.ComponentModel;
namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Configuration the seats diagnostics
    /// </summary>
    [Serializable()]
    public class SeatsDiagnosticsConfiguration : ICloneable
    {
        /// <summary>
        /// These constants feed the DefaultValue attributes below and match the field initializers.
        /// </summary>
        internal const double BAD = 0.01;
        internal const double UNC = 0.05;

        private double m_Bad =0.01;
        private double m_Uncertain =0.05;
        private bool m_Enabled = true;

        public SeatsDiagnosticsConfiguration()
        {
        }

        public void Check()
        {
            if (m_Bad > m_Uncertain || m_Uncertain > 1.0 || m_Bad < 0.0)
                throw new BaseException("Invalid settings in Seats diagnostics");
        }

        /// <summary>
        /// Enabled or not the diagnostic
        /// </summary>
        [DefaultValue(true), Description("Enable or not the diagnostic")]
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        [DefaultValue(BAD), Category("Variance/covariance tests"),
            Description("Severe")]
        public double Bad
        {
            get { return m_Bad; }
            set { m_Bad = value; }
        }

        [Description("Bad"),
        DefaultValue(UNC), Category("Variance/covariance tests")]
        public double Uncertain
        {
            get { return m_Uncertain; }
            set { m_Uncertain = value; }
        }

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
