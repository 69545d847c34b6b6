/*
 * Turns data into running sums, in place, that restart every m_n elements.
 */
using CylaTec.Data;

namespace CylaTec.Benchmarking
{
	public class Cumulator
	{
		int m_n;

		public Cumulator(int n)
		{
			m_n = n;
		}

		/// <summary>
		/// With m_n 3, the values a, b, c, d become a, a+b, a+b+c, d.
		/// </summary>
		public void Transform(double[] data)
		{
			for (int i=0, j=0; i<data.Length; ++i) 
			{
				if (j++ > 0) 
				{
					data[i] = data[i] + data[i-1];
					if (j == m_n)
						j = 0;
				}
			}
		}

		public void Transform(RC data)
		{
			for (int i=0, j=0; i<data.Length; ++i) 
			{
				if (j++ > 0) 
				{
					data[i] = data[i] + data[i-1];
					if (j == m_n)
						j = 0;
				}
			}
		}
	}
}
