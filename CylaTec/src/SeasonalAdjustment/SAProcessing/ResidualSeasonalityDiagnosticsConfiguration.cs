/*
 * Holds the p-value thresholds that grade residual seasonality for three series, plus an on/off
 * flag. The three series are the complete seasonally adjusted series, its last three years, and
 * the irregular. Each series has a severe, a bad and an uncertain bound, defaulting to 0.01, 0.05
 * and 0.1. The System.ComponentModel attributes give each property its label, group and default
 * for property-grid style editing. Check validates the bounds before the factory accepts a new
 * configuration, and Clone gives copies for editing.
 */
using System;
using System.ComponentModel;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    [Serializable()]
    public class ResidualSeasonalityDiagnosticsConfiguration : ICloneable
    {
        #region Members
        /// <summary>
        /// One constant per bound feeds both the field initialiser and the DefaultValue attribute,
        /// so changing it changes both.
        /// </summary>
        internal const double SASEV = 0.01;
        internal const double SABAD = 0.05;
        internal const double SAUNC = 0.1;
        internal const double ISEV = 0.01;
        internal const double IBAD = 0.05;
        internal const double IUNC = 0.1;
        internal const double SA3SEV = 0.01;
        internal const double SA3BAD = 0.05;
        internal const double SA3UNC = 0.1;

        private double m_SASevere = SASEV;
        private double m_SABad = SABAD;
        private double m_SAUncertain = SAUNC;
        private double m_IrrSevere = ISEV;
        private double m_IrrBad = IBAD;
        private double m_IrrUncertain = IUNC;
        private double m_SA3Severe = SA3SEV;
        private double m_SA3Bad = SA3BAD;
        private double m_SA3Uncertain = SA3UNC;

        /// <summary>
        /// The diagnostic is on unless switched off.
        /// </summary>
        private bool m_Enabled = true;
        #endregion

        #region Constructor
        public ResidualSeasonalityDiagnosticsConfiguration()
        {
        }
        #endregion

        [Description("Enable or not the diagnostic")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool Enabled
        {
            set
            {
                m_Enabled = value;
            }
            get
            {
                return m_Enabled;
            }
        }


        /// <summary>
        /// Loosest bound of the complete SA series: p-values above it grade Good. For Check to pass
        /// it must not exceed 1 or fall below SABad.
        /// </summary>
        [Description("Uncertain")]
        [DisplayName("Uncertain")]
        [DefaultValue(SAUNC)]
        [Category("SA series (complete)")]
        public double SAUncertain
        {
            set
            {
                m_SAUncertain = value;
            }
            get
            {
                return m_SAUncertain;
            }
        }

        [Description("Bad")]
        [DisplayName("Bad")]
        [DefaultValue(SABAD)]
        [Category("SA series (complete)")]
        public double SABad
        {
            set
            {
                m_SABad = value;
            }
            get
            {
                return m_SABad;
            }
        }

        [Description("Severe")]
        [DisplayName("Severe")]
        [DefaultValue(SASEV)]
        [Category("SA series (complete)")]
        public double SASevere
        {
            set
            {
                m_SASevere = value;
            }
            get
            {
                return m_SASevere;
            }
        }
        [Description("Uncertain")]
        [DisplayName("Uncertain")]
        [DefaultValue(IUNC)]
        [Category("Irregular (complete)")]
        public double IrrUncertain
        {
            set
            {
                m_IrrUncertain = value;
            }
            get
            {
                return m_IrrUncertain;
            }
        }

        [Description("Bad")]
        [DisplayName("Bad")]
        [DefaultValue(IBAD)]
        [Category("Irregular (complete)")]
        public double IrrBad
        {
            set
            {
                m_IrrBad = value;
            }
            get
            {
                return m_IrrBad;
            }
        }

        [Description("Severe")]
        [DisplayName("Severe")]
        [DefaultValue(ISEV)]
        [Category("Irregular (complete)")]
        public double IrrSevere
        {
            set
            {
                m_IrrSevere = value;
            }
            get
            {
                return m_IrrSevere;
            }
        }

        [Description("Uncertain")]
        [DisplayName("Uncertain")]
        [DefaultValue(SA3UNC)]
        [Category("SA series (last 3 years)")]
        public double SA3Uncertain
        {
            set
            {
                m_SA3Uncertain = value;
            }
            get
            {
                return m_SA3Uncertain;
            }
        }
       
        [Description("Bad")]
        [DisplayName("Bad")]
        [DefaultValue(SA3BAD)]
        [Category("SA series (last 3 years)")]
        public double SA3Bad
        {
            set
            {
                m_SA3Bad = value;
            }
            get
            {
                return m_SA3Bad;
            }
        }

        [Description("Severe")]
        [DisplayName("Severe")]
        [DefaultValue(SA3SEV)]
        [Category("SA series (last 3 years)")]
        public double SA3Severe
        {
            set
            {
                m_SA3Severe = value;
            }
            get
            {
                return m_SA3Severe;
            }
        }


        #region ICloneable Members

        /// <summary>
        /// A shallow copy is enough here because every field is a double or a bool, so the copy
        /// shares nothing with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Checks each series in turn (SA, SA3, then Irr), requiring 0 &lt; severe &lt;= bad &lt;=
        /// uncertain &lt;= 1, and throws a BaseException naming the first failing series; equal
        /// bounds are allowed. For example 0.01, 0.05, 0.1 passes, while severe 0.05 with bad 0.01
        /// throws with "SA".
        /// </summary>
        public void Check()
        {
            // Only the severe bound needs a lower test, since the bad and uncertain bounds must be
            // at least as large.
            if (m_SASevere > m_SABad || m_SABad > m_SAUncertain || m_SAUncertain > 1 || m_SASevere <= 0)
                throw new BaseException("SA", "Invalid settings");

            if (m_SA3Severe > m_SA3Bad || m_SA3Bad > m_SA3Uncertain || m_SA3Uncertain > 1 || m_SA3Severe <= 0)
                throw new BaseException("SA3", "Invalid settings");

            if (m_IrrSevere > m_IrrBad || m_IrrBad > m_IrrUncertain || m_IrrUncertain > 1 || m_IrrSevere <= 0)
                throw new BaseException("Irr", "Invalid settings");
        }
    }
}
