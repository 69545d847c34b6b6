/*
 * Holds a series of doubles in which values that DescriptiveStatistics.IsFinite rejects count as
 * missing. It offers element access, min/max and repeat queries, scalar arithmetic, in-place
 * transforms and windowing, and most operations skip missing elements. The missing count is cached
 * in m_nm, where -1 means "recount on next read". Any method that may turn values into or out of
 * missing resets the cache to -1. Set, SetMissingValues and the Values(int) constructor write the
 * count directly, because it is already known there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CylaTec.Maths;

namespace CylaTec.Data
{

	#region Values

	/// <summary>
	/// Generic data stored as value or as arrays
	/// </summary>
	public class Values : IDataSet, IEnumerable<double>, ICloneable
	{
		#region Data		

		/// <summary>
		/// Number of missing values: -1 if not set
		/// </summary>
		private int m_nm;
		
		/// <summary>
		/// Values or serie of values
		/// </summary>
		private double[] m_vals;

		#endregion

		#region Ctor

		public Values()
		{
			m_vals = new double[0];
		}

		public Values(IDataSet data)
		{
			m_vals = new double[data.Length];
			data.CopyTo(m_vals,0);
			m_nm=-1;
		}

		/// <summary>
		/// Builds n missing values: every slot is NaN, so the count is exactly n and needs no
		/// rescan.
		/// </summary>
		public Values(int n)
		{
			m_vals = new double[n];
			for(int i=0; i<m_vals.Length; i++)
				m_vals[i] = double.NaN;
			m_nm=n;
		}

		public Values(double[] data)
		{
			m_vals = (double[]) data.Clone();
			m_nm=-1;
		}

		/// <summary>
		/// With copydata false the instance shares the caller's array, so later writes through
		/// either side are seen by both.
		/// </summary>
		public Values(double[] data, bool copydata)
		{
			if (copydata)
				m_vals = (double[]) data.Clone();
			else
				m_vals=data;
			m_nm=-1;
		}

		public Values(Values vals)
		{
			// Copies the cached count too, which is valid because the data is an identical copy.
			m_vals = (double[])vals.m_vals.Clone();
			m_nm = vals.m_nm;
		}

		#endregion

		#region ICloneable

		public object Clone()
		{
			return new Values(this);
		}
		#endregion

		#region Accessor
        
		public double this[int idx]
		{
			get {return m_vals[idx];}
			set
			{	
				// Any write can add or remove a missing value, so the cached count is invalidated.
				m_vals[idx] = value; m_nm=-1;
			}
		}

		public bool IsMissing(int i)
		{
			return !DescriptiveStatistics.IsFinite(m_vals[i]);
		}

		/// <summary>
		/// Copies the whole series into buffer from position start; buffer must have room for
		/// Length items past start.
		/// </summary>
		public void CopyTo(double[] buffer, int start)
		{
			Array.Copy(m_vals,0,buffer, start, m_vals.Length);	
		}
		
		#endregion

		#region Properties

		public int Length
		{ get {return m_vals.Length;} }


		public int MissingValuesCount
		{
			get 
			{

				// Lazy recount: the scan runs only after an invalidation, then the result is
				// reused until the next change.
				if (m_nm<0)
				{
					m_nm=0;
					for (int i=0; i< m_vals.Length; i++) 
						if (!DescriptiveStatistics.IsFinite(m_vals[i])) ++m_nm;			
				}
				return m_nm;
			}
		}	

		public bool HasMissingValues
		{
			get {return MissingValuesCount>0;}
		}

	
		public int ObsCount
		{
			get {return m_vals.Length-MissingValuesCount;}
		}

     
		#endregion
			
		#region Methods

		/// <summary>
		/// Returns every index holding the largest finite value, in ascending order, or null when
		/// all values are missing; e.g. [NaN, 3, 5, 5, 2] gives [2, 3].
		/// </summary>
		public int[] MaxIndexes()
		{
			ArrayList indexes = new ArrayList();
			// Skips leading missing values so that the first finite value seeds the running
			// maximum.
			int i=0;
			while(i<m_vals.Length && !DescriptiveStatistics.IsFinite(m_vals[i])) ++i;
			if (i==m_vals.Length) 
				return null;
			double m=m_vals[i++];
			indexes.Add(i-1);
			for(;i<m_vals.Length; ++i)
			{ 
				if (!DescriptiveStatistics.IsFinite(m_vals[i])) 
					continue;
				// A strictly larger value discards earlier ties; an equal value is appended as
				// another tie.
				if (m_vals[i]>m)
				{
					m=m_vals[i];
					indexes.Clear();
					indexes.Add(i);
				}
				else if (m_vals[i]==m)
					indexes.Add(i);
			}	
			int n = indexes.Count;
			int[] I = new int[n];
			for(i=0; i<n; ++i)I[i] = (int) indexes[i];
			return I;
		}

		/// <summary>
		/// Counts finite values equal to the previous finite value, ignoring missing ones in
		/// between; e.g. [1, 1, NaN, 1, 2, 2] gives 3.
		/// </summary>
		public int RepeatCount
		{
			get
			{
				int i=0;
				while(i<m_vals.Length && !DescriptiveStatistics.IsFinite(m_vals[i])) ++i;
				if (i==m_vals.Length) 
					return 0;
				int n = 0;
				double m=m_vals[i++];
				for(;i<m_vals.Length;++i)
				{ 
					double x = m_vals[i];
					if (!DescriptiveStatistics.IsFinite(x)) 
						continue;
					if (x==m)
						n++;
					else
						m=x;
				}						
				return n;
			}
		}

		/// <summary>
		/// Mirror of MaxIndexes for the smallest finite value, with the same null result when
		/// everything is missing.
		/// </summary>
		public int[] MinIndexes()
		{
			ArrayList indexes = new ArrayList();
			int i=0;
			while(i<m_vals.Length && !DescriptiveStatistics.IsFinite(m_vals[i])) ++i;
			if (i==m_vals.Length) 
				return null;
			double m=m_vals[i++];
			indexes.Add(i-1);
			for(;i<m_vals.Length; ++i)
			{ 
				if (!DescriptiveStatistics.IsFinite(m_vals[i])) 
					continue;
				if (m_vals[i]<m)
				{
					m=m_vals[i];
					indexes.Clear();
					indexes.Add(i);
				}
				else if (m_vals[i]==m)
					indexes.Add(i);
			}	
			int n = indexes.Count;
			int[] I = new int[n];
			for(i=0; i<n; ++i)I[i] = (int) indexes[i];
			return I;
		}

		
		/// <summary>
		/// Set a missing value to the corresponding values
		/// </summary>
		/// <param name="i">the index of missing value</param>
		public void SetMissing(int i)
		{
			m_vals[i] = double.NaN;
			m_nm=-1;
		}

		#endregion		

		#region Operators

		/// <summary>
		/// Overwrites only the common prefix of min(Length, vals.Length) items; any remaining tail
		/// of this series keeps its old values.
		/// </summary>
		public void Copy(double[] vals)
		{
			int n = this.m_vals.Length;
			if (n>vals.Length)
				n=vals.Length;
			for(int i=0;i<n;i++)
				m_vals[i]=vals[i];
			this.m_nm=-1;
		}
       
		public void Copy(Values v)
		{
			int n = this.m_vals.Length;
			if (n>v.m_vals.Length)
				n=v.m_vals.Length;
			for(int i=0;i<n;i++)
				m_vals[i]=v.m_vals[i];
			this.m_nm=-1;
		}


		public static Values operator + (Values	vals, double d)
		{	
			// The result starts all-NaN and only finite inputs are written, so missing inputs stay
			// missing in the result.
			Values v =  new Values(vals.Length);
			for(int i=0;i<vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(vals[i])) v[i]= vals[i]+d;
			return v;
		}
		
		public static Values Add (Values vals, double d)
		{	return vals + d;  }

		public static Values operator + (double d, Values vals)
		{	
			return vals + d; 
		}

		public static Values Add (double d, Values vals)
		{	return vals + d;  }

		public static Values operator - (Values vals, double d)
		{	
			Values v =  new Values(vals.Length);
			for(int i=0;i<vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(vals[i])) v[i]=vals[i]-d;
			return v;
		}

		public static Values Subtract (Values vals, double d)
		{	
			return vals - d; 
		}
		
		public static Values operator - (double d, Values vals)
		{	
			Values v =  new Values(vals.Length);
			for(int i=0;i<vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(vals[i])) v[i] = d-vals[i] ;
			return v;
		}

		public static Values Subtract (double d, Values vals)
		{	
			return d - vals; 
		}

		public static Values operator * (Values vals, double d)
		{	
			Values v =  new Values(vals.Length);
			for(int i=0;i<vals.Length;i++) 
				if (DescriptiveStatistics.IsFinite(vals[i])) v[i] = vals[i]*d;
			return v;
		}

		public static Values Multiply (Values vals, double d)
		{	
			return vals * d; 
		}

		public static Values operator * (double d, Values vals)
		{	
			return vals * d; 
		}
		
		public static Values Multiply (double d, Values vals)
		{	
			return vals * d;
		}
		
		public static Values operator / (Values vals, double d)
		{	
			Values v =  new Values(vals.Length);
			// Division by zero leaves the whole result missing instead of producing infinities.
			if (d!=0)
				for(int i=0;i<vals.Length;i++) 
					if (DescriptiveStatistics.IsFinite(vals[i])) v[i] = vals[i]/d;
			return v;
		}

		public static Values Divide (Values vals, double d)
		{	
			return vals / d; 
		}

		public static Values operator / (double d, Values vals)
		{	
			Values v =  new Values(vals.Length);
			for(int i=0;i<vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(vals[i]) && vals[i]!=0) v[i]= d/vals[i];
			return v;
		}

		public static Values Divide (double d, Values vals)
		{	
			return d / vals; 
		}

		/// <summary>
		/// Zeros become NaN rather than infinity, which changes the missing count, hence the reset.
		/// </summary>
		public void Inv()
		{
			m_nm=-1;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i]))
					if (m_vals[i]!=0) m_vals[i] = 1/m_vals[i];
					else m_vals[i]=double.NaN;
		}

		public void Mul(double d)
		{
			if (d==1) return;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] *=d;
		}

		public void Add(double d)
		{
			if (d==0) return;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] +=d;
		}

		public void Sub(double d)
		{
			if (d==0) return;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] -=d;
		}

		public void Div(double d)
		{		
			if (d==1) return;
			for(int i=0;i<m_vals.Length;i++) 
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] /=d;
		}

		public void Chs()
		{
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] =-m_vals[i];
		}      

		public void Abs()
		{
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] = Math.Abs(m_vals[i]);			
		}      
		

		/// <summary>
		/// Non-positive values have no logarithm and are marked missing.
		/// </summary>
		public void Log()
		{
			m_nm=-1;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i]))
					if (m_vals[i]>0) m_vals[i]=Math.Log(m_vals[i]);
					else m_vals[i]=double.NaN;
		}      

		public void Exp()
		{
			m_nm=-1;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i]=Math.Exp(m_vals[i]);
		}      

		/// <summary>
		/// Negative inputs become NaN, so the cached count is reset first.
		/// </summary>
		public void Sqrt()
		{
			m_nm=-1;
			for(int i=0;i<m_vals.Length;i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) 
					if (m_vals[i]>=0) m_vals[i]=Math.Sqrt(m_vals[i]);
					else m_vals[i]=double.NaN;
		}      
      
		public void Pow(double e)
		{
			m_nm=-1;
			for(int i=0; i<m_vals.Length; i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] = Math.Pow(m_vals[i],e);
		}

		/// <summary>
		/// A base b &lt;= 0 is rejected and leaves the series unchanged; otherwise log_b(x) =
		/// ln(x)/ln(b), e.g. b=10, x=100 gives 2.
		/// </summary>
		public void Log(double b)
		{
			if (b<=0)
				return;
			m_nm=-1;
			double lnb = Math.Log(b);
			for(int i=0; i<m_vals.Length; i++)
				if (DescriptiveStatistics.IsFinite(m_vals[i]))
					if (m_vals[i]>0) m_vals[i] = Math.Log(m_vals[i])/lnb;
					else m_vals[i]=double.NaN;
		}
 

		/// <summary>
		/// Apply a linear transformation on the serie by multiplying by a and then sum b
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public void Scale(double a, double b)
		{
			// Picks the cheapest form: the full a*x+b; a pure multiply when b is 0 (a=2, b=0
			// doubles each value); otherwise a must be 1, so only b is added.
			if (a!=1 && b!=0)
			{
				for(int i=0; i< m_vals.Length; i++)
				{
					if (DescriptiveStatistics.IsFinite(m_vals[i]))
						m_vals[i]= a*m_vals[i] + b;
				}
			}
			else if (b==0)
			{
				for(int i=0; i<m_vals.Length; i++)
					if (DescriptiveStatistics.IsFinite(m_vals[i]))m_vals[i] *=a;
			}
			else 
			{
				for(int i=0; i<m_vals.Length; i++)
					if (DescriptiveStatistics.IsFinite(m_vals[i])) m_vals[i] +=b;
			}
		}			



		/// <summary>
		/// Replaces each missing entry with nv. Only a finite nv clears the count, since a
		/// non-finite nv leaves the same entries missing.
		/// </summary>
		public void SetMissingValues(double nv)
		{
			if (HasMissingValues)
			{
				for(int i=0; i<m_vals.Length; i++)
				{
					if (!DescriptiveStatistics.IsFinite(m_vals[i]))
						m_vals[i]=nv;
				}
				if (DescriptiveStatistics.IsFinite(nv)) m_nm=0; 
			}
		}


		#endregion
				
		#region Windowing
		
		
      
		/// <summary>
		/// Return a new Data array with it's end and beginning values previously modified
		/// by the truncated and extension arguments.
		/// </summary>
		/// <param name="nb">
		///				Number of items to add at the beginning if > 0, or remove if < 0.
		/// </param>
		/// <param name="ne">
		///				Number of items to add at the end if > 0, or remove if < 0.
		/// </param>
		/// <returns>
		///				A new Data object.
		/// </returns>
		public Values Extend(int nb, int ne)
		{
			// Result length is the old length plus both adjustments; an empty series is returned
			// when that is not positive.
			int n = m_vals.Length + nb + ne;
			if (n<=0) return new Values(0);
			Values d = new Values(n);
			int i0 =0;
			int i1 = m_vals.Length;
			// [ii0, ii1) is the source range the result maps onto, clipped to the real data as
			// [j0, j1). E.g. Length 5, nb=2, ne=-1 gives n=6, j0=0, j1=4, k=2, so items 0..3 land
			// at 2..5.
			int ii0 = - nb;
			int ii1 = i1 + ne;
			int j0 = Math.Max(i0, ii0);
			int j1 = Math.Min(i1, ii1);
			int n1 = j1 - j0;
			// Positive nb leaves nb leading NaN slots, so copying starts at k=nb; new slots at the
			// end also stay NaN.
			int k=0; if (nb>0) k=nb;
			for(int i=0; i<n1; i++)
				d[k++]= m_vals[j0+i]; 
			return d;
		}


		/// <summary>
		/// Return a new Data array with it's end and beginning values dropped
		/// </summary>
		/// <param name="nfirst">
		///				Number of items to drop at the beginning.
		/// </param>
		/// <param name="nlast">
		///				Number of items to drop at the end.
		/// </param>
		/// <returns>
		///				A new Data object.
		/// </returns>
		public Values Drop(int nfirst, int nlast)
		{
			// Dropping is extending by negative counts, e.g. Drop(2, 0) on 5 items keeps items
			// 2..4.
			return Extend(-nfirst, -nlast);
		}

		#endregion
		
		#region Navigation

		public void Set(double d)
		{
			// The count is known outright: 0 when d is finite, or every element when d is missing.
			m_nm = DescriptiveStatistics.IsFinite(d) ? 0 : m_vals.Length;
			for(int i=0; i<m_vals.Length; i++)
				m_vals[i] = d;			
		}

		
		/// <summary>
		/// Hands out the live array, not a copy, so the cached count is reset because the caller
		/// may modify the entries.
		/// </summary>
		public double[] InternalStorage()
		{
			m_nm=-1;
			return m_vals;
		}

		#endregion
        
		#region IEnumerable
		
		public IEnumerator<double> GetEnumerator()
		{
			return new DataSetEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new DataSetEnumerator(this);
		}

		#endregion		
	}

	#endregion

}
