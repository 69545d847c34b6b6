/*
 * Stores the residuals of a regression model together with their diagnostic statistics. Every
 * statistic can be set directly, or Calc can compute the whole set from Values and Domain using a
 * single NIID test object. TSValues re-attaches the values to the start of the domain.
 */
using System;

using CylaTec.Data;

using CylaTecMath = CylaTec.Maths;
using CylaTec.Maths.Matrices;

using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public class Residuals : IDocumented
    {
        private double[] m_values;
        private TSDomain m_domain;
        private double m_lb;  // ljung-box q-statitics on residuals
        private double m_lb2; // ljung-box q-statistics on residuals square
        private double m_lbs; // seasonal ljung-box q-statitics on residuals

        private double m_bp;   // box and pierce q-statistics 
        private double m_bp2; // box and pierce q-statistis on square
        private double m_bps; // seasonal bp q-statistics

        private double m_kurtosis;
        private double m_skewness;
        private double m_ntest;
        private double m_truns;
        private double m_se;
        private double m_dw;

        private ResidualsType m_type;

        public ResidualsType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public Residuals()
        {
        }
        
        public double[] Values
        {
            get { return m_values ; }
            set { m_values = value; }
        }

        public TSDomain Domain
        {
            get { return m_domain; }
            set { m_domain = value; }
        }

        public double StandardError
        {
            get { return m_se; }
            set { m_se = value; }
        }

        public double LjungBox
        {
            get { return m_lb ; }
            set { m_lb = value; }
        }

        public double LjungBoxOnSquare
        {
            get { return m_lb2 ; }
            set { m_lb2 = value ; }
        }
        
        public double SeasonalLjungBox
        {
            get { return m_lbs ; }
            set { m_lbs = value; }
        }

        public double BoxPierce
        {
            get { return m_bp ; }
            set { m_bp = value; }
        }

        public double BoxPierceOnSquares
        {
            get { return m_bp2 ; }
            set { m_bp2 = value; }
        }
        
        public double SeasonalBoxPierce
        {
            get { return m_bps ; }
            set { m_bps = value; }
        }

        public double Skewness
        {
            get { return m_skewness ; }
            set { m_skewness = value ; }
        }

        public double Kurtosis
        {
            get { return m_kurtosis ; }
            set { m_kurtosis = value ; }
        }

        public double NormalityTest
        {
            get { return m_ntest ; }
            set { m_ntest = value ; }
        }

        public double RunsTest
        {
            get { return m_truns ; }
            set { m_truns = value ; }
        }

        public double DurbinWatson
        {
            get { return m_dw ; }
            set { m_dw = value ; }
        }

        #region Calc()

        /// <summary>
        /// Computes every diagnostic from Values. nhp counts hyperparameters and nx counts
        /// regression variables. Returns false when Values is null or the main tests throw.
        /// </summary>
        public bool Calc(int nhp, int nx)
        {
            if( m_values == null )
            {
                return false; 
            }

            try
            {
                // A null domain means frequency 0 and no seasonal tests; the seasonal tests are
                // requested only for frequencies above 1.
                Stats.NIIDTest niid = new Stats.NIIDTest(new DataSet(m_values),
                    (m_domain != null) ? m_domain.Frequency : 0, nhp,
                    (m_domain != null && m_domain.Frequency > 1));

                m_dw = niid.AutoCorrelations.DurbinWatson;
                m_lb = niid.LjungBox.Value;
                m_lb2 = niid.LjungBoxOnSquare.Value;
                m_bp = niid.BoxPierce.Value;
                m_bp2 = niid.BoxPierceOnSquare.Value;
                m_kurtosis = niid.Kurtosis.Value;
                m_ntest = niid.NormalityTest.Value;
                // The standard error divides the sum of squares by the degrees of freedom; with
                // 100 residuals, nx = 3 and nhp = 2 it divides by 95.
                m_se = Math.Sqrt(niid.AutoCorrelations.SumSquare/
                    (m_values.Length - nx- nhp));
                m_skewness = niid.Skewness.Value;
                m_truns = niid.Runs.Value;

                // The seasonal statistics are computed separately so their failure leaves the
                // previous seasonal values in place while Calc still returns true.
                try
                {
                    m_lbs = niid.SeasonalLjungBox.Value;
                    m_bps = niid.SeasonalBoxPierce.Value;
                }
                catch
                {
                }
                return true;
            }
            catch
            {
                // Fields assigned before the failing call keep their new values, so a false result
                // can leave the object partly updated.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns a new series on each call, sharing the values array, or null when either the
        /// domain or the values are missing.
        /// </summary>
        public TSData TSValues
        {
            get
            {
                if( m_domain == null || m_values == null )
                    return null;
                return new TSData(m_domain.Start, m_values);
            }
        }

        #region IDocumented Members

        private MetaData m_metadata = new MetaData();

        public MetaData MetaData
        {
            get { return m_metadata; }
        }

        #endregion
    }
}
