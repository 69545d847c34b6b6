using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	public partial class XSsf<S>
	{
		/// <summary>
		/// Z x = Z(wrapped) x(wrapped) + X(pos) b
		/// </summary>
		public double ZX(int pos, RC x)
		{
			return this.m_ssf.ZX(pos, x.Range(0, this.m_mr)) + this.m_X.Row(pos).Dot(x.Range(this.m_mr, this.m_r));
		}

		/// <summary>
		/// Z V Z'
		/// </summary>
		public double ZVZ(int pos, SubMatrix vm)
		{
			RC zv = new RC(this.m_r);
			ZM(pos, vm, zv);
			return ZX(pos, zv);
		}
	}
}
