/*
 * Fits a calendar regression for an additive decomposition: each non-missing observation becomes a
 * seven-column row of Z, six day columns from the calendar tools plus a leap-year column, and one
 * pseudo-data value in Y. Ordinary least squares on Z and Y then fills the inherited result with
 * six day coefficients, a seventh derived from them, the leap-year effect and the sums of squares.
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
	internal class AdditiveX11Regression : X11Regression
	{
		#region Constructors

		public AdditiveX11Regression(X11Series xs, System.Collections.ArrayList al, CalendarEffectTools cet) : base(cet)
		{
			Calc(xs, al, new CalendarEffectTools.CalcYValue(CalendarEffectTools.AddCalcYValue));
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
			// Rows are written only for non-NaN values, so their count must equal xs.Count minus
			// the exclusions for Z and Y to be filled exactly.
			m_Z = new Matrix(xs.Count-al.Count, 7);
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

						// The leap column is centred over four years: one year at 0.75 and three
						// years at -0.25 sum to zero.
						if (((xs.Frequency == 4) && (dt.Month == 1) || (xs.Frequency == 12) && (dt.Month == 2)) && (System.DateTime.IsLeapYear(dt.Year)))
						{
							m_Z[k,6] = 0.75;
						}
						else if (((xs.Frequency == 4) && (dt.Month == 1) || (xs.Frequency == 12) && (dt.Month == 2)) && (!System.DateTime.IsLeapYear(dt.Year)))
						{
							m_Z[k,6] = -.25;
						}

						Y[k++] = cy(m_cet.m_meanday[idx], dp[i], 0, TotalDays(idx));
					}
					else
					{
						double[] zrow = m_cet.GenerateZRow(dt);
						for (int j=0;j<zrow.Length;j++)
						{
							m_Z[k,j] = zrow[j];
						}

						// A negative class index builds the row from the date, sets the leap
						// column in every such row, and uses the leap mean and leap days for Y.
						m_Z[k, 6] = DateTime.IsLeapYear(dt.Year) ? 0.75 : -0.25;
						Y[k++] = cy(m_cet.LeapMean, dp[i], 0, m_cet.LeapDays);
					}
				}

				// Advancing the date for every position, missing or not, keeps it aligned with
				// index i.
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

			ConcentratedLikelihood cl = reg.Likelihood;
			double[] b = cl.B;
			double[] t = cl.TStats(true, 0);

			// calculate result structure for all but -Sm_ld
			RegressionEntry reN = new RegressionEntry();
			double sum = 0;

			for (int i=0;i<6;i++)
			{
				RegressionEntry re = new RegressionEntry();
				re.Coefficient = b[i];
				re.TValue = t[i];
				re.StdDev = b[i] / t[i];

				m_cr[i] = re;
				sum += b[i];
			}

			// All seven day coefficients are forced to sum to zero, so the seventh is minus the
			// sum of the six, and its variance is the sum of their covariance entries.
			reN.Coefficient = -sum;
			double bvar = 0;
			// The summed covariance covers the six day coefficients only, leap excluded.
			Matrix bvare = cl.BVar(true, 0);
			for (int i=0;i<6;i++)
			{
				for (int j=0;j<6;j++)
				{
					bvar += bvare[i,j];
				}
			}

			reN.StdDev = System.Math.Sqrt(bvar);
			reN.TValue = -sum / reN.StdDev;


			m_cr[6] = reN;
			m_cr.LeapYearEffect = b[b.Length-1];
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

			m_cr.SSRegression = ssreg - m_cr.SSError;
		}

		#endregion
	}
}
