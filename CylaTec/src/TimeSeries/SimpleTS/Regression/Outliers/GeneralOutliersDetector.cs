using System;
using System.Collections.Generic;
using CylaTec.Maths.RealFunctions;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;
using CylaTec.Arima.Estimation;
using CylaTec.Eco.Regression;
using CylaTec.Maths.RealFunctions.MinPack;
using CylaTec.Arima;
using CylaTec.SArima;
using CylaTec.Eco.Likelihood;
using CylaTec.SArima.Estimation;
using log4net;

namespace CylaTec.TimeSeries.SimpleTS.Regression.Outliers
{
	/// <summary>
	/// Iterative outlier search on a regression-with-ARIMA model: add the most significant
	/// candidate while |t| exceeds the critical value, re-estimating after each addition, then drop
	/// outliers that are not significant.
	/// </summary>
	public class GeneralOutliersDetector
	{
		/// <summary>
		/// Time excision monitor
		/// </summary>
		private AbstractSingleOutlierDetector m_sod;
		/// <summary>
		/// List of detected outliers
		/// </summary>
		private List<IOutlierVariable> m_o = new List<IOutlierVariable>();
		/// <summary>
		/// Regarima model in process
		/// </summary>
		private RegArimaModel<SArimaModel> m_model;
		/// <summary>
		/// Critical value to select outliers
		/// </summary>
		private double m_cv;
		/// <summary>
		/// Max number of iterations
		/// </summary>
		private int m_maxiter = 20;
		/// <summary>
		/// Round in the proccess (outliers removed)
		/// </summary>
		private int m_round;
		/// <summary>
		/// Outlier removed in last round. Not permit to remove the outlier if we did this in last round.
		/// </summary>
		private IOutlierVariable m_lastremoved;
		/// <summary>
		/// Percentage of reduction of the critical value for computing the empirical power.
		/// </summary>
		private double m_pc =0.12;
		/// <summary>
		/// UseMLEstimator
		/// </summary>
		private bool m_mvx = true;
		/// <summary>
		/// Observations count in the current model
		/// </summary>
		private int m_n;

		public GeneralOutliersDetector()
		{
			m_sod = new ExactSingleOutlierDetector(null);
		}

		public GeneralOutliersDetector(AbstractSingleOutlierDetector sod)
		{
			m_sod = sod;
		}


		/// <summary>
		/// Prepare the input to work: some transformations on data and creation of the domain or prepare the variables to the new domain.
		/// When time specifications are the same for this invoked method we can proceed into the same domain.
		/// d and edomain should be computed from the same time span
		/// </summary>
		/// <param name="d"></param>
		public void Prepare(TSDomain domain, TSDomain edomain)
		{
			m_sod.Prepare(domain, edomain);
		}

		public void SetDefault()
		{
			this.Clear();
			this.ClearOutliersKind();
			this.AddOutliersKind(new AdditiveOutlierFactory());
			this.AddOutliersKind(new LevelShiftFactory());
			m_cv = 0.0;
		}

		public void SetAll()
		{
			Clear();
			ClearOutliersKind();
			AddOutliersKind(new AdditiveOutlierFactory());
			LevelShiftFactory lsf = new LevelShiftFactory();
			lsf.ZeroEnded = true;
			AddOutliersKind(lsf);
			AddOutliersKind(new TransitoryChangeFactory());
			SeasonalOutlierFactory sof = new SeasonalOutlierFactory();
			sof.ZeroEnded = true;
			AddOutliersKind(sof);
		}

		/// <summary>
		/// Runs the proccess. A regarima process should be provided. Do not modify internal regressors.
		/// Intial model should be invertible
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public bool Process(RegArimaModel<SArimaModel> model)
		{
			Clear();
			this.m_model = new RegArimaModel<SArimaModel>(model);
			m_sod.Exclude(model.Missings);
			m_n = m_model.ObsCount;
			// A zero critical value means the default is derived from the series length.
			if (m_cv == 0.0) m_cv = CalcDefaultVA(m_n);
			return execute();
		}

