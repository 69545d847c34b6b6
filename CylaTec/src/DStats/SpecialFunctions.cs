using System;

namespace CylaTec.DStats
{
	//======================================================================
	/// <summary>
	/// Class with static members implementing mathematical and statistical
	/// functions.
	/// </summary>
	/// <remarks>
	/// This class provides multiple mathematical and statistical
	/// function implementations. Please note that in the documentation under
	/// <em>href=</em>, there are references to the corresponding functions from 
	/// Numerical Recipies which we tried to imitate.
	/// </remarks>
	//======================================================================
	public class SpecialFunctions
	{
		//======================================================================
		/// <summary><para>
		/// Creates a new instance of <see cref="SpecialFunctions" />.
		/// </para></summary>
		public SpecialFunctions()
		{
		}

		//======================================================================
		/// <summary><para>
		/// Gets and sets maximum number of iterations in the incomplete function
		/// calculations.
		/// </para></summary>
		public int MaxIter
		{
			set { m_maxiter = value; }
			get { return m_maxiter; }
		}

		//======================================================================
		/// <summary>
		/// Computes natural logarithm of Euler's gamma function for the argument
		/// <paramref name="x"/>.
		/// </summary>
		//======================================================================
		public static double LogGamma(double x)
		{
			if (x <= 0)
				throw new SpecFuncException("SpecialFunctions.LogGamma",
				    "Invalid argument to LogGamma - must be > 0.0"
				);
			// Lanczos-type approximation: ln Γ(x) = (x+0.5)ln(x+5.5) - (x+5.5) +
			// ln(sqrt(2π)·series/x). The final ln x division shifts the series from Γ(x+1) to
			// Γ(x).
			double tmp = x + 5.5;
			double retval = (x + 0.5)*Math.Log (tmp) - tmp;

			double series = 1.000000000190015;
			for (int j=0; j<6; j++)
				series += c_gammaconst[j]/(x + (j+1));
			series = Math.Log(series);
			series += Math.Log(c_sqrtpi);
			retval += series;	
			return retval - Math.Log(x);
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the Euler's gamma function for the argument
		/// <paramref name="x"/>.
		/// </summary>
		//======================================================================
		public static double Gamma(double x)
		{
			// The same series as LogGamma, but in direct form, so Math.Pow overflows to infinity
			// for large x. There is no argument check, so x = 0 divides by zero.
			double temp = x + 5.5;
			double retval = Math.Pow(temp, x + 0.5);
			double expval = Math.Exp(-temp);

			double series = 1.000000000190015;
			for (int i=0; i<6; i++)
				series += c_gammaconst[i]/(x+(i+1));
			series *= c_sqrtpi;
			series *= retval;
			series *= expval;
			return series/x;
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the Euler's beta function for the
		/// parameters <paramref name="x"/> and <paramref name="y"/>.
		/// </summary>
		//======================================================================
		public static double Beta(double x, double y)
		{
			// Computed as a ratio of Gamma values, so it overflows when x+y is large; with
			// logarithms the exponent would stay in range.
			return (Gamma(x)*Gamma(y)/Gamma(x+y));
		}

		//======================================================================
		/// <summary><para>
		/// Computes the value of the regularized incomplete gamma function for
		/// the arguments <paramref name="a"/> and <paramref name="x"/>.
		/// <para/><para>
		/// Uses <see name="IGSeries"/> and <see name="IGContFract" /> functions
		/// for the calculation.
		/// </para></summary>
		//======================================================================
		public static double IncGamma(double a, double x)
		{
			// The series converges fast for x < a+1 and the continued fraction above that; the
			// other result is obtained as one minus the computed one.
			if (x < a + 1) 
				return IGSeries(a, x);
			return (1- IGContFract(a, x));
		}

		//======================================================================
		/// <summary><para>
		/// Computes the value of the complement of the regularized incomplete
		/// gamma function for the arguments <paramref name="a"/> and
		/// <paramref name="x"/>. Uses <see name="IGSeries"/> and
		/// <see name="IGContFract" /> functions for the calculation.
		/// </para></summary>
		//======================================================================
		public static double CIncGamma(double a, double x)
		{
			if (x < a + 1) 
				return 1 - IGSeries(a, x);
			return IGContFract(a, x);
		}

		//======================================================================
		/// <summary>
		/// Computes the error function for the parameter <paramref name="x"/>,
		/// Calculation is performed using <see name="IncGamma" />.
		/// </summary>
		//======================================================================
		public static double ErrorF(double x)
		{
			// erf(x) = P(0.5, x²), and erf is odd, so a negative x just flips the sign.
			if (x<0) 
				return -1*IncGamma(0.5, x*x);
			return IncGamma(0.5, x*x);
		}

		//======================================================================
		/// <summary>
		/// Computes the cumulative normal distribution function for the
		/// argument <paramref name="x"/>.
		/// </summary>
		//======================================================================
		public static double NormalC(double x)
		{
			// Φ(x) = 0.5·(1 + erf(x/√2)), written here with erf(-x/√2) = -erf(x/√2).
			return 0.5*(1-ErrorF(-x/c_sqrt2));
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the normal density function for the arguments
		/// <paramref name="x" />, <paramref name="m" />, and <paramref name="s" />.
		/// </summary>
		//======================================================================
		public static double NormalDensity(double x, double m, double s)
		{
			double arg = Math.Pow((x-m)/s, 2)*(-0.5);
			// c_sqrtpi is sqrt(2π), so this is exp(-z²/2)/(s·sqrt(2π)). A zero s gives division by
			// zero.
			return Math.Exp(arg - Math.Log(s) - Math.Log(c_sqrtpi));
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the Poisson probability distribution function
		/// for the arguments <paramref name="x"/> and <paramref name="lambda"/>.
		/// </summary>
		//======================================================================
		public static double PoissonProbability(double x, double lambda)
		{
			// Computed in log space so that large x and lambda do not overflow. LogGamma(x+1)
			// throws when x <= -1, and lambda = 0 gives ln 0.
			return Math.Exp(x*Math.Log(lambda) - lambda - LogGamma(x+1));
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the cumulative Poisson distribution function
		/// for the arguments <paramref name="x"/> and <paramref name="lambda"/>.
		/// </summary>
		//======================================================================
		public static double CumulativePoisson(double x, double lambda)
		{
			if (x<0 || lambda<1)
				throw new SpecFuncException("SpecialFunctions.CumulativePoisson",
				    "x must be positive and lambda must be >= 1"
				);
			// The arguments go to CIncGamma as (x, lambda).
			return CIncGamma(x, lambda);
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the Chi square distribution density
		/// for the arguments <paramref name="x" /> and
		/// <paramref name="v"/>.
		/// </summary>
		//======================================================================
		public static double ChiSquareDensity(double x, double v)
		{
			double aux = LogGamma(v/2);
			return Math.Exp((v-2)/2*Math.Log(x) - x/2 - v/2*c_log2 - aux);
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the Chi square probability distribution
		/// function for the arguments <paramref name="chi" /> and
		/// <paramref name="v"/>.
		/// </summary>
		//======================================================================
		public static double ChiSquare(double chi, double v)
		{
			if (chi < 0)
				throw new SpecFuncException("SpecialFunctions.ChiSquare",
				    "chi value must be strictly positive"
				);
			// The chi-square CDF with v degrees of freedom is P(v/2, chi/2); for example chi =
			// 3.84 with v = 1 gives about 0.95.
			return IncGamma(v/2, chi/2);
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the Chi square complementary distribution
		/// for the arguments <paramref name="chi" /> and
		/// <paramref name="v"/>.
		/// </summary>
		//======================================================================
		public static double ChiSquareComplement(double chi, double v)
		{
			if (chi < 0)
				throw new SpecFuncException("SpecialFunctions.ChiSquareComplement",
				    "chi value must be strictly positive"
				);
			return CIncGamma(v/2, chi/2);
		}

		//======================================================================
		/// <summary><para>
		/// Computes the value of the incomplete beta function described as
		/// equation (6.4.5) in M.Abramovitz & I.A.Stegun "Handbook of
		/// Mathematical Functions" and implemented using the incomplete beta
		/// continued fraction, see <see name="IncBetaCf"/>. This function is a
		/// cumulative beta distribution for positive parameters <paramref
		/// name="a"/> and <paramref name="b"/> and the argument <paramref
		/// name="x"/> which must be between 0 and 1, inclusive.
		/// </para></summary>
		//======================================================================
		public static double IncBeta(double a, double b, double x)
		{
			// The checks let a = 0 and b = 0 through even though the message asks for strictly
			// positive values; LogGamma then throws for a zero value.
			if (a<0 || b<0)
				throw new SpecFuncException("SpecialFunctions.IncBeta",
				    "Parameters a and b must be strictly positive"
				    );
			if (x<0 || x>1)
				throw new SpecFuncException("SpecialFunctions.IncBeta",
				    "Parameter x must be between 0 and 1 inclusive");

			double aux = 0;
			// At the end points the prefactor is set to 0 so that ln 0 is never taken; x = 0 then
			// returns 0 and x = 1 returns 1.
			if (x==0 || x==1) 
				aux = 0;
			else
				aux = Math.Exp(LogGamma(a+b) - LogGamma(a) - LogGamma(b)
					+ a*Math.Log(x) + b*Math.Log(1-x));
			// The continued fraction converges quickly for x below (a+1)/(a+b+2); above that point
			// the symmetry I_x(a,b) = 1 - I_{1-x}(b,a) is used.
			if (x < (a+1)/(a+b+2))
                return (aux * IncBetaCf(a,b,x)/a);
            else
                return (1 - aux * IncBetaCf(b,a,1-x)/b);
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the student distribution density function with
		/// <paramref name="df"/> degrees of freedom for the value <paramref
		/// name="val"/>, defined as:
		/// ((df+1)/2)*ln(1+val^2/df) - ln(sqrt(pi*df)) - ln(gamma(df/2))
		/// </summary>
		//======================================================================
		public static double StudentDensity(double val, double df)
		{
			if (df <= 0)
				throw new SpecFuncException("SpecialFunctions.StudentDensity",
				    "The T-probability distribution requires df > 0"
				);
			return Math.Exp(LogGamma((df+1)/2) - (df+1)/2*Math.Log(1+val*val/df)
			    - Math.Log(Math.Sqrt(Math.PI*df)) - LogGamma(df/2));
		}

		//======================================================================
		/// <summary>
		/// Computes the value of the cumulative student probability
		/// distribution function with <paramref name="df" /> degrees of
		/// freedom for the value <paramref name="val"/>; calculation is
		/// performed using the regularized incomplete beta function
		/// <see name="IncBeta"/>.
		/// </summary>
		//======================================================================
		public static double StudentProbability(double val, double df)
		{
			// For t with df degrees of freedom, I_{df/(df+t²)}(df/2, 1/2) is the two-tailed tail
			// mass. Half of its complement is added to or taken from 0.5 according to the sign of
			// val.
			double x = IncBeta(df/2, 0.5, df/(df+val*val));
			double xx = (1-x)/2.0;
			if (val < 0)
				return (0.5 - xx);
			else
				return (0.5 + xx);
		}

		//======================================================================
		/// <summary>
		/// The upper tail P(F &gt; val) of the F probability distribution
		/// (1 minus the cumulative distribution function) with <paramref
		/// name="df1"/> and <paramref name="df2"/> degrees of freedom for the
		/// parameter <paramref name="val"/>.
		/// Calculation is performed using the incomplete beta function
		/// <see name="IncBeta" />.
		/// </summary>
		//======================================================================
		public static double F_Probability(double val, double df1, double df2)
		{
			// This returns I_{df2/(df2+df1·val)}(df2/2, df1/2), which is the upper tail of F; for
			// val = 0 the argument is 1 and the result is 1.
			return IncBeta(df2/2.0, df1/2.0, df2/(df2+df1*val));
		}

		//======================================================================
		/// <summary><para>
		/// The F probability distribution density function given the two
		/// degrees of freedom <paramref name="k1" />,
		/// <paramref name="k2" />, and the parameter <paramref name="val"/>.
		/// The function is defined as:
		/// Hk1k2(val)=((k1+k2)/2)*ln( (k1/k2) ) + 
		///	((k1-2)/2)*ln( val ) - ((k1+k2)/2)*ln( 1 + (k1/k2*val) )
		///	- ln(B(k1/2, k2/2))
		/// </para></summary>
		//======================================================================
		public static double F_Density(double val, double k1, double k2)
		{
			// The first term is k1/2·ln(k1/k2), not (k1+k2)/2 as written in the summary. Log(val)
			// requires val > 0.
			return Math.Exp(LogGamma((k1+k2)/2) - LogGamma(k1/2) - LogGamma(k2/2)
			    + k1/2*Math.Log(k1/k2) + (k1-2)/2*Math.Log(val)
				- (k1+k2)/2*Math.Log(1+k1/k2*val));
		}

		//======================================================================
		/// <summary>
		/// Gamma probability density function for the arguments <paramref name="x" />,
		/// <paramref name="a" />, and <paramref name="b" />.
		/// Note that there are other definitions of a Gamma distribution which
		/// vary in the way that the third parameter is applied.
		/// </summary>
		//======================================================================
		public static double Gamma_Density(double x, double a, double b)
		{
			// Shape a and scale b: the density is x^(a-1)·e^(-x/b)/(b^a·Γ(a)). At x = 0 the term
			// ln 0 gives 0, infinity or NaN depending on a.
			if (x < 0)
				return 0;
			return Math.Exp( (a-1)* Math.Log(x) - x/b
			    - a*Math.Log(b) - LogGamma(a) );
		}

		//======================================================================
		/// <summary>
		/// Beta probability density function for the arguments <paramref name="x" />,
		/// <paramref name="a" />, and <paramref name="b" />.
		/// </summary>
		//======================================================================
		public static double Beta_Density(double x, double a, double b)
		{
			double temp = LogGamma(a+b) - LogGamma(a) - LogGamma(b);
			return Math.Exp(temp + (a-1)*Math.Log(x) + (b-1)*Math.Log(1-x));
		}

		//======================================================================
		/// <summary>
		/// Cumulative binomial probability density function for the parameters
		/// <paramref name="n" />, <paramref name="k" />, and <paramref name="p"/>.
		/// </summary>
		//======================================================================
		public static double CumBinomial(double n, double k, double p)
		{
			// k = 0 returns 1 without calling IncBeta, which would otherwise receive a = 0.
			if (k==0)
				return 1;
			// Uses the identity P(X >= k) = I_p(k, n-k+1).
			return IncBeta(k, n-k+1, p);
		}

		//======================================================================
		/// <summary>
		/// Binomial probability density function for the parameters 
		/// <paramref name="n" />, <paramref name="k" />, and <paramref name="p"/>.
		/// </summary>
		//======================================================================
		public static double BinomialDensity(double n, double k, double p)
		{
			return Math.Exp(LogGamma(n+1) - LogGamma(k+1)
			    - LogGamma(n-k+1) + k*Math.Log(p) + (n-k)*Math.Log(1-p));
		}

		//======================================================================
		/// <summary>
		/// Hypergeometric probability density function for the parameters
		/// <paramref name="n" />, <paramref name="m" />, <paramref name="l" />,
		/// and <paramref name="k"/>.
		/// </summary>
		//======================================================================
		public static double HyperGeometricDensity(double n, double m,
									double l, double k)
		{
			// With l outside [0, n], or k outside its support, some LogGamma argument below would
			// not be positive.
			if (!(0<=l && l<=n))
				throw new SpecFuncException("SpecialFunctions.HyperGeometricDensity",
				    "Population and sample size must be positive and sample size cannot be larger than population size");

			if (!(Math.Max(0, l-(n-m))<=k && k<=Math.Min(l, m)))
				throw new SpecFuncException("SpecialFunctions.HyperGeometricDensity",
				    "k must satisfy max(0, l-(n-m)) <= k <= min(l, m)");
				
			// The log of C(m,k)·C(n-m,l-k)/C(n,l), built from factorials as LogGamma(j+1).
			double retval = LogGamma(m+1) + LogGamma(n-m+1)
			    + LogGamma(l+1) + LogGamma(n-l+1) - LogGamma(k+1)
				- LogGamma(m-k+1) - LogGamma(l-k+1)
				- LogGamma(n-m-l+k+1) - LogGamma(n+1);
			return Math.Exp(retval);
		}

		//======================================================================
		/// <summary><para>
		/// Cumulative hypergeometric probability density function for the parameters
		/// <paramref name="n" />, <paramref name="m" />, <paramref name="l" />,
		/// and <paramref name="k"/>.
		/// </para></summary>
		//======================================================================
		public static double HyperGeometricProbability(double n, double m,
									double l, double k)
		{
			if (!(0<=l && l<=n))
				throw new SpecFuncException(
				    "SpecialFunctions.HyperGeometricProbability",
					"Population and sample size must be positive and sample size cannot be larger than population size");

			if (!(Math.Max(0, l-(n-m))<=k && k<=Math.Min(l, m)))
				throw new SpecFuncException(
				    "SpecialFunctions.HyperGeometricProbability",
					"k must satisfy max(0, l-(n-m)) <= k <= min(l, m)");

			double maxk = Math.Min(l, m);
			// At the largest possible k the whole mass is covered, so the answer is exactly 1.
			if (k == maxk)
				return 1.0;
			// Small k is summed upward from k = 0, and larger k by taking one minus the sum from
			// the top.
			if (k<maxk/2)
			{
				double temp = HyperGeometricDensity(n, m, l, 0);
				double term = temp;
				for (int i=1; i<= k; i++)
				{
					term = term*((m-i+1)*(l-i+1))/((i)*(n-m-l+i));
					temp = temp + term;
				}
				return temp;
			}
			double temp1 = HyperGeometricDensity(n, m, l, maxk);
			double term1 = temp1;
			for(int j=(int)maxk-1; j>(int)k; j--)
			{
				term1 = term1*((j+1)*(n-m-l+j+1))/((m-j)*(l-j));
				temp1 = temp1 + term1;
			}
			return (1-temp1);
		}

		//======================================================================
		/// <summary>
		/// LogNormal distribution density function given the arguments
		/// <paramref name="x" />, <paramref name="t50" />, and <paramref name="s"/>.
		/// </summary>
		//======================================================================
		public static double LogNormalDensity(double x, double t50, double s)
		{
			if (x <= 0)
				throw new SpecFuncException("SpecialFunctions.LogNormalDensity",
				    "Argument must be larger than 0.0");
			double lx = Math.Log(x);
			// The log-space density of ln x with centre t50 and spread s; c_sqrtpi is already
			// sqrt(2π).
			double lold = (lx-t50)*(lx-t50)*(-1.0/(2.0*s*s));
			return Math.Exp(lold - Math.Log(c_sqrtpi*s*x));
		}

		//======================================================================
		/// <summary><para>
		/// Series representation of the incomplete gamma function described
		/// as Equation (6.5.29) in M.Abramowitz & I.Stegun "Handbook of
		/// Mathematical Functions" and implemented as Numerical Recipies
		/// Algorithm. (except when a==0.5, and x<0.5)
		/// </para></summary>
		//======================================================================
		internal static double IGSeries(double a, double x)
		{
			if (a <= 0 || x<0)
				throw new SpecFuncException("SpecialFunctions.IGSeries",
				    "Wrong parameter values: use a > 0 and x >= 0");

			// Series sum Σ x^n/(a(a+1)…(a+n)), multiplied at the end by e^-x·x^a/Γ(a).
			double sum = 1/a;
			double sum1 = sum;
			double ap = a;

			for (int i=0; i<m_maxiter; i++)
			{
				ap = ap+1;
				sum = sum*(x/ap);
				sum1 = sum1 + sum;
				// Stops once the newest term is below c_eps relative to the running sum. 1e-16 is
				// smaller than double precision can resolve, so in practice this means the term no
				// longer changes the sum.
				if (Math.Abs(sum) < Math.Abs(sum1)*c_eps)
				{
					return sum1*Math.Exp(-x + a*Math.Log(x) - LogGamma(a));
				}
			}

			// No convergence within MaxIter terms throws instead of returning a partial sum.
			throw new MaxIterSpecFuncException("SpecialFunctions.IGSeries", m_maxiter);
		}

		//======================================================================
		/// <summary><para>
		/// This function evaluates the incomplete beta function using the
		/// Numerical Recipies algorithm. The <paramref name="a"/>,
		/// <paramref name="b"/>, and <paramref name="x"/> arguments must be
		/// the same as in the encapsulating <see name="IncBeta"/> function.
		/// </para></summary>
		//======================================================================
		internal static double IncBetaCf(double a, double b, double x)
		{
			// A tiny floor: it replaces near-zero denominators so the
			// modified Lentz recurrence never divides by zero.
			double tiny = 1.0E-65;
			double amb = a-1;
			double apb = a+1;
			double apab = a+b;
			double const_hold = 1;

			double first = 1.0 - apab*x/apb;
			if (Math.Abs(first) < tiny) first = tiny;
			first = 1.0/first;
			double result = first;
			bool converged = false;

			for (int i=1; i<m_maxiter; i++)
			{
				// The even (d) and odd (second d) continued-fraction coefficients are applied in
				// pairs on each pass.
				double msqr = i*2;
				double d = i*(b-i)*x/((amb+msqr)*(a+msqr));
				first = 1.0 + d*first;
				if (Math.Abs(first) < tiny) first = tiny;
				
				const_hold = 1.0 + d/const_hold;
				if (Math.Abs(const_hold) < tiny)  const_hold = tiny;
				
				first = 1.0/first;	
				result = result*const_hold*first;
				
				d = -(a+i)*(apab+i)*x/((a+msqr)*(apb+msqr));
				first = 1.0 + d*first;
				if (Math.Abs(first) < tiny) first = tiny;
				
				const_hold = 1.0 + d/const_hold;
				if (Math.Abs(const_hold) < tiny) const_hold = tiny;
				first = 1.0/first;
				double hold = const_hold*first;
				result = result*hold;
				
				// Converged once a full even/odd step changes the product by less than c_eps.
				if (Math.Abs(hold - 1.0) < c_eps)
				{
					converged=true;
					break;
				}
			}
			if (!converged)
				throw new MaxIterSpecFuncException("SpecialFunctions.IncBetaCf", m_maxiter);
			return result;
		}

		//======================================================================
		/// <summary><para>
		/// Continued fraction representation of the incomplete gamma function
		/// described as Equation (6.5.31) in M.Abramowitz & I.Stegun "Handbook
		/// of Mathematical Functions" and implemented as Numerical Recipies code.
		/// </para></summary>
		//======================================================================
		internal static double IGContFract(double a, double x)
		{
			 if (a <= 0 || x<0)
				throw new SpecFuncException("SpecialFunctions.IGContFract",
				    "Wrong parameter values: use a > 0 and x >= 0");

			double tiny = 1e-65;
			// The continued fraction is evaluated by the modified Lentz method; c starts at 1/tiny,
			// which is huge, as that method prescribes.
			double b = x+1-a;
			double c = 1/tiny;
			double d = 1/b;
			double h = d;
			bool converged = false;

			for (int i=1; i<m_maxiter; i++)
			{
				double k = -i*(i-a);
				b = b+2;
				d = k*d + b;
				if (Math.Abs(d) < tiny)
					d = tiny;

				c = b + k/c;
				if (Math.Abs(c) < tiny)
					c = tiny;

				d = 1/d;
				double mult = d*c;
				h *= mult;
				// Converged when a step's multiplier is within c_eps of 1. The result is then
				// scaled by e^-x·x^a/Γ(a) to give Q(a,x).
				if (Math.Abs(mult-1) <= c_eps)
				{
					converged = true;
					break;
				}
			}

			if (!converged)
				throw new MaxIterSpecFuncException("SpecialFunctions.IGContFract", m_maxiter);

			double gln = LogGamma(a);
			return Math.Exp(-x + a*Math.Log(x) - gln)*h;
		}

		// Gamma function approximation constants
		private static double[] c_gammaconst = {
			76.18009172947146, -86.50532032941678, 24.01409824083091,
			-1.231739572450155, 0.001208650973866179, -0.000005395239384953};
		// Square root of 2*pi
		private static double c_sqrtpi = Math.Sqrt(2.0*Math.PI);
		// Precision for Numerical Recipies algorithm
		private static double c_eps = 1e-16;
		// Square root of 2
		private static double c_sqrt2 = Math.Sqrt(2.0);
		// Log of 2
		private static double c_log2 = Math.Log(2.0);
		// Maximum number of iterations
		private static int m_maxiter = 1000;
	}

	//=========UTILITIES=========

	//======================================================================
	/// <summary>
	/// Class used in the statistical function calculations.
	/// </summary>
	//======================================================================
	internal sealed class Utility
	{
		// This Class is non-instantiable
		private Utility() {}
	
		//======================================================================
		/// <summary>
		/// Returns the probability based on the distribution selected.
		/// Algorithm borrowed from nlin project "NIDF.C/ALNORM.C" thanks.
		/// </summary>
		//======================================================================
		internal static double IntProbability(double x, ProbabilityType pt)
		{
			double ret_prob = 0.0;
			double xabsval = Math.Abs(x);
			// Three regions by |x|: a rational approximation up to THRSH, a scaled rational
			// function up to sqrt(32), and an asymptotic expansion in 1/x² beyond that.
			if (xabsval <= 0.66291)
			{
				double xnum = 0;
				// EPS is 0.0, so xnum stays 0 only when x is exactly 0, and the result is then
				// exactly 0.5.
				if (xabsval > NumConstants.EPS) xnum = x*x;
				double temp = m_a[4]*xnum;
				double xden = xnum;
				for (int i=0; i<3; i++)
				{	
					temp = (temp+m_a[i])*xnum;
					xden = (xden+m_b[i])*xnum;
				}
				ret_prob = x*(temp+m_a[3])/(xden+m_b[3])+0.5;
			}
			else if (xabsval <= NumConstants.ROOT32)
			{
				double temp = m_c[8]*xabsval;
				double xden = xabsval;
				int i;
				for (i=0; i<7; i++)
				{
					temp = (temp+m_c[i])*xabsval;
					xden = (xden+m_d[i])*xabsval;
				}
				double xnum = (temp+m_c[7])/(xden+m_d[7]);
				// exp(-x²/2) is split as exp(-xxb²/2)·exp(-(x-xxb)(x+xxb)/2), with xxb rounded
				// down to a multiple of 1/1.6, to limit rounding error in the large exponent.
				double xxb = Math.Floor(xabsval*1.6)/1.6;
				double xnd = (xabsval-xxb)*(xabsval+xxb);
				xnum = Math.Exp(-xxb*xxb*0.5) * Math.Exp(-xnd*0.5)*xnum;
				if (x>0) ret_prob = 1-xnum;
				else ret_prob = xnum;
			}
			else
			{
				double xnum = 0;
				double xden = 1/(x*x);
				double temp = m_p[5]*xden;
				double xden2 = xden;
				for (int i=0; i<4; i++)
				{
					temp = (temp+m_p[i])*xden;
					xden2 = (xden2+m_q[i])*xden;
				}
				xnum = xden*(temp+m_p[4])/(xden2+m_q[4]);
				xnum = (NumConstants.SQRPI-xnum)/xabsval;
				// This region uses the signed x, not xabsval, in the exponent split.
				xden = Math.Floor(x*1.6)/1.6;
				double xnd = (x-xden)*(x+xden);
				xnum = Math.Exp(-xden*xden*0.5)*Math.Exp(-xnd*0.5)*xnum;
				if (x>0) ret_prob = 1-xnum;
				else ret_prob = xnum;
			}
			// The lower-tail value is computed first; Upper simply takes its complement.
			if ( pt == ProbabilityType.Upper ) ret_prob = 1 - ret_prob;
			return ret_prob;
		}

		
		//======================================================================
		/// <summary>
		/// Inverse function. Gives the value of x that presents specified
		/// input probability amount. Based on Inverse Normal Dist.
		/// Subroutine found in Journal of the Royal Statistical Society;
		/// Algorithm AS 111 Vol 26 No3 1977.
		/// <para>This method contains a call to function pointer
		/// <see cref="T:CylaTec.DStats.Utility.CalcProb" />, which could be
		/// problematic when/if the code is used in a multi-threaded
		/// environment.
		/// </para>
		/// </summary>
		//======================================================================
		internal static double IntProbabilityInverse(double p, CalcProb cb)
		{
			double epsilon = 1e-13;
			// The work is done in the lower tail, lp <= 0.5, and the sign is restored at the end.
			double lp = 1-p;
			if (p<=0.5) lp =p;
			double t50 = StnVal(lp);
			double x0 = t50;

			for (int i=0; i<m_maxit; i++)
			{
				double h = cb(x0);
				// Newton step: the error in probability is divided by the normal density φ(x0) =
				// SQRPI·e^(-x0²/2).
				double c_inc = (h-lp)/(NumConstants.SQRPI*Math.Exp(-0.5*x0*x0));
				x0 = x0 - c_inc;
				// A relative stop; if x0 becomes exactly 0, for example at p = 0.5, the division
				// gives NaN and the loop runs until it throws.
				if (Math.Abs(c_inc/x0) <= epsilon)
				{
					if (p>0.5) return (-1.0)*x0;
					return x0;
				}
			}
			throw new MaxIterSpecFuncException(
			    "Utility.IntProbabilityInverse", m_maxit);
		}


		//======================================================================
		/// <summary>
		/// reverse of the probability function for normal distribution
		/// </summary>
		//======================================================================
		internal static double StnVal(double p)
		{
			double flipsign = 1.0;
			double lp =1-p;
			if (p<=0.5)
			{
				flipsign = -1.0;
				lp = p;
			}
			// A rational approximation in u = sqrt(-2 ln lp). lp = 0 gives an infinite u.
			double u = Math.Sqrt((-2.0)*Math.Log(lp));
			return (u+CalcPoly(s_xnum, u)/CalcPoly(s_xden,u))*flipsign;
		}

		//======================================================================
		/// <summary>
		/// Calculates the polynomial.
		/// </summary>
		//======================================================================
		internal static double CalcPoly(double[] coeff, double val)
		{
			// Horner evaluation with coeff[0] as the constant term; an empty array throws
			// IndexOutOfRangeException.
			int i = coeff.Length-1;
			double ret_val = coeff[i];
			for (i=i-1; i>=0; i--)
				ret_val = coeff[i]+ret_val*val;
			return ret_val;
		}

		//======================================================================
		/// <summary>
		/// Calculates the polynomial.
		/// </summary>
		//======================================================================
		internal static double CalcPoly(double[] coeff, int leng, double val)
		{
			// As above, but only the first leng coefficients are used; leng must be between 1 and
			// coeff.Length.
			int i = leng-1;
			double ret_val = coeff[i];
			for (i=i-1; i>=0; i--)
				ret_val = (coeff[i]) + ret_val*val;
			return ret_val;
		}

		//======================================================================
		/// <summary>
		/// Probability function for normal distribution
		/// Very low level function eventually wrapped by the
		/// public function to return appropriate error codes
		/// and appropriate probability end (upper/lower).
		/// </summary>
		//======================================================================
		private static readonly double[] m_a = { 2.2352520354606837,
					161.02823106855587, 1067.6894854603709,
					18154.98125334356, 0.06568233791820745 };

		private static readonly double[] m_b = { 47.202581904688245,
					976.0985517377767, 10260.932208618979,
					45507.78933502673 };

		private static readonly double[] m_c = { 0.39894151208813466, 8.883149794388377,
					93.50665613217785, 597.2702763948002,
					2494.5375852903726, 6848.190450536283,
					11602.65143764735, 9842.714838383978,
					1.0765576773720192E-8 };

		private static readonly double[] m_d = { 22.266688044328117, 235.387901782625,
					1519.3775994075547, 6485.558298266761,
					18615.571640885097, 34900.95272114598,
					38912.00328609327, 19685.429676859992 };

		private static readonly double[] m_p = { 0.215898534057957,
					0.12740116116024736, 0.022235277870649807,
					0.0014216191932278934, 2.9112874951168793E-05,
					0.023073441764940174 };

		private static readonly double[] m_q = { 1.284260096144911, 0.4682382124808651,
					0.06598813786892856, 0.0037823963320275824,
					7.297515550839662E-05 };

		//======================================================================
		/// <summary>
		/// Probability function for normal distribution
		/// </summary>
		//======================================================================
		// S_XNUM, S_XDEN are temporary arrays used by StnVal and CalcPoly
		private static readonly double[] s_xnum = {
			-0.322232431088, -1.0, -0.342242088547,
			-0.0204231210245, -0.0000453642210148};

		//======================================================================
		/// <summary>
		/// Probability function for normal distribution
		/// </summary>
		//======================================================================
		private static readonly double[] s_xden = {
			0.099348462606, 0.588581570495, 0.531103462366,
			0.10353775285, 0.0038560700634};

		//======================================================================
		/// <summary>
		/// Maximum number of iterations in IntProbabilityInverse().
		/// </summary>
		//======================================================================
		private const int m_maxit = 200;

		//======================================================================
		/// <summary>
		/// Delegate for probability calculations.
		/// </summary>
		//======================================================================
		public delegate double CalcProb(double x);
	}

	//======================================================================
	/// <summary>
	/// A list of numerical constants used by the probability calculations.  
	/// </summary>
	//======================================================================
	internal sealed class NumConstants
	{
		//======================================================================
		/// <summary>
		/// Value for THRSH and ROOT32.
		/// </summary>
		//======================================================================
		public const double THRSH = 0.66291;

		//======================================================================
		/// <summary>
		/// Lower threshold for the absolute argument value.
		/// </summary>
		//======================================================================
		public const double EPS = 0.0;

		//======================================================================
		/// <summary>
		/// Minimum value.
		/// </summary>
		//======================================================================
		public const double MIN = -double.MaxValue;

		// This Class is non-instantiable
		private NumConstants() {}

		//======================================================================
		/// <summary>
		/// Define NumConstants SQRPI as 1/sqrt(2*pi).
		/// </summary>
		//======================================================================
		public static readonly double SQRPI = 1.0 / Math.Sqrt(2*Math.PI);

		//======================================================================
		/// <summary>
		/// Root32 is sqrt(32).
		/// </summary>
		//======================================================================
		public static readonly double ROOT32 = Math.Sqrt(32);
	}
}
