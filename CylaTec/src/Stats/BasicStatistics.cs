/*
 * Descriptive statistics over an array of doubles, ignoring NaN values as missing. checkmissings
 * sets m_datac to the same array as m_data when nothing is missing, or else to a compact copy
 * without the NaNs. Sums are accumulated once by InitStats and cached. SortObservations sorts
 * m_datac in place, after copying it off m_data if the two are shared. Several predicates then use
 * the sorted order to check only the first or last element. Init loads new data and clears these
 * caches.
 */
using System;
using CylaTec.Data;

namespace CylaTec.Stats
{
	public class BasicStatistics
	{
		/// <summary>
		/// The double[] constructor stores the caller's array itself, not a copy.
		/// </summary>
		internal double[]		m_data;
		internal double[]		m_datac;	// data cleaned of all missing values (if any)

		/// <summary>
		/// Running sums used for the mean and variance. They are valid only once m_binit is true.
		/// </summary>
		internal double			m_sx;
		internal double			m_sxx;
		
		private bool			m_binit;	
		/// <summary>
		/// When true, m_datac is in ascending order.
		/// </summary>
		private bool			m_bsorted;	

		public BasicStatistics(double[] data)
		{
			m_data=data;
			checkmissings();
		}

		public BasicStatistics(IDataSet ids)
		{
			m_data=new double[ids.Length];
			ids.CopyTo(m_data , 0);
			checkmissings();
		}

		public int ObsCount
		{
			get
			{ 
				if (m_datac == null) return 0;
				return m_datac.Length;
			}
			
		}

        /// <summary>
        /// The length of the observation vector
        /// </summary>
        public int DataCount
        {
            get
            {
                if (m_data == null) return 0;
                return m_data.Length;
            }
        }
		public virtual void Init(IDataSet data)
		{
			m_data=new double[data.Length];
			data.CopyTo(m_data,0);

			m_sx=0.0;
			m_sxx=0.0;

			m_binit=false;
			m_bsorted=false;
			// checkmissings rebuilds m_datac only when it is null, so it must be cleared here.
			m_datac=null;

			checkmissings();
		}

		public double[] Data
		{
			get{return m_data;}
		}
				
		public bool HasMissingValues
		{
			get{return m_datac.Length < m_data.Length;}			
		}

		public int MissingValuesCount
		{
			get{return m_data.Length - m_datac.Length;}			
		}
		public double Max
		{
			get
			{
				int len=m_datac.Length;
				// With no observations, Max returns double.MinValue (and Min returns
				// double.MaxValue).
				double max=double.MinValue;
				for(int i=0 ; i<len ; ++i)
				{
					if(m_datac[i] > max)
						max=m_datac[i];
				}
				return max;
			}
		}

		public double Min
		{
			get
			{
				
				int len=m_datac.Length;
				double min=double.MaxValue;
				for(int i=0 ; i<len ; ++i)
				{
					if(m_datac[i] < min)
						min=m_datac[i];
				}
				return min;
			}
		}

		public double Sum
		{
			get
			{
				InitStats();
				return m_sx;
			}
		}

		public double SumSquare
		{
			get
			{
				InitStats();
				return m_sxx;
			}
		}
		
		public double Var
		{
			get
			{
				return VarDF(0);
			}
		}

		public double VarDF(int df)
		{
			InitStats();
			int n=m_datac.Length;
			// (Σx² − (Σx)²/n) / (n − df). For 1, 2, 3 this is (14 − 12)/3 ≈ 0.667 with df=0 (as
			// Var uses), or 1 with df=1.
			return (m_sxx - m_sx*m_sx / n ) / (n-df);
		}
		public double RMSE
		{
			get
			{
				InitStats();
				int n = m_datac.Length;
				// Root mean square of the raw values, not centred on the mean.
				return Math.Sqrt(m_sxx / n);
			}
		}
		
		public double Stdev
		{
			get
			{
				return Math.Sqrt(Var);
			}
		}

		public double StdevDF(int df)
		{
			return Math.Sqrt(VarDF(df));
		}

		public double Average
		{
			get
			{
				InitStats();
				int n=m_datac.Length;
				return m_sx/n;
			}
		}

		public void SortObservations()
		{
			if(m_bsorted==false)
			{
				// Copies the array first, so the caller's array is not reordered when it is
				// shared.
				if(m_data == m_datac)
					m_datac=(double[])m_data.Clone();
				
				Array.Sort(m_datac);
				m_bsorted=true;
			}
		}
		
		public double Median
		{
			get
			{	
				if(m_datac.Length == 0) return 0.0;
				SortObservations();
				// For an even count, the median averages the two middle values; for 4 values these
				// are indices 1 and 2.
				if( (m_datac.Length & 0x1) == 0)
					return (m_datac[(m_datac.Length / 2) -1] + m_datac[m_datac.Length / 2]) / 2.0;
				return m_datac[(m_datac.Length / 2)];
			}
		}

