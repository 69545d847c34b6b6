/*
 * Serves a matrix as multivariate state-space data, with one row per variable and one column per
 * time position, plus an optional initial state. NaN marks a missing value, and positions past the
 * last column read as missing.
 */
using System ;

using CylaTec.Maths.Matrices ;

namespace CylaTec.Ssf.Multivariate
{
	/// <summary>
	/// Summary description for MSsfData.
	/// </summary>
	public class MSsfData : IMSsfData, System.ICloneable
	{
		#region ICloneable Members

		public object Clone ()
		{
			return new MSsfData (m_data, m_a0) ;
		}

		#endregion
		private Matrix m_data ;
		private double [] m_a0 ;

		public MSsfData (Matrix data, double [] a0)
		{
			m_data = new Matrix (data) ;
			// When a0 is null, m_a0 stays null, so InitialState then returns null.
			if (a0 != null)
				m_a0 = (double [])a0.Clone () ;
		}

		#region IMSsfData Members

		public bool HasData 
		{
			get { return true ; }
		}

		public bool HasMissingValues 
		{
			get 
			{
				// Returns true at the first NaN found among the stored values.
				foreach (double d in m_data.InternalStorage ())
					if (Double.IsNaN (d))
						return true ;
				return false ;
			}
		}

		public bool IsMissing(int v, int pos)
		{
			// Only the upper bound is checked, so this agrees with the indexer, which returns NaN
			// there.
			if (pos >= m_data.ColumnsCount)
				return true ;
			return Double.IsNaN (m_data [v, pos]) ;
		}

		public int VarsCount 
		{
			get { return m_data.RowsCount ; }
		}

		public int Count (int v)
		{
			// Every variable reports the column count, whatever v is. ObsCount gives the non-NaN
			// count.
			return m_data.ColumnsCount ;
		}

		public int ObsCount (int v)
		{
			int i = 0 ;
			for (int j = 0; j < m_data.ColumnsCount; j++)
				if (!Double.IsNaN (m_data [v,j]))
					i++ ;
			return i ;
		} // obsCount

		public double this [int v, int n] 
		{
			get 
			{ 
				if (n >= m_data.ColumnsCount)
					return Double.NaN ;
				return m_data [v, n] ;
			}
		}
		#endregion
		#region IMSsfData Members


		public double[] InitialState
		{
			get
			{
				return m_a0 ;
			}
		}

		#endregion

		#region IMSsfData Members

		public MUData UConvert()
		{
			return new MUData (m_data, m_a0) ;
		}

		#endregion
	}
}
