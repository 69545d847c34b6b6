/*
 * Fits a calendar regression for a multiplicative decomposition: each non-missing observation
 * gives a six-column row of Z from the calendar tools and a pseudo-data value in Y. Least squares
 * on them yields six day coefficients, a seventh defined as minus their sum, and residual and
 * regression sums of squares stored in the inherited result. Subclasses can change the day counts
 * used in Y through the virtual TotalDays and LeapDays.
 */
using System;
using CylaTec.Eco.Regression;
using CylaTec.Maths.Matrices;
using CylaTec.Eco.Likelihood;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Calculates Regression Matrix (X) and pseudo-data Y.
	/// </summary>
	internal class MultiX11Regression : X11Regression
	{
		#region Constructors

		/// <summary>
		/// Leaves the calendar tools unset, so a subclass using it must set m_cet before calling
		/// Calc.
		/// </summary>
		public MultiX11Regression()
		{
		}

		public MultiX11Regression(X11Series xs, System.Collections.ArrayList al, CalendarEffectTools cet) : base(cet)
		{
			Calc(xs, al, new CalendarEffectTools.CalcYValue(CalendarEffectTools.MultiCalcYValue));
		}

		#endregion

		#region Calc() function

		/// <summary>
		/// Calculaes Z (Regression Matrix) and Y (pseudo-data).
		/// </summary>
		/// <param name="xs">X11Series object</param>
		/// <param name="al">array with exclusions (of type TimeSpan)</param>
		/// <param name="cy">function to calculate Y-values in matrix</param>
		internal override void Calc(X11Series xs, System.Collections.ArrayList al, CalendarEffectTools.CalcYValue cy)
		{
			// Unlike the additive version there is no leap-year column; dates with a negative
			// class index instead get LeapMean and LeapDays in the pseudo-data.
			m_Z = new Matrix(xs.Count-al.Count, 6);
			int k = 0;
			m_Y = new double[xs.Count-al.Count];

			DateTime dt = new DateTime(xs.FirstPeriod.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			Ols reg = new Ols();
			BlockIterator bi = xs.FullSeries();
			if (!bi.Next())
			{
				throw new X11Exception("Invalid full series iterator");
			}

			IDataBlock dp = bi.Current;

			for (int i=0;i<dp.Count;i++)
			{
				if (!Double.IsNaN(dp[i]))
				{
					int idx = m_cet.DetermineClass(dt);

					if (idx>=0)
					{
						double[] zrow = m_cet.GenerateZRow(idx);
						for (int j=0;j<zrow.Length;j++)
						{
							m_Z[k,j] = zrow[j];
						}
		
						Y[k++] = cy(m_cet.m_meanday[idx], dp[i], 1, TotalDays(idx));
					}
					else
					{
						double[] zrow = m_cet.GenerateZRow(dt);
						for (int j=0;j<zrow.Length;j++)
						{
							m_Z[k,j] = zrow[j];
						}

						Y[k++] = cy(m_cet.LeapMean, dp[i], 1, m_cet.LeapDays);
					}
				}

				// The date moves on for every position, including missing ones, so it stays
				// aligned with index i.
				dt = m_cet.Next(dt);
			}

			RegModel model = new RegModel();
			RCIterator rci = m_Z.Columns();
			do
			{
				double[] x = new double[m_Z.RowsCount];
				rci.Current.CopyTo(x, 0);
				model.AddX(x);
				} while (rci.Next());
		

			model.Y = m_Y;
			reg.Process(model);

			// calculate result structure
			RegressionEntry reN = new RegressionEntry();
			double sum = 0;

			ConcentratedLikelihood cl = reg.Likelihood;
			double[] b = cl.B;
			double[] t = cl.TStats(true, 0);
			for (int i=0;i<6;i++)
			{
				RegressionEntry re = new RegressionEntry();
				re.Coefficient = b[i];
				re.TValue = t[i];
				re.StdDev = b[i] / t[i];

				m_cr[i] = re;
				sum += b[i];
			}

			reN.Coefficient = -sum;
			double bvar = 0;
			Matrix bvare = cl.BVar(true, 0);
			// With six regressors, summing every covariance entry gives the variance of the sum of
			// the six coefficients, which is also the variance of the derived seventh one.
			for (int i=0;i<bvare.RowsCount;i++)
			{
				for (int j=0;j<bvare.ColumnsCount;j++)
				{
					bvar += bvare[i,j];
				}
			}

			reN.StdDev = System.Math.Sqrt(bvar);
			reN.TValue = -sum / reN.StdDev;


			m_cr[6] = reN;
			m_cr.SSError = cl.SsqErr;
			m_cr.DF2 = cl.N - cl.Nx;

			double ym = 0;
			double ssreg = 0;
			for (int i=0;i<Y.Length;i++)
			{
				ym += Y[i];
			}

			ym /= Y.Length;

			for (int i=0;i<Y.Length;i++)
			{
				ssreg += (Y[i]-ym)*(Y[i]-ym);
			}

			// Total sum of squares of Y about its mean, minus the residual sum of squares.
			m_cr.SSRegression = ssreg - m_cr.SSError;
		}

		#endregion

	}
}
