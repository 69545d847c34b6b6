/*
 * COM contract for a complex number set by Cartesian or polar coordinates, with argument and
 * modulus.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IComplex
	{
		double Re
		{
			get;
		}
		double Im
		{
			get;
		}
		void Cart(double re, double im);
		void Polar(double r, double theta);
		double Arg();
		double Abs();
		string ToString();
	}
}
