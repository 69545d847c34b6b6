/*
 * Keeps named columns of numbers in insertion order and prints them as a tab-separated table under
 * a header of names.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class LaggedData
	{
		ListDictionary m_al;

		public LaggedData()
		{
			m_al = new ListDictionary();
		}

		/// <summary>
		/// Adding an existing name replaces its column.
		/// </summary>
		public void Add(string name, double [] data)
		{
			m_al[name] = data;
		}

		public int Count
		{
			get { return m_al.Count; }
		}

		public double [] GetData(string name)
		{
			// An unknown name yields null.
			return (double[])m_al[name];
		}

		public void WriteOut()
		{
			IEnumerator keys = m_al.Keys.GetEnumerator();
			while (keys.MoveNext())
			{
				Console.Write((string)keys.Current);
				Console.Write("\t");
			}
			Console.WriteLine();
			double [][] columns = new double[m_al.Count][];
			IEnumerator values = m_al.Values.GetEnumerator();
			int k = 0;
			while (values.MoveNext())
				columns[k++] = (double[])values.Current;
			// The row count comes from the first column, and every other column must be at least
			// that long. Values print with three decimals.
			for (int row = 0; row < columns[0].Length; row++)
			{
				for (int col = 0; col < columns.Length; col++)
				{
					Console.Write(columns[col][row].ToString("F3"));
					Console.Write("\t");
				}
				Console.WriteLine();
			}
		}
	}
}
