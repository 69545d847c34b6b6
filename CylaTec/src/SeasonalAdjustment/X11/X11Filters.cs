/*
 * Builds the moving-average filters X11 uses: symmetric averages formed as products of simple
 * averages, stable seasonal averages, Henderson trend filters with Musgrave end weights, and fixed
 * asymmetric end filters. Each filter keeps its weights in a coefficient array with a midpoint
 * index. ApplyTo adds weighted window sums into an output block, so callers pass a zeroed output.
 * FilterFactory picks filters by frequency, by a moving-seasonality ratio or by name. It also
 * groups end filters into FilterChain lists, where entry i holds the filter numbered i. The end
 * filters and chains are static and shared, so editing their coefficients affects every caller.
 */
using System;
using System.Collections;
using System.Collections.Specialized;


namespace CylaTec.SeasonalAdjustment.X11
{
	#region generic data filtering classes...

	/// <summary>
	/// A class to handle polynomial multiplication for moving average generation
	/// This is only a utility class, not to be used outside of this assembly
	/// </summary>
	internal class MiniPolynom
	{
		/// <summary>
		/// m_c holds the coefficients, lowest power first, and m_deg counts them.
		/// </summary>
		internal double[] m_c;
		internal int m_deg;

		/// <summary>
		/// Starts as a d-term simple average, each coefficient 1/d.
		/// </summary>
		public MiniPolynom(int d)
		{
			m_deg = d;
			m_c = new double[d];
			for (int i = 0; i < d; i ++)
				m_c[i] = 1.0/(double)d;
		}

		/// <summary>
		/// Convolves the two weight sets, so the product is the composite moving average. Example:
		/// 3 times 3 gives five weights {1,2,3,2,1}/9.
		/// </summary>
		public static MiniPolynom operator*(MiniPolynom p1, MiniPolynom p2)
		{
			MiniPolynom p3 = new MiniPolynom(p1.m_deg+p2.m_deg-1);
			// Clearing is required because the constructor prefills every slot with 1/d.
			p3.Clear();
			for (int i1=0,idx=0; i1 < p1.m_deg; i1 ++, idx ++)
				for (int i2=0,j=idx; i2 < p2.m_deg; i2 ++,j ++)
					p3.m_c[j] = p3.m_c[j]+(p1.m_c[i1]*p2.m_c[i2]);
			return p3;
		}

