/*
 * Exposes a Litterman temporal disaggregation engine to COM clients by wrapping one engine
 * instance and forwarding settings to it. Callers set UseConst, UseTrend, AggregationType, Ro,
 * EstimateRo and UseZeroInitialization, then call one of the Process overloads. Each overload
 * converts the COM inputs into library series, regressors or domains first. After Process,
 * IsValid, Ro with its standard error, the coefficients, likelihood statistics, residuals and the
 * disaggregated series with its standard errors are read back from the same engine and wrapped for
 * COM.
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
    ComDefaultInterface(typeof(ILitterman)),
    ClassInterface(ClassInterfaceType.None)]
    public class Litterman : ILitterman
    {
        /// <summary>
        /// The one engine behind every member; both settings and the results of the last Process
        /// call are held here.
        /// </summary>
        private CylaTec.Benchmarking.TemporalDisaggregation.Litterman m_impl = new CylaTec.Benchmarking.TemporalDisaggregation.Litterman();

        public Litterman()
        { }

        bool ILitterman.UseConst
        {
            get { return m_impl.Const; }
            set { m_impl.Const = value; }
        }

        bool ILitterman.UseTrend
        {
            get { return m_impl.Trend; }
            set { m_impl.Trend = value; }
        }

        TSAggregationType ILitterman.AggregationType
        {
            get { return m_impl.AggregationType; }
            set { m_impl.AggregationType = value; }
        }

        /// <summary>
        /// Returns false without running the engine when either conversion yields null; otherwise
        /// the engine's success flag is returned.
        /// </summary>
        bool ILitterman.Process(ITSData y, IDeterministicComponent x)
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
        /// Variant without regressors that forwards the target frequency and the count of extra
        /// periods (nfcasts) to the engine.
        /// </summary>
        bool ILitterman.Process(ITSData y, int freq, int nfcasts)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            if (y0 == null)
                return false;
            return m_impl.Process(y0, freq, nfcasts);
        }

        /// <summary>
        /// Both inputs are converted before the null check; TSDomain.Create returns null when given
        /// a null domain.
        /// </summary>
        bool ILitterman.Process(ITSData y, ITSDomain ndom)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData y0 = TSData.Create(y);
            CylaTec.TimeSeries.SimpleTS.Data.TSDomain ndom0 = TSDomain.Create(ndom);
            if (y0 == null || ndom == null)
                return false;

            return m_impl.Process(y0, ndom0);
        }

        bool ILitterman.IsValid
        {
            get { return m_impl.IsValid; }
        }

        double ILitterman.Ro
        {
            get { return m_impl.Ro; }
            set
            {
                // Only the open interval (-1, 1) is stored: -0.5 is accepted, while 1 or -1.2
                // throws and the engine keeps its previous value.
                if (Math.Abs(value) >= 1)
                    throw new ArgumentOutOfRangeException("Should be in ]-1, 1[");
                m_impl.Ro = value;
            }
        }

        double ILitterman.RoStdError
        {
            get 
            { 
                return m_impl.StdeRo;
            }
        }

        /// <summary>
        /// Returns null when there is no coefficient array, otherwise the idx-th coefficient with
        /// its standard error. The last BSer argument is 1 when EstimateRo is set and 0 otherwise,
        /// so the reported error follows that flag at call time.
        /// </summary>
        ICoefficientEstimation ILitterman.Coefficient(int idx)
        {
            double[] b = m_impl.Likelihood.B;

            if (b == null)
                return null;

            double s = m_impl.Likelihood.BSer(idx, true, m_impl.EstimateRo ? 1 : 0); 
            return new CoefficientEstimation(b[idx], s);                
        }

        ILikelihoodStatistics ILitterman.Likelihood
        {
            get
            {
                // A missing statistics object reaches the COM caller as null.
                if (m_impl.LikelihoodStatistics == null)
                    return null;
                return new LikelihoodStatistics(m_impl.LikelihoodStatistics);
            }
        }

        int ILitterman.CoefficientsCount
        {
            get 
            {
                // Yields 0 when either the likelihood object or its coefficient array is null,
                // otherwise the number of coefficients, which bounds idx in Coefficient.
                if (m_impl.Likelihood == null)
                    return 0;

                double[] b = m_impl.Likelihood.B;

                if (b == null)
                    return 0;
                else
                    return b.Length;
            }
        }

        IResiduals ILitterman.Residuals
        {
            get 
            {
                return new Residuals(m_impl.Residuals);
            }
        }

        ITSData ILitterman.DisaggregatedSeries
        {
            get 
            {
                // Wraps the series only when the engine has one; otherwise COM sees null.
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_impl.DisaggregatedSeries;
                if (d == null)
                    return null;
                return new TSData(d);
            }
        }

        ITSData ILitterman.DisaggregatedSeriesStdError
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
        /// Coefficient reads this flag as well, so changing it after Process changes the standard
        /// errors it reports.
        /// </summary>
        bool ILitterman.EstimateRo
        {
            get { return m_impl.EstimateRo; }
            set { m_impl.EstimateRo = value; }
        }

        bool ILitterman.UseZeroInitialization
        {
            get { return m_impl.UseZeroInitialization; }
            set { m_impl.UseZeroInitialization = value; }
        }
    }
}
