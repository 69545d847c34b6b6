/*
 * Exposes a ChowLin temporal disaggregation engine to COM clients by wrapping one engine instance
 * and forwarding settings to it. Callers set options such as UseConst, UseTrend, AggregationType,
 * Ro, EstimateRo and UseZeroInitialization, then call one of the Process overloads. Each overload
 * converts the COM series, regressors or target domain into library objects before running the
 * estimation. After Process, the result members read coefficients, likelihood statistics,
 * residuals and the disaggregated series with its standard errors back from the same engine, and
 * wrap each in a COM-visible object.
 */
using System;
using System.Runtime.InteropServices;

using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
    [ComVisible(true),
    ComDefaultInterface(typeof(IChowLin)),
    ClassInterface(ClassInterfaceType.None)]
    public class ChowLin : IChowLin
    {
        /// <summary>
        /// The one engine behind every member: settings and results both live here, so results read
        /// later reflect the last Process call on this object.
        /// </summary>
        private CylaTec.Benchmarking.TemporalDisaggregation.ChowLin m_impl = new CylaTec.Benchmarking.TemporalDisaggregation.ChowLin();

        public ChowLin()
        {}

        bool IChowLin.UseConst
        {
            get { return m_impl.Const; }
            set { m_impl.Const = value; }
        }

        bool IChowLin.UseTrend
        {
            get { return m_impl.Trend; }
            set { m_impl.Trend = value; }
        }

        TSAggregationType IChowLin.AggregationType
        {
            get { return m_impl.AggregationType; }
            set { m_impl.AggregationType = value; }
        }

        /// <summary>
        /// Returns false without running the engine when either conversion yields null; otherwise
        /// the engine's own success flag is passed through unchanged.
        /// </summary>
        bool IChowLin.Process(ITSData y, IDeterministicComponent x)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            if (y0 == null)
                return false;
            CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent x0 = DeterministicComponent.Create(x);
            if (x0 == null)
                return false;

            return m_impl.Process(y0, x0);
        }

        /// <summary>
        /// Variant without regressors that passes the target frequency and the count of extra
        /// periods (nfcasts) unchanged to the engine.
        /// </summary>
        bool IChowLin.Process(ITSData y, int freq, int nfcasts)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            if (y0 == null)
                return false;
            return m_impl.Process(y0, freq, nfcasts);
        }

        /// <summary>
        /// Both the series and the target domain are converted before the null check;
        /// TSDomain.Create returns null for a null domain.
        /// </summary>
        bool IChowLin.Process(ITSData y, ITSDomain ndom)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            CylaTec.TimeSeries.SimpleTS.Data.TSDomain ndom0 = TSDomain.Create(ndom);
            if (y0 == null || ndom == null)
                return false;

            return m_impl.Process(y0, ndom0);
        }

        double IChowLin.Ro
        {
            get { return m_impl.Ro; }
            set
            {
                // Only the open interval (-1, 1) is stored: 0.95 is accepted, while 1 or -1 throws
                // before the engine is touched.
                if (Math.Abs(value) >= 1)
                    throw new ArgumentOutOfRangeException("Should be in ]-1, 1[");
                m_impl.Ro = value;
            }
        }

        double IChowLin.RoStdError
        {
            get
            {
                return m_impl.StdeRo;
            }
        }

        /// <summary>
        /// Reads the idx-th estimated coefficient with its standard error, or returns null when
        /// there is no coefficient array. The last BSer argument is 1 when EstimateRo is set and 0
        /// otherwise, so the reported error depends on that flag as it stands when this is called.
        /// </summary>
        ICoefficientEstimation IChowLin.Coefficient(int idx)
        {
            double[] b = m_impl.Likelihood.B;

            if (b == null)
                return null;

            double s = m_impl.Likelihood.BSer(idx, true, m_impl.EstimateRo ? 1 : 0); 
            return new CoefficientEstimation(b[idx], s);                 
        }

        ILikelihoodStatistics IChowLin.Likelihood
        {
            get
            {
                // A missing statistics object reaches the COM caller as null rather than as a
                // wrapper around null.
                if (m_impl.LikelihoodStatistics == null)
                    return null;
                return new LikelihoodStatistics(m_impl.LikelihoodStatistics);
            }
        }

        int IChowLin.CoefficientsCount
        {
            get
            {
                // Yields 0 when either the likelihood object or its coefficient array is null;
                // otherwise the count gives the valid idx range 0 to count - 1 for Coefficient.
                if (m_impl.Likelihood == null)
                    return 0;

                double[] b = m_impl.Likelihood.B;

                if (b == null)
                    return 0;
                else
                    return b.Length;
            }
        }

        IResiduals IChowLin.Residuals
        {
            get
            {
                return new Residuals(m_impl.Residuals);
            }
        }

        ITSData IChowLin.DisaggregatedSeries
        {
            get
            {
                // Wraps the output only when the engine has one, so a missing series reaches COM
                // as null.
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_impl.DisaggregatedSeries;
                if (d == null)
                    return null;
                return new TSData(d);
            }
        }

        ITSData IChowLin.DisaggregatedSeriesStdError
        {
            get 
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_impl.DisaggregatedSeriesStde;
                if (d == null)
                    return null;
                return new TSData(d);
            }
        }

        /// <summary>
        /// Coefficient also reads this flag, so changing it after Process changes the standard
        /// errors it reports.
        /// </summary>
        bool IChowLin.EstimateRo
        {
            get { return m_impl.EstimateRo; }
            set { m_impl.EstimateRo = value; }
        }

        bool IChowLin.UseZeroInitialization
        {
            get { return m_impl.UseZeroInitialization; }
            set { m_impl.UseZeroInitialization = value; }
        }
    }
}
