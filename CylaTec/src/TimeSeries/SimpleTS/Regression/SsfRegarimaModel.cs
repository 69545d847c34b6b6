/*
 * Builds a state-space form of a regression model with seasonal ARIMA errors, together with the
 * matching observation data over a chosen domain, and can run a diffuse filter over them to get
 * residuals. Init prepares the data from Y and the model from X and the ARIMA component; with no
 * regressors and no mean correction the plain ARIMA form is used, otherwise it is extended with a
 * regression matrix.
 */
using CylaTec.Maths;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.Arima;
using CylaTec.Ssf;
using CylaTec.Ssf.Impl;
using CylaTec.Utilities;
using CylaTec.SArima;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	public class SsfRegArimaModel
	{
		private ISsfData m_data;
		private ISsf m_model;

		private TSDomain m_domain;

		public SsfRegArimaModel(RegressionModel<SArimaStochasticComponent> regarima)
		{
			Init(regarima, regarima.Y.OriginalData.Domain);
		}

		public SsfRegArimaModel(RegressionModel<SArimaStochasticComponent> regarima, TSDomain domain)
		{
			Init(regarima, domain);
		}

		public TSData SsfResiduals()
		{
			Filter<ISsf> filter = new Filter<ISsf>();
			DiffuseFilteringResults results = new DiffuseFilteringResults();
			filter.Ssf = m_model;
			// If filtering fails null is returned; otherwise the filtered values become a series
			// starting at the domain's start, passed through CleanExtremities.
			if(filter.Process(m_data, results))
			{
				double[] v = results.FilteredData.Data(true, false);
				TSData residuals = new TSData(m_domain.Start, v, false).CleanExtremities();
				return residuals;
			}
			return null;
		}

		private void Init(RegressionModel<SArimaStochasticComponent> regarima, TSDomain domain)
		{
			InitData(regarima.Y, domain);
			InitModel(regarima.X, regarima.StochasticComponent, domain);
			m_domain = domain;
		}

		private void InitModel(DeterministicComponent X, SArimaStochasticComponent cmp, TSDomain domain)
		{
			double[][] effects = X.Data(domain);
			int exog_var = effects.Length;
			// Mean correction adds one column, placed first and built from the non-stationary AR
			// polynomial.
			if(cmp.MeanCorrection)
			{
				++exog_var;
			}
			SsfArima arimaModel = new SsfArima(cmp.Arima);
			if(exog_var == 0)
			{
				m_model = arimaModel;
			}
			else
			{
				Matrix m = new Matrix(domain.Length, exog_var);
				RCIterator i = m.Columns();
				if(cmp.MeanCorrection)
				{
					i.Current.Copy(new RC(DConstant.GenerateMeanEffect(cmp.Arima.NonStationaryAR, domain.Length)));
					i.Next();
				}
				int c = 0;
				// Each effect fills the next column; the loop stops when the column iterator runs
				// out.
				if(effects.Length > 0)
				{
					do
					{
						RC cv = i.Current;
						cv.Copy(new RC(effects[c++]));
					} while(i.Next());
				}
				XSsf<SsfArima> xssf = new XSsf<SsfArima>(arimaModel, m.SubMatrix());
				m_model = xssf;
			}
		}

		private void InitData(Series Y, TSDomain domain)
		{
			SeriesBuilder builder = new SeriesBuilder(Y.Builder);
			// Y's data is transformed with a copy of its builder whose interpolator is removed,
			// then fitted to the domain.
			builder.Interpolator = null;
			TSData data = new TSData(Y.OriginalData);
			builder.Transform(data, null, null);
			data.FitToDomain(domain);
			m_data = new SsfData(data.Values.InternalStorage(), null);
		}

		public ISsfData SsfData { get { return m_data; } }
		public ISsf Model { get { return m_model; } }
	}
}
