using CylaTec.Ssf;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.Ssf
{
	public partial class Disaggregation<S>
	{
		/// <summary>
		/// Observation: the signal, plus the cumulator off block starts
		/// </summary>
		public double ZX(int pos, RC x)
		{
			double z = m_ssf.ZX(pos, x.Drop(1, 0));
			if ((pos % m_c) != 0)
				z += x[0];
			return z;
		}

		public double ZVZ(int pos, SubMatrix vm)
		{
			SubMatrix m1 = vm.Extract(1, vm.RowsCount, 1, vm.ColumnsCount);
			double v = m_ssf.ZVZ(pos, m1);
			if ((pos % m_c) != 0)
				v += vm[0, 0] + 2 * m_ssf.ZX(pos, vm.Row(0).Drop(1, 0));
			return v;
		}

		/// <summary>
		/// x = Z M (Z applied to each column of M)
		/// </summary>
		public void ZM(int pos, SubMatrix m, RC x)
		{
			RCIterator mi = m.Columns();
			for (int i = 0; i < m.ColumnsCount; i++)
			{
				x[i] = ZX(pos, mi.Current);
				mi.Next();
			}
		}
	}
}
