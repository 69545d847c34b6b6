/*
 * Chooses the regular and seasonal differencing orders (D, BD) of a seasonal ARIMA model, then
 * computes a standardized mean of the differenced series. calc runs step0 once, which fits an AR
 * model and counts near-unit positive real roots. It then runs up to six nextstep passes, each
 * refitting an ARMA(1,1)(1,1) on the differenced data and adjusting D and BD through
 * maincondition, cond1, allcond and finalcond. The steps share m_spec, m_lastmodel,
 * m_rmax/m_rsmax, m_c and the m_useml request flag. BaseTramoRoutine supplies the minimizer, the
 * mapper builder and helpers for a Ljung-Box value and covariance adjustments.
 */
using System;
using CylaTec.Arima.Estimation;
using CylaTec.Eco.Regression;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
using CylaTec.SArima;
using CylaTec.SArima.Estimation;
using CylaTec.Stats;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
	public class BaseTramoRoutine
	{
		public BaseTramoRoutine()
		{
			// The setter of Minimizer only assigns the new object, so a minimizer set later keeps
			// its own tolerance unless SetTolerance is called.
			SetTolerance(g_InternalTolerance);
		}
		internal const double g_InternalTolerance = 0.001;
		internal ISsqRealFunctionMinimizer m_min = new QRMarquardt();
		internal IMapperBuilder<SArimaModel> m_mapperBuilder = new SArimaMapperBuilder();
		public IMapperBuilder<SArimaModel> MapperBuilder
		{
			get {return m_mapperBuilder;}
			set {m_mapperBuilder = value;}
		}
		public ISsqRealFunctionMinimizer Minimizer
		{
			get {return m_min;}
			set {m_min = value;}
		}
		public static int CalcLBLength(int freq)
		{
			// Monthly data gives 24 lags, annual data 8, and other frequencies 4*freq, so
			// quarterly data gives 16.
			int 	k;
			if (freq == 12)
				k = 24;
			else if (freq != 1)
				k = 4*freq;
			else
				k = 8;
			return k;
		}
		public static double PLjungBox(int freq, double[] res, int hp)
		{
			int 	k = CalcLBLength(freq);
			WhiteNoiseStatistics 
					wmod = new WhiteNoiseStatistics(res);
			LjungBoxTest
					lb = new LjungBoxTest();
			lb.HyperParametersCount = hp;
			lb.K = k;
			lb.WhiteNoise = wmod;

			// The result is the complement of the test's PValue, so a PValue of 0.03 gives 0.97.
			return 1.0-lb.PValue;
		}

		/// <summary>
		/// Overwrites entries of var in place with closed forms scaled by 1/denom for low-order
		/// specifications. Most branches act only when an MA coefficient has magnitude 0.9 or more;
		/// other cases leave var unchanged.
		/// </summary>
		public static void CalcDefVar(Matrix var, double denom, SArimaModel arima)
		{
			SArimaSpecification spec = arima.Specification;
			IRParametersSet par = arima.Parameters;
			// A single parameter is always replaced, with no threshold. For example, v 0.5 and
			// denom 100 give 0.0075.
			if (spec.ParametersCount == 1)
			{
				double 	v=par[0];
				var[0,0] = (1 - v*v)/denom;
				return;
			}

			// For a (0,1)(0,1) model, builds a 2x2 matrix with 1/(1-θ²) diagonals and a cross term
			// using (-θ1)^(freq-1), scales it by denom, then inverts it.
			if (spec.P == 0 && spec.BP ==0 && spec.Q == 1 && spec.BQ == 1)
			{
				double v1 = arima.Theta(1), v2 = arima.BTheta(1);
				if (Math.Abs(v1) >= 0.9 || Math.Abs(v2) >= 0.9)
				{
					Matrix sig = new Matrix(2,2);
					sig[0,0] = 1/(1-v1*v1);
					sig[1,1] = 1/(1-v2*v2);
					double v3 = Math.Pow(-v1,spec.Frequency-1);
					sig[1,0] = sig[0,1] = v3/(1-v1*v3*v2);
					sig.Mul(denom);
					Matrix vm = SymmetricMatrix.Inverse(sig);
					var[0,0] = vm[0,0];
					var[0,1] = var[1,0] = vm[1,0];
					var[1,1] = vm[1,1];
					return;
				}
			}
			else if (spec.BP <= 1 && spec.BQ == 1)
			{
				double v = arima.BTheta(1);
				if (Math.Abs(v) >= 0.9)
				{
					// Parameters are ordered P, BP, Q, BQ, so i is the first seasonal MA index and
					// j below is the seasonal AR index.
					int i = spec.P + spec.BP + spec.Q;

					if (spec.BP == 0)
					{
						var[i,i] = (1 - v*v)/denom;

						// Zeroes the seasonal MA covariance with every other parameter, leaving
						// only its own variance.
						for (int k = 0; k < var.RowsCount; k++)
							if (k != i)
							{
								var[k,i] = 0;
								var[i,k] = 0;
							}
						return;
					}
					double bp = arima.BPhi(1);
					int j = spec.P;

					var[i,i] = (1-v*v)*(1-bp*v)*(1-bp*v)/(denom*(bp-v)*(bp-v));
					var[i,j] = var[j,i] = - (1-bp*v)*(1-bp*bp)*(1-v*v)/(denom*(bp-v)*(bp-v));
					for (int k = 0; k < var.RowsCount; k++)
						if (k != i && k != j)
						{
							var[k,i] = 0;
							var[i,k] = 0;
						}
					return;
				}
			}
			else if (spec.P <= 1 && spec.Q == 1)
			{
				double v = arima.Theta(1);
				if (Math.Abs(v) >= 0.9)
				{
					// i is the first regular MA index; the regular AR term sits at index 0, which
					// is j.
					int i = spec.P + spec.BP;

					if (spec.P == 0)
					{
						var[i,i] = (1 - v*v)/denom;

						for (int k = 0; k < var.RowsCount; k++)
							if (k != i)
							{
								var[k,i] = 0;
								var[i,k] = 0;
							}
						return;
					}
					double bp = arima.Phi(1);
					int j = 0;

					var[i,i] = (1-v*v)*(1-bp*v)*(1-bp*v)/(denom*(bp-v)*(bp-v));
					var[i,j] = var[j,i] = - (1-bp*v)*(1-bp*bp)*(1-v*v)/(denom*(bp-v)*(bp-v));
					// Starts at 1 so that the covariance with the AR term at index 0, just set
					// above, is kept.
					for (int k = 1; k < var.RowsCount; k++)
						if (k != i)
						{
							var[k,i] = 0;
							var[i,k] = 0;
						}
					return;
				}
			}
			else if (spec.P+spec.Q == 1 && spec.BP+spec.BQ == 1)
			{
				// Drops the covariance when the absolute correlation is 0.99 or more. For example,
				// a correlation of 0.995 gives 1 - 0.995 = 0.005, which is at most 0.01.
				if (1 - Math.Abs(var[0,1])/Math.Sqrt(var[0,0]*var[1,1]) <= 0.01)
				{
					var[0,1] = 0;
					var[1,0] = 0;
				}
			}
		}
		public void SetTolerance(double eps)
		{
			m_min.ConvergenceCriterion = eps;
		}
	}

	public class UnitRootsSearcher : BaseTramoRoutine
	{
		SArimaSpecification m_spec = new SArimaSpecification();
		double[]		   m_data;
		SArimaModel		   m_lastmodel;
		RegModel		   m_model;

		/// <summary>
		/// m_ub1 is the modulus a root must reach in step0 to count as a unit root. m_ub2 sets the
		/// cut used in maincondition.
		/// </summary>
		double					m_ub1 = 0.97;
		double					m_ub2 = 0.88;
		double					m_rmax;
		double					m_rsmax;
		/// <summary>
		/// m_cancel seeds m_c for each calc. m_c then drops by 0.002 on every maincondition call.
		/// </summary>
		double					m_cancel = 0.1;

		double					m_c;
		double					m_tmean;
		
		int						m_iter;
		bool					m_ml;
		bool					m_useml;
		bool					m_mlused;
		bool					m_bcalc;

		public UnitRootsSearcher()
		{
		}

		public void Process(int freq, double[] data)
		{
			Process(freq, data, 0, 0);
		}
		/// <summary>
		/// d and bd are the starting orders. Clear runs first because it replaces m_spec, so the
		/// frequency and orders are set afterwards.
		/// </summary>
		public void Process(int freq, double[] data, int d, int bd)
		{
			Clear();

			m_data = data;
			m_spec.Frequency = freq;
			m_spec.D = d;
			m_spec.BD = bd;
			calc();
		}
		public int D
		{
			get 
			{
				return m_spec.D;
			}
		}
		public int BD
		{
			get 
			{
				return m_spec.BD;
			}
		}

		public double UB1
		{
			get {return m_ub1;}
			set 
			{
				m_ub1 = value;
				// Clear also drops the data, so Process must be called again to get new results.
				Clear();
			}
		}
		public double UB2
		{
			get {return m_ub2;}
			set 
			{
				m_ub2 = value;
				Clear();
			}
		}
		public double Cancel
		{
			get {return m_cancel;}
			set 
			{
				m_cancel = value;
				Clear();
			}
		}



		public BFilter DifferencingFilter
		{
			get
			{
				return m_spec.DifferencingFilter;
			}
		}
		public bool ML
		{
			get {return m_ml;}
			set 
			{
				m_ml = value;
				Clear();
			}
		}
		
		public double TMean
		{
			get {return m_tmean;}
		}
		private void calc()
		{
			// m_bcalc prevents a second run on the same data until Clear is called.
			if (m_data == null || m_bcalc)
				return;

			m_c			= m_cancel;
			m_useml		= false;
			m_mlused	= false;
			m_bcalc		= true;

			m_rsmax = 0;
			m_rmax  = 0;
			step0();
			m_iter = 0;

			bool		bcontinue;
			do
			{
				bcontinue = nextstep();
				m_iter++;
			}
			while (bcontinue && m_iter <= 5);

			double[]	data = null;
			// Without differencing the raw data is used. Otherwise the differenced data is passed
			// through ArmaKF of the stabilized last model.
			if (m_spec.D == 0 && m_spec.BD == 0)
				data = m_data;
			else 
			{
				if (m_lastmodel == null)
					throw new TramoException("Failure in the identification of the differencing oreders");
				SArimaMapper.Stabilize(m_lastmodel);
				ArmaKF	kf = new ArmaKF(m_lastmodel);
				data = kf.FastFilter(DifferencingFilter.Filter(m_data));
			}

			double 	sum1 = 0, sum2 = 0;
			int 	n = data.Length;
			for (int i = 0; i < n; i++)
			{
				sum1 += data[i];
				sum2 += data[i]*data[i];
			}
			// This equals sqrt(n)*mean/σ with the population σ. For data 1, 2, 3: sum1 is 6, sum2
			// is 14, and (42-36)/3 is 2, giving 6/1.414 = 4.24.
			m_tmean = sum1/Math.Sqrt((sum2*n-sum1*sum1)/n);
		}

		private void initstep(bool bstart)
		{
			// The first pass with no differencing fits an AR(2), or an AR(1) when the frequency is
			// 2, plus a seasonal AR(1) for seasonal series. Every other pass fits ARMA(1,1)(1,1).
			if (m_spec.D == 0 && m_spec.BD == 0 && bstart)
			{
				if (m_spec.Frequency != 2)
					m_spec.P = 2;
				else
					m_spec.P = 1;
				m_spec.Q = m_spec.BQ = 0;
				if (m_spec.Frequency > 1)
					m_spec.BP = 1;
			}
			else
			{
				m_spec.P = m_spec.Q = 1;
				if (m_spec.Frequency > 1)
					m_spec.BP = m_spec.BQ = 1;
			}

			double[]	difF = m_spec.DifferencingFilter.Filter(m_data);
			m_model = new RegModel();
			// Y receives a copy taken before removemean, which changes difF in place. The
			// regression model estimates the mean through its constant.
			m_model.Y = (double[])difF.Clone();
			m_model.AddConstant();

			removemean(difF);

			HannanRissanen	hr = new HannanRissanen();
			hr.Specification = m_spec.DoStationary();
			hr.Data = difF;
			bool	berase = false;
			if (hr.IsSuccessful == false)
				berase = true;
			else
			{
				m_lastmodel = hr.Model;
				if (bstart && !m_lastmodel.IsStable)
				{
					// On the first pass, an unstable fit is discarded when P > 1 or when a first
					// AR coefficient exceeds 1.02 in magnitude. Otherwise it is made stable.
					if (m_spec.P > 1 || (m_spec.P == 1 && Math.Abs(m_lastmodel.Parameters[0]) > (1+2E-2)) ||
						(m_spec.BP == 1 && Math.Abs(m_lastmodel.Parameters[m_spec.P]) > (1+2E-2)))
						berase = true;
					else
						SArimaMapper.Stabilize(m_lastmodel);
				}
			}

			if (berase)
				m_lastmodel = new SArimaModel(m_spec.DoStationary());
			// A discarded fit, the ML property, or a request from the previous pass triggers a GLS
			// re-estimation through GlsSArimaMonitor.
			if (berase || m_ml || m_useml)
			{
				SArimaMapper.Stabilize(m_lastmodel);
				RegArimaModel<SArimaModel>	rmod = new RegArimaModel<SArimaModel>(m_lastmodel, m_model.Y);
				for (int i = 0; i < m_model.XCount; i++)
					rmod.AddX(m_model.X(i));

				GlsSArimaMonitor mon = new GlsSArimaMonitor();
				mon.Minimizer = m_min;
				mon.MapperBuilder = this.m_mapperBuilder;
				mon.Precision = g_InternalTolerance;
				// ML is off only on the first pass with no differencing.
				mon.UseML = !bstart || m_spec.D != 0 || m_spec.BD != 0;
				RegArimaEstimation<SArimaModel>	req = mon.Process(rmod);
				if (req == null)
					throw new TramoException("Non convergence in ESPDIF"); 
				m_lastmodel.Parameters = req.Model.Arima.Parameters;
				m_mlused = true;
			}
			else
				m_mlused = false;

			// m_useml is a one-pass request, so it is cleared once that pass has used it.
			m_useml	= false;
		}

		private void step0()
		{
			initstep(true);

			if (m_spec.D != 0 || m_spec.BD != 0)
			{
				m_rmax = m_lastmodel.Phi(1);
				m_rsmax = m_lastmodel.BPhi(1);
			}

			// Each positive real root of the mirrored regular AR polynomial with modulus at least
			// m_ub1 adds one to D. searchur also resets m_rmax.
			Complex[]	c = m_lastmodel.RegularAR.Mirror().Roots();
			m_spec.D += searchur(c, m_ub1, ref m_rmax);

			// Annual series skip the seasonal root search.
			if (m_spec.Frequency == 1)
				return;

			c = m_lastmodel.SeasonalAR.Mirror().Roots();
			m_spec.BD += searchur(c, m_ub1, ref m_rsmax);
		}
		private bool nextstep()
		{
			initstep(false);
			int 	icon = maincondition();		
			
			// cond1 runs only on the first pass. A nonzero value from finalcond makes calc run
			// another pass.
			if (m_iter == 0)
				icon = cond1(icon);
			allcond();
			int	 iff = finalcond(icon);
			return iff != 0;
		}
		private int maincondition()
		{
			double	r = m_lastmodel.Phi(1);
			double	ma = m_lastmodel.Theta(1);
			
			double bp = 0;
			double bma = 0;
			
			if (m_spec.Frequency > 1)
			{
				bp = m_lastmodel.BPhi(1);
				bma = m_lastmodel.BTheta(1);
			}
			
			double 	cut = 0;
			// A smaller m_c lets the |r-ma| > m_c test pass more easily on later passes. For
			// example, 0.1 becomes 0.098 on the first call.
			m_c -= 0.002;
			// The cut is 0.136 by default. After a GLS pass, or when m_ub2 is below 0.869, it is
			// 1.005 - m_ub2, e.g. 0.125 for 0.88.
			if (!m_mlused && m_ub2 >= 0.869)
				cut = 0.136;
			else
				cut = 1.005-m_ub2;
			int	icon = 0;
			// Example: r -0.95, ma -0.3 and m_c 0.098. Here |r+1| is 0.05, within 0.136, and
			// |r-ma| is 0.65, above m_c, so D goes up by one.
			if (Math.Abs(r+1) <= cut)
			{
				// An AR coefficient beyond -1.02 asks for a GLS re-estimation on the next pass
				// instead of adding a difference.
				if (-r > 1+2E-2)
				{
					icon = 1;
					m_useml = true;
				}
				else if (Math.Abs(r-ma) > m_c)
				{
					icon++;
					m_spec.D++;
				}
			}
			else if (Math.Abs(r) > 1.0+ 0.02*6)
			{
				icon = 1;
				m_useml = true;
			}

			if (m_spec.Frequency > 1)
			{
				if (Math.Abs(bp+1) <= 0.19)
				{
					if (-bp > (1+2E-2))
					{
						m_useml = true;
						icon = 1;
					}
					else if (m_spec.BD == 0 && Math.Abs(bp-bma) > m_c)
					{
						icon++;
						m_spec.BD++;
						// When a seasonal difference is added after a GLS request, the request is
						// withdrawn and icon is decremented to match.
						if (m_useml)
						{
							icon--;
							m_useml = false;
						}
					}
				}
				else if (Math.Abs(bp) > 1.0+6*2E-2)
				{
					icon = 1;
					m_useml = true;
				}
			}

			return icon;
		}

		private int cond1(int icon)
		{
			// Acts only while neither differencing order has been raised.
			if (m_spec.D+m_spec.BD != 0)
				return icon;

			double	r = m_lastmodel.Phi(1);
			double	ma = m_lastmodel.Theta(1);
			double	bp = 0, bma = 0;
			if (m_spec.Frequency > 1)
			{
				bp = m_lastmodel.BPhi(1);
				bma = m_lastmodel.BTheta(1);
			}

			// When an AR term is almost cancelled by its MA term and step0 saw a root of 0.9 or
			// more, adds a difference. It goes to the side whose largest root was bigger.
			if (Math.Abs(r-ma) < m_c || (m_spec.Frequency > 1 && Math.Abs(bp-bma) < m_c) )
			{
				if (m_rmax >= 0.9 || m_rsmax >= 0.9)
				{
					// An outstanding GLS request with icon 1 is cancelled instead of counting
					// another change.
					if (m_useml && icon == 1)
						m_useml = false;
					else
						icon++;
					if (m_rmax > m_rsmax)
						m_spec.D++;
					else
						m_spec.BD++;
					return icon;
				}
			}

			// Two nested tolerance pairs. For example, r within 0.15 of -1 needs m_rmax ≥ 0.9,
			// while r within 0.16 of -1 needs m_rmax ≥ 0.91.
			if ( (Math.Abs(r+1) <= 0.15 || (m_spec.Frequency != 1 && Math.Abs(bp+1) <= 0.16))
					&& (m_rmax >= 0.9 || m_rsmax >= 0.88) || 
				 (Math.Abs(r+1) <= 0.16 || (m_spec.Frequency != 1 && Math.Abs(bp+1) <= 0.17))
					&& (m_rmax >= 0.91 || m_rsmax >=0.89))
			{
				if (m_useml && icon == 1)
					m_useml = false;
				else
					icon++;
				
				if (m_rmax > m_rsmax)
					m_spec.D++;
				else
					m_spec.BD++;
			}

			return icon;
		}
		/// <summary>
		/// A fallback used when no differencing has been chosen yet.
		/// </summary>
		private void allcond()
		{
			if (m_spec.D+m_spec.BD != 0)
				return;
			double	r = m_lastmodel.Phi(1);
			if (m_spec.Frequency == 1)
			{
				if (Math.Abs(r+1) <= 0.15)
				{
					m_spec.D++;
					return;
				}
			}
			else
			{
				double 	bp = m_lastmodel.BPhi(1);
				if (Math.Abs(r+1) <= 0.15 || Math.Abs(bp+1) <= 0.25)
				{
					m_rmax = -r;
					m_rsmax = -bp;
					// For example, r -0.9 and bp -0.8 raise D. m_rmax and m_rsmax are replaced by
					// -r and -bp.
					if (r < bp)
						m_spec.D++;
					else
						m_spec.BD++;
				}
			}
		}
		private int finalcond(int icon)
		{
			if (icon == 2)
			{
				// When two changes were counted, both orders are lowered and at most one is raised
				// again. The choice compares Phi(1) with BPhi(1) after a GLS pass, and otherwise
				// goes to the larger positive value of m_rmax and m_rsmax.
				m_spec.D--;
				m_spec.BD--;
				if (m_mlused)
				{
					if (m_lastmodel.Phi(1) < m_lastmodel.BPhi(1))
						m_spec.D++;
					else
						m_spec.BD++;
				}
				else if (m_rmax > m_rsmax)
				{
					if (m_rmax > 0)
						m_spec.D++;
				}
				else if (m_rsmax > 0)
					m_spec.BD++;
			}
			// D is capped at 2 and BD at 1. Hitting either cap returns 0, which stops the loop.
			if (m_spec.D == 3)
			{
				m_spec.D = 2;
				icon = 0;
			}
			if (m_spec.BD == 2)
			{
				m_spec.BD = 1;
				icon = 0;
			}

			return icon;
		}
		/// <summary>
		/// Subtracts the mean in place and returns it.
		/// </summary>
		private static double removemean(double[] data)
		{
			double 	m = 0;

			int 	n = data.Length;
			for (int i = 0; i < n; i++)
				m += data[i];
			m /= n;

			for (int i = 0; i < n; i++)
				data[i] -= m;
			return m;
		}
		/// <summary>
		/// Counts roots with modulus ≥ val, |Im| ≤ 0.05 and a positive real part. Among the other
		/// roots with |Im| ≤ 0.02 and a positive real part, vmax keeps the largest modulus. For
		/// example, roots 0.98 and 0.7 with val 0.97 give a count of 1 and vmax 0.7. A null array
		/// returns 0 and leaves vmax unchanged.
		/// </summary>
		private static int searchur(Complex[] r, double val, ref double vmax)
		{
			if (r == null)
				return 0;

			int c = 0;
			vmax = 0;
			for (int i = 0; i < r.Length; i++)
			{
				double im = Math.Abs(r[i].Im);
				double re = r[i].Abs();
				if (re >= val && im <= 0.05 && r[i].Re > 0)
					c++;
				else if (im <= 2E-2 && r[i].Re > 0 && re > vmax)
					vmax = re;
			}
			return c;
		}
		public void Clear()
		{
			// Resets the results, the data and the specification, including the frequency. ML and
			// the thresholds keep their values.
			m_lastmodel = null;
			m_model = null;
			m_tmean = 0.0;

			m_spec = new SArimaSpecification();
			m_bcalc = false;
			m_data = null;
			m_useml = false;
		}
	}
}
