using System;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Arima
{
	/// <summary>
	/// Rational spectrum = ratio of 2 symmetric series
	/// </summary>
	public class Spectrum
	{
		private const double g_epsilon = 1e-6;
		private const double g_epsilon2 = 1e-12;
		private const double TwoPi = 2 * Math.PI;
		private SFilter m_num;
		private SFilter m_denom;

		#region Ctor
		public Spectrum()
		{}
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="num">Numerator lag polynom</param>
		/// <param name="denom">Denominator lag polynom</param>
		public Spectrum(SFilter num, SFilter denom)
		{
			m_num = new SFilter(num);
			m_denom = new SFilter(denom);
		}
		#endregion
		#region properties
		/// <value>
		///	Returns the value of the spectrum for the specified frequency (in [-pi, pi]).
		///	X(z) = Sum(n:1->N,(z^-i+z^i)*a(i))
		/// Sym(z) = [1 + Sum(n:1->N,(z^-i+z^i)*a(i))]+2*Sum(n:0>N, a(i))
		/// F(x) = X(exp(-i * x))
		///	S(x) = F(x) / F(0)
		///	Value(x) = S(x) / 2*pi
		/// </value>
		public double this[double freq]
		{
			get
			{
				double den = m_denom.FrequencyResponse(freq).Re;
				// A near-zero or negative denominator is treated as a pole.
				if (den < g_epsilon2)
				{
					return double.PositiveInfinity;
				}

				double num = m_num.FrequencyResponse(freq).Re;
				double ratio = num / den / TwoPi;

				// Negative values from rounding are clipped to zero.
				if (ratio < 0)
				{
					return 0;
				}

				return ratio;
			}
		}

		public SFilter Numerator
		{
			get { return m_num; }
		}

		public SFilter Denominator
		{
			get { return m_denom; }
		}
		#endregion

		#region Nested classes
		public class Minimizer
		{
			#region Private
			private double m_min;

			private double m_x;

			#endregion
			public Minimizer()
			{
			}

			/// <summary>
			/// Minimises num/denom over cos(freq) in [-1, 1] using the end points, 0 and the real
			/// roots of the derivative numerator. Minimum stays -1 when every candidate has a
			/// near-zero denominator.
			/// </summary>
			public void Minimize(Spectrum spectrum)
			{
				// should be spectral factorization (plus-minus factorization in wk parlance)
				Polynomial num = Polynomial.Promote(new SFResponse(spectrum.m_num).Coefficients);
				Polynomial denom = Polynomial.Promote(new SFResponse(spectrum.m_denom).Coefficients);

				// derivate of num/denom is (num'denom-numdenom')/(denom)^2
				// only roots of numerator are interesting
				Polynomial derivnum = num.Derivate() * denom - num * denom.Derivate();

				m_x = 0;
				m_min = -1;

				// now also test the boundaries
				double testVal = denom.EvaluateAt(0);
				double val;
				if (Math.Abs(testVal)>=g_epsilon)
				{
					val = num.EvaluateAt(0);
					m_min = val/testVal;
					// Polynomial argument 0 corresponds to cos(x) = 0, i.e. x = pi/2; 1 gives x =
					// 0 and -1 gives x = pi.
					m_x = Math.PI / 2;
				}

				testVal = denom.EvaluateAt(1);
				double testMin;
				if (Math.Abs(testVal)>=g_epsilon)
				{
					val = num.EvaluateAt(1);
					testMin = val/testVal;
					if (m_min == -1 || testMin < m_min)
					{
						m_min = testMin;
						m_x = 0;
					}
				}

				testVal = denom.EvaluateAt(-1);
				double dd;
				if (Math.Abs(testVal)>=g_epsilon)
				{
					val = num.EvaluateAt(-1);
					dd = val/testVal;
					if (m_min == -1 || dd < m_min)
					{
						m_min = dd;
						m_x = Math.PI;
					}
				}



				Complex[] roots = derivnum.Roots();

				if (roots != null)
				{
					for(int i=0;i<roots.Length;i++)
					{
						// Only real roots inside [-1, 1] correspond to a frequency; Acos maps them
						// back.
						if (Math.Abs(roots[i].Im) < g_epsilon)
						{
							double dr = roots[i].Re;

							if (dr >= -1 && dr <= 1)
							{
								testVal = denom.EvaluateAt(dr);
								if (Math.Abs(testVal) >= g_epsilon)
								{
									val = num.EvaluateAt(dr);
									double testVal2 = val/testVal;

									// crit
									if (m_min == -1 || testVal2 < m_min)
									{
										m_min = testVal2;
										m_x = Math.Acos(dr);
									}
								}
							}
						}
					}
				}
			}

			public double Minimum
			{
				get { return m_min; }
			}

			public double MinimumFrequency
			{
				get { return m_x; }
			}
		}
		#endregion

	}
}
