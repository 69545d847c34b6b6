/*
 * Student t distribution with an integer number of degrees of freedom. Lower-tail probabilities
 * come from SpecialFunctions.StudentProbability, and upper tails are their complement. The inverse
 * is found by a reverse-communication search that calls back into Evaluate. Random draws use the
 * shared singleton generator.
 */
using System;
using System.Globalization;
using System.Text;
using CylaTec.Random;

namespace CylaTec.DStats
{
	/// <summary>
	/// Student T distribution.
	/// </summary>
	public class T : IContinuousDistribution
	{
		/// <summary>
		/// Starts at 1; the DegreesofFreedom setter rejects values below 1.
		/// </summary>
		private int m_df = 1;

		public T()
		{
		}

		public override string ToString()
		{
			StringBuilder str = new StringBuilder();
			str.Append("T(");
			str.Append(m_df);
			str.Append(')');
			return str.ToString();
		}

		public double Expectation
		{
			get
			{
				// At df = 1 the mean does not exist, so this throws instead of returning 0.
				if (m_df <= 1)
					throw new DStatException("Expectation not defined for df <= 1", "T");
				return 0;
			}
		}

		public double Variance
		{
			get
			{
				if (m_df <= 2)
					throw new DStatException("Variance not defined for df <= 2", "T");
				// For example, df = 5 gives 5 / 3 ≈ 1.667.
				return m_df / (m_df - 2.0);
			}
		}

		public bool IsSymmetrical
		{
			get
			{
				return true;
			}
		}

		public BoundaryType HasLeftBound
		{
			get
			{
				return BoundaryType.None;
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

				str.Append("T with ");
				str.Append(m_df.ToString(CultureInfo.CurrentCulture));
				str.Append(" degrees of freedom ");

				return str.ToString();
			}
		}

		public double Probability(double x, ProbabilityType pt)
		{
			// For a continuous law, a single point has probability zero.
			if (pt == ProbabilityType.Point)
				return 0;

			double prob = SpecialFunctions.StudentProbability(x, m_df);
			if (pt == ProbabilityType.Upper)
				prob = 1.0 - prob;
			return prob;
		}

		internal double Evaluate(double x)
		{
			return SpecialFunctions.StudentProbability(x, m_df);
		}

		public double ProbabilityInverse(double p, ProbabilityType pt)
		{
			// The search works on the lower tail, so an upper-tail 0.05 becomes a lower-tail
			// target of 0.95.
			if (pt == ProbabilityType.Upper)
				p = 1.0 - p;

			InverseValueFinder ifind = new InverseValueFinder();
			ifind.SetEvaluator(new Evaluator(this.Evaluate));
			ifind.PORQ = true;
			ifind.Target = p;
			ifind.SmallValue = -1e100;
			ifind.BigValue = 1e100;
			ifind.AbsoluteStep = .5;
			ifind.RelativeStep = .5;
			ifind.StepMultiplier = 5.0;

			bool bracketed = false;
			bool bounded = false;
			short status = 0;
			double x = 0;
			double fx = 0;
			// While status is 1, the finder is asking for the residual Evaluate(x) - p at the x it
			// proposed. The loop feeds that back and returns the last x once status changes.
			ifind.FindInverseValue(ref status, ref x, ref fx, ref bracketed, ref bounded);
			while (status == 1)
			{
				fx = Evaluate(x) - p;
				ifind.FindInverseValue(ref status, ref x, ref fx, ref bracketed, ref bounded);
			}
			return x;
		}

		public double ProbabilityForInterval(double x, double y)
		{
			double prby = Probability(y, ProbabilityType.Lower);
			double prbx = Probability(x, ProbabilityType.Lower);

			// The result does not depend on argument order: the larger point's lower probability
			// minus the smaller one's.
			if (y > x)
				return prby - prbx;
			else
				return prbx - prby;
		}

		public double Density(double x)
		{
			return SpecialFunctions.StudentDensity(x, m_df);
		}

		public double Random()
		{
			SingletonRandomGenerator gen = SingletonRandomGenerator.Instance();
			if (gen == null)
				throw new DStatException("No valid Random Number Generator", "T");
			return gen.Rnd.T(m_df);
		}

		public double LeftBound
		{
			get
			{
				return double.NegativeInfinity;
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
				if (value < 1)
					throw new DStatException("Degrees of freedom must be >= 1", "T");
				m_df = value;
			}
		}
	}
}
