/*
 * Holds an observed series, its deterministic regression part, a stochastic model of type S and an
 * estimation result, and derives series from them. Every result method except Regressors reads the
 * estimation and returns null while none is set. Most of them compute on the transformed scale
 * first. When the original scale is asked for, they apply the back-transformations that the
 * series' builder supplies for a component type, and several return null if that step reports
 * failure. Copying copies the series and both components but not the estimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using log4net;

using CylaTec.Eco;
using CylaTec.Eco.Regression;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Implements a regression model consisting of 
    /// <list type="bullet">
    /// <item>
    /// <description>a regression part specified by a <see cref="DeterministicComponent"/></description>
    /// </item>
    /// <item>
    /// <description>an ARMA model</description>
    /// </item>
    /// </list>
    /// </summary>
    public class RegressionModel<S> : ICloneable
        where S : AbstractStochasticComponent
    {
        private DeterministicComponent m_x;
        private Series m_y;
        private S m_stoch;
        /// <summary>
        /// Fitted results (coefficients, standard errors, missing-value estimates, forecasts and
        /// backcasts); null until set through Estimation.
        /// </summary>
        private IRegressionModelEstimation m_estimation = null;

        public RegressionModel()
        {
        }

        /// <summary>
        /// Each part is copied with its own Clone when present, and m_estimation stays null, so
        /// results must be set again on the copy.
        /// </summary>
        public RegressionModel(RegressionModel<S> model)
        {
            if(model.m_y != null)
                m_y = (Series) model.m_y.Clone();

            if(model.m_x != null)
                m_x = (DeterministicComponent) model.m_x.Clone();

            if(model.m_stoch != null)
                m_stoch = (S) model.m_stoch.Clone();
        }

        public DeterministicComponent X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        public Series Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }

        public S StochasticComponent
        {
            get
            {
                return m_stoch;
            }
            set
            {
                m_stoch = value;
            }
        }


        public IRegressionModelEstimation Estimation
        {
            get
            {
                return m_estimation;
            }
            set
            {
                m_estimation = value;
            }
        }

        /// <summary>
        /// Returns the observed data with each estimated missing value written into its period;
        /// bTransformed picks transformed or original data.
        /// </summary>
        public TSData InterpolatedSeries(bool bTransformed)
        {
            if(m_estimation == null)
                return null;

            TSData tsd = null;

            if(!bTransformed)
                tsd = new TSData(m_y.OriginalData);
            else
                tsd = new TSData(m_y.TransformedData);

            TSDataTransformationList tdfl = null;

            if(!bTransformed)
                tdfl = m_y.Builder.BackTransformations(ComponentType.Series, true);

            IList<MissingValueEstimation> missing = m_estimation.Missings;
            if(missing != null)
            {
                TSData tsd2;

                foreach(MissingValueEstimation mve in missing)
                {
                    // On the original scale each estimate is back-transformed alone as a
                    // one-period series at its position, and if that fails the point keeps the
                    // value read from the data. The index is an offset from the start: in a series
                    // starting at period p, a value at p+5 goes to index 5.
                    if(!bTransformed)
                    {
                        tsd2 = new TSData(mve.Position, 1);
                        tsd2[0] = mve.Value;
                        if(tdfl.Transform(tsd2))
                            tsd[mve.Position - tsd.Start] = tsd2[0];
                        else
                            continue;
                    }
                    else
                        tsd[mve.Position - tsd.Start] = mve.Value;
                }
            }

            return tsd;
        }

        public TSData LinearizedSeries(bool bTransformed)
        {
            if(m_estimation == null)
                return null;

            // With no regressors the linearized series equals the interpolated one.
            if(m_x.IsEmpty)
                return InterpolatedSeries(bTransformed);

            // Works on the transformed scale by subtracting the sum of all regression effects over
            // the series' domain from the interpolated data; a null sum leaves the data unchanged.
            TSData tsd = InterpolatedSeries(true);
            RegressionItemSelection<ITSVariable> ris = m_x.All();
            RC rc = m_estimation.Coefficients;

            double[] data = ris.Sum(rc, tsd.Domain);
            if (data != null)
                for (int i = 0; i < data.Length; i++)
                    tsd[i] = tsd[i] - data[i];

            // This back-transformation passes false, unlike InterpolatedSeries, and the method
            // returns null on failure.
            if(!bTransformed)
            {
                TSDataTransformationList tsdtfl = 
                    m_y.Builder.BackTransformations(ComponentType.Series, false);

                if(tsdtfl.Transform(tsd))
                    return tsd;
                else
                    return null;
            }

            return tsd;
        }

        /// <summary>
        /// Sums the effects of regressors of type T over domain, or uses zeros when there are none,
        /// and back-transforms them as component cmp. The next overload differs only in parameter
        /// order, selects with SelectExact for cmp and passes false to BackTransformations, so
        /// swapping the bool and ComponentType arguments changes which overload runs.
        /// </summary>
        public TSData RegEffect<T>(TSDomain domain, bool bTransformed, ComponentType cmp) where T : class, ITSVariable
        {
            if(m_estimation == null)
                return null;

            RC rc = m_estimation.Coefficients;
            double[] regData = m_x.Select<T>().Sum(rc, domain);

            if(regData == null)
                regData = new double[domain.Length];

            var tsd = new TSData(domain.Start, regData, false);

            if(!bTransformed)
            {
                TSDataTransformationList tdfl =
                    m_y.Builder.BackTransformations(cmp, true);

                if(tdfl.Transform(tsd))
                    return tsd;
                else
                    return null;
            }
            return tsd;
        }

        public TSData RegEffect<T>(TSDomain domain, ComponentType cmp, bool bTransformed) where T : class, ITSVariable
        {
            if(m_estimation == null)
                return null;

            RC rc = m_estimation.Coefficients;
            double[] regData = m_x.SelectExact<T>(cmp).Sum(rc, domain);

            if(regData == null)
                regData = new double[domain.Length];

            var tsd = new TSData(domain.Start, regData, false);

            if(!bTransformed)
            {
                TSDataTransformationList tdfl =
                    m_y.Builder.BackTransformations(cmp, false);

                if(tdfl.Transform(tsd))
                    return tsd;
                else
                    return null;
            }
            return tsd;
        }

        /// <summary>
        /// Adds moving-holiday effects to calendar-variable effects. When both exist, the sum is
        /// written into the regData array itself; when only one exists, it is used as it is.
        /// </summary>
        public TSData CalendarEffect(TSDomain domain, bool bTransformed)
        {
            if(m_estimation == null)
                return null;

            RC rc = m_estimation.Coefficients;
            double[] regData = m_x.Select<ICalendarVariables>().Sum(rc, domain);
            double[] holiday = m_x.Select<IMovingHoliday>().Sum(rc, domain);

            double[] data = null;

            if(regData != null)
                data = regData;

            if(holiday != null)
            {
                if(data == null)
                    data = holiday;
                else
                    for(int i = 0; i < regData.Length; i++)
                        data[i] += holiday[i];
            }

            if(data == null)
                data = new double[domain.Length];

            var tsd = new TSData(domain.Start, data, false);

            if(!bTransformed)
            {
                TSDataTransformationList tdfl =
                    m_y.Builder.BackTransformations(ComponentType.CalendarEffect, true);

                if(tdfl.Transform(tsd))
                    return tsd;
                else
                    return null;
            }
            return tsd;
        }

        public TSData TradingDaysEffect(TSDomain domain, bool bTransformed)
        {
            return RegEffect<ICalendarVariables>(domain, bTransformed, ComponentType.CalendarEffect);
        }

        public TSData MovingHolidaysEffect(TSDomain domain, bool bTransformed)
        {
            // Moving-holiday effects are back-transformed as a seasonal component.
            return RegEffect<IMovingHoliday>(domain, bTransformed, ComponentType.Seasonal);
        }

        public TSData OutliersEffect(TSDomain domain, bool bTransformed)
        {
            return RegEffect<IOutlierVariable>(domain, bTransformed, ComponentType.Undefined);
        }

        public TSData RegressionEffects(TSDomain domain, bool bTransformed)
        {
            return RegEffect<ITSVariable>(domain, bTransformed, ComponentType.CalendarEffect);
        }

        public TSData Forecasts(bool transformed)
        {
            if(m_estimation == null)
                return null;

            double[] forecasts = m_estimation.Forecasts;
            if(forecasts == null || forecasts.Length == 0)
                return null;

            // Forecasts begin at EstimationDomain.End. The result of Transform is not checked, so
            // the series is returned after that call either way.
            TSPeriod start = m_estimation.EstimationDomain.End;
            TSData tsd = new TSData(start, forecasts);
            if(!transformed)
            {
                var tdfl = Y.Builder.BackTransformations(ComponentType.Series, true);
                tdfl.Transform(tsd);
            }
            return tsd;
        }

        public TSData Backcasts(bool transformed)
        {
            if(m_estimation == null)
                return null;

            double[] backcasts = m_estimation.Backcasts;
            if(backcasts == null || backcasts.Length == 0)
                return null;

            // Backcasts run backward in time from the period just before the estimation domain, so
            // they are stored in reverse. With size 3, backcasts[0] goes to tsd[2] and
            // backcasts[2] goes to tsd[0], the period three before the domain start.
            var size = backcasts.Length;
            var start = m_estimation.EstimationDomain.Start - size;

            var tsd = new TSData(start, size);
            for(int t = 0; t < backcasts.Length; t++)
            {
                tsd[size - t - 1] = backcasts[t];
            }

            if(!transformed)
            {
                var tdfl = Y.Builder.BackTransformations(ComponentType.Series, true);
                tdfl.Transform(tsd);
            }
            return tsd;
        }

        public TSData RegressionEffects(TSDomain domain, ComponentType effect, bool bTransformed)
        {
            return RegEffect<ITSVariable>(domain, effect, bTransformed);
        }

        public TSData OutliersEffect(TSDomain domain, ComponentType effect, bool bTransformed)
        {
            return RegEffect<IOutlierVariable>(domain, effect, bTransformed);
        }

        /// <summary>
        /// Pairs each selected outlier with its coefficient and standard error, both read at the
        /// outlier's position in the coefficient vectors; prespecified is passed on to
        /// SelectOutlier.
        /// </summary>
        public IList<OutlierEstimation> OutliersEstimation(bool prespecified)
        {
            if(m_estimation == null)
                return null;

            RC rc = m_estimation.Coefficients;
            RC rcSE = m_estimation.StdErrors;
            List<OutlierEstimation> outliers = new List<OutlierEstimation>();

            RegressionItemSelection<IOutlierVariable> ris = m_x.SelectOutlier(prespecified);
            foreach (RegressionItemSelection<IOutlierVariable>.RegPos<IOutlierVariable> item in ris.Elements())
            {
                CoefficientEstimation ce = new CoefficientEstimation(rc[item.Position], rcSE[item.Position]);
                OutlierEstimation oe = new OutlierEstimation(ce, item.Item.Variable);
                outliers.Add(oe);
            }

            return outliers;
        }

        /// <summary>
        /// Returns one series per regressor over domain, each starting at domain.Start. Needs no
        /// estimation and returns an empty list, not null, when there is no deterministic component
        /// or it yields no data.
        /// </summary>
        public IList<TSData> Regressors(TSDomain domain)
        {
            List<TSData> data = new List<TSData>();

            if(m_x != null)
            {
                double[][] regData = m_x.Data(domain);
                if(regData != null)
                {
                    for (int i = 0; i < regData.Length; i++)
                    {
                        TSData x = new TSData(domain.Start, regData[i]);
                        data.Add(x);
                    }
                }
            }

            return data;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new RegressionModel<S>(this);
        }

        #endregion
    }
}
