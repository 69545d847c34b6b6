/*
 * Computes forecasts and backcasts, with standard errors, for a regression model with ARIMA
 * errors. The observed series is padded with NaN over the horizon and run through a diffuse Kalman
 * filter on the ARIMA state-space form. The predicted state's first element gives the ARIMA part
 * and the scaled prediction variance gives its error variance. When a mean or regression variables
 * are present, each regressor series is run through the stored variance filter to get its
 * prediction errors over the horizon. Those errors, times the estimated coefficients, are added to
 * the forecast, and their quadratic form with the coefficient covariance is added to the variance.
 * Backcasting applies the same steps to the time-reversed series.
 */
using System;
using System.Collections.Generic;
using CylaTec.Arima;
using CylaTec.Arima.Estimation;
using CylaTec.Ssf;
using CylaTec.Ssf.Impl;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public class RegArimaForecast<M> : RegForecast where M : class, IArimaModel
    {
        public RegArimaForecast()
        {
        }

        // Calc Forecast/Backcast
        // =============================================================================
        #region Forecasts section

        /// <summary>
        /// gls - обязательно не null
        /// </summary>
        public void CalcForecast(RegArimaModel<M> gls, IList<Double[]> x, int fHorizon, int nhp)
        {
            // Builds the estimation from the model and its likelihood, then uses the estimation
            // overload.
            RegArimaEstimation<M> reg = new RegArimaEstimation<M>(gls, gls.Likelihood());
            CalcForecast(reg, x, fHorizon, nhp);
        }
        public void CalcForecast(RegArimaEstimation<M> gls, IList<Double[]> x, int fHorizon, int nhp)
        {
            // data.used data
            double[] data = gls.Model.Y;
            
            // model.model for arima
            IArimaModel model = (IArimaModel)gls.Model.Arima;

            // [IN] is input mreg matrix not empty
            int numreg = (x == null ? 0 : x.Count);
            // The mean, when present, counts as one more regressor ahead of the caller's
            // variables.
            if (gls.Model.MeanCorrection)
            {
                ++numreg;
            }
            // Checked after numreg so that a non-positive horizon returns with results left as
            // they were.
            if (fHorizon <= 0)
            {
                return;
            }

            // alloc coefficient
            m_ef = new Double[fHorizon];
            m_f = new Double[fHorizon];

            // original data length
            int datalen = gls.Model.ObsCount;

            // ssf_arima approach
            SsfArima ssf = new SsfArima(model);
            Filter<SsfArima> filter = new Filter<SsfArima>();
            SsfArima.DiffuseInitializer init = new SsfArima.DiffuseInitializer();
            filter.Ssf = ssf;

            // E value for arima
            DiffuseFilteringResults y_res = new DiffuseFilteringResults(true);
            y_res.FilteredData.IsSavingA = true;
            double[] y = new double[datalen + fHorizon];
            System.Array.Copy(data, y, datalen);
            for (int i = datalen; i < y.Length; ++i)
            {
                // NaN positions are treated as missing by the filter, so the state is only
                // propagated through them and their predicted values become the forecasts.
                y[i] = Double.NaN;
            }

            // NOTE presense of some effects increases this values (ie oha) 
            for (int i = 0; i < gls.Model.MissingsCount; ++i)
            {
                y[gls.Model.Missings[i]] = Double.NaN;
            }

            SsfData ssfdata = new SsfData(y, null);

            // Both the variance filter and the filtered data are kept: the first is reused for the
            // regressors below, and the second is read for forecasts before being overwritten.
            filter.Process(ssfdata, y_res);
            DiffuseVarianceFilter varfilter = y_res.VarianceFilter;
            FilteredData fdata = y_res.FilteredData;

            // Residual variance with a degrees-of-freedom correction: SsqErr 50, N 110, Nx 5 and
            // nhp 5 give 50 / 100 = 0.5.
            double ssqe = gls.Likelihood.SsqErr / (gls.Likelihood.N - gls.Likelihood.Nx - nhp);
            for (int i = 0; i < fHorizon; ++i)
            {
                // Read now because the regressor passes below overwrite the same filtered data.
                m_f[i] = fdata.A(datalen + i)[0];
                // F is taken as a relative variance and scaled by the residual variance estimate.
                m_ef[i] = varfilter.F(datalen + i) * ssqe;
            }

            // E[i] value for every input mreg
            if (numreg > 0)
            {
                int ssfstatedim = ssf.NonStationaryDim;
                double[] zero = new double[ssf.StateDim];

                int n = 0, n1 = 0;
                int[] indexes = new int[numreg];

                // create y_dump
                if (gls.Model.MeanCorrection)
                {   // Add mean
                    // B holds the mean first when present, then one entry per missing value, then
                    // the regression variables. With a mean, 2 missings and 3 variables, the
                    // indexes are 0, 3, 4 and 5.
                    indexes[n++] = n1++;
                }

                // The missing-value coefficients are skipped and do not enter the forecast.
                n1 += gls.Model.MissingsCount;

                for (int i = 0; i < gls.Model.XCount; ++i)
                {   // Add regression variables
                    indexes[n++] = n1++;
                }
            
                // calc (b')T-1(b)
                double[] a = new double[numreg];
                Matrix bmv = new Matrix(numreg, numreg);
                double[] b = gls.Likelihood.B;
                // Covariance of the coefficients, restricted below to the selected rows and
                // columns.
                Matrix bvar = gls.Likelihood.BVar(true, nhp);
                for (int i = 0; i < numreg; ++i)
                {
                    a[i] = b[indexes[i]];
                    for (int j = 0; j < numreg; ++j)
                    {
                        bmv[i, j] = bvar[indexes[i], indexes[j]];
                    }
                }

                // calc Ei
                // regs_res[fHorizon,numreg]
                Matrix regs_res = new Matrix(fHorizon, numreg);
                
                int idx = 0;
                for (int i = 0; i < numreg; ++i)
                {
                    double[] regdata = null;
                    if (i == 0 && gls.Model.MeanCorrection)
                    {
                        regdata = gls.Model.CalcMeanReg(datalen + fHorizon);
                    }
                    else
                    {
                        // y is reused as a buffer: in-sample values of the variable followed by
                        // the caller's future values over the horizon.
                        System.Array.Copy(gls.Model.X(idx), y, datalen);
                        System.Array.Copy(x[idx], 0, y, datalen, fHorizon);
                        ++idx;
                        regdata = y;
                    }

                    ssfdata = new SsfData(regdata, null);    // init TimeVariant Array
                    init.CalcInitialState(ssf, new RC(zero), ssfdata);

                    // Filtering starts at NonStationaryDim with a zero initial state and reuses
                    // the gains stored by the main filter.
                    varfilter.Process(fdata, ssfstatedim, regdata, zero);

                    for (int j = 0; j < fHorizon; ++j)
                    {
                        // The regressor's prediction error at each horizon step is its
                        // contribution not explained by the ARIMA filter.
                        regs_res[j, i] = fdata.E(datalen + j);
                    }
                }

                RC ca = new RC(a);
                RCIterator rows = regs_res.Rows();
                // do-while is sound here because the horizon is positive, so regs_res has at least
                // one row.
                do
                {
                    m_f[rows.Position] = m_f[rows.Position] + rows.Current.Dot(ca);
                    // Adds the variance from coefficient uncertainty, e'·Var(b)·e, for that
                    // horizon row.
                    m_ef[rows.Position] = m_ef[rows.Position] + SymmetricMatrix.QuadraticForm(bmv, rows.Current);
                } while (rows.Next());
            }

            for (int i = 0; i < m_ef.Length; ++i)
            {
                // Turns variances into standard errors.
                m_ef[i] = System.Math.Sqrt(m_ef[i]);
            }
        }

        /// <summary>
        /// bHorizon - backcast horizon
        /// nhp - count of hyperparameters
        /// </summary>
        public void CalcBackcast(RegArimaModel<M> gls, IList<Double[]> x, int fHorizon, int nhp)
        {
            // The horizon passed here is the backcast horizon.
            RegArimaEstimation<M> reg = new RegArimaEstimation<M>(gls, gls.Likelihood());
            CalcBackcast(reg, x, fHorizon, nhp);
        }
        public void CalcBackcast(RegArimaEstimation<M> gls, IList<Double[]> x, int bHorizon, int nhp)
        {
            // original data
            double[] data = gls.Model.Y;

            // arima model for arima
            IArimaModel model = (IArimaModel)gls.Model.Arima;

            // [IN] is input mreg matrix not empty
            int numreg = (x == null ? 0 : x.Count);
            if (gls.Model.MeanCorrection)
            {
                ++numreg;
            }
            if (bHorizon <= 0)
            {
                return;
            }

            // alloc coefficient
            m_ef = new Double[bHorizon];
            m_f = new Double[bHorizon];

            // original data length
            int datalen = gls.Model.ObsCount;

            // ssf_arima approach
            SsfArima ssf = new SsfArima(model);
            Filter<SsfArima> filter = new Filter<SsfArima>();
            SsfArima.DiffuseInitializer init = new SsfArima.DiffuseInitializer();
            filter.Ssf = ssf;

            // E value for arima
            DiffuseFilteringResults y_res = new DiffuseFilteringResults(true);
            y_res.FilteredData.IsSavingA = true;
            double[] y = new double[datalen + bHorizon];
            // The data is placed after bHorizon leading NaN slots, and missing positions are
            // shifted by the same offset.
            System.Array.Copy(data, 0, y, bHorizon, datalen);
            for (int i = 0; i < bHorizon; ++i)
            {
                y[i] = Double.NaN;
            }

            // NOTE presense of some effects increases this values (ie oha) 
            for (int i = 0; i < gls.Model.MissingsCount; ++i)
            {
                y[bHorizon + gls.Model.Missings[i]] = Double.NaN;
            }

            // backast data
            System.Array.Reverse(y);
            SsfData ssfdata = new SsfData(y, null);

            filter.Process(ssfdata, y_res);
            DiffuseVarianceFilter varfilter = y_res.VarianceFilter;
            FilteredData fdata = y_res.FilteredData;

            double ssqe = gls.Likelihood.SsqErr / (gls.Likelihood.N - gls.Likelihood.Nx - nhp);
            for (int i = 0; i < bHorizon; ++i)
            {
                m_f[i] = fdata.A(datalen + i)[0];
                m_ef[i] = varfilter.F(datalen + i) * ssqe;
            }

            // b model for exogenous input (mean&reg)
            if (numreg > 0)
            {
                int ssfstatedim = ssf.NonStationaryDim;
                double[] zero = new double[ssf.StateDim];

                int n = 0, n1 = 0;

                int[] index = new int[numreg];

                // create y_dump
                if (gls.Model.MeanCorrection)
                {	// Add mean
                    index[n++] = n1++;
                }

                n1 += gls.Model.MissingsCount;

                for (int j = 0; j < gls.Model.XCount; ++j)
                {	// Add bregression variables
                    index[n++] = n1++;
                }

                // to calc (b')T-1(b)
                double[] a = new double[numreg];
                Matrix bmat = new Matrix(numreg, numreg);
                double[] b = gls.Likelihood.B;
                Matrix bvar = gls.Likelihood.BVar(true, nhp);
                for (int i = 0; i < numreg; ++i)
                {
                    a[i] = b[index[i]];
                    for (int j = 0; j < numreg; ++j)
                    {
                        bmat[i, j] = bvar[index[i], index[j]];
                    }
                }

                // to calc Ei
                Matrix regs_res = new Matrix(bHorizon, numreg);

                // backast data
                double[] backdata;

                int idx = 0;
                for (int i = 0; i < numreg; ++i)
                {
                    // Mean
                    if (i == 0 && gls.Model.MeanCorrection)
                    {
                        backdata = gls.Model.CalcMeanReg(datalen + bHorizon);
                        // The mean regressor is reversed to match the reversed series.
                        System.Array.Reverse(backdata);
                    }
                    else
                    {
                        System.Array.Copy(gls.Model.X(idx), y, datalen);
                        // In-sample values are reversed, but the caller's values are appended as
                        // given, so x[idx][0] lines up with the period just before the data.
                        System.Array.Reverse(y, 0, datalen);
                        System.Array.Copy(x[idx], 0, y, datalen, bHorizon);
                        ++idx;
                        backdata = y;
                    }

                    ssfdata = new SsfData(backdata, null);    // init TimeVariant Array
                    init.CalcInitialState(ssf, new RC(zero), ssfdata);

                    // Same reuse of the stored gains as in the forecast, over the reversed
                    // regressor.
                    varfilter.Process(fdata, ssfstatedim, backdata, zero);

                    for (int j = 0; j < bHorizon; ++j)
                    {
                        regs_res[j, i] = fdata.E(datalen + j);
                    }
                }

                RC c = new RC(a);
                RCIterator rows = regs_res.Rows();
                do
                {
                    m_f[rows.Position] = m_f[rows.Position] + rows.Current.Dot(c);
                    m_ef[rows.Position] = m_ef[rows.Position] + SymmetricMatrix.QuadraticForm(bmat, rows.Current);
                } while (rows.Next());
            }

            for (int i = 0; i < m_ef.Length; ++i)
            {
                m_ef[i] = System.Math.Sqrt(m_ef[i]);
            }
        }
        #endregion
    }
}
