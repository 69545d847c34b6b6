/*
 * Exposes a Fernandez temporal disaggregation engine to COM clients by wrapping one engine
 * instance and forwarding settings to it. Callers set UseConst, UseTrend, AggregationType and
 * UseZeroInitialization, then call one of the Process overloads. Each overload converts the COM
 * inputs into library series, regressors or domains before the estimation runs. After Process,
 * IsValid, the coefficients, likelihood statistics, residuals and the disaggregated series with
 * its standard errors are read back from the same engine and wrapped for COM.
 */
using System.Runtime.InteropServices;

using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
    [ComVisible(true),
    ComDefaultInterface(typeof(IFernandez)),
    ClassInterface(ClassInterfaceType.None)]
    public class Fernandez : IFernandez
    {
        /// <summary>
        /// The one engine behind every member; results reflect the last Process call made on this
        /// object.
        /// </summary>
        private CylaTec.Benchmarking.TemporalDisaggregation.Fernandez m_impl = new CylaTec.Benchmarking.TemporalDisaggregation.Fernandez();

        public Fernandez()
        {}

        bool IFernandez.UseConst
        {
            get { return m_impl.Const; }
            set { m_impl.Const = value; }
        }

        bool IFernandez.UseTrend
        {
            get { return m_impl.Trend; }
            set { m_impl.Trend = value; }
        }

        TSAggregationType IFernandez.AggregationType
        {
            get { return m_impl.AggregationType; }
            set { m_impl.AggregationType = value; }
        }

        /// <summary>
        /// Returns false without running the engine when either conversion yields null; otherwise
        /// the engine's result is returned as is.
        /// </summary>
        bool IFernandez.Process(ITSData y, IDeterministicComponent x)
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
        /// periods (nfcasts) straight to the engine.
        /// </summary>
        bool IFernandez.Process(ITSData y, int freq, int nfcasts)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            if (y0 == null)
                return false;
            return m_impl.Process(y0, freq, nfcasts);
        }

        /// <summary>
        /// Both inputs are converted before the null check; TSDomain.Create returns null for a null
        /// domain.
        /// </summary>
        bool IFernandez.Process(ITSData y, ITSDomain ndom)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            CylaTec.TimeSeries.SimpleTS.Data.TSDomain ndom0 = TSDomain.Create(ndom);
            if (y0 == null || ndom == null)
                return false;

            return m_impl.Process(y0, ndom0);
        }

        bool IFernandez.IsValid
        {
            get { return m_impl.IsValid; }
        }

        /// <summary>
        /// Returns null when there is no coefficient array, otherwise the idx-th coefficient with
        /// its standard error. BSer always gets 0 as its last argument here, so no Ro parameter is
        /// counted as estimated.
        /// </summary>
        ICoefficientEstimation IFernandez.Coefficient(int idx)
        {
            double[] b = m_impl.Likelihood.B;

            if (b == null)
                return null;

            double s = m_impl.Likelihood.BSer(idx, true, 0);
            return new CoefficientEstimation(b[idx], s);
        }

        ILikelihoodStatistics IFernandez.Likelihood
        {
            get
            {
                // A missing statistics object becomes null for COM instead of a wrapper around
                // null.
                if (m_impl.LikelihoodStatistics == null)
                    return null;
                return new LikelihoodStatistics(m_impl.LikelihoodStatistics);
            }
        }

        int IFernandez.CoefficientsCount
        {
            get
            {
                // Yields 0 when the likelihood object or its coefficient array is null; a nonzero
                // count bounds the idx accepted by Coefficient at count - 1.
                if (m_impl.Likelihood == null)
                    return 0;

                double[] b = m_impl.Likelihood.B;

                if (b == null)
                    return 0;
                else
                    return b.Length;
            }
        }

        IResiduals IFernandez.Residuals
        {
            get
            {
                return new Residuals(m_impl.Residuals);
            }
        }

        ITSData IFernandez.DisaggregatedSeries
        {
            get
            {
                // A null engine result is passed on as null rather than wrapped.
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_impl.DisaggregatedSeries;
                if (d == null)
                    return null;
                return new TSData(d);
            }
        }

        ITSData IFernandez.DisaggregatedSeriesStdError
        {
            get
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_impl.DisaggregatedSeriesStde;
                if (d == null)
                    return null;
                return new TSData(d);
            }
        }

        bool IFernandez.UseZeroInitialization
        {
            get { return m_impl.UseZeroInitialization; }
            set { m_impl.UseZeroInitialization = value; }
        }
    }
}
