/*
 * Extends ISsfBase with position-dependent operations built around Z, such as ZX returning a
 * scalar, ZVZ over a matrix, and VpZdZ and XpZd taking a scale d.
 */
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	public interface ISsf:ISsfBase
	{
		void Z(int pos, RC x);
		double ZX(int pos, RC x);
		void ZM(int pos, SubMatrix m, RC x);
		double ZVZ(int pos, SubMatrix vm);
		void L(int pos, RC k, SubMatrix lm);
		void VpZdZ(int pos, SubMatrix vm, double d);
		void XpZd(int pos, RC x, double d);
	}
}