		public bool Continue()
		{
			// Lowers the critical value by m_pc of itself, with a floor of 2.8. Example: 3.5
			// becomes 3.08. Returns false once the floor has been reached.
			double ncv = System.Math.Max(2.8, m_cv - this.m_cv * m_pc);
			if (ncv == m_cv) return false;
			m_cv = ncv;
			return execute();
		}

		public bool Continue(double cv)
		{
			m_cv = cv;
			return execute();
		}

		private bool execute()
		{
			bool r = false;
			double v= 0.0;
			m_round = 0;
			this.initmodel();
			// At most m_maxiter additions per pass; the loop stops at the first candidate whose
			// |t| is not above the critical value.
			while (m_round < m_maxiter && m_sod.Process())
			{
				v = m_sod.MaxTStat;
				int i = m_sod.MaxPosition;
				if (System.Math.Abs(v) > m_cv)
				{
					++m_round;
					IOutlierVariable ovar = m_sod.MaxOutlier;
					AddOutlier((IOutlierVariable)ovar.Clone());
					reestimatemodel();
					r = true;
				}
				else break;
			}

			while (verifymodel(m_cv) == 0) reestimatemodel();
			return r;
		}

		public double CriticalValue
		{
			get { return m_cv; }
			set { m_cv = value; }
		}

		public double PctReduction
		{
			get { return m_pc; }
			set { m_pc = value; }
		}

		public void AddOutliersKind(IOutlierFactory o)
		{
			m_sod.AddOutliersKind(o);
		}

		public void ClearOutliersKind()
		{
			m_sod.ClearOutliersKind();
		}

		public int OutliersKindCount
		{
			get { return m_sod.OutliersKindCount; }
		}

		public int OutliersCount
		{
			get { return m_o.Count; }
		}

		public bool IsInitialized
		{
			get { return m_model != null; }
		}

		public IOutlierVariable Outlier(int i)
		{
			return m_o[i];
		}

		public IList<IOutlierVariable> Outliers
		{
			get { return m_o; }
		}

		public RegArimaModel<SArimaModel> Model
		{
			get { return m_model; }
		}

		/// <summary>
		/// Reestimate the model after inserting the last outlier found (not afetcted by the duplication control).
		/// Warning: last outlier is internally monitored but not added to the model (this task should be previously done).
		/// </summary>
		private void reestimatemodel()
		{
			if (m_mvx)
			{
				GlsSArimaMonitor monitor = new GlsSArimaMonitor();
				monitor.Minimizer = new QRMarquardt();
				monitor.Minimizer.ConvergenceCriterion = 1.0E-7;
				RegArimaEstimation<SArimaModel> r = monitor.Optimize(m_model);
				if (r != null)
				{
					m_model = r.Model;
					m_sod.SetModel<SArimaModel>(m_model);
				}
			}
			else
			{
				RegModel dmodel = m_model.DModel;
				double[] dy = dmodel.Y;
				if (m_model.VarsCount > 0)
				{
					dy = dmodel.CalcRes(m_model.Likelihood().B);
				}
				HannanRissanen hr = new HannanRissanen();
				hr.Specification = m_model.Arma.Specification.DoStationary();
				hr.Data = dy;
				SArimaModel c = hr.Model;
				// The Hannan-Rissanen estimates are used only when Stabilize reports no change to
				// them.
				bool newStable = SArimaMapper.Stabilize(c);
				if (!newStable)
				{
					SArimaModel a = m_model.Arima;
					a.Parameters = c.Parameters;
					m_model.Arima = a;
					m_sod.SetModel<SArimaModel>(m_model);
				}
			}
		}