		public int LCount(double low, double high)
		{
			int n = m_datac.Length;
			if (n==0) return 0;
			// Both bounds are inclusive. On sorted data, the count runs from the first value ≥ low
			// up to the last value ≤ high.
			if(m_bsorted==true)
			{
				int i=0;
				for(; i<n && m_datac[i]<low; ++i);
				int h=i;
				for(; h<n && m_datac[h] <= high; ++h);
				return h-i;
			}
			else
			{
				int c=0;
				for(int i=0 ; i<n; ++i)
					if(m_datac[i]>=low && m_datac[i]<=high)
						++c;	
				return c;
			}
		}

		public bool IsConstant
		{
			get
			{

				int n=m_datac.Length;
				if(n==0) return true;

				if(m_bsorted==true)
					return m_datac[0] == m_datac[m_datac.Length-1];
				else
				{
					double val =m_datac[0];
					for(int i=1 ; i<m_datac.Length ; ++i)
						if(m_datac[i] != val)
							return false;
					return true;
				}
			}
		}

		public bool IsPositive
		{
			get
			{
				return IsGreater(0);
			}
		}
		public bool IsPositiveOrNull
		{
			get
			{
				return IsGreaterOrEqual(0);
			}
		}
		public bool IsNegative
		{
			get
			{
				return IsSmaller(0);
			}
		}
		public bool IsNegativeOrNull
		{
			get
			{
				return IsSmallerOrEqual(0);
			}
		}
		
		public bool IsGreater(double val)
		{
			int n=m_datac.Length;
			// An empty set counts as satisfying the test. On sorted data only the smallest value
			// needs checking.
			if(n==0) return true;

			if(m_bsorted==true)
				return m_datac[0] > val;
			else
			{
				for(int i=0 ; i<m_datac.Length ; ++i)
					if(m_datac[i] <= val)
						return false;
				return true;
			}
		}

		public bool IsGreaterOrEqual(double val)
		{
			int n=m_datac.Length;
			if(n==0) return true;

			if(m_bsorted==true)
				return m_datac[0] >= val;
			else
			{
				for(int i=0 ; i<m_datac.Length ; ++i)
					if(m_datac[i] < val)
						return false;
				return true;
			}
		}

		public bool IsSmaller(double val)
		{
			int n=m_datac.Length;
			if(n==0) return true;

			if(m_bsorted==true)
				return m_datac[m_datac.Length-1] < val;
			else
			{
				for(int i=0 ; i<m_datac.Length ; ++i)
					if(m_datac[i] >= val)
						return false;
				return true;
			}
		}

		public bool IsSmallerOrEqual(double val)
		{
			int n=m_datac.Length;
			if(n==0) return true;

			if(m_bsorted==true)
				return m_datac[m_datac.Length-1] <= val;
			else
			{
				for(int i=0 ; i<m_datac.Length ; ++i)
					if(m_datac[i] > val)
						return false;
				return true;
			}
		}
		public bool HasNullValues
		{
			get
			{
				int n=m_datac.Length;
				if(n==0)return false;

				// Tests for values exactly equal to zero.
				for(int i=0 ; i<m_datac.Length ; ++i)
					if(m_datac[i] == 0.0)
						return true;
				return false;
			}
		}

		public double[] Quantiles(int partitions)
		{
			int n=m_datac.Length;
			if(n==0)
				return null;
			// Returns the partitions−1 cut points, or null when there are fewer observations than
			// partitions.
			if(partitions < 2 || (n / partitions) < 1)									// nothing to do
				return null;

			SortObservations();
			int rlen=(partitions - 1);
			double[] ret=new double [rlen]; 
			int size=(n -1) / partitions;
			if(size*partitions == n-1)
				for(int i=0 ; i<rlen ; ++i)
					ret[i]=m_datac[(i+1)*size];
			else
			{
				// now there are two differern x-values
				double step=(double)(n-1) / ((double)partitions);
				// Cut i lies at position (i+1)(n−1)/partitions and is linearly interpolated. For
				// n=6 and 4 partitions, step is 1.25, so the first cut is 0.75·x1 + 0.25·x2.
				for(int i=0 ; i<rlen ; ++i)
				{
					int pos=(int)((double)(i+1)*step);
					double alpha=(double)(i+1)*step - pos;
					ret[i]=m_datac[pos]*(1.0-alpha) + m_datac[pos+1] * (alpha);
				}
			}

			return ret;
		}

		public double[] SortedObservations
		{
			get
			{
				SortObservations();
				// Returns the internal array itself, so changes to it affect later statistics.
				return m_datac;
			}
		}

		private void checkmissings()
		{
			// check for missing values
			if(m_datac==null && m_data!=null)
			{
				int miss=0;
				for(int t=0 ; t<m_data.Length ; ++t)
				{
					if(double.IsNaN(m_data[t]))
						++miss;
				}
				if(miss!=0)
				{
					m_datac=new double[m_data.Length - miss];
					for(int t=0, c=0 ; t<m_data.Length ; ++t)
						if( !double.IsNaN(m_data[t]) )
							m_datac[c++]=m_data[t];
				}
				else
					m_datac=m_data;
			}
		}
		protected void InitStats()
		{
			if(m_binit) return;

			int n=m_datac.Length;
			for(int i=0 ; i<n ; ++i)
			{
				double val=m_datac[i];
				// Adds to m_sx and m_sxx without resetting them, relying on their being 0 from
				// construction or Init.
				m_sx +=val;
				m_sxx += val*val;

			}

			m_binit=true;
		}
	}
}
