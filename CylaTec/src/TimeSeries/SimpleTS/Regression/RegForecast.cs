using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// This class represents a forecast in a regression model. Forecasts
    /// should not be directly instantiated by user code. Their ability
    /// to use the forecasts properly depends on proper construction
    /// that occurs within the LsqModel.Forecast method.
    /// </summary>
    public class RegForecast
    {
        /// <summary>
        /// Construct with no initialization data.
        /// </summary>
        public RegForecast()
        {

        }

        /// <summary>
        /// Construct with forecasts and standard errors.
        /// </summary>
        /// <param name="f">Forecasted means</param>
        /// <param name="ef">Forecast standard errors in same units as forecasts</param>
        public RegForecast(double[] f, double[] ef)
        {
            // The arrays are cloned so later changes by the caller do not alter the forecast.
            m_f = (double[])f.Clone();
            m_ef = (double[])ef.Clone();
        }

        /// <summary>
        /// This constructor copies the forecasts from an existing forecast.
        /// </summary>
        /// <param name="f">The forecast to copy</param>
        public RegForecast(RegForecast f)
        {
            // This copy shares the arrays and builder with the source; it does not clone them.
            m_ef = f.m_ef;
            m_f = f.m_f;
            m_nlogc = f.m_nlogc;
            m_builder = f.m_builder;
            m_start = f.m_start;
        }

        /// <summary>
        /// forecast standard errors
        /// </summary>
        protected double[] m_ef;

        /// <summary>
        /// forecast means in transformed space (e.g. log space when the series is modeled in logs).
        /// </summary>
        protected double[] m_f;

        private SeriesBuilder m_builder; // builder used to create this forecast.
        private TSPeriod m_start;
        private bool m_nlogc;

        /// <summary>
        /// Number of forecasts
        /// </summary>
        public int ForecastsCount
        {
            get
            {
                if (m_f != null)
                    return m_f.Length;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Return the requested forecast mean
        /// </summary>
        /// <param name="idx">Index of forecast</param>
        /// <param name="transformed">
        /// true: return value in the units used in the regression equation
        /// false: return value in original units.
        /// </param>
        /// <returns>The requested forecast mean</returns>
        public double Forecast( int idx, bool transformed )
        {
            double v = m_f[idx];
            // With no builder there is no back transform, so the value in regression units is
            // returned.
            if (transformed || m_builder == null)
                return v;

            // we are backtransforming the means.
            TSData means = new TSData(m_start + idx, 1);
            means[0] = v;

            // do the backtransform
            m_builder.BackTransformations( ComponentType.Series, true).Transform( means, null );
            v = means[0];
            // The log-normal correction turns the median into the mean: with a standard error of
            // 0.2 the value is scaled by exp(0.02), about 1.0202.
            if (m_builder.IsLog && m_nlogc)
            {
                double tsig = m_ef[idx];
                v *= Math.Exp(tsig * tsig / 2);
            }
            return v;
        }

        /// <summary>
        /// Return the forecast means as a time series.
        /// </summary>
        /// <param name="transformed">
        /// true: return value in the units used in the regression equation
        /// false: return value in original units.
        /// </param>
        public TSData Forecast( bool transformed )
        {
            // Without a start period set through Set, no series can be built and null is returned.
            if (m_start == null)
                return null;
            TSData means = new TSData( m_start, m_f );
            if (transformed || m_builder == null)
                return means;

            m_builder.BackTransformations(ComponentType.Series, true).Transform( means, null );
            if (m_builder.IsLog && m_nlogc)
            {
                // Applied after the back transform, in original units, point by point with each
                // period's own standard error.
                for (int i = 0; i < m_f.Length; i++)
                {
                    double tsig = m_ef[i];
                    means[i] *= Math.Exp(tsig * tsig / 2);
                }
            }
            
            return means;
        }

        /// <summary>
        /// Return the forecast standard errors for the given forecast index.
        /// </summary>
        /// <param name="idx">forecast index</param>
        /// <param name="transformed">
        /// true: return value in the units used in the regression equation
        /// false: return value in original units.
        /// </param>
        public double ForecastStdev(int idx, bool transformed)
        {
            double v = m_ef[idx];
            if (transformed || m_builder == null)
                return v;

            if (m_builder.IsLog)
            {
                // compute log normal standard error for the untransformed
                // forecast. Note that this assumes that the log transform
                // is the only transform holding the series from the regression
                // and in fact we do not need to use the back transformation
                // which we already know is a log transform for the calculation.

                // For a log normal dist, std = mean * sqrt( Exp( signorm^2 ) - 1 )
                double f = Forecast(idx, false);
                // Example: for a forecast of 100 and an error of 0.1 in logs, the result is 100 *
                // sqrt(exp(0.01) - 1), about 10.03.
                return f * Math.Sqrt(Math.Exp(v * v) - 1);
            }

            // create a single forecast at this date.
            TSData stddev = new TSData(m_start + idx, 1);
            stddev[0] = v;

            // Here the back transform is asked for with true, as the series overload below
            // passes true.
            m_builder.BackTransformations(ComponentType.Series, true).Transform(stddev, null);

            return stddev[0];
        }

        /// <summary>
        /// Return the forecast standard errors
        /// </summary>
        /// <param name="transformed">
        /// true: return value in the units used in the regression equation
        /// false: return value in original units.
        /// </param>
        public TSData ForecastStdev(bool transformed)
        {
            if (m_start == null)
                return null;

            if (transformed || m_builder == null)
            {
                return new TSData(m_start, m_ef);
            }

            
            if ( m_builder.IsLog )
            {
                // The standard errors are built from the back-transformed means, so they include
                // the log-normal correction when it is on.
                TSData means = Forecast(false);

                for (int i = 0; i < m_ef.Length; i++)
                {
                    means[i] *= Math.Sqrt(Math.Exp(m_ef[i] * m_ef[i]) - 1);
                }

                return means;
            }

            TSData stddev = new TSData( m_start, m_ef );
            m_builder.BackTransformations(ComponentType.Series, true).Transform( stddev, null );
            return stddev;
        }

        /// <summary>
        /// Builder used to generate the model used in this forecast. Use the
        /// Builders transforms to back transform the forecasts.
        /// </summary>
        public SeriesBuilder Builder
        {
            get { return m_builder; }
        }

        /// <summary>
        /// Forecast domain.
        /// </summary>
        public TSDomain Domain
        {
            get
            {
                if (m_start == null)
                    return null;
                return new TSDomain(m_start, m_f.Length);
            }
        }

        /// <summary>
        /// Set the forecast generation fields.
        /// </summary>
        /// <param name="builder">Builder for the regression model generating this forecast</param>
        /// <param name="start">starting period for model forecasts</param>
        public void Set( SeriesBuilder builder, TSPeriod start )
        {
            // Without this call both series overloads return null and the point overloads skip
            // back transformation.
            m_builder = builder;
            m_start = start;
        }

        /// <summary>
        /// For log-normal data, we can predict the mean of the fitted series
        /// by taking the log-normal correction needed to account for the difference
        /// between the log-normal statistics and the normal statistics. Not all
        /// forecast generators are going to be in the habit of doing this since the
        /// most frequently used software that does not do this correct log-normal correction
        /// and so we want to avoid errors in comparing our results to their results.
        /// </summary>
        /// <remarks>This turns off and on the log-normal correction that
        /// makes the forecast means represent the expected mean of the data
        /// instead of the median.</remarks>
        public bool UseLogNormalCorrection
        {
            get { return m_nlogc; }
            set { m_nlogc = value; }
        }

        /// <summary>
        /// Create the expected mean given the sig^2 and the mean. Factor out the
        /// LCORR code into a function so that we can use it every
        /// time we determine it is needed.
        /// </summary>
        /// <param name="ser">sig^2</param>
        /// <param name="m">mean</param>
        /// <param name="lcorr">use log corrections?</param>
        /// <returns></returns>
        static internal double ExpMean(double ser, double m, bool lcorr)
        {
            // m is taken as a log-space mean; the correction multiplies by exp(ser^2 / 2), where
            // ser is used as a standard error.
            m = Math.Exp(m);
            if (lcorr)
                m *= Math.Exp(ser * ser / 2);
            return m;
        }
    }
}
