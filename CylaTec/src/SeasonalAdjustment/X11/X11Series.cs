using System;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace CylaTec.SeasonalAdjustment.X11
{
	[Guid( "859D63B5-8476-4c66-9102-D7C476D17C99" ),
	System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDual )]
	/// <summary>
	/// X11Series Class. This class is used to define the time series
	/// objects that are manipulated by the algorithm.It behaves as
	/// a volatile container for time series information.
	/// </summary>
	public class X11Series
	{
		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public X11Series()
		{
			m_begin = 0;
			m_end = 0;
			m_frequency = new X11FrequencyM();
		}

		/// <summary>
		/// Constructs a X11Series from a firstPeriod, a frequnecy and array of data
		/// </summary>
		/// <param name="firstPeriod"></param>
		/// <param name="frequency"></param>
		/// <param name="data"></param>
		public X11Series(DateTime firstPeriod, int frequency, double[] data)
		{
			m_data = data;
			m_first = firstPeriod;
			switch(frequency)
			{
				case 12:
				case 4:
					m_frequency = (frequency == 12) ? (IX11Frequency) new X11FrequencyM():(IX11Frequency) new X11FrequencyQ();
					// Period is 1-based, so m_begin and m_end are 0-based positions within the
					// year of the first and last values.
					m_begin = m_frequency.Period(m_first) - 1;
					// Count reads m_data, so the data must be assigned before this line.
					m_end = m_frequency.Period(m_frequency.Add(m_first,Count-1)) - 1;
					break;
				default:
					throw new X11Exception("Only monthly and quarterly series are permitted");
			}
		}

		/// <summary>
		/// Constructs a X11Series from the first period, the frequency and the count
		/// </summary>
		/// <param name="firstPeriod"></param>
		/// <param name="frequency"></param>
		/// <param name="count"></param>
		public X11Series(DateTime firstPeriod, int frequency, int count)
		{
			m_first = firstPeriod;
			switch(frequency)
			{
				case 12:
				case 4:
					m_frequency = (frequency == 12) ? (IX11Frequency) new X11FrequencyM():(IX11Frequency) new X11FrequencyQ();
					m_data = new double[count];
					m_begin = m_frequency.Period(m_first)-1;
					m_end = m_frequency.Period(m_frequency.Add(m_first,Count - 1))-1;
					break;
				default:
					throw new X11Exception("Only monthly and quarterly series are permitted");
			}
		}
		/// <summary>
		/// Constructs a X11Series from the first period, the last period, and the frequency
		/// </summary>
		/// <param name="firstPeriod"></param>
		/// <param name="lastPeriod"></param>
		/// <param name="frequency"></param>
		public X11Series(DateTime firstPeriod, DateTime lastPeriod, int frequency)
		{
			m_first = firstPeriod;
			switch(frequency)
			{
				case 12:
				case 4:
					m_frequency = (frequency == 12) ? (IX11Frequency) new X11FrequencyM():(IX11Frequency) new X11FrequencyQ();
					int count = m_frequency.Count(firstPeriod,lastPeriod);
					m_data = new double[count];
					m_begin = m_frequency.Period(firstPeriod)-1;
					m_end = m_frequency.Period(lastPeriod)-1;
					break;
				default:
					throw new X11Exception("Only monthly and quarterly series are permitted");
			}
		}

		/// <summary>
		/// Constructs a X11Series from the first period, the last period, and the frequency
		/// </summary>
		/// <param name="firstPeriod"></param>
		/// <param name="lastPeriod"></param>
		/// <param name="frequency"></param>
		public X11Series(DateTime firstPeriod, DateTime lastPeriod, int frequency, double[] data)
		{
			m_first = firstPeriod;
			switch(frequency)
			{
				case 12:
				case 4:
					m_frequency = (frequency == 12) ? (IX11Frequency) new X11FrequencyM():(IX11Frequency) new X11FrequencyQ();
					// Count comes from the date range. Longer data is truncated, and shorter data
					// leaves trailing zeros.
					int count = m_frequency.Count(firstPeriod,lastPeriod);
					if(data.Length > count)
					{
						m_data = new double[count];
						System.Array.Copy(data,0,m_data,0,count);
					}
					else if(data.Length <= count)
					{
						m_data = new double[count];
						data.CopyTo(m_data,0);
					}	
					m_begin = m_frequency.Period(m_first)-1;
					m_end = m_frequency.Period(m_frequency.Add(m_first,Count - 1))-1;
					break;
				default:
					throw new X11Exception("Only monthly and quarterly series are permitted");
			}
		}
		/// <summary>
		/// Constructs a X11Series from the equivalent TSData object
		/// </summary>
		/// <param name="ts"></param>
		public X11Series(CylaTec.TimeSeries.SimpleTS.Data.TSData ts)
		{
			// The values are cloned, so later edits do not change the source TSData.
			m_data = (double[]) ts.Values.InternalStorage().Clone();
			m_first = ts.Domain[0].FirstDay.ToDateTime();
			int f = ts.Domain.Frequency;
			switch(f)
			{
				case 12:
				case 4:
					m_frequency = (f == 12) ? (IX11Frequency) new X11FrequencyM():(IX11Frequency) new X11FrequencyQ();
					m_begin = m_frequency.Period(m_first)-1;
					m_end = m_frequency.Period(m_frequency.Add(m_first,Count - 1))-1;
					break;
				default:
					throw new X11Exception("Only monthly and quarterly series are permitted");
			}			
		}
		#endregion
		
	
		#region [ Main exposed members]
		/// <summary>
		/// Returns an indentical copy of the X11Series object
		/// </summary>
		/// <returns></returns>
		public X11Series Clone()
		{
			// Start and End are derived again from m_first. Any value assigned directly through
			// Start or End is not copied.
			X11Series r = new X11Series(m_first,Frequency,Count);
			r.m_name = m_name;
			r.m_description = m_description;
			r.m_xbar = m_xbar;
			m_data.CopyTo(r.m_data,0);
			return r;
		}
		/// <summary>
		/// Transforms a X11Series into a TSData object
		/// </summary>
		/// <returns></returns>
		public CylaTec.TimeSeries.SimpleTS.Data.TSData Transform()
		{
			// The third argument is the 0-based position of the first value within its year.
			TSData r = new CylaTec.TimeSeries.SimpleTS.Data.TSData( Frequency,m_first.Year,m_frequency.Period(m_first)-1,m_data.Length);
			for (int i = 0;i<m_data.Length;i++)
			{
				r[i] = m_data[i];
			}			
			return r;
		}
		#endregion
		#region [ Base X11Series Properties ]
		/// <summary>
		/// Beginning date fof series
		/// </summary>
		public DateTime FirstPeriod
		{
			get
			{
				return m_first;
			}
			set
			{
				m_first = value;
			}
		}
		/// <summary>
		/// Ending date for series
		/// </summary>
		public DateTime LastPeriod
		{
			get
			{
				return m_frequency.Add(m_first, Count-1);
			}
		}
		/// <summary>
		/// Number of data elements of series
		/// </summary>
		public int Count
		{
			get
			{
				return m_data.Length;
			}
		}
		/// <summary>
		/// Name of X11Series 
		/// </summary>
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		/// <summary>
		/// Description of X11Series
		/// </summary>
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				m_description = value;
			}
		}
		/// <summary>
		/// Raw Data of X11Series
		/// </summary>
		public double[] Data
		{
			get
			{
				return m_data;
			}
			set
			{
				m_data = value;
			}
		}

		/// <summary>
		/// Frequency of X11Series
		/// </summary>
		public int Frequency
		{
			set
			{
				if(value != 12 && value != 4)
					throw new X11Exception("Only monthly and quarterly series are permitted");
				if(value == 12)
					m_frequency = new X11FrequencyM();
				else
					m_frequency = new X11FrequencyQ();				
			}
			get{return m_frequency.Periods;}
		}
		
		/// <summary>
		/// Function verifies compatibility of two X11Series objects
		/// (same frequency, same length and same starting date
		/// </summary>
		/// <param name="xs"></param>
		/// <returns></returns>
		public bool Compatible(X11Series xs)
		{
			if(Frequency == xs.Frequency && FirstPeriod == xs.FirstPeriod && Count == xs.Count )
				return true;
			return false;
		}		
		/// <summary>
		/// Mean for hte first two outlier detection criteria, XBar
		/// </summary>
		public double XBar
		{
			get
			{
				return m_xbar;
			}
			set
			{
				m_xbar = value;
			}
		}
		/// <summary>
		/// Number of years X11Series contains
		/// </summary>
		public int NYears
		{
			get
			{
				DateTime last = LastPeriod;
				return last.Year-FirstPeriod.Year+1;
			}
		}
		/// <summary>
		/// Returns the integer number of complete years a X11Series object contains
		/// </summary>
		public int NCompleteYears
		{
			get
			{
				// A year counts as complete only when Start is 0 for the first year or End is
				// Frequency-1 for the last. For example, a monthly series from March to the
				// following June spans 2 years with 0 complete.
				return NYears - (Start == 0 ? 0 : 1) - (End == Frequency - 1 ? 0 : 1);
			}
		}
		#endregion

		#region [ Series iterators ]
		/// <summary>
		/// Iterator over the full series
		/// </summary>
		/// <returns></returns>
		internal BlockIterator FullSeries()
		{
			return new FullIterator(m_data,m_data.Length,0);
		}
		/// <summary>
		/// Iterator by period
		/// </summary>
		/// <param name="fullYear"></param>
		/// <returns></returns>
		internal BlockIterator SeriesByPeriod(bool fullYear)
		{			
			return new PeriodIterator(m_data,m_begin,m_frequency.Periods, fullYear);
		}
		/// <summary>
		/// Iterator by year
		/// </summary>
		/// <param name="fullYear"></param>
		/// <returns></returns>
		internal BlockIterator SeriesByYear(bool fullYear)
		{
			return new YearIterator(m_data,m_begin,m_frequency.Periods,fullYear);
		}
		#endregion

		#region [ Operators ]
		/// <summary>
		/// Adds the value d to the x11series object
		/// </summary>
		/// <param name="xsd"></param>
		/// <param name="d"></param>
		/// <returns></returns>
		public static X11Series operator+(X11Series xsd,double d)
		{			
			// FullSeries wraps m_data itself, so this changes xsd in place and returns the same
			// instance, not a copy.
			BlockIterator it = xsd.FullSeries();
			if(it.Next())
			{
				IDataBlock db = it.Current;
				for(int i = 0;i<db.Count;i++)
					db[i]+=d;
			}
			return xsd;
		}
		/// <summary>
		/// Multiplies the value of the x11series by d
		/// </summary>
		/// <param name="xsd"></param>
		/// <param name="d"></param>
		/// <returns></returns>
		public static X11Series operator*(X11Series xsd,double d)
		{
			// Changes xsd in place, like operator+.
			BlockIterator it = xsd.FullSeries();
			if(it.Next())
			{
				IDataBlock db = it.Current;
				for(int i = 0;i<db.Count;i++)
					db[i]*=d;
			}
			return xsd;			
		}
		/// <summary>
		/// Returns a Log transformed X11Series object
		/// </summary>
		/// <returns></returns>
		public X11Series Log()
		{
			X11Series r = this.Clone();
			
			for (int i = 0;i<r.m_data.Length;i++)
				r.m_data[i] = System.Math.Log(r.m_data[i]);
			return r;			
		}
		/// <summary>
		/// Returns an exponential trandformed X11Series object
		/// </summary>
		/// <returns></returns>
		public X11Series Exp()
		{
			X11Series r = this.Clone();
			
			for (int i = 0;i<r.m_data.Length;i++)
				r.m_data[i] = System.Math.Exp(r.m_data[i]);
			return r;			
		}
		#endregion

		#region [ Utility Functions ]
		/// <summary>
		/// Calculates the variance of a X11Series objcet
		/// </summary>
		/// <returns></returns>
		public double Variance(double mean)
		{
			// Returns the sum of squared deviations, not divided by the count.
			double var = 0;
			for(int i = 0;i<m_data.Length;i++)
			var+=(m_data[i]-mean)*(m_data[i]-mean);
			return var;
		}
		/// <summary>
		/// Calculates the variance of a X11Series objcet
		/// </summary>
		/// <returns></returns>
		public double Variance()
		{
			return Variance(Mean);
		}

		/// <summary>
		/// The mean of the serie data
		/// </summary>
		public double Mean
		{
			get
			{
				double m = 0;
				for(int i = 0;i<m_data.Length;i++)
					m+=m_data[i];
				// An empty series gives NaN (0/0).
				return m/m_data.Length;
			}
		}
		/// <summary>
		/// Function to calculate series autocorrelation
		/// </summary>
		/// <param name="lag"></param>
		/// <param name="xbar"></param>
		/// <returns></returns>
		public double[] AutoCorrelations(int lag, double xbar)
		{
			// Entry k-1 holds the lag-k correlation. Each lag is normalised by its own number of
			// pairs, Length-k.
			double[] corr = new double[lag];
			double var = 0;
			for(int i = 0;i<m_data.Length;i++)
				var+=(m_data[i]-xbar)*(m_data[i]-xbar);
			var/=m_data.Length;

			for(int i = 1; i<=lag;i++)
			{ 
				for (int j = i;j<m_data.Length;j++)
					corr[i-1]+=(m_data[j]-xbar)*(m_data[j-i]-xbar);
				corr[i-1]/=(var*(m_data.Length-i));
			}
			return corr;
		}
		/// <summary>
		///  returns the average of each subperiod (eg All Januaries)
		/// </summary>
		/// <returns></returns>
		public double[] PeriodAverages()
		{
			double[] averages = new double[Frequency];
			// The iterator visits periods in the order of the data, starting at the first stored
			// value. So averages[0] belongs to the period at index 0, not to the first period of
			// the year.
			BlockIterator it = SeriesByPeriod(false);
			int curr = 0;
			while(it.Next())
			{
				IDataBlock db = it.Current;
				for (int i = 0;i<db.Count;i++)
					averages[curr]+=db[i];
				averages[curr++]/=db.Count;
			}
			return averages;
		}
		/// <summary>
		/// Function returns the values of the series that differ from the other series by more than delta
		/// </summary>
		/// <param name="xs"></param>
		/// <returns></returns>
		public X11Series Difference(X11Series xs, double delta)
		{
			// Positions within delta of xs stay at 0 in the result. xs must have at least Count
			// values.
			X11Series r = new X11Series(FirstPeriod,Frequency,Count);
			BlockIterator curr = FullSeries();			
			BlockIterator currRes = r.FullSeries();
			BlockIterator currXs = xs.FullSeries();
			if(!curr.Next() || !currRes.Next() || !currXs.Next())
				throw new X11Exception("Invalid series iterator");
			IDataBlock db = curr.Current;
			IDataBlock dbRes = currRes.Current;
			IDataBlock dbXs = currXs.Current;
			for(int i = 0;i<db.Count;i++)
			{
				if(Math.Abs(db[i]-dbXs[i]) > delta)
					dbRes[i] = db[i];
			}
			return r;
		}

		/// <summary>
		/// Differntiate a X11Series object by lag number of periods
		/// </summary>
		/// <param name="lag"></param>
		/// <returns></returns>
		public X11Series Differentiate(int lag)
		{
			// The result starts lag periods later and is lag values shorter. result[i] = x[i+lag]
			// - x[i].
			X11Series r = new X11Series(m_frequency.Add(FirstPeriod,lag),Frequency,Count-lag);
			BlockIterator curr = FullSeries();			
			BlockIterator currRes = r.FullSeries();
			if(!curr.Next() || !currRes.Next())
				throw new X11Exception("Invalid series iterator");
			IDataBlock db = curr.Current;
			IDataBlock dbResults = currRes.Current;

			for(int i = 0,j = lag; i < dbResults.Count;i++,j++)
				dbResults[i] = db[j] - db[i];
			return r;
		}

		/// <summary>
		/// Expands the X11Series object by sz
		/// </summary>
		/// <param name="sz"></param>
		/// <returns></returns>
		internal X11Series Expand(int sz)
		{

			// Adds sz empty periods at each end. Its first period moves back by sz, and the
			// padding stays 0 until an end-point processor fills it.
			X11Series r = new X11Series(m_frequency.Add(FirstPeriod,-sz),Frequency,Count + 2*sz);
			System.Array.Copy(m_data,0,r.m_data,sz,this.m_data.Length);
			return r;
		}
		/// <summary>
		/// Expands the X11Series object by sz and processes the end points
		/// </summary>
		/// <param name="sz"></param>
		/// <param name="ep"></param>
		/// <returns></returns>
		internal X11Series Expand(int sz, IEndPointProcessor ep)
		{
			X11Series r = Expand(sz);
			ep.Process(r);
			return r;
		}
		/// <summary>
		/// Shrinks the X11Series object by (front + back)
		/// </summary>
		/// <param name="front"></param>
		/// <param name="back"></param>
		/// <returns></returns>
		internal X11Series Shrink(int front,int back)
		{
			DateTime first = FirstPeriod;
			if(front != 0)
				first = m_frequency.Add(FirstPeriod,front);
			X11Series r = new X11Series(first,Frequency,Count-front-back);
			BlockIterator curr = FullSeries();
			BlockIterator rCurr = r.FullSeries();
			if(curr.Next() && rCurr.Next())
			{
				IDataBlock db = curr.Current;
				IDataBlock dbNew = rCurr.Current;
				for(int i = 0, j = front; i < dbNew.Count;i++,j++)
					dbNew[i] = db[j];
			}
			return r;
		}

		/// <summary>
		/// Shrinks the X11Series object at backend to contain full years
		/// </summary>
		/// <returns></returns>
		internal X11Series ShrinkToCompleteLast()
		{
			if(this.End == this.Frequency-1)
				return Clone();
			return Shrink(0,End+1);
		}
		/// <summary>
		/// Shrinks the X11Series object at frontend to contain full years
		/// </summary>
		/// <returns></returns>
		internal X11Series ShrinkToCompleteFirst()
		{
			if(Start == 0)
				return Clone();
			// Frequency-Start drops the periods that make up the partial first year.
			return Shrink(Frequency - Start,0);
		}
		/// <summary>
		/// Shrinks the X11Series to contain full years
		/// </summary>
		/// <returns></returns>
		internal X11Series ShrinkToComplete()
		{
			// The modulo makes both trims 0 when the year is already complete at that end.
			return Shrink((Frequency - Start)%Frequency,(End+1)%Frequency);
		}
		
		#endregion
		/// <summary>
		/// Estimates the X11Series as the product of the Trend Cycle and the Irregular component
		/// </summary>
		/// <param name="f"></param>
		/// <param name="tb"></param>
		/// <param name="names"></param>
		/// <returns></returns>
		public TrendCycleEstimation EstimateTrendCycle(IFilter f, ModelToolBox tb, string[] names)
		{
			TrendCycleEstimation r = new TrendCycleEstimation();

			// The trend-cycle filter is applied to the whole series, with ReducedEndPoints sized
			// by the filter midpoint.
			X11Series xsTC = this.ApplyFilter(f,FilterApplication.FA_Series,new ReducedEndPoints(f.MidPoint));
			X11Series xsI = tb.Normalizer.Normalize(this,f.MidPoint,xsTC,0);
			r.TC = tb.GrowthComputer.Growth(xsTC);
			r.I = tb.GrowthComputer.Growth(xsI);
			// The components are named and added to the result only when exactly two names are
			// given.
			if(names != null && names.Length == 2)
			{
				xsTC.Name = names[0];
				r.Add(xsTC.Name,xsTC);
				xsI.Name = names[1];
				r.Add(xsI.Name,xsI);
			}
			return r;
		}
		/// <summary>
		/// Applies an IFilter to a X11Series using a specified filter application type and endpoint processor
		/// </summary>
		/// <param name="f"></param>
		/// <param name="fa"></param>
		/// <param name="ep"></param>
		/// <returns></returns>
		public X11Series ApplyFilter(IFilter f, FilterApplication fa, IEndPointProcessor ep)
		{
			// The end-point processor creates the result, which may differ in size. SizeChange
			// tells the filter about that offset. Process runs only after every block has been
			// filtered.
			X11Series r = ep.Create(this);
			BlockIterator curr = null, rCurr = null;
			switch(fa)
			{
				case FilterApplication.FA_Series:
					curr = FullSeries();
					rCurr = r.FullSeries();
					break;
				case FilterApplication.FA_Period:
					curr = SeriesByPeriod(false);
					rCurr = r.SeriesByPeriod(false);
					break;
				case FilterApplication.FA_PeriodFullYear:
					curr = SeriesByPeriod(true);
					rCurr = r.SeriesByPeriod(true);
					break;
				case FilterApplication.FA_Year:
					curr = SeriesByYear(false);
					rCurr = r.SeriesByYear(false);
					break;
				case FilterApplication.FA_YearFullYear:
					curr = SeriesByYear(true);
					rCurr = r.SeriesByYear(true);
					break;				
			}
			// A filter application outside the listed cases leaves curr null, and the loop throws.
			while(curr.Next() && rCurr.Next())
			{
				IDataBlock dataBlock = curr.Current;
				IDataBlock dbResult = rCurr.Current;
				f.ApplyTo(dataBlock,dbResult,ep.SizeChange);
			}
			ep.Process(r);
			return r;
		}
		/// <summary>
		/// Returns a X11Series object that has been freed from unstable seasonal variations
		/// </summary>
		/// <returns></returns>
		public X11Series ApplyStableSeasonality()
		{
			// Every value becomes the mean of its period across all years, which removes changes
			// from year to year.
			X11Series r = new X11Series(FirstPeriod,Frequency,Count);
			BlockIterator curr = SeriesByPeriod(false);
			BlockIterator currR = r.SeriesByPeriod(false);
			while(curr.Next() && currR.Next())
			{
				IDataBlock db = curr.Current;
				IDataBlock dbRes = currR.Current;
				double mean = 0;
				for(int i = 0;i<db.Count;i++)
					mean+=db[i];
				mean/=db.Count;
				for(int i = 0;i<dbRes.Count;i++)
					dbRes[i] = mean;				
			}
			return r;
		}

		/// <summary>
		/// Calculates a series of standard deviations for a X11Series according to iterations 
		/// done for outlier estimation in X11.
		/// </summary>
		/// <param name="xbar"></param>
		/// <param name="bShort"></param>
		/// <returns></returns>
		internal double[] StandardDeviation(double xbar, bool bShort)
		{
			// Returns one deviation per calendar year. Each is computed over a sliding five-year
			// window that moves one year at a time. The first and last years reuse the values of
			// the nearest edge window.
			int nYears = m_frequency.Add(m_first,Count-1).Year - m_first.Year + 1;
			double[] sd = new double[nYears];
			// skip is the slot holding the first sliding window. When the series starts in the
			// last period of a year, one more leading year is covered by the front window.
			int skip = (Start == (Frequency-1) ? 4 : 4 - 1);
			// Short series control
			if(Count <= Frequency*5)
			{
				int nAll = this.m_data.Length;
				double res = this.calcStdDev(0,nAll,xbar);
				for(int i = 0;i<nYears;i++)
					sd[i] = res;
				return sd;
			}

			// In this case I remove the longest IIncomplete year from computation
			int min = Start == 0 ? Frequency : Frequency - Start;
			if(Start == Frequency - 1)
				min = Frequency+1;
			// li is where the trailing five-year window starts, with the incomplete final year
			// excluded.
			int li = Count - Frequency*5 -(End == Frequency-1 ? 0 : End+1);
			int max = li -(End == Frequency-1 || End == 0 ? Frequency : 0) ;
			int nSteps = (max - min)/Frequency + 1;
			int currS = min;

			int nNP = Frequency*5;		
			for(int i = 0;i<nSteps;i++)
			{
				sd[skip+i] = calcStdDev(currS,nNP,xbar);
				currS+=Frequency;
			}
			// Control for enough before to form 5 years
			nNP = Frequency*5 + (Start == 0 ? 0 : Frequency - Start);
			sd[skip-1] = calcStdDev(0,nNP,xbar);
			for(int i = 0;i<skip;i++)
				sd[i] = sd[skip-1];

			// Control for enough after to form 5 years
			currS = li; 
			nNP = this.Count-currS;
			sd[skip+nSteps] = calcStdDev(currS,nNP,xbar);
			int r = nYears - skip - nSteps - 1;
			for(int i = 0;i<r;i++)
				sd[skip + nSteps + 1 + i] = sd[skip+nSteps];
			return sd;
		}
		/// <summary>
		/// Function to calculate standard deviation for outlier estimation
		/// </summary>
		/// <param name="sp"></param>
		/// <param name="nnp"></param>
		/// <param name="xbar"></param>
		/// <returns></returns>
		internal double calcStdDev(int sp, int nnp, double xbar)
		{
			// NaN values (outliers removed by RemoveOutliers) are left out of both the sum and the
			// divisor. If every value in the range is NaN, the result is NaN (0/0).
			double var = 0;
			int nNps = nnp;		
			for(int i = 0, c = sp;i<nnp;i++,c++)
			{
				if(!double.IsNaN(m_data[c]))
					var+=(m_data[c]-xbar)*(m_data[c]-xbar);
				else
					nNps--;
			}
			return Math.Sqrt(var/nNps);
		}
		/// <summary>
		/// Detects outliers in a X11Series object
		/// </summary>
		/// <param name="std"></param>
		/// <param name="lb"></param>
		/// <param name="ub"></param>
		/// <param name="xbar"></param>
		/// <param name="noutliers"></param>
		/// <returns></returns>
		internal X11Series OutlierDetection(double[] std,double lb, double ub, double xbar, ref int noutliers)
		{
			// For each year, values more than ub*std from xbar get weight 0 and are counted as
			// outliers. Values between lb*std and ub*std fall linearly from 1 toward 0, and the
			// rest get 1. For example, std=1, lb=1.5, ub=2.5 and a distance of 2 give a weight of
			// 0.5.
			noutliers = 0;
			X11Series r = new X11Series(m_first,Frequency,this.m_data.Length);
			BlockIterator curr = this.SeriesByYear(false);
			BlockIterator currRes = r.SeriesByYear(false);
			int cStd = 0;
			// std must hold one entry per SeriesByYear(false) block, including partial first and
			// last years, which is the layout StandardDeviation produces.
			while(curr.Next() && currRes.Next())
			{
				double l = std[cStd] * lb;
				double u = std[cStd] * ub;
				IDataBlock db = curr.Current;
				IDataBlock res = currRes.Current;
				for(int j = 0;j<db.Count;j++)
				{
					double val = Math.Abs(db[j]-xbar);
					if(val > u)
					{
						res[j] = 0;
						noutliers++;
					}
					else if(val > l)
					{
						res[j] = (u-val)/(u-l);
					}
					else
					{
						res[j] = 1;
					}
				}
				cStd++;
			}
			return r;
		}
		/// <summary>
		/// Removes outliers from the X11Series using the other X11Series as template
		/// </summary>
		/// <param name="xs"></param>
		/// <returns></returns>
		internal X11Series RemoveOutliers(X11Series xs)
		{
			X11Series r=this.Clone();
			for(int i = 0;i<Count;i++)
				if(xs.m_data[i] != 0)
					r.m_data[i] = m_data[i];
				else
					r.m_data[i] = double.NaN;
			return r;
		}

		/// <summary>
		/// Returns a X11Series containing outlier corrections from two X11Series
		/// </summary>
		/// <param name="outliers"></param>
		/// <returns></returns>
		internal X11Series GetCorrectionForOutliers( X11Series outliers)
		{
			// The outliers series holds weights from OutlierDetection: 1 for a normal value, 0 for
			// an extreme one, and a value in (0,1) when partly down-weighted. The result is NaN
			// wherever the weight is 1 and a replacement value everywhere else.
			X11Series r = new X11Series(FirstPeriod,Frequency,Count);						
			BlockIterator curr = outliers.FullSeries();
			BlockIterator currVal = this.FullSeries();
			BlockIterator currRes = r.FullSeries();
			if(curr.Next() && currVal.Next() && currRes.Next())
			{
				IDataBlock db = curr.Current;
				IDataBlock dbVal = currVal.Current;
				IDataBlock dbRes = currRes.Current;
				double[] averages = this.PeriodAverages();
				for(int i = 0;i<Count;i++)
				{
					if(db[i] == 1)
					{
						dbRes[i] = double.NaN;
					}
					else
					{
						// The replacement is a weighted mean: the value scaled by its own weight,
						// plus four clean neighbours at full weight, divided by 4 + weight. For
						// example, weight 0.5, value 10 and neighbours summing to 40 give
						// (5+40)/4.5 = 10. A weight of 0 drops the value itself.
						dbRes[i] += dbVal[i]*db[i];						
						int [] positions = SearchPositionsForOutlierCorrection(db,i,outliers.Frequency);
						if(positions != null)
						{														
							for(int j = 0;j<4;j++)
								dbRes[i]+=dbVal[positions[j]];
							dbRes[i]/=4 + db[i];
						}
						else
						{							
							// Start+i, taken modulo Frequency, maps index i back to its period.
							// This relies on PeriodAverages returning its entries in iterator
							// order.
							dbRes[i] = averages[(this.Start+i)%Frequency];
						}
					}
				}
			}
			return r;
		}
		/// <summary>
		/// Corrects for outliers by calculating the absence of outliers
		/// </summary>
		/// <param name="corrections"></param>
		/// <returns></returns>
		internal X11Series CorrectForOutliers(X11Series corrections)
		{
			// NaN in corrections marks "no correction", so the original value is kept there. Any
			// other value replaces the original.
			X11Series r = new X11Series(FirstPeriod,Frequency,Count);
			BlockIterator curr = corrections.FullSeries();
			BlockIterator currX = this.FullSeries();
			BlockIterator currR = r.FullSeries();
			if(curr.Next() && currX.Next() && currR.Next())
			{
				IDataBlock db = curr.Current;
				IDataBlock dbX = currX.Current;
				IDataBlock dbR = currR.Current;
				for(int i = 0;i<Count;i++)
				{
					if(Double.IsNaN(db[i]))
						dbR[i] = dbX[i];
					else
						dbR[i] = db[i];
				}
			}					
			return r;
		}

		/// <summary>
		/// Corrects for outliers using a test series and a series (a series)
		/// </summary>
		/// <param name="tst"></param>
		/// <param name="xsrep"></param>
		/// <returns></returns>
		internal X11Series CorrectForOutliers(X11Series tst, X11Series xsrep)
		{
			// Where tst is exactly 0 (a full outlier), the value comes from xsrep. Otherwise the
			// original value is kept.
			if(!this.Compatible(tst) || !this.Compatible(xsrep))
				throw new X11Exception("All X11Series must have equal length, frequency and starting date");
			double[] res = new double[Count];
			BlockIterator curr = FullSeries();
			BlockIterator currTst = tst.FullSeries();
			BlockIterator currRep = xsrep.FullSeries();
			if(!curr.Next() || !currTst.Next() || !currRep.Next())
				throw new X11Exception("Invalid series iterator");
			IDataBlock db = curr.Current;
			IDataBlock dbTst = currTst.Current;
			IDataBlock dbRep = currRep.Current;
			for(int i = 0;i<db.Count;i++)
				if(dbTst[i] == 0)
					res[i] = dbRep[i];
			else
				res[i] = db[i];	
			return new X11Series(this.FirstPeriod,this.Frequency,res);
		}

		/// <summary>
		/// Corrects for outliers using a test series and a constant
		/// </summary>
		/// <param name="tst"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		internal X11Series CorrectForOutliers(X11Series tst, double val)
		{
			// Same rule as the overload above, with a constant replacement in place of a series.
			if(!this.Compatible(tst))
				throw new X11Exception("All X11Series must have equal length, frequency and starting date");
			double[] res = new double[Count];
			BlockIterator curr = FullSeries();
			BlockIterator currTst = tst.FullSeries();
			if(!curr.Next() || !currTst.Next())
				throw new X11Exception("Invalid series iterator");
			IDataBlock db = curr.Current;
			IDataBlock dbTst = currTst.Current;
			for(int i = 0;i<db.Count;i++)
				if(dbTst[i] == 0)
					res[i] = val;
				else
				res[i] = db[i];	
			return new X11Series(this.FirstPeriod,this.Frequency,res);
		}
		/// <summary>
		/// Combines Trading Day regression and the correction due to a priori information
		/// </summary>
		/// <param name="regression"></param>
		/// <param name="aprori"></param>
		/// <returns></returns>
		internal X11Series CombineTradingDayEffects(double[] regression, double[] apriori)
		{
			CalendarEffectTools cet = CalendarEffectTools.Make(Frequency);
			// Computes the correction of two adjustment
			return cet.CalcCorrection(this, regression, apriori);
		}
		/// <summary>
		/// Calculates the new TD regression by removing the irregular component
		/// </summary>
		/// <param name="b18"></param>
		/// <param name="crit"></param>
		/// <returns></returns>
		internal X11Series ExcludeIrregularFromTDRegression(X11Series b18, double crit)
		{
			BlockIterator curr = FullSeries();
			BlockIterator currB18 = b18.FullSeries();
			if(!curr.Next() || !currB18.Next())
				throw new X11Exception("Invalid series iterator");
			IDataBlock db = curr.Current;
			IDataBlock dbB18 = currB18.Current;
			double[] absValues = new double[db.Count];
			// Two-pass rule. First the RMS of |this-b18| is taken. Values beyond crit times that
			// RMS are dropped and the RMS is recomputed. Only values beyond crit times the second
			// RMS are kept in the result, and all others are 0.
			double squareSum = 0;
			int i;
			for(i = 0;i<db.Count;i++)
			{
				absValues[i] = Math.Abs(db[i]-dbB18[i]);
				squareSum += absValues[i] * absValues[i];
			}
			double std = Math.Sqrt(squareSum/(db.Count));
			int nElements = db.Count;
			double testCrit = std * crit;
			for(i = 0;i<db.Count;i++)
			if(absValues[i] > testCrit)
			{
				squareSum -= absValues[i] * absValues[i];
				nElements--;
			}
			// If every value exceeded the first limit, nElements is 0 and the result is NaN.
			double std2 = Math.Sqrt(squareSum/nElements);
			testCrit = std2 * crit;
			X11Series r = new X11Series(FirstPeriod,Frequency,Count);
			BlockIterator currRes = r.FullSeries();
			if(!currRes.Next())
				throw new X11Exception("Invalid series iterator");
			IDataBlock dbRes = currRes.Current;
			for(int j = 0;j<db.Count;j++)
				if(absValues[j] > testCrit)
					dbRes[j] = db[j];
			r.Name = "C14";
			return r;
		}
		/// <summary>
		/// Robust method for final seasonal estimation, Uses calendar effect correction
		/// </summary>
		/// <param name="tst"></param>
		/// <param name="xs1"></param>
		/// <param name="xs2"></param>
		/// <param name="xs3"></param>
		/// <returns></returns>
		internal X11Series RobustFinalSeasAdjEstimation(X11Series tst, X11Series xs1, X11Series xs2, X11Series xs3)
		{
			if(!xs1.Compatible(xs2))
				throw new X11Exception("The series must have the same frequency, length and starting period");
			X11Series r = this.Clone();
			BlockIterator curr1 = xs1.FullSeries();
			BlockIterator curr2 = xs2.FullSeries();
			BlockIterator curr3 = xs3.FullSeries();
			BlockIterator currTst = tst.FullSeries();
			BlockIterator currResult = r.FullSeries();
			BlockIterator currThis = FullSeries();
			if(curr1.Next() && curr2.Next() && curr3.Next() && currTst.Next() && currResult.Next() && currThis.Next())
			{
				IDataBlock db1 = curr1.Current;
				IDataBlock db2 = curr2.Current;
				IDataBlock db3 = curr3.Current;
				IDataBlock dbTst = currTst.Current;
				IDataBlock dbThis = currThis.Current;
				IDataBlock dbRes = currResult.Current;
				for(int i = 0;i<db1.Count;i++)
				if(dbTst[i] == 0)
					dbRes[i] = db1[i]+db2[i]-db3[i];
				else
					dbRes[i] = dbThis[i];
			}					
			return r;
		}
		/// <summary>
		/// Approximates the average cycle length for the series
		/// </summary>
		/// <returns></returns>
		public double AverageCycleLength()
		{
			System.Collections.Generic.List<int> signChangeCount = new System.Collections.Generic.List<int>(10);
			// Counts the lengths of runs with the same sign. A zero extends the current run. For
			// example, +,+,-,-,-,+ gives runs 2,3,1 and an average of 2. The series must not be
			// empty.
			int sgn = Math.Sign(m_data[0]);
			int curr = 1;
			int i, sCurr;
			for(i = 1;i<m_data.Length;i++)
			{
				sCurr = Math.Sign(m_data[i]);
				if(sCurr == 0 || sCurr == sgn)
					curr++;
				else
				{
					signChangeCount.Add(curr);
					curr = 1;
					sgn = sCurr;
				}
			}
			signChangeCount.Add(curr);

			// average the numbers out.

			double ret = 0.0;
			for (i = 0;i<signChangeCount.Count;i++)
			{
				ret+=signChangeCount[i];
			}
			ret/=signChangeCount.Count;
			return ret;
		}
		/// <summary>
		/// Reads out the series to std output
		/// </summary>
		/// <param name="prec"></param>
		public void WriteOut(int prec)
		{	
			Console.WriteLine(this.Name);
			Console.WriteLine("{0}-{1}-{2}", m_first.Year,m_first.Month,m_first.Day);
			Console.WriteLine(this.m_description);
			Console.WriteLine("Frequency : {0}",this.Frequency);
			int rem;
			// The first row is indented by tabs so that each value lines up under its period
			// column. Later rows break every Frequency values.
			for(rem = 0;rem<Start;rem++)
				Console.Write("\t");
			int currVal = 0;
			string format="F"+prec.ToString();
			for(;rem<Frequency;rem++)
			{
				if(double.IsNaN(m_data[currVal]))
					Console.Write("{0}{1}","*****","\t");
				else
					Console.Write("{0}{1}",m_data[currVal].ToString(format),"\t");
				currVal++;
			}
			int j = 0;
			for(;currVal<m_data.Length;currVal++)
			{
				if(j % Frequency == 0)
					Console.WriteLine();
				if(double.IsNaN(m_data[currVal]))
					Console.Write("{0}{1}","*****","\t");
				else
					Console.Write("{0}{1}",m_data[currVal].ToString(format),"\t");
				j++;
			}
			Console.WriteLine("\n\n");
		}
	
		/// <summary>
		/// Search for positions of missing values in the series to correct for outliers
		/// </summary>
		/// <param name="outliers"></param>
		/// <param name="p"></param>
		/// <param name="frequency"></param>
		/// <returns></returns>
		private int[] SearchPositionsForOutlierCorrection(IDataBlock outliers, int p, int frequency)
		{
			// Looks for four same-period neighbours (steps of one frequency) whose outlier weight
			// is exactly 1, ideally two before p and two after. Returns their indices, or null
			// when fewer than four exist.
			int backwardCount = 0;
			int forwardCount = 0;
			int position = 0;
			int outlierCount = 0;
			
			int currFwd = p;
			int zero = p;
			int[] res = new int[4];
			
			
			// Search at most two years backwards
			while(currFwd>=frequency)
			{
				currFwd-=frequency;
				if(outliers[currFwd] == 1)
				{
					outlierCount++;
					backwardCount++;
					res[position++] = currFwd;
				}					
				if(backwardCount == 2)
					break;
			}
			while(zero<outliers.Count-frequency)
			{
				zero+=frequency;
				if(outliers[zero] == 1)
				{
					outlierCount++;
					forwardCount++;
					res[position++] = zero;
				}					
				if(forwardCount == 2)
					break;

			}

			// Fewer than two clean values were found before p, so the search keeps going forward
			// from where the forward pass stopped until four values in total are collected.
			if(backwardCount < 2)
			{
				while(zero<outliers.Count-frequency)
				{
					zero+=frequency;
					if(outliers[zero] == 1)
					{						
						outlierCount++;
						backwardCount++;
						res[position++] = zero;
					}					
					
					if(outlierCount == 4)
						break;
				}
			}
			else if(forwardCount < 2)
			{
				while(currFwd>=frequency)
				{
					currFwd-=frequency;
					
					if(outliers[currFwd] == 1)
					{
						forwardCount++;
						outlierCount++;
						res[position++] = currFwd;
					}					
					if(outlierCount == 4)
						break;
				}
			}
			// Too few clean neighbours in the same period. The caller then uses the period average
			// instead.
			if(backwardCount+forwardCount < 4)
				return null;
			return res;		
		}
		/// <summary>
		/// Start of first full year of data
		/// </summary>
		internal int Start
		{
			get
			{
				return m_begin;
			}
			set
			{
				m_begin = value;
			}
		}

		/// <summary>
		/// The end of the last full year of data
		/// </summary>
		internal int End
		{
			get
			{
				return m_end;
			}
			set
			{
				m_end = value;
			}

		}

		/// <summary>
		/// Does the series have missing values?
		/// </summary>
		public bool HasMissingValues
		{
			get
			{
				for(int i = 0;i<m_data.Length;i++)
					if(double.IsNaN(m_data[i]))
						return true;
				return false;
			}
		}
		#region Private members

		private double[] m_data;
		private string m_name;
		private string m_description;
		private DateTime m_first;
		private int m_begin;
		private int m_end;
		internal IX11Frequency m_frequency;
		private double m_xbar = 1;
		#endregion
	}
	#region Series Iterator implementation

	/// <summary>
	/// Iterator over the full series
	/// </summary>
	internal class FullIterator: BlockIterator
	{
		private int m_curr;
		IDataBlock m_db;
		/// <summary>
		/// Default constructor
		/// </summary>
		public FullIterator()
		{
			m_curr = -1;
		}
		/// <summary>
		/// Complete constructor
		/// </summary>
		/// <param name="data"></param>
		/// <param name="n"></param>
		/// <param name="start"></param>
		public FullIterator(double[] data, int n, int start)
		{
			m_db = new sDataBlock(data,n,start,1);
			m_curr = -1;
		}
		
		/// <summary>
		/// Move forwards to the next value
		/// </summary>
		/// <returns></returns>
		public bool Next()
		{
			// The full series is one block. Next succeeds once, moving from -1 to 0, and then
			// returns false.
			if(m_curr == 0)
			{
				return false;
			}
			m_curr++;
			return true;			
		}
		/// <summary>
		/// Move backwards to the preceding value
		/// </summary>
		/// <returns></returns>
		public bool Previous()
		{
			if(m_curr == -1)
			{
				return false;
			}
			m_curr--;
			return true;
		}
		/// <summary>
		/// Return the current position of the iterator
		/// </summary>
		public int Index
		{
			get
			{
				return m_curr;
			}
		}
		/// <summary>
		/// Returns the TSDatablock object the iterator is currently pointing towards
		/// </summary>
		public IDataBlock Current
		{
			get
			{
				return m_db;
			}
		}
		/// <summary>
		/// Reset to the first position in teh series.
		/// </summary>
		public void Reset()
		{
			m_curr = -1;
		}
		/// <summary>
		/// Move n position forward or backwards over the data set
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		public bool Advance(int n)
		{
			int nPos = m_curr+n;
			// Only moves that stay below 0 are accepted, so Advance never reaches the single
			// block.
			if(nPos >= 0)
				return false;
			m_curr+=n;
			return true;
		}
		
	}

	/// <summary>
	/// The period iterator
	/// </summary>
	internal class PeriodIterator: BlockIterator
	{		
		/// <summary>
		/// Default constructor
		/// </summary>
		public PeriodIterator()
		{
			m_curr = -1;
		}

		/// <summary>
		/// Full constructor. 
		/// 
		/// </summary>
		/// <param name="data"> data array</param>
		/// <param name="frequency"> data frequency</param>
		/// <param name="Full"> True does not allow iteration over an incomplete year. False allows holes</param>
		public PeriodIterator(double[] data, int start, int frequency, bool Full)
		{
			m_curr = -1;
			m_data = data;
			m_frequency = frequency;
			m_bFull = Full;
			m_start = start;
			if(Full)
			{			
				// In Full mode, periods of the leading partial year are skipped, and each period
				// yields exactly m_nyears values, one per complete year.
				int current = (this.m_frequency - this.m_start)%this.m_frequency;
				m_nyears = (m_data.Length-current)/frequency;
			}
		}

		/// <summary>
		/// Iterate forward. Return false if there are no more elements
		/// </summary>
		/// <returns></returns>
		public bool Next()
		{		
			// One block per period, Frequency blocks in all.
			if(m_curr >= m_frequency-1)
			{
				return false;
			}
			m_curr++;
			return true;			
		}
		/// <summary>
		/// Iterate backwards. Return false if there are no more elements
		/// </summary>
		/// <returns></returns>
		public bool Previous()
		{
			if(m_curr == -1)
			{
				return false;
			}
			m_curr--;
			return true;
		}
		/// <summary>
		/// Return the current index
		/// </summary>
		public int Index
		{
			get
			{
				return m_curr;
			}
		}
		/// <summary>
		/// Return a TSDataBlock object contening the selected series
		/// </summary>
		public IDataBlock Current
		{
			get
			{
				int sp = 0;
				int nElements = 0;

				if(m_bFull)
				{
					sp = (m_frequency - m_start)%m_frequency + m_curr;
					nElements = m_nyears;
				}
				else
				{
					// Block m_curr starts at the m_curr-th stored value of the data. Its length is
					// the number of strides of Frequency that fit from sp, rounded up.
					sp = m_curr >= m_start ? m_curr-m_start : m_frequency-m_start+m_curr;
					nElements = (m_data.Length - sp)/m_frequency + ((m_data.Length - sp)%m_frequency == 0 ? 0 : 1);
				}
				return new sDataBlock(m_data,nElements,sp,m_frequency);
			}
		}
		
		/// <summary>
		/// Reset the iterator to the beginning of the series
		/// </summary>
		public void Reset()
		{
			m_curr = -1;
		}
		/// <summary>
		/// Move n positions forward or backwards
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		public bool Advance(int n)
		{
			int nPos = m_curr+n;
			if(nPos >= m_frequency-1)
				return false;
			m_curr+=n;
			return true;
		}
		private int m_curr;
		private double[] m_data;
		private bool m_bFull;
		private int m_frequency;
		private int m_start;
		private int m_nyears;
	}
	/// <summary>
	/// Iterator by Year
	/// </summary>
	internal class YearIterator:BlockIterator
	{
		private int m_curr;
		private double[] m_data;
		private bool m_bFull;
		private int m_frequency;
		private int m_start;
		private int m_nyears;
		/// <summary>
		/// Default Constructor
		/// </summary>
		public YearIterator()
		{
			m_curr = -1;
		}
		/// <summary>
		/// Speciallized constructor
		/// </summary>
		/// <param name="data"></param>
		/// <param name="frequency"></param>
		/// <param name="Full"></param>
		public YearIterator(double[] data, int start, int frequency, bool Full)
		{
			m_curr = -1;
			m_data = data;
			m_frequency = frequency;
			m_bFull = Full;		
			m_start = start;
			// current is the number of values in the leading partial year (0 when Start is 0).
			// Non-Full mode adds one block for that partial year and one for any trailing partial
			// year.
			int current = (this.m_frequency - m_start)%this.m_frequency;
			m_nyears = (this.m_data.Length-current)/frequency;
			if(!Full)
			{
				if(m_start != 0)
					m_nyears++;
				if((this.m_data.Length-current)%frequency != 0)
					m_nyears++;
			}
		}
		/// <summary>
		/// Move forward.
		/// </summary>
		/// <returns></returns>
		public bool Next()
		{		
			if(m_curr >= m_nyears-1)
			{
				return false;
			}
			m_curr++;
			return true;			
		}
		/// <summary>
		/// Move backward
		/// </summary>
		/// <returns></returns>
		public bool Previous()
		{
			if(m_curr == -1)
			{
				return false;
			}
			m_curr--;
			return true;
		}
		/// <summary>
		/// Return the current index o the iterator
		/// </summary>
		public int Index
		{
			get
			{
				return m_curr;
			}
		}
		/// <summary>
		/// Return a TSDataBlock object contening the selected series
		/// </summary>
		public IDataBlock Current
		{
			get
			{
				int sp = 0;
				int nElements = m_frequency;
				int missingElements = (this.m_frequency - this.m_start)%this.m_frequency;
				if(m_bFull)
				{					
					sp = missingElements + m_frequency*m_curr;					
				}
				else
				{
					// Block 0 is the leading partial year, or a full first year when Start is 0.
					// Later blocks follow one another in steps of Frequency.
					sp = m_curr == 0 ? 0 : missingElements + m_frequency*(m_curr - (missingElements == 0 ? 0 : 1));
					if(m_curr == 0)
					{
						nElements = missingElements == 0 ? m_frequency : missingElements;
					}
					else if(m_curr == m_nyears-1)
					{
						// The last block takes whatever values remain.
						nElements = m_data.Length - sp;
						if(nElements == 0)
							nElements = m_frequency;
					}						
				}
				return new CylaTec.TimeSeries.SimpleTS.Data.sDataBlock(m_data,nElements,sp,1);
			}		
		}

		/// <summary>
		/// Reset to the beginning of the series
		/// </summary>
		public void Reset()
		{
			m_curr = -1;			
		}
		/// <summary>
		/// Move n positions over the iterator
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		public bool Advance(int n)
		{

			int nPos = m_curr+n;
			if(nPos >= m_nyears-1)
				return false;			
			m_curr+=n;
			return true;
		}
		/// <summary>
		/// Does the iterator contain missing values?
		/// </summary>
		public bool HasMissingValues
		{
			get
			{
				for(int i = 0;i<m_data.Length;i++)
					if(double.IsNaN(m_data[i]))
						return true;
				return false;
			}
		}
	}
	#endregion
}
