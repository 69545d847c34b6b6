/*
 * Exposes TRAMO-based retropolation of a time series to COM. Options held in fields are turned
 * into a TramoSeats specification only when Process runs, so they can be set in any order
 * beforehand. Process converts the input, runs the library retropolation with the accumulated
 * indicator series, and caches the retropolated series and the estimation results. Every setter
 * that changes a value, and every change to the indicator list, clears both caches, so the result
 * getters return null until Process succeeds again.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Utilities;

namespace TSSCom
{
    [ComVisible(true),
	ComDefaultInterface(typeof(ITramoRetropolation)),
	ClassInterface(ClassInterfaceType.None)]
    public class TramoRetropolation : ITramoRetropolation
    {
        private bool m_log = false;
        private bool m_outliers = false;
        private bool m_td = false;
        /// <summary>
        /// Mean correction starts enabled, while log, outliers and trading days start disabled.
        /// </summary>
        private bool m_mu = true;
        private RetropolationModel m_model = RetropolationModel.Seasonal;
        /// <summary>
        /// Cached output of the last successful Process; null after any invalidating change.
        /// </summary>
        private CylaTec.TimeSeries.SimpleTS.Data.TSData m_rslt = null;
        /// <summary>
        /// Estimation results from the same run as m_rslt; the two are always set and cleared
        /// together.
        /// </summary>
        private TramoResults m_reg = null;
        /// <summary>
        /// Indicators accumulate across Process calls; only ClearIndicators removes them, and the
        /// whole list is passed to every retropolation.
        /// </summary>
        private List<CylaTec.TimeSeries.SimpleTS.Data.TSData> m_indicators = new List<CylaTec.TimeSeries.SimpleTS.Data.TSData>();

        #region ITramoRetropolation Members

        void ITramoRetropolation.AddIndicator(ITSData data)
        {
            // A series that cannot be converted is ignored without error: nothing is added and
            // cached results stay.
            CylaTec.TimeSeries.SimpleTS.Data.TSData intrnl  = TSData.Create(data);
            if (intrnl != null)
            {
                m_rslt = null;
                m_reg = null;
                m_indicators.Add(intrnl);
            }
        }

        void ITramoRetropolation.ClearIndicators()
        {
            m_rslt = null;
            m_reg = null;
            m_indicators.Clear();
        }

        bool ITramoRetropolation.Process(ITSData ts)
        {
            // Cleared before anything else, so a failed conversion or a failed retropolation
            // leaves no earlier results visible.
            m_rslt = null;
            m_reg = null;
            CylaTec.TimeSeries.SimpleTS.Data.TSData intrnl = TSData.Create(ts);
            if (intrnl == null)
                return false;

            // Rebuilt from the current fields on every call, so property changes need no extra
            // step to take effect.
            CylaTec.SeasonalAdjustment.TramoSeats.Specification spec = MakeSpec();


            CylaTec.TimeSeries.SimpleTS.Analysis.TramoRetropolation retro = new CylaTec.TimeSeries.SimpleTS.Analysis.TramoRetropolation();
            retro.Specification = spec;
            bool retropolated = retro.Retropolate(intrnl, m_indicators);
            if (retropolated)
            {
                m_reg = retro.Results;
                m_rslt = retro.RetropolatedSeries;
                return true;
            }
            return false;
        }

        private CylaTec.SeasonalAdjustment.TramoSeats.Specification MakeSpec()
        {
            CylaTec.SeasonalAdjustment.TramoSeats.Specification spec  = new CylaTec.SeasonalAdjustment.TramoSeats.Specification();
            // No default case: a model value outside the four listed leaves both AutoModel and
            // Arima unset.
            switch (m_model)
            {
                case RetropolationModel.Automatic:
                    // Automatic identification sets no ArimaSpec, so m_mu has no effect in this
                    // case.
                    spec.AutoModel = new AutoModelSpec();
                    spec.AutoModel.IsEnabled = true;
                    break;
                // Orders (P D Q)(BP BD BQ): Stationary (3 0 1)(0 0 1), Seasonal (3 0 1)(0 1 1),
                // Airline (0 1 1)(0 1 1).
                case RetropolationModel.Stationary:
                    spec.Arima = new ArimaSpec();
                    spec.Arima.P = 3;
                    spec.Arima.D = 0;
                    spec.Arima.Q = 1;
                    spec.Arima.BP = 0;
                    spec.Arima.BD = 0;
                    spec.Arima.BQ = 1;
                    spec.Arima.MeanCorrection = m_mu;
                    break;
                case RetropolationModel.Seasonal:
                    spec.Arima = new ArimaSpec();
                    spec.Arima.P = 3;
                    spec.Arima.D = 0;
                    spec.Arima.Q = 1;
                    spec.Arima.BP = 0;
                    spec.Arima.BD = 1;
                    spec.Arima.BQ = 1;
                    spec.Arima.MeanCorrection = m_mu;
                    break;
                case RetropolationModel.Airline:
                    spec.Arima = new ArimaSpec();
                    spec.Arima.P = 0;
                    spec.Arima.D = 1;
                    spec.Arima.Q = 1;
                    spec.Arima.BP = 0;
                    spec.Arima.BD = 1;
                    spec.Arima.BQ = 1;
                    spec.Arima.MeanCorrection = m_mu;
                    break;
            }

            // With m_td false no Regression section is created at all; when true, the calendar
            // regression uses the Td6 option.
            if (m_td)
            {
                spec.Regression = new RegressionSpec();
                spec.Regression.Calendar = new CalendarSpec();
                spec.Regression.Calendar.TradingDaysOption = TradingDaysOption.Td6;
            }

            if (m_log)
            {
                spec.Transform = new TransformSpec();
                spec.Transform.Function = CylaTec.TransformationFunction.Log;
            }

            // When enabled, only AO and LS outlier types are added; with m_outliers false the
            // Outlier section stays unset.
            if (m_outliers)
            {
                spec.Outlier = new OutlierSpec();
                spec.Outlier.Add(OutlierType.AO);
                spec.Outlier.Add(OutlierType.LS);
            }
            return spec;
        }

        ITSData ITramoRetropolation.RetropolatedSeries
        {
            get
            {
                // Each read wraps the cached series in a new TSData; null before a successful
                // Process.
                if (m_rslt != null)
                    return new TSData(m_rslt);
                else
                    return null;
            }
        }

        bool ITramoRetropolation.MeanCorrection
        {
            get
            {
                return m_mu;
            }
            set
            {
                // Assigning the current value keeps cached results; only a real change invalidates
                // them.
                if (m_mu != value)
                {
                    m_mu = value;
                    m_reg = null;
                    m_rslt = null;
                }
            }
        }

        bool ITramoRetropolation.Log
        {
            get
            {
                return m_log;
            }
            set
            {
                if (m_log != value)
                {
                    m_log = value;
                    m_reg = null;
                    m_rslt = null;
                }
            }
        }

        bool ITramoRetropolation.Outliers
        {
            get
            {
                return m_outliers;
            }

            set
            {
                if (m_outliers != value)
                {
                    m_outliers = value;
                    m_reg = null;
                    m_rslt = null;
                }
            }
        }

        RetropolationModel ITramoRetropolation.Model
        {
            get
            {
                return m_model;
            }

            set
            {
                if (m_model != value)
                {
                    m_model = value;
                    m_reg = null;
                    m_rslt = null;
                }
            }
        }

        IRegSArimaEstimation ITramoRetropolation.Estimation
        {
            get
            {
                // The cached results are wrapped in a new RegSArimaPreprocessing on each read.
                if (m_reg != null)
                    return new RegSArimaPreprocessing(m_reg);
                else
                    return null;
            }
        }

        bool ITramoRetropolation.TradingDays
        {
            get
            {
                return m_td;
            }

            set
            {
                // Same invalidation rule as the other setters; the order in which the two caches
                // are cleared does not matter.
                if (m_td != value)
                {
                    m_td = value;
                    m_rslt = null;
                    m_reg = null;
                }
            }
        }

        #endregion
    }
}