		public void Clear()
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] = 0;
		}

	}

	/// <summary>
	/// Base class for a generic but fast symmetric filter
	/// </summary>
	public class SymmetricFilter : IFilter
	{
		/// <summary>
		/// Index of the centre weight; the output for a window starting at input i lands at
		/// i+m_midpoint.
		/// </summary>
		internal int m_midpoint;
		internal double[] m_c;

		internal SymmetricFilter()
		{
			m_midpoint = 0;
		}

		public SymmetricFilter(double[] data)
		{
			m_midpoint = data.Length/2;
			m_c = data;
		}

		/// <summary>
		/// Initialize from length and midpoint: will create a simple average with equal weights
		/// </summary>
		/// <param name="midpoint">The index of midpoint, first half will be length/2 long</param>
		public SymmetricFilter (int midpoint)
		{
			// Example: midpoint 1 gives three weights of 1/3 each.
			m_c = new double[midpoint*2+1];
			m_midpoint = midpoint;
			for (int i = 0; i < m_c.Length; i ++)
				m_c[i] = 1.0/(double)m_c.Length;
		}

		/// <summary>
		/// Create a symmetric filter as product of two simple averages
		/// </summary>
		/// <param name="m">Length of 1st average</param>
		/// <param name="n">Length of 2nd average</param>
		public SymmetricFilter(int m, int n)
		{
			// Example: 2 and 12 give 13 weights, 1/24 at each end and 1/12 in between, with
			// midpoint 6.
			MiniPolynom p1 = new MiniPolynom(m), p2 = new MiniPolynom(n);
			m_c = (p1*p2).m_c;
			m_midpoint = m_c.Length/2;
		}

		public virtual int Length
		{
			get
			{
				return m_c.Length;
			}
		}

		public virtual int MidPoint
		{
			get
			{
				return m_midpoint;
			}
		}

		public virtual int Lower
		{
			get
			{
				return m_midpoint;
			}
		}

		public virtual int Upper
		{
			get
			{
				return m_midpoint;
			}
		}

		/// <summary>
		/// Returns the live array, so changes through it or the indexer alter the filter itself.
		/// </summary>
		public double[] Coefficients
		{
			get
			{
				return m_c;
			}
		}

		public double this[int idx]
		{
			get
			{
				return m_c[idx];
			}
			set
			{
				m_c[idx] = value;
			}
		}

		public virtual bool IsSymmetric
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Only full windows are computed, so the first and last midpoint positions get no output.
		/// Example: 13 weights over 20 inputs give 7 results at positions 6 to 12, minus shift.
		/// Results are added with +=, so bout must start at zero.
		/// </summary>
		public virtual void ApplyTo(IDataBlock bin, IDataBlock bout, int shift)
		{
			for (int i = 0,o=m_midpoint; i < bin.Count-Math.Max(2*m_midpoint, m_c.Length-1); i ++,o ++)
			{
				for (int j=0,k=i; j < m_c.Length; j ++,k ++)
					bout[o-shift] += bin[k]*m_c[j];
			}
		}
	}


	public class StableSeasonalityFilter : SymmetricFilter
	{
		/// <summary>
		/// Number of terms in the equal-weight average.
		/// </summary>
		internal int m_rang;

		internal StableSeasonalityFilter()
		{
			m_midpoint = 0;
		}

		public StableSeasonalityFilter(int rang)
		{
			m_midpoint = rang/2;
			m_rang = rang;
			m_c = new double[m_rang];
			for (int i = 0; i < m_rang; i ++)
				m_c[i] = 1.0/(double)m_rang;
		}

		/// <summary>
		/// The window is summed and then divided by m_rang. Because the division follows the
		/// addition, any value already in bout is divided too. Every term counts equally, and m_c
		/// is not read here.
		/// </summary>
		public override void ApplyTo(IDataBlock bin, IDataBlock bout, int shift)
		{
			for (int i = 0,o=m_midpoint; i < bin.Count-2*m_midpoint; i ++,o ++)
			{
				for (int j=0,k=i; j < m_c.Length; j ++,k ++)
					bout[o-shift] += bin[k];
				bout[o-shift] /= m_rang;
			}
		}
	}


	public class ExpandingStableSeasonalityFilter : StableSeasonalityFilter
	{
		/// <summary>
		/// Number of padding values added at each end: half of m_rang, rounded down.
		/// </summary>
		internal int m_exp;

		internal ExpandingStableSeasonalityFilter()
		{
			m_exp = 0;
		}

		public ExpandingStableSeasonalityFilter(int rang)
			: base(rang)
		{
			m_exp = m_rang/2;
		}

		public override void ApplyTo(IDataBlock bin, IDataBlock bout, int shift)
		{
			// buffer holds the input shifted right by m_exp, with room for padding at both ends.
			double[] buffer = new double[bin.Count+2*m_exp];
			double st = 0, se = 0;

			for (int i=0,j=m_exp; i < bin.Count; i ++,j ++)
				buffer[j] = bin[i];

			int k,r;
			// st and se average the first and last m_exp inputs; those means then fill the
			// padding.
			for (k=0,r=bin.Count-1; k < m_exp && r > 0; k ++,r --)
			{
				st += bin[k];
				se += bin[r];
			}
			
			st /= m_exp;
			se /= m_exp;

			for (int i=0,j=buffer.Length-1; i < m_exp; i ++,j --)
			{
				buffer[i] = st;
				buffer[j] = se;
			}

			// With m_exp padding on each side, there is one output per input. Example: rang 5 over
			// 10 inputs gives a buffer of 14 and 10 outputs written from bout[0]; shift is not
			// applied.
			for (int i = 0; i < buffer.Length-2*m_midpoint; i ++)
			{
				for (int j=0,m=i; j < m_c.Length; j ++,m ++)
					bout[i] += buffer[m];
				bout[i] /= m_rang;
			}
		}
	}


	public class AveragingStableSeasonalityFilter : SymmetricFilter
	{
		public AveragingStableSeasonalityFilter()
		{
		}

		/// <summary>
		/// Every output is replaced, not added to, with the mean of all inputs; no coefficient
		/// array is used.
		/// </summary>
		public override void ApplyTo(IDataBlock bin, IDataBlock bout, int shift)
		{
			double v = 0;
			for (int i=0; i < bin.Count; i ++)
				v += bin[i];
			v /= bin.Count;

			for (int i=0; i < bout.Count; i ++)
				bout[i] = v;
		}

		/// <summary>
		/// -1 reports that the filter has no fixed window length.
		/// </summary>
		public override int Length
		{
			get {return -1;}
		}
	}



	/// <summary>
	/// Base class for an asymmetric filter
	/// This class uses a simple list of double to hold the coefficients
	/// For an asymmetric filter, you must specify somehow which coefficient is applicable
	/// at which time (this is clearer when visualized as a "flip" type operation)
	/// The filter name (c6x4 for instance) refers to coefficients starting at c6 up to c4
	/// </summary>
	public class ASymmetricFilter : SymmetricFilter
	{
		/// <summary>
		/// Counts of weights before and after the current point. For the end filters built with
		/// explicit bounds here, the coefficient count equals lower+upper+1; for example, 2x1 has
		/// four weights.
		/// </summary>
		internal int m_lower;
		internal int m_upper;

		internal ASymmetricFilter()
		{
			m_midpoint = m_lower = m_upper = 0;
		}

		public ASymmetricFilter(double[] data)
		{
			m_upper = m_lower = m_midpoint = data.Length/2;
			m_c = data;
		}

		public ASymmetricFilter(double[] data, int lower, int upper)
		{
			m_c = data;
			// The midpoint equals lower, so the current point sits right after the lower weights.
			m_midpoint = lower;
			m_lower = lower;
			m_upper = upper;
		}

		public ASymmetricFilter(int lower, int upper)
		{
			// The weights start at zero and must be filled in afterwards.
			m_c = new double[lower+upper+1];
			m_midpoint = lower;
			m_lower = lower;
			m_upper = upper;
		}

		public override int Lower
		{
			get
			{
				return m_midpoint;
			}
		}

		public override int Upper
		{
			get
			{
				return m_midpoint;
			}
		}

		public override bool IsSymmetric
		{
			get
			{
				return false;
			}
		}
		

		////
		// Moving Average filters classes...
		////
	}

	internal class MovingAverage1x0 : ASymmetricFilter
	{
		/// <summary>
		/// Two weights, 0.39 and 0.61, which sum to 1.
		/// </summary>
		public MovingAverage1x0() : base (new double[] {.39, .61}) {}
	}

	internal class MovingAverage2x1 : ASymmetricFilter
	{
		public MovingAverage2x1() : base (new double[] {3.0,7.0,10.0,7.0},1,2)
		{
			// 27 is the sum of the raw weights, so the scaled weights sum to 1. MovingAverage2x0
			// works the same way: 5+11+11=27.
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] /= 27.0;
		}
	}

	internal class MovingAverage2x0 : ASymmetricFilter
	{
		public MovingAverage2x0() : base (new double[] {5.0,11.0,11.0},0,2)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] /= 27.0;
		}
	}

	internal class MovingAverage3x2 : ASymmetricFilter
	{
		public MovingAverage3x2() : base (new double[] {4.0,8.0,13.0,13.0,13.0,9.0},2,3)
		{
			// The raw weights here, in 3x1 and in 3x0 each sum to 60.
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] /= 60.0;
		}
	}

	internal class MovingAverage3x1 : ASymmetricFilter
	{
		public MovingAverage3x1() : base (new double[] {4.0,11.0,15.0,15.0,15.0},1,3)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] /= 60.0;
		}
	}

	internal class MovingAverage3x0 : ASymmetricFilter
	{
		public MovingAverage3x0() : base (new double[] {9.0,17.0,17.0,17.0},0,3)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] /= 60.0;
		}
	}

	internal class MovingAverage5x4 : ASymmetricFilter
	{
		public MovingAverage5x4() : base (new double[] {35,75,114,116,117,119,120,121,123,86},4,5)
		{
			// The raw weights of every 5x filter sum to 1026. Each weight is divided in place and
			// rounded to three decimals, so the total is 1 only to within rounding.
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] = Math.Round(m_c[i] /= 1026.0, 3);
		}
	}

	internal class MovingAverage5x3 : ASymmetricFilter
	{
		public MovingAverage5x3() : base (new double[] {35,77,116,120,126,131,135,141,145},3,5)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] = Math.Round(m_c[i] /= 1026.0, 3);
		}
	}

	internal class MovingAverage5x2 : ASymmetricFilter
	{
		public MovingAverage5x2() : base (new double[] {33,81,126,136,147,158,167,177},2,5)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] = Math.Round(m_c[i] /= 1026.0, 3);
		}
	}

	internal class MovingAverage5x1 : ASymmetricFilter
	{
		public MovingAverage5x1() : base (new double[] {29,94,148,164,181,197,213},1,5)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] = Math.Round(m_c[i] /= 1026.0, 3);
		}
	}

	internal class MovingAverage5x0 : ASymmetricFilter
	{
		public MovingAverage5x0() : base (new double[] {52,115,177,202,227,252},0,5)
		{
			for (int i=0; i < m_c.Length; i ++)
				m_c[i] = Math.Round(m_c[i] /= 1026.0, 3);
		}
	}


	///////////////////////////////////
	// Misc symmetric filters...
	///////////////////////////////////

	/// <summary>
	/// That's the classic Henderson filter
	/// The Initialize(int) method allows to have it for a variable length
	/// Note the formula may induce number overflows when length is larger than
	/// 101 or so: use the values of Dagum
	/// </summary>
	public class HendersonFilter : SymmetricFilter
	{
		public HendersonFilter() {}

		/// <summary>
		/// The base constructor fills placeholder equal weights, which ComputeCoefficients then
		/// overwrites; an odd length such as 13 yields 13 weights.
		/// </summary>
		public HendersonFilter(int length)
			: base (length/2)
		{
			ComputeCoefficients();
		}

		public void Initialize(int length)
		{
			m_midpoint = length/2;
			m_c = new double[length];
			ComputeCoefficients();
		}

		private void ComputeCoefficients()
		{
			// m1 is the midpoint plus 2, and each weight comes from the closed Henderson formula
			// for offset i-m from the centre. Example: length 5 gives m=2, m1=4 and a centre
			// weight of 36288000/64864800, about 0.559.
			int m = m_midpoint;
			int m1 = m+2;
			double m1sq = (double)m1*m1;

			for (int i=0; i < m+1; i ++)
			{
				double isq = (double)(i-m)*(i-m);
				double h = (double)315*(m1sq-m1*2+1-isq);
				h *= (m1sq-isq);
				h *= (m1sq+m1*2+1-isq);
				h *= (m1sq*3-16-isq*11);
				double dd = m1*8;
				dd *= m1sq-1;
				dd *= m1sq*4-1;
				dd *= m1sq*4-9;
				dd *= m1sq*4-25;
				m_c[i] = h/dd;

				// Only the first half and the centre are computed; each earlier weight is mirrored
				// to the matching later slot.
				if (i < m)
					m_c[m_c.Length-i-1] = m_c[i];
			}
		}
	}


	/// <summary>
	/// Asymmetric filter to be used along with a Henderson Moving Average at each
	/// data point, at the tail end of the series.
	/// </summary>
	public class MusgraveFilter : ASymmetricFilter
	{
		static ListDictionary m_r;

		private int m_length;

		public MusgraveFilter() {}

		public MusgraveFilter(int length, int p, int f, int frequency)
			: base(p,f)
		{
			// base(p,f) sets the lower bound to p and the upper bound to f, and the midpoint is
			// then replaced by half the Henderson length.
			m_length = length;
			m_midpoint = length/2;
			m_c = new double[p+f+1];
			ComputeCoefficients(frequency);
		}

		public void Initialize(int length, int p, int f, int frequency)
		{
			m_length = length;
			m_midpoint = length/2;
			m_c = new double[p+f+1];
			ComputeCoefficients(frequency);
		}

		internal MusgraveFilter(int p, int f)
		{
			// Fixed weights for length-5 end filters: f=1 gives four weights and f=0 gives three.
			// The bounds stay at zero.
			m_length = 5;
			m_midpoint = 5/2;
			if (f == 1)
				m_c = new double[] {-0.073, 0.294, 0.522, 0.257};
			else if (f == 0)
				m_c = new double[] {-0.073, 0.403, 0.670};
		}

		public static MusgraveFilter X11MusgraveFilter(int p, int f)
		{
			// HendersonFilterChain passes midpoint 2 as p with f set to 0 or 1, so p+f stays
			// within 3.
			if (p+f > 3)
				throw new X11Exception("This X11 Musgrave filter applies to Henderson Filters of length 5 only");

			return new MusgraveFilter(p, f);
		}

		static MusgraveFilter()
		{
			m_r = new ListDictionary();
			m_r.Add(5, 0.001);
			m_r.Add(7, 4.5);
			m_r.Add(9, 1.0);
			m_r.Add(13, 3.5);
			m_r.Add(23, 4.5);
		}


		private void ComputeCoefficients(int f)
		{
			// Keeps the first n Henderson weights and redistributes the rest. sum1 spreads their
			// total evenly, and sum2 adds a term linear in position scaled by k=4/(πR²). Example:
			// length 13 monthly gives R=3.5, R²=12.25, k≈0.104; with p=6 and f=0, n=7 and weights
			// 7 to 12 are redistributed.
			HendersonFilter hf = new HendersonFilter(m_length);
			double R = FindR(m_length, f);
			R *= R;
			double k = (4.0/(Math.PI*R));
			for (int n=m_lower+m_upper+1,j=0; j < n; j ++)
			{
				m_c[j] = hf[j];

				double sum1 = 0, sum2 = 0;

				for (int i=n; i < m_length; i ++)
				{
					sum1 += hf[i];
					sum2 += hf[i]*(i+1-((n+1)/2.0));
				}

				sum1 /= n;
				sum2 *= (j+1-((n+1)/2.0))*k/(1.0+n*(n-1)*(n+1)*k*(1.0/12.0));
				m_c[j] += sum1+sum2;
			}
		}

		private double FindR(int length, int frequency)
		{
			// Quarterly data uses 0.001 for lengths up to 5 and 4.5 above. Monthly data uses 1.0
			// for 5 to 9, 3.5 for 11 and 13, and 4.5 for everything else.
			if (frequency == 4)
				if (length <= 5)
					return 0.001;
				else
					return 4.5;

			switch (length)
			{
				case 5:
				case 7:
				case 9:
					return 1.0;

				case 11:
				case 13:
					return 3.5;

				case 15:
				case 17:
				case 19:
				case 21:
				case 23:
					return 4.5;

				default :
					return 4.5;
			}
		}
	}

	/// <summary>
	/// A class to hold a vector of IFilter, applied successively
	/// </summary>
	public class FilterChain
	{
		/// <summary>
		/// Filters in insertion order; GetFilter reads them by that position.
		/// </summary>
		internal ArrayList m_filters;

		public FilterChain()
		{
			m_filters = new ArrayList(5);
		}

		public void Add(IFilter f)
		{
			m_filters.Add(f);
		}

		public int Count
		{
			get
			{
				return m_filters.Count;
			}
		}

		public IFilter GetFilter(int idx)
		{
			// Only the upper bound is checked here; a negative index reaches ArrayList, which
			// throws ArgumentOutOfRangeException.
			if (idx >= Count)
				throw new X11Exception("Index out of bounds");
			return (IFilter) m_filters[idx];
		}
	}
	

	#endregion


	/////////////////
	// Main filter factory class...
	/////////////////
	#region Filter factory...

	public class FilterFactory
	{
		////
		// For step D9 (post final seasonal fit)
		// For rsm in [2.5, 3.5) or [5.5, 6.5) no filter is returned (null),
		// as the X11 algorithm indicates to do nothing
		////
		public static IFilter FilterForGlobalRSM(double rsm)
		{
			// Example: rsm 4.0 gives 3x5 and 7.0 gives 3x9. The bands from 2.5 up to 3.5 and from
			// 5.5 up to 6.5 return null, so callers must check. Each call builds a new filter.
			if (rsm < 2.5)
				return MakeSymmetricFilter(3, 3);
			else if (rsm >= 2.5 && rsm < 3.5)
				return null;	// do nothing, execution of main algorithm must have been aborted...
			else if (rsm >= 3.5 && rsm < 5.5)
				return MakeSymmetricFilter(3, 5);
			else if (rsm >= 5.5 && rsm < 6.5)
				return null;
			else
				return MakeSymmetricFilter(3, 9);
		}

		public static FilterChain FilterChainForGlobalRSM(double rsm)
		{
			// Uses the same bands as FilterForGlobalRSM but returns the shared end-filter chain
			// matching that average, such as the 2x filters for 3x3.
			if (rsm < 2.5)
				return m_fc3;
			else if (rsm >= 2.5 && rsm < 3.5)
				return null;	// do nothing, execution of main algorithm must have been aborted...
			else if (rsm >= 3.5 && rsm < 5.5)
				return m_fc5;
			else if (rsm >= 5.5 && rsm < 6.5)
				return null;
			else
				return m_fc9;
		}

		////
		// For step D8
		////
		public static IFilter MCDFilter(double[] data)
		{
			// Example: {0.8,1.2,0.9,0.7} has its last value ≥1.0 at index 1, so last=3, which is
			// odd and gives a 3-term average. Index 2 gives 4, hence 2x4. Index 4 or later is
			// capped at 6, giving 2x6. When no value qualifies, a single weight of 1 leaves the
			// data unchanged.
			int last = -1;

			for (int i=data.Length-1; i >= 0; i --)
				if (data[i] >= 1.0)
				{
					last = i+2;
					break;
				}

			if (last == -1)		// didn't find
				return new SymmetricFilter(0);

			if (last > 6)
				last = 6;

			if (last%2 == 0)
				return new SymmetricFilter(2, last);	// symmetric filter...
			else
				return new SymmetricFilter(last/2);		// moving average
		}

		////
		// For step D12
		////
		public static IFilter TrendFilter(int frequency)
		{
			if (frequency == 12)
				return MakeSymmetricFilter(2, 12);
			else
				return MakeSymmetricFilter(2, 4);
		}

		/// <summary>
		/// This one is used by X11Decomposition for application of the trend filter at the end of the series
		/// </summary>
		public static IFilter HendersonTrendFilter(int frequency)
		{
			if (frequency == 12)
				return new HendersonFilter(13);
			else
				return new HendersonFilter(5);
		}

		////
		// For Henderson filter final filtering (inverted tail filtering)
		////
		public static FilterChain HendersonFilterChain(int length, int midpoint, bool x11, int frequency)
		{
			FilterChain fc = new FilterChain();

			if (x11 && length == 5)
			{
				// One filter per count i from 0 to midpoint-1. Example: length 13 with midpoint 6
				// gives six filters, entry i built with i as f.
				for (int i=0; i < midpoint; i ++)
					fc.Add(MusgraveFilter.X11MusgraveFilter(midpoint, i));
			}
			else
			{
				for (int i=0; i < midpoint; i ++)
					fc.Add(new MusgraveFilter(length, midpoint, i, frequency));
			}

			return fc;
		}

		public static IFilter MakeSymmetricFilter(int m, int n)
		{
			return new SymmetricFilter(m, n);
		}

		public static FilterChain MakeFilterChain(int m)
		{
			// A negative value gives a new empty chain, and 1, 3, 5, 9 and 15 give shared chains;
			// any other value returns null.
			if (m < 0)
				return new FilterChain();
			switch (m)
			{
				case 1 :
					return m_fc1;
				case 3 :
					return m_fc3;
				case 5 :
					return m_fc5;
				case 9 :
					return m_fc9;
				case 15 :
					return m_fc15;
			}

			return null;
		}

		public static IFilter MakeStableFilter(int m)
		{
			return new StableSeasonalityFilter(m);
		}

		public static IFilter MakeStableFilter(int m, bool expand)
		{
			if (expand)
				return new ExpandingStableSeasonalityFilter(m);
			else
				return new StableSeasonalityFilter(m);
		}

		/// <summary>
		/// return 3x1
		/// </summary>
		public static IFilter s3x1
		{
			// 3 times 1 reduces to a plain 3-term average, each weight 1/3.
			get {return new SymmetricFilter(3,1);}
		}
		/// <summary>
		/// return 3x3
		/// </summary>
		public static IFilter s3x3
		{
			get {return new SymmetricFilter(3,3);}
		}
		/// <summary>
		/// return 3x5
		/// </summary>
		public static IFilter s3x5
		{
			get {return new SymmetricFilter(3,5);}
		}
		/// <summary>
		/// return 3x9
		/// </summary>
		public static IFilter s3x9
		{
			get {return new SymmetricFilter(3,9);}
		}
		/// <summary>
		/// return 3x15
		/// </summary>
		public static IFilter s3x15
		{
			get {return new SymmetricFilter(3,15);}
		}
		/// <summary>
		/// return stable averages filter
		/// </summary>
		public static IFilter stable
		{
			get {return new AveragingStableSeasonalityFilter();}
		}
		/// <summary>
		/// return an H-F
		/// </summary>
		public static IFilter TrendMA(int l)
		{
			if (l%2 == 0)
				throw new X11Exception("The parameter to TrendMA must be odd");
			if (l > 101)
				throw new X11Exception("The parameter must be equal to or less than 101");
			return new HendersonFilter(l);
		}

		/// <summary>
		/// Single shared instances created once by the static constructor and reused by every
		/// chain.
		/// </summary>
		internal static MovingAverage1x0 m_1x0;

		internal static MovingAverage2x1 m_2x1;
		internal static MovingAverage2x0 m_2x0;

		internal static MovingAverage3x2 m_3x2;
		internal static MovingAverage3x1 m_3x1;
		internal static MovingAverage3x0 m_3x0;

		internal static MovingAverage5x4 m_5x4;
		internal static MovingAverage5x3 m_5x3;
		internal static MovingAverage5x2 m_5x2;
		internal static MovingAverage5x1 m_5x1;
		internal static MovingAverage5x0 m_5x0;

		internal static ASymmetricFilter m_8x0;
		internal static ASymmetricFilter m_8x1;
		internal static ASymmetricFilter m_8x2;
		internal static ASymmetricFilter m_8x3;
		internal static ASymmetricFilter m_8x4;
		internal static ASymmetricFilter m_8x5;
		internal static ASymmetricFilter m_8x6;
		internal static ASymmetricFilter m_8x7;

		internal static FilterChain m_fc3;
		internal static FilterChain m_fc5;
		internal static FilterChain m_fc9;
		internal static FilterChain m_fc1;
		internal static FilterChain m_fc15;

		static FilterFactory()
		{
			// Builds every end filter once, then the chains. Entry i of each chain is the filter
			// whose second number is i, so m_fc15 holds eight filters, 8x0 to 8x7.
			m_1x0 = new MovingAverage1x0();

			m_2x1 = new MovingAverage2x1();
			m_2x0 = new MovingAverage2x0();

			m_3x2 = new MovingAverage3x2();
			m_3x1 = new MovingAverage3x1();
			m_3x0 = new MovingAverage3x0();

			m_5x4 = new MovingAverage5x4();
			m_5x3 = new MovingAverage5x3();
			m_5x2 = new MovingAverage5x2();
			m_5x1 = new MovingAverage5x1();
			m_5x0 = new MovingAverage5x0();

			// Lower is the filter's own index and upper is 8, as for the other end filters.
			m_8x0 = new ASymmetricFilter(new double[] {.02222, .04444, .06667, .06667, .16, .16, .16, .16, .16},0,8);
			m_8x1 = new ASymmetricFilter(new double[] {.0222, .04444, .06667, .06667, .06667, .14667, .14667, .14667, .14667, .14667},1,8);
			m_8x2 = new ASymmetricFilter(new double[] {.02223, .04444, .06667, .06667, .06667, .06667, .13333, .13333, .13333, .13333, 0.13333},2,8);
			m_8x3 = new ASymmetricFilter(new double[] {.02221, .04444, .06667, .06667, .06667, .06667, .06667, .12, .12, .12, .12, .12},3,8);
			m_8x4 = new ASymmetricFilter(new double[] {.02219, .04444, .06667, .06667, .06667, .06667, .06667, .06667, .10667, .10667, .10667, .10667, .10667},4,8);
			m_8x5 = new ASymmetricFilter(new double[] {.02222, .04444, .06667, .06667, .06667, .06667, .06667, .06667, .06667, .09333, .09333, .09333, .09333, .09333},5,8);
			m_8x6 = new ASymmetricFilter(new double[] {.0222, .04444, .06667, .06667, .06667, .06667, .06667, .06667, .06667, .06667, .08, .08, .08, .08, .08},6,8);
			m_8x7 = new ASymmetricFilter(new double[] {.0222, .04444, .06667, .06667, .06667, .06667, .06667, .06667, .06667, .06667, .06667, .07111, .07111, .07111, .07111, .04889},7,8);

			m_fc1 = new FilterChain();
			m_fc1.Add(m_1x0);

			m_fc3 = new FilterChain();
			m_fc3.Add(m_2x0);
			m_fc3.Add(m_2x1);

			m_fc5 = new FilterChain();
			m_fc5.Add(m_3x0);
			m_fc5.Add(m_3x1);
			m_fc5.Add(m_3x2);

			m_fc9 = new FilterChain();
			m_fc9.Add(m_5x0);
			m_fc9.Add(m_5x1);
			m_fc9.Add(m_5x2);
			m_fc9.Add(m_5x3);
			m_fc9.Add(m_5x4);

			m_fc15 = new FilterChain();
			m_fc15.Add(m_8x0);
			m_fc15.Add(m_8x1);
			m_fc15.Add(m_8x2);
			m_fc15.Add(m_8x3);
			m_fc15.Add(m_8x4);
			m_fc15.Add(m_8x5);
			m_fc15.Add(m_8x6);
			m_fc15.Add(m_8x7);
		}
	}

	#endregion
}
