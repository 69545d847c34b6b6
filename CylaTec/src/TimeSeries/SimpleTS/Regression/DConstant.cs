using System;
using System.Text;
using CylaTec.Maths;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Polynomial trend regressor. Produces the mean effect generated
	/// by a backshift filter from a given start date.
	/// </summary>
	public class DConstant: AbstractSingleTSVariable, ITSRegVariable, ITSVariable, IEquatable<ITSVariable>, ICloneable
	{
		#region (Protected) overrides
		/// <summary>
		/// Generates a polynomial mean effect
		/// </summary>
		/// <param name="start">Start date</param>
		/// <param name="data">RC to produce data in</param>
		public override void Data(TSPeriod start, RC data)
		{
			// Converts the trend start date into a period at the requested frequency, so the
			// offset can be counted in periods.
			TSPeriod m_tsstart = new TSPeriod(start.Frequency, m_start);
			int offset = start-m_tsstart;

			// Data before the trend start cannot be produced.
			if(offset < 0)
				throw new TSException("Unexpected DConstant");

			// The series is generated from the trend start through the end of the request, and
			// then the leading offset values are skipped.
			double []f = GenerateMeanEffect(m_ur, offset+data.Length);
			for(int i = 0; i < data.Length; ++i)
				data[i] = f[offset+i];
		}

		/// <summary>
		/// The component which the variable acts on
		/// </summary>
		public override ComponentType Component
		{
			get
			{
				return ComponentType.Trend;
			}
		}

		/// <summary>
		/// Creates a copy of this Object
		/// </summary>
		/// <returns>A clone, same as Object.Clone</returns>
		public override Object Clone()
		{
			return new DConstant(m_ur, m_start);
		}

		/// <summary>
		/// Generate a mean effect polynomial AR process
		/// </summary>
		/// <param name="ur">BAckshift filter describing coefficients</param>
		/// <param name="n">Number of timesteps to generate</param>
		/// <returns>Series</returns>
		public static double[] GenerateMeanEffect(BFilter ur, int n)
		{
			double []ar = ur.Coefficients;
			double []res = new double[n];
			// The first Degree values stay zero. Each later value is 1 minus the AR recursion on
			// earlier values. Example: with coefficients {1,-1} the output runs 0, 1, 2, 3 ...
			for(int t = ur.Degree; t < n; ++t)
			{
				double sum = 1.0;
				for(int ari = 1; ari < ar.Length; ++ari)
				{
					if(ar[ari] != 0.0)
						sum -= ar[ari] * res[t-ari];
				}
				res[t] = sum;
			}
			return res;
		}

		public override bool Equals(AbstractSingleTSVariable other)
		{
			DConstant dc = other as DConstant;
			if(dc == null)
				return false;
			// Equality needs both the same start date and an equal filter.
			return m_start.Equals(dc.m_start) && m_ur.Equals(dc.m_ur);
		}

		public override string Description
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Polynomial trend (").Append(m_ur.Degree).Append(')');
				return sb.ToString();
			}
		}

		public override bool IsSignificant(TSDomain domain)
		{
			// Significant only when the domain is longer than the leading zero values.
			return domain.Length > m_ur.Degree;
		}

		private DateTime m_start;
		private CylaTec.Maths.LinearFilters.BFilter m_ur;
		#endregion

		#region Constructors and destructors
		/// <summary>
		/// Creates a new DConstant with a specified backshift filter
		/// and starting date
		/// </summary>
		/// <param name="ur">Backshift representation of AR part of AR process</param>
		/// <param name="start">Start of trend</param>
		public DConstant(CylaTec.Maths.LinearFilters.BFilter ur, System.DateTime start)
		{
			m_start = start;
			m_ur = ur;
		}
		#endregion
	}
}
