/*
 * Describes an F distribution with integer numerator and denominator degrees of freedom, both 1
 * until they are set through DFNum and DFDenom. Moments come from closed formulas, and tail
 * probabilities and densities are delegated to SpecialFunctions. The inverse is found numerically
 * by driving an InverseValueFinder over Evaluate. Random draws come from the shared singleton
 * generator.
 */
using System;
using System.Globalization;
using System.Text;   
using CylaTec.Random;

namespace CylaTec.DStats
{
	/// <summary>
	/// Summary description for F.
	/// </summary>
	public class F : IContinuousDistribution
	{
		private int m_k1 = 1;
		private int m_k2 = 1;

		public F()
		{
		}

		public override string ToString()
		{
			return Description;
		}

		public double Expectation
		{
			get
			{
				if(m_k2<=2)
					throw new DStatException("Expectation undefined for k2 <= 2","F");

				// Example: k2 = 10 gives 10 / 8 = 1.25; the 2.0 literal keeps the division in
				// floating point.
				return (m_k2)/(m_k2 - 2.0); 
			}
		}

		public double Variance
		{
			get
			{
				if(m_k2<=4)
					throw new DStatException("Variance undefined for k2 <= 4","F");

				// Example with k1 = 5 and k2 = 10: t1 = 2·100·13 = 2600 and t2 = 5·8·8·6 = 1920,
				// so the variance is about 1.354. The cast makes t2 a double product, so the
				// multiplication is not done in int.
				double t1 = 2.0* m_k2 * m_k2 * (m_k1+m_k2-2);
				double t2 = (double)m_k1 * (m_k2-2) * (m_k2-2) * (m_k2-4);
				return t1/t2;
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
				// Numerator degrees of freedom of 1 or 2 are reported as an asymptotical left end,
				// and larger ones as finite.
				if(m_k1 <= 2)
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
				// Numbers are formatted with the current culture.
				CultureInfo inv = CultureInfo.CurrentCulture;

				str.Append("F-stat with ");
				str.Append(m_k1.ToString(inv));
				str.Append(" degrees of freedom in the numerator and ");
				str.Append(m_k2.ToString(inv));
				str.Append(" degrees of freedom in the denominator");
				
				return str.ToString();
			}
		}

		public double Probability(double x, ProbabilityType pt)
		{
			// A continuous distribution puts no mass on a single point.
			if(pt==ProbabilityType.Point)
				return 0;

			double prob = SpecialFunctions.F_Probability(x, m_k1, m_k2);
			// The raw F_Probability value is returned for every other type, and its complement for
			// Lower.
			if(pt == ProbabilityType.Lower)
				prob = 1.0 -prob;
			return prob;
		}

		public double Evaluate(double x)
		{
			return SpecialFunctions.F_Probability(x, m_k1, m_k2);
		}

		public double ProbabilityInverse(double p, ProbabilityType pt) {
			// After this flip the target has the same sense as Evaluate, which returns
			// F_Probability uncomplemented.
			if(pt==ProbabilityType.Lower)
				p = 1.0-p;

			double distMax = 1e100;
			double limitLow = 5.0;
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
			// The finder works through repeated calls. While it leaves maxout at 1, it wants the
			// distribution evaluated at the candidate in limitLow, and the next call receives in
			// par the gap between that value and the target. The search starts at 5 and is
			// confined to [0, 1e100].
			ifind.FindInverseValue(ref maxout, ref limitLow, ref par, ref bracketed, ref bounded);
			while(maxout==1) {
				double prb= Evaluate(limitLow);
				// For p above 0.5 the gap is p - prb instead of prb - p; for example, p = 0.7 and
				// prb = 0.6 give 0.1.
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

			// Ordering the subtraction makes the result independent of the order of the arguments.
			if(y > x)
				return prby-prbx;
			else
				return prbx-prby;
		}

		public double Density(double x)
		{
			return SpecialFunctions.F_Density(x, m_k1, m_k2);
		}

		public double Random()
		{
			SingletonRandomGenerator gen = SingletonRandomGenerator.Instance();
			// Throws when no shared generator instance exists.
			if(gen==null)
				throw new DStatException("No valid Random Number Generator","F");
			return gen.Rnd.F(m_k1, m_k2);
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

		public int DFNum
		{
			get
			{
				return m_k1;
			}
			set
			{
				// Keeps k1 at least 1; it is a factor of the divisor in Variance.
				if(value<1)
					throw new DStatException("Degrees of freedom must be larger or equal to 1","F");
				m_k1 = value;
			}
		}
		
		public int DFDenom
		{
			get
			{
				return m_k2;
			}
			set
			{
				if(value<1)
					throw new DStatException("Degrees of freedom must be larger or equal to 1","F");
				m_k2 = value;
			}
		}
	}
}
