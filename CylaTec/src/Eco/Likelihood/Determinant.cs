using System;

namespace CylaTec.Eco.Likelihood
{
	/// <summary>
	/// Cumulates the log-determinant of a (diagonal) covariance matrix, from its elements
	/// (e.g. the variances of the prediction errors), without overflow.
	/// </summary>
	public class Determinant
	{
		private double m_ldet;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Determinant()
		{
		}

		/// <summary>
		/// Multiplies the determinant by d (d should be strictly positive).
		/// </summary>
		public void Add(double d)
		{
			m_ldet += Math.Log(d);
		}

		/// <summary>
		/// Log of the determinant (0 when nothing has been added).
		/// </summary>
		public double LogDeterminant
		{
			get
			{
				return m_ldet;
			}
		}

		/// <summary>
		/// Resets the determinant to 1.
		/// </summary>
		public void Clear()
		{
			m_ldet = 0;
		}
	}
}
