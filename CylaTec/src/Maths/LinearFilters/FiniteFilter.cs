using System;
using System.Text;
using CylaTec.Data;
using CylaTec.Maths.Polynomials;
namespace CylaTec.Maths.LinearFilters
{
    /// <summary>
    /// A finite linear filter, with weights stored as a polynomial and m_lb as the lag of the first
    /// weight. Weight(k) is the coefficient at index k - m_lb.
    /// </summary>
    public class FiniteFilter:AbstractFiniteFilter
    {
        private const double g_epsilon = 0.0001;
        private const double g_epsilon2 = 0.00000001;

		private int m_lb;
		private Polynomial m_w;

        /// <summary>
        /// Initialize a filter with a weight vector = {1,...,1} of size n
        /// </summary>
        /// <param name="n"></param>
        public FiniteFilter(int n) {
			// The lower bound stays 0, so n ones cover lags 0 to n-1.
			double[] d=new double[n];
			for (int i=0; i<n; i++)
				d[i]=1.0;
			m_w=Polynomial.Promote(d);
        }

	
        /// <summary>
        /// Initialize the filter with weight vector c and lb
        /// </summary>
        /// <param name="c"></param>
        /// <param name="lb"></param>
        public FiniteFilter(double[] c, int lb) {
			m_lb=lb;
			m_w=new Polynomial(c);
	}

		private FiniteFilter() {
		}

        /// <summary>
        /// Return a new filter with the weight vector c and lag lb
        /// </summary>
        /// <param name="c"></param>
        /// <param name="lb"></param>
        public static FiniteFilter Promote(double[] c, int lb)
        {
			FiniteFilter f=new FiniteFilter();
			f.m_lb=lb;
			f.m_w=Polynomial.Promote(c);
			return f;
		}

        public FiniteFilter(FiniteFilter f) {
			m_w=new Polynomial(f.m_w);
			m_lb=f.m_lb;
        }

        public FiniteFilter(IFiniteFilter f)
        {
            double[] w0 = f.Weights;
            m_w = new Polynomial(w0);
            m_lb = f.LBound;
        }

        public FiniteFilter Mirror()
        {
            double[] d = (double[])m_w.Coefficients.Clone();
            Array.Reverse(d);
            // Reversing the weights maps lag k to -k. The new lower bound is -UBound, that is 1 -
            // lb - length. For example, lb=-1 with 4 weights gives UBound=2, so the new lb is -2.
            int nlb = 1 - m_lb - d.Length;
            return Promote(d, nlb);
        }

		public object Clone() {
			return new FiniteFilter(this);
		}

        /// <summary>
        /// initialize with n weight to 0.0
        /// </summary>
        /// <param name="n"></param>
        public void Init(int n) {
			m_w = new Polynomial(n);
			m_lb = 0;
		}


        /// <summary>
        /// Multiply each weight with d
        /// </summary>
        /// <param name="d"></param>
        public void Mul(double d) {
			m_w.Mul(d);

		}
        /// <summary>
        /// force weights to singlesided/doublesided filter if near zero
        /// </summary>
        public void Smooth()
        {
			m_w.Smooth();
			double[] c=m_w.Coefficients;
			int s=c.Length;
			// Trailing zeros are trimmed first. An all-zero filter then collapses to a single zero
			// weight at lag 0.
			while (s>0 && c[s-1]==0.0)
				s--;
			if (s==0) {
				m_lb=0;
				m_w=Polynomial.NullPolynomial();
				return;
			}
            int lb = 0;
			// Each leading zero removed moves the lower bound up by one, so the remaining weights
			// keep their lags.
			while (lb<s && c[lb]==0.0){
				lb++;
				m_lb++;
			}
			if (lb!=0 || s!=c.Length) {
				int len=s-lb;
				double[] c2=new double[len];
				Array.Copy(c, lb, c2, 0, len);
				m_w=Polynomial.Promote(c2);
			}
		}


        /// <summary>
        /// the weight of the pos-th element
        /// </summary>
        /// <param name="pos"></param>
        public override double Weight(int pos) {
			return m_w[pos-m_lb];
		}

        /// <summary>
        /// The weight vector
        /// </summary>
		public override double[] Weights {
            get { return m_w.Coefficients; }
		}

        /// <summary>
        /// //If the filter is an identity filter
        /// </summary>
		public bool IsIdentity {
            get { return m_w.UsedDegree == 0 && m_w[0] == 1.0; }
		}

        /// <summary>
        /// If the filter is symetric
        /// </summary>
        public bool IsSymmetric
        {
            get
            {
                int max = m_w.Degree;
                // Symmetry requires an odd number of weights centred on lag 0, with mirrored
                // weights within g_epsilon.
                if (max % 2 != 0 || max != -m_lb)
                    return false;
                for (int i = 0; i < max / 2; i++)
                    if (Math.Abs(m_w[i] - m_w[max - i]) > g_epsilon)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Normalize the weight vector
        /// </summary>
        /// <param name="center"></param>
        public bool Normalize(bool center)
        {
            double sum = 0.0;
            int max = m_w.Degree;
            int n;
            for (n = 0; n <= max; n++)
                sum += m_w[n];
            // A zero sum cannot be normalised, so false is returned and the weights are left
            // untouched.
            if (sum == 0.0)
                return false;
            if (sum != 1.0)
                m_w.Mul(1.0 / sum);
            if (!center)
                return true;
            return Center();
        }

		/// <summary>
		/// if degree even, center Filter
		/// </summary>
		public bool Center() {
			int deg=m_w.Degree;
			if (deg%2!=0)
				return false;
			// With an even degree, for example 4 (5 weights), the filter is centred on lags -2 to
			// 2.
			m_lb=-deg/2;
			return true;
		}

        /// <summary>
        /// Left shit by n. The weight vector remain unchanged, only the lag is decreased by n
        /// </summary>
        /// <param name="n"></param>
        public void BShift(int n)
        {
            m_lb -= n;
        }

		// *************************************************
		// IFINITEFILTER IMPLEMENTATION ********************
		// *************************************************

		public override int LBound { get { return m_lb; } }
		public override int UBound { get { return m_lb+m_w.Degree; } }
		public override int Length { get { return m_w.Degree+1; } }
		
		public override string ToString() {
            Polynomial p=new Polynomial(m_w);
            p.Smooth();
            System.Globalization.NumberFormatInfo fi = new System.Globalization.NumberFormatInfo();
            fi.NumberDecimalDigits = 4;
            fi.NumberDecimalSeparator = ".";

			StringBuilder buff=new StringBuilder(512);
			int lb=m_lb;
			int max=p.Degree;
			for (int n=0; n<=max; n++) {
				double d=Math.Abs(p[n]);
				if (d>=0.000001) {
					if (d>p[n]) buff.Append(" - ");
					else if (n>0) buff.Append(" + ");
					// A unit coefficient is omitted except at lag 0, so B prints as "B" and not "1
					// B".
					if (d!=1.0 || lb==0) 
                        buff.Append(d.ToString(fi));
					if (lb<0) {
						buff.Append(' ').Append('B');
						if (lb<-1)
							buff.Append('^').Append(-lb);
					}
					else if (lb>0) {
						buff.Append(' ').Append('F');
						if (lb>1)
							buff.Append('^').Append(lb);
					}
				}
				lb++;
			}
			return buff.ToString();
		}
    }
}