		private void initmodel()
		{
			RegModel dmodel = m_model.DModel;
			ConcentratedLikelihood like = null;
			// Without maximum likelihood, fast Hannan-Rissanen estimates are tried first on the
			// OLS residuals; exact estimation is the fallback when they had to be stabilized.
			if (!m_mvx)
			{
				double[] y = dmodel.Y;
				if (m_model.VarsCount > 0)
				{
					Ols ols = new Ols();
					if (ols.Process(dmodel))
					{
						y = dmodel.CalcRes(ols.Likelihood.B);
					}
				}
				SArimaModel c = null;
				HannanRissanen hr = new HannanRissanen();
				hr.Specification = m_model.Arma.Specification.DoStationary();
				hr.Data = y;
				c = hr.Model;
				bool newStable = SArimaMapper.Stabilize(c);
				if (!newStable)
				{
					SArimaModel a = m_model.Arima;
					a.Parameters = c.Parameters;
					m_model.Arima = a;
					m_sod.SetModel<SArimaModel>(m_model);
					like = m_model.Likelihood();
				}
			}
			if (like == null)
			{
				GlsSArimaMonitor monitor = new GlsSArimaMonitor();
				monitor.Minimizer = new LMMinimizer();
				monitor.Minimizer.ConvergenceCriterion = 1.0E-9;
				RegArimaEstimation<SArimaModel> r = monitor.Optimize(m_model);
				if (r == null)
				{
					throw new TSException();
				}
				m_model = r.Model;
				like = r.Likelihood;
				if (like == null)
				{
					throw new TSException();
				}
				m_sod.SetModel<SArimaModel>(m_model);
			}
		}

		/// <summary>
		/// remove one outlier not significant
		/// </summary>
		/// <param name="cv"></param>
		/// <returns></returns>
		private int verifymodel(double cv)
		{
			if (m_model == null) return 1;
			if (m_o.Count == 0) return 1;
			int i=0;

			double[] t = m_model.Likelihood().TStats();
			// Outliers are the last m_o.Count regressors, so nv is the offset of their
			// t-statistics.
			int nv = m_model.VarsCount - m_o.Count;
			for (int j = 1; j < m_o.Count; ++j)
			{
				if (System.Math.Abs(t[j + nv]) < System.Math.Abs(t[i + nv])) i = j;

			}
			//remove the outlier with tstats < to cv
			if (System.Math.Abs(t[nv + i]) >= cv) return 1;
			IOutlierVariable o = m_o[i];
			this.RemoveOutlier(i);
			// Removing the same outlier as in the previous round returns -1, which stops the
			// add/remove cycle.
			if (m_lastremoved != null && o.Position == m_lastremoved.Position && o.Type == m_lastremoved.Type) 
			{
				return -1;
			}
			m_lastremoved = o;
			return 0;
		}

		/// <summary>
		/// Add the variable to the regression model and inserts its time position into the time excision monitor
		/// </summary>
		/// <param name="o"></param>
		private void AddOutlier(IOutlierVariable o)
		{
			m_o.Add(o);

			// The regressor covers m_n observations, starting from the detector domain's start.
			double[] d = new double[m_n];
			o.Data(m_sod.Domain.Start, new RC(d));
			m_model.AddX(d);
			m_sod.Exclude(new OutlierDefinition(o.Position, o.Type));
		}

		/// <summary>
		/// Remove an outlier from the model
		/// </summary>
		/// <param name="idx"></param>
		private void RemoveOutlier(int idx)
		{
			// Outlier columns sit at the end of the X block, in the same order as m_o.
			int i = m_model.XCount - m_o.Count + idx;
			m_model.RemoveX(i);
			m_o.RemoveAt(idx);
		}

		/// <summary>
		/// Clear all data
		/// </summary>
		public void Clear()
		{
			m_o.Clear();
			m_lastremoved = null;
			m_model = null;
		}

		public bool UseML
		{
			get { return m_mvx; }
			set { m_mvx = value; }
		}

		/// <summary>
		/// Default critical value: 3.0 below 50 observations, rising linearly to 4.0 at 450.
		/// Example: n = 250 gives 3.0 + 0.0025 * 200 = 3.5.
		/// </summary>
		public static double CalcDefaultVA(int n)
		{
			double va = 0.0;
			if (n < 50) va = 3.0;
			else if (n < 450) va = 3.0 + 0.0025 * (n - 50);
			else va = 4.0;
			return va;
		}
	}
}
