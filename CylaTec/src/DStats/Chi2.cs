/*
 * Models a chi-square distribution with one parameter, the degrees of freedom, which starts at 2
 * and which the DegreesofFreedom setter keeps at 1 or more. Tail probabilities come from
 * SpecialFunctions.ChiSquare as a lower-tail value, and the upper tail is its complement.
 * ProbabilityInverse gives Evaluate, which returns the same lower tail, to an InverseValueFinder
 * and drives it in a loop until the finder stops asking for values. Density and random draws are
 * delegated to SpecialFunctions and to the shared random generator.
 */
using System;
using System.Globalization;
using System.Text;
using CylaTec.Random;

namespace CylaTec.DStats
{
	/// <summary>
	/// Summary description for Chi2.
	/// </summary>
	public class Chi2 : IContinuousDistribution
	{
		private int m_df = 2;

		public Chi2()
		{
		}

		/// <summary>
		/// With the default of 2 degrees of freedom this gives "Chi2(2)".
		/// </summary>
		public override string ToString()
		{
			StringBuilder str = new StringBuilder();
			str.Append("Chi2(");
			str.Append(m_df);
			str.Append(')');
			return str.ToString();
		}
		public double Expectation
		{
			get
			{
				// The mean df is finite for every df >= 1.
				if (m_df < 1)
					throw new DStatException("Expectation not defined for df < 1","Chi2");
				return m_df;
			}
		}

		public double Variance
		{
			get
			{
				if (m_df < 1)
					throw new DStatException("Variance not defined for df < 1","Chi2");
				return m_df*2.0;
			}
		}

		public bool IsSymmetrical
		{
			get
			{
				return false;
			}
		}

		public BoundaryType HasLeftBound
		{
			get
			{
				// One or two degrees of freedom report an asymptotical left bound, and three or
				// more report a finite one.
				if (m_df <= 2)
					return BoundaryType.Asymptotical;
				return BoundaryType.Finite;
			}
		}

		public BoundaryType HasRightBound
		{
			get
			{
				return BoundaryType.None;
			}
		}

		public string Description
		{
			get
			{
				StringBuilder str = new StringBuilder();
				
				str.Append("Chi2 with ");
				str.Append(m_df.ToString(CultureInfo.CurrentCulture));
				str.Append(" degrees of freedom ");
				
				return str.ToString();
			}
		}

		public double Probability(double x, ProbabilityType pt)
		{
			if(pt==ProbabilityType.Point)
				return 0;

			// ChiSquare returns the lower tail, so Upper is its complement.
			double prob = SpecialFunctions.ChiSquare(x, m_df);
			if(pt == ProbabilityType.Upper)
				prob = 1.0 -prob;
			return prob;
		}

		internal double Evaluate(double x)
		{
			return SpecialFunctions.ChiSquare(x, m_df);
		}

		/// <summary>
		/// A Lower p is used unchanged; Upper is converted to the lower tail to match Evaluate.
		/// </summary>
		public double ProbabilityInverse(double p, ProbabilityType pt) {
			if(pt==ProbabilityType.Upper)
				p = 1.0-p;

			// The search starts at 5 and stays between 0 and 1e100.
			double distMax = 1e100;
			double limitLow = 5.0; 
			// porq is true for p at or below 0.5 and chooses the side the finder works from.
			bool porq = (p <= .5);
			InverseValueFinder ifind = new InverseValueFinder();
			ifind.SetEvaluator(new Evaluator(this.Evaluate));
			ifind.PORQ = porq;
			ifind.Target = p;
			ifind.SmallValue = 0;
			ifind.BigValue = distMax;
			ifind.AbsoluteStep = .5;
			ifind.RelativeStep = .5;
			ifind.StepMultiplier = 5.0;

			bool bracketed = false;
			bool bounded = false;
			short maxout = 0;
			double par = p;
			ifind.FindInverseValue(ref maxout, ref limitLow, ref par, ref bracketed, ref bounded);
			// While the finder sets maxout to 1, the loop evaluates the lower tail at the current
			// point and passes back the signed gap. For p 0.9 and a tail of 0.8, par is 1-0.8-0.1
			// = 0.1. For p 0.3 and a tail of 0.4, par is 0.4-0.3 = 0.1.
			while(maxout==1) {
				double prb= Evaluate(limitLow);
				if(porq==false)
					par = 1.0 -prb - (1.0-p);
				else
					par = prb -p;
				ifind.FindInverseValue(ref maxout, ref limitLow, ref par, ref bracketed, ref bounded);
			}

			return limitLow;
		}

		public double ProbabilityForInterval(double x, double y)
		{
			double prby = Probability(y, ProbabilityType.Lower);
			double prbx = Probability(x, ProbabilityType.Lower);

			// Subtracts the smaller point's lower tail from the larger point's, so x 3 and y 1
			// give P(3)-P(1).
			if(y > x)
				return prby-prbx;
			else
				return prbx-prby;
		}

		public double Density(double x)
		{
			// The density is zero below the support.
			if(x < 0)
				return 0;
			return SpecialFunctions.ChiSquareDensity(x, m_df);
		}

		public double Random()
		{
			SingletonRandomGenerator gen = SingletonRandomGenerator.Instance();
			if(gen==null)
				throw new DStatException("No valid Random Number Generator","Chi2");
			return gen.Rnd.Chi2(m_df);
		}

		public double LeftBound
		{
			get
			{
				return 0;
			}
		}

		public double RightBound
		{
			get
			{
				return double.PositiveInfinity;
			}
		}

		public int DegreesofFreedom
		{
			get
			{
				return m_df;
			}
			set
			{
				if(value<1)
					throw new DStatException("Degrees of freedom must be >= 1","Chi2");
				m_df = value;
			}
		}
	}
}
