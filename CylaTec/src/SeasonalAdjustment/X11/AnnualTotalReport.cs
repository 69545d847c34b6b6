/*
 * Holds one value per year starting at FirstYear, with an optional description. The indexer
 * rejects indices outside 0 to Count-1 with an X11Exception.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class AnnualTotalReport
	{
		int m_fy;
		double [] m_data;
		string m_description;

		public AnnualTotalReport()
		{}

		public AnnualTotalReport(int fy, int count)
		{
			m_fy = fy;
			m_data = new double[count];
		}

		/// <summary>
		/// The array is kept by reference, so later changes made by the caller show through.
		/// </summary>
		public AnnualTotalReport(int fy, double [] data)
		{
			m_fy = fy;
			m_data = data;
		}

		public int FirstYear
		{
			get { return m_fy; }
		}
		public int Count
		{
			get { return m_data.Length; }
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		public double this[int idx]
		{
			get
			{
				if (idx < 0 || idx >= Count)
				    throw new X11Exception("Index out of bounds");
				return m_data[idx];
			}
			set
			{
				if (idx < 0 || idx >= Count)
					throw new X11Exception("Index out of bounds");
				m_data[idx] = value;
			}
		}
	}
}
