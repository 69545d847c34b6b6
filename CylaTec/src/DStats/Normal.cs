/*
 * Models a normal distribution with a mean (default 0) and a standard deviation (default 1).
 * Probabilities are found by standardizing x to (x - mean) / stdev and passing that to Utility's
 * standard-normal routines. Quantiles go the other way: the standard-normal inverse is solved,
 * then scaled back by stdev and shifted by the mean. The two interval methods take one quantile
 * from ProbabilityInverse and mirror it about the mean. Random draws come from the shared
 * singleton generator.
 */
using System;
using System.Text;
using System.Globalization;

namespace CylaTec.DStats
{
    public class Normal: IContinuousDistribution 
    {
        #region Properties
        public double Expectation
        {
            get
            {
                return m_m ; 
            }
        }
        public double Variance
        {
            get
            {
                // Derived from the stored standard deviation, so a stdev of 2 reports a variance
                // of 4.
                return m_stdev *m_stdev ; 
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
        /// <summary>
        /// Return a description of the current distribution
        /// </summary>
        public String Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                CultureInfo ci = CultureInfo.CurrentCulture;

                sb.Append("Normal with Mean = ");
                sb.Append(m_m.ToString(ci));
                sb.Append(" and Stdev = ");
                sb.Append(m_stdev.ToString(ci));
                return sb.ToString();
            }

        }
        #endregion

        public override string ToString()
        {
            return this.Description;
        }
        #region Methods (public)
        public double Probability(double x, ProbabilityType pt)
        {
            // A continuous distribution puts zero probability on any single point.
            if (pt == ProbabilityType.Point) return 0;

            // Standardizes x. For example, mean 10, stdev 2 and x = 13 give d = 1.5, whose tail
            // probability is read from the standard normal.
            double d = (x - m_m) / m_stdev;

            return Utility.IntProbability(d, pt);
        }

        /// <summary>
        /// Cumulative normal solver
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        /// <remarks>This technical function is implemented because CalcProb in IntProbabilityInverse is a delegate. </remarks>
        internal double Evaluate(double x)
        {
            // Works on an already standardized value and ignores this instance's mean and stdev,
            // so the inverse below is solved on the standard scale.
            return Utility.IntProbability(x, ProbabilityType.Lower);
        }

        public double ProbabilityInverse(double p, ProbabilityType pt)
        {
            if (pt == ProbabilityType.Point) return double.NaN;

            // The solver works with lower-tail probabilities, so an upper-tail p of 0.1 becomes a
            // lower-tail 0.9.
            if (pt == ProbabilityType.Upper) p = 1.0 - p;

            Utility .CalcProb cp = new Utility.CalcProb(this.Evaluate);

            double d = Utility.IntProbabilityInverse(p, cp);

            // Maps the standardized quantile back to this distribution: d = 1.5 with mean 10 and
            // stdev 2 gives 13.
            return d * m_stdev + m_m;
        }

        public double ProbabilityForInterval(double x, double y)
        {
            double r1_aux, r2_aux;

            r1_aux = this.Probability(y, ProbabilityType.Lower);
            r2_aux = this.Probability(x, ProbabilityType.Lower);

            // Subtracts in whichever order gives a non-negative result, so the arguments may come
            // in either order. Equal arguments give 0.
            if (y > x)
                return(r1_aux - r2_aux);
            else
                return(r2_aux - r1_aux);
        }

       public double Density(double x)
        {
            return SpecialFunctions.NormalDensity(x, m_m, m_stdev);
        }

        public double Random()
        {
            CylaTec.Random.SingletonRandomGenerator sr = CylaTec.Random.SingletonRandomGenerator.Instance();

            // Throws when the singleton returns null, before any draw is attempted.
            if (sr == null) throw new DStatException("No valid Random Number Generator", "Normal");

            return sr.Rnd .Normal(m_m, m_stdev);
        }

        public IInterval ConfidenceInterval(double x)
        {
            // x is a confidence level: x = 0.95 asks for the point with upper tail 0.025. b is
            // that point mirrored about the mean, which is valid because the distribution is
            // symmetric.
            double a = ProbabilityInverse((1.0 - x) / 2.0, ProbabilityType.Upper);
            double b = 2.0 * m_m - a;
            double temp;

            /* Switch a, b if probabilities are > 0.5 */
            if (a < b)
            {
                temp = b;
                b = a;
                a = temp;
            }

            // The lower bound is passed first, which the swap above guarantees.
            Interval rc = new Interval(b, a);

            return rc;
        }
        public IInterval  SignificanceInterval(double x)
        {
            // x is a significance level, so x = 0.05 gives the same bounds as a confidence level
            // of 0.95 above.
            double a = ProbabilityInverse((x) / 2.0, ProbabilityType.Upper);
            double b = 2.0 * m_m - a;
            double temp;

            /* Switch a, b if probabilities are > 0.5 */
            if (a < b)
            {
                temp = b;
                b = a;
                a = temp;
            }

            Interval rc = new Interval(b, a);

            return rc;
        }
        #endregion;


        #region From IDistribution

        public double LeftBound
        {
            get
            {
                return Double.NegativeInfinity;
            }
        }
        public double RightBound
        {
            get
            {
                return Double.PositiveInfinity;
            }
        }
        #endregion;
 
        #region Propeties (public) Implementation of Dist_Normal

        public double Mean
        {
            get
            {
                return m_m;
            }
            set
            {
                m_m = value; 
            }
        }
        public double Stdev
        {
            get
            {
                return m_stdev;
            }
            set
            {
                // Zero or negative values are rejected, which keeps the division in Probability
                // defined. Mean has no such check.
                if (value <= 0) throw new DStatException("Variance must be strictly positive", "Normal");

                m_stdev= value ; 
            }
        }
        #endregion

        #region Members (private)
        /// <summary>
        /// These defaults make a newly constructed instance the standard normal.
        /// </summary>
        double m_m= 0 ; 
         double m_stdev= 1;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Normal()
        {
            return ;
        }
        #endregion
    }

}
