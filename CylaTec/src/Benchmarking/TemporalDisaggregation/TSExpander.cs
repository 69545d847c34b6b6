/*! \file Programs/Cholette/TSExpander.cs
 *  \brief Temporal Disaggregation class
 */
using System;
using CylaTec.Data;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Maths.Matrices;
using CylaTec.Ssf.Impl;
using CylaTec.Ssf;
using CylaTec.SArima;

namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    /// <summary>
    /// Expands a low-frequency series to a higher frequency with one of the Model choices, keeping
    /// its settings across calls.
    /// </summary>
    public class TSExpander
    {
        /// <summary>
        /// Coefficient passed to AR1 and RWAR1. After a successful estimated run it is replaced by
        /// the estimate, which then becomes the starting value of the next call.
        /// </summary>
        private double m_param = 0;
        private bool m_cnt = false;
        private bool m_trend = false;
        private bool m_estimate = true;
        private TSAggregationType m_type = TSAggregationType.Sum;
        private Model m_model = Model.I1;

        public TSExpander()
        {
        }


        /// <summary>
        /// Builds a level DisaggregationModel for ndom and runs the state-space model chosen by
        /// m_model, returning the smoothed series. A failed Process or an unmatched model yields
        /// null.
        /// </summary>
        public TSData Expand(TSData s, TSDomain ndom)
        {
            DisaggregationModel m = new DisaggregationModel(ndom.Frequency);

            // A constant is added only for AR1, and a linear trend anchored at the first day of
            // ndom only for AR1, I1 and I1AR1. I2 and I3 never get regressors.
            if (UseConst && m_model == Model.AR1)
                m.X.Add(new Constant());

            if (UseTrend)
            {
                if (m_model == Model.AR1 || m_model == Model.I1 || m_model == Model.I1AR1)
                    m.X.Add(new LinearTrend(ndom.Start.FirstDay.ToDateTime()));
            }

            
            m.DisaggregationType = DisaggregationType.Level;
            m.AggregationType = m_type;

            m.Y = s;

            switch (m_model)
            {
                case Model.AR1:
                    {
                        TSDisaggregation<AR1> de = new TSDisaggregation<AR1>();

                        de.Ssf = new AR1(m_param);
                        // Without a mapper the coefficient stays fixed at m_param.
                        if (m_estimate)
                            de.Mapper = new AR1.Mapper();
                        if (de.Process(m, ndom))
                        {
                            // This write does not pass through the Parameter range check.
                            if (m_estimate)
                                m_param = de.EstimatedSsf.Ro;

                            return de.SmoothedSeries;
                        }
                    }
                    break;
                case Model.I1AR1:
                    {
                        TSDisaggregation<RWAR1> de = new TSDisaggregation<RWAR1>();

                        de.Ssf = new RWAR1(m_param);
                        if (m_estimate)
                            de.Mapper = new RWAR1.Mapper();
                        if (de.Process(m, ndom))
                        {
                            if (m_estimate)
                                m_param = de.EstimatedSsf.Ro;

                            return de.SmoothedSeries;
                        }
                    }
                    break;
                case Model.I1:
                    {
                        TSDisaggregation<RW> de = new TSDisaggregation<RW>();

                        // The random-walk model takes no parameter, so EstimateParameter and
                        // Parameter have no effect here.
                        de.Ssf = new RW();
                        if (de.Process(m, ndom))
                        {
                            return de.SmoothedSeries;
                        }
                    }
                    break;
                case Model.I2:
                    {
                        // I2 and I3 use an ARIMA model with only the differencing order set, to 2
                        // or 3, and skip the disturbance smoother.
                        SArimaSpecification arimaModelSpec = new SArimaSpecification();
                        arimaModelSpec.D = 2;

                        TSDisaggregation<SsfArima> de = new TSDisaggregation<SsfArima>();

                        de.Ssf = new SsfArima(new SArimaModel(arimaModelSpec));
                        de.NoDisturbanceSmoother = true;
                        if (de.Process(m, ndom))
                        {
                            return de.SmoothedSeries;
                        }
                    }
                    break;
                case Model.I3:
                    {
                        SArimaSpecification arimaModelSpec = new SArimaSpecification();
                        arimaModelSpec.D = 3;

                        TSDisaggregation<SsfArima> de = new TSDisaggregation<SsfArima>();

                        de.Ssf = new SsfArima(new SArimaModel(arimaModelSpec));
                        de.NoDisturbanceSmoother = true;
                        if (de.Process(m, ndom))
                        {
                            return de.SmoothedSeries;
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns s itself, not a copy, when the frequencies match, and null when nfreq is lower
        /// or not a multiple. A quarterly series starting at position 2 with 8 values and nfreq 12
        /// gives factor 3, a start at position 6 and 24 periods.
        /// </summary>
        public TSData Expand(TSData s, int nfreq)
        {
            if (nfreq < s.Frequency)
                return null;
            else if (nfreq == s.Frequency)
                return s;
            else if (nfreq % s.Frequency != 0)
                return null;

            TSPeriod p = s.Start;
            int factor = nfreq / s.Frequency;
            TSPeriod np = new TSPeriod(nfreq, p.Year, p.Position * factor);
            TSDomain nd = new TSDomain(np, s.Length * factor);

            return Expand(s, nd);
        }


        public bool UseConst
        {
            set
            {
                m_cnt = value;
            }
            get
            {
                return m_cnt;
            }
        }

        public bool UseTrend
        {
            set
            {
                m_trend = value;
            }
            get
            {
                return m_trend;
            }
        }

        /// <summary>
        /// Defaults to true, and only the AR1 and I1AR1 branches read it.
        /// </summary>
        public bool EstimateParameter
        {
            set
            {
                m_estimate = value;
            }
            get
            {
                return m_estimate;
            }
        }

        public double Parameter
        {
            set
            {
                // Both bounds are excluded, so -1 and 1 throw a TSException.
                if (value <= -1 || value >= 1)
                    throw new TSException("Invalid parameter (should be in ]-1, 1[");
                m_param = value;
            }
            get
            {
                return m_param;
            }
        }

        /// <summary>
        /// This aggregation rule is handed to the DisaggregationModel and defaults to Sum.
        /// </summary>
        public TSAggregationType Type
        {
            set
            {
                m_type = value;
            }
            get
            {
                return m_type;
            }
        }

        public Model Model
        {
            set
            {
                m_model = value;
            }
            get
            {
                return m_model;
            }
        }
    }

}
