/*
 * Turns per-period components I, C, S, P, D and O into percentage contributions for quarterly or
 * monthly data and packs the results into a LaggedData table.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
	public class RelativeContributions
	{
		double [] m_i, m_c, m_s, m_p, m_d, m_o;
		int m_freq;
		public RelativeContributions(int frequency)
		{
			if (frequency != 12 && frequency != 4)
				throw new X11Exception("Only frequencies 4 and 12 are allowed");
			m_freq = frequency;
		}

		#region Computations

		public LaggedData Contributions()
		{
			// Arrays never set become zeros of length frequency.
			if (m_i == null) m_i = new double[m_freq];
			if (m_c == null)  m_c = new double[m_freq];
			if (m_s == null)  m_s = new double[m_freq];
			if (m_p == null)  m_p = new double[m_freq];
			if (m_d == null)  m_d = new double[m_freq];
			if (m_o == null)  m_o = new double[m_freq];
			double [] sum = new double[m_freq];
			int k;
			for (k = 0; k < m_freq; k++)
			{
				// Squares are taken in place, so the arrays held by the properties are overwritten
				// and also end up shared with the returned table.
				m_i[k] *= m_i[k];
				m_c[k] *= m_c[k];
				m_s[k] *= m_s[k];
				m_p[k] *= m_p[k];
				m_d[k] *= m_d[k];
				m_o[k] *= m_o[k];
				// O is left out of the total.
				sum[k] = m_i[k] + m_c[k] + m_s[k] + m_p[k] + m_d[k];
			}
			for (k = 0; k < m_freq; k++)
			{
				// Each squared component becomes its share of the total in percent; I = 3, C = 4
				// and the rest 0 give squares 9 and 16, total 25, shares 36 and 64.
				m_i[k] *= 100 / sum[k];
				m_c[k] *= 100 / sum[k];
				m_s[k] *= 100 / sum[k];
				m_d[k] *= 100 / sum[k];
				m_p[k] *= 100 / sum[k];
				// Ratio is 100 times the total over squared O.
				m_o[k] = 100 * sum[k] / m_o[k];
			}
			LaggedData lag = new LaggedData();
			lag.Add("I", m_i);
			lag.Add("C", m_c);
			lag.Add("S", m_s);
			lag.Add("P", m_p);
			lag.Add("D", m_d);
			lag.Add("Ratio", m_o);
			return lag;
		}
		#endregion

		#region Properties
		public double[] I
		{
			get { return m_i; }
			set { m_i = value; }
		}

		public double[] C
		{
			get { return m_c; }
			set { m_c = value; }
		}

		public double[] S
		{
			get { return m_s; }
			set { m_s = value; }
		}

		public double[] P
		{
			get { return m_p; }
			set { m_p = value; }
		}

		public double[] D
		{
			get { return m_d; }
			set { m_d = value; }
		}

		public double[] O
		{
			get { return m_o; }
			set { m_o = value; }
		}
		#endregion
	}
}
