using System;

namespace CylaTec.Maths
{
	/// <summary>
	/// A complex number, re + i*im. Instances are not changed once built.
	/// </summary>
	public sealed class Complex : ICloneable, IEquatable<Complex>
	{
		private readonly double m_re, m_im;

		/// <summary>
		/// Constructs the complex 0.
		/// </summary>
		public Complex()
		{
		}

		private Complex(double re, double im)
		{
			m_re = re;
			m_im = im;
		}

		/// <summary>
		/// Builds a complex from its cartesian coordinates.
		/// </summary>
		public static Complex Cart(double re, double im)
		{
			return new Complex(re, im);
		}

		/// <summary>
		/// Builds a complex from its polar coordinates (modulus, argument).
		/// </summary>
		public static Complex Polar(double r, double theta)
		{
			return new Complex(r * Math.Cos(theta), r * Math.Sin(theta));
		}

		public double Re
		{
			get { return m_re; }
		}

		public double Im
		{
			get { return m_im; }
		}

		/// <summary>
		/// The modulus.
		/// </summary>
		public double Abs()
		{
			double a = Math.Abs(m_re), b = Math.Abs(m_im);
			if (a == 0)
				return b;
			if (b == 0)
				return a;
			if (a >= b)
			{
				double t = b / a;
				return a * Math.Sqrt(1 + t * t);
			}
			else
			{
				double t = a / b;
				return b * Math.Sqrt(1 + t * t);
			}
		}

		/// <summary>
		/// The square of the modulus.
		/// </summary>
		public double AbsSquare()
		{
			return m_re * m_re + m_im * m_im;
		}

		/// <summary>
		/// The argument, in ]-pi, pi].
		/// </summary>
		public double Arg()
		{
			return Math.Atan2(m_im, m_re);
		}

		public Complex Conj()
		{
			return new Complex(m_re, -m_im);
		}

		public Complex Inv()
		{
			return One / this;
		}

		/// <summary>
		/// The principal square root.
		/// </summary>
		public Complex Sqrt()
		{
			if (m_re == 0 && m_im == 0)
				return new Complex();
			double w = Math.Sqrt((Math.Abs(m_re) + Abs()) / 2);
			if (m_re >= 0)
				return new Complex(w, m_im / (2 * w));
			else
				return new Complex(Math.Abs(m_im) / (2 * w), m_im >= 0 ? w : -w);
		}

		public object Clone()
		{
			return new Complex(m_re, m_im);
		}

		public bool Equals(Complex c)
		{
			if ((object)c == null)
				return false;
			return m_re == c.m_re && m_im == c.m_im;
		}

		/// <summary>
		/// Equality within eps: the distance between the two numbers is at most eps.
		/// </summary>
		public bool Equals(Complex c, double eps)
		{
			if ((object)c == null)
				return false;
			return (this - c).Abs() <= eps;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Complex);
		}

		public override int GetHashCode()
		{
			return m_re.GetHashCode() ^ m_im.GetHashCode();
		}

		public override string ToString()
		{
			if (m_im == 0)
				return m_re.ToString();
			if (m_re == 0)
				return m_im.ToString() + "i";
			return m_re.ToString() + (m_im < 0 ? " - " : " + ") + Math.Abs(m_im).ToString() + "i";
		}

		/// <summary>
		/// Reorders the array in place in Leja order: the largest modulus first, then at each
		/// step the number that maximizes the product of its distances to the ones already taken.
		/// This ordering limits rounding errors when the numbers are expanded into a polynomial.
		/// </summary>
		public static void LejaOrder(Complex[] c)
		{
			int n = c.Length;
			if (n < 2)
				return;
			int imax = 0;
			double vmax = c[0].Abs();
			for (int i = 1; i < n; ++i)
			{
				double v = c[i].Abs();
				if (v > vmax)
				{
					vmax = v;
					imax = i;
				}
			}
			swap(c, 0, imax);
			double[] pr = new double[n];
			for (int i = 1; i < n; ++i)
				pr[i] = (c[i] - c[0]).Abs();
			for (int k = 1; k < n - 1; ++k)
			{
				imax = k;
				vmax = pr[k];
				for (int i = k + 1; i < n; ++i)
				{
					if (pr[i] > vmax)
					{
						vmax = pr[i];
						imax = i;
					}
				}
				swap(c, k, imax);
				double t = pr[k];
				pr[k] = pr[imax];
				pr[imax] = t;
				for (int i = k + 1; i < n; ++i)
					pr[i] *= (c[i] - c[k]).Abs();
			}
		}

		private static void swap(Complex[] c, int i, int j)
		{
			if (i == j)
				return;
			Complex t = c[i];
			c[i] = c[j];
			c[j] = t;
		}

		private static readonly Complex One = new Complex(1, 0);

		public static implicit operator Complex(double d)
		{
			return new Complex(d, 0);
		}

		public static Complex operator +(Complex l, Complex r)
		{
			return new Complex(l.m_re + r.m_re, l.m_im + r.m_im);
		}

		public static Complex operator +(Complex l, double r)
		{
			return new Complex(l.m_re + r, l.m_im);
		}

		public static Complex operator +(double l, Complex r)
		{
			return new Complex(l + r.m_re, r.m_im);
		}

		public static Complex operator -(Complex l, Complex r)
		{
			return new Complex(l.m_re - r.m_re, l.m_im - r.m_im);
		}

		public static Complex operator -(Complex l, double r)
		{
			return new Complex(l.m_re - r, l.m_im);
		}

		public static Complex operator -(double l, Complex r)
		{
			return new Complex(l - r.m_re, -r.m_im);
		}

		public static Complex operator -(Complex c)
		{
			return new Complex(-c.m_re, -c.m_im);
		}

		public static Complex operator *(Complex l, Complex r)
		{
			return new Complex(l.m_re * r.m_re - l.m_im * r.m_im, l.m_re * r.m_im + l.m_im * r.m_re);
		}

		public static Complex operator *(Complex l, double r)
		{
			return new Complex(l.m_re * r, l.m_im * r);
		}

		public static Complex operator *(double l, Complex r)
		{
			return new Complex(l * r.m_re, l * r.m_im);
		}

		public static Complex operator /(Complex l, Complex r)
		{
			// Smith's method, which avoids overflow in the denominator.
			double a = l.m_re, b = l.m_im, c = r.m_re, d = r.m_im;
			if (Math.Abs(c) >= Math.Abs(d))
			{
				double t = d / c, den = c + d * t;
				return new Complex((a + b * t) / den, (b - a * t) / den);
			}
			else
			{
				double t = c / d, den = c * t + d;
				return new Complex((a * t + b) / den, (b * t - a) / den);
			}
		}

		public static Complex operator /(Complex l, double r)
		{
			return new Complex(l.m_re / r, l.m_im / r);
		}

		public static Complex operator /(double l, Complex r)
		{
			return new Complex(l, 0) / r;
		}
	}
}
