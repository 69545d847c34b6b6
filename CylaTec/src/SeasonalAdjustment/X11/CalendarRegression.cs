/*
 * Estimates X11 trading-day effects. CalendarEffect groups values by month type and flags outliers
 * whose deviation exceeds Criterium times a global standard deviation. It then removes those
 * values and fits an OLS regression, whose result is a CalendarRegression of seven RegressionEntry
 * coefficients. The coefficients become a correction series that is normalized against the input
 * and returned, and intermediate series are stored by table name for GetTable. MultiplicativeModel
 * and the a priori settings should be set before computing, since they choose the regression
 * class, the correction weights and the normalizer.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class RegressionEntry
	{
		private double m_coeff;
		private double m_stddev;
		private double m_tvalue;

		public double Coefficient
		{
			get
			{
				return m_coeff;
			}
			set
			{
				m_coeff=value;
			}
		}

		public double StdDev
		{
			get
			{
				return m_stddev;
			}
			set
			{
				m_stddev=value;
			}
		}

		public double TValue
		{
			get
			{
				return m_tvalue;
			}
			set
			{
				m_tvalue=value;
			}
		}

	}

	/// <summary>
	/// Holds the trading-day OLS results: seven coefficient entries plus sums of squares, degrees
	/// of freedom and a leap-year effect.
	/// </summary>
	public class CalendarRegression
	{

		public CalendarRegression()
		{
			// Entries start null and must be assigned through the indexer before Coefficients is
			// read.
			m_entries=new RegressionEntry[7];
		}

		public RegressionEntry this[int idx]
		{
			get
			{
				return m_entries[idx];
			}
			set
			{
				m_entries[idx]=value;
			}
		}

		public double SSRegression
		{
			get
			{
				return m_ssregression;
			}
			set
			{
				m_ssregression=value;
			}
		}

		public double SSError
		{
			get
			{
				return m_sserror;
			}
			set
			{
				m_sserror=value;
			}
		}

		public double FValue
		{
			get
			{
				// Gives the F statistic (SSR/DF1)/(SSE/DF2); for example SSR 12, DF1 6, SSE 40 and
				// DF2 80 give 12*80/(40*6)=4.
				return m_ssregression*m_df2/(m_sserror*m_df1);
			}
		}

		public int DF1
		{
			get
			{
				return m_df1;
			}
			set
			{
				m_df1=value;
			}
		}

		public int DF2
		{
			get
			{
				return m_df2;
			}
			set
			{
				m_df2=value;
			}
		}

		public double[] Coefficients
		{
			get
			{
				double[] a=new double[7];
				for(int i=0;i<m_entries.Length;i++)
				{
					a[i]=m_entries[i].Coefficient;
				}
				return a;
			}
		}

		public double LeapYearEffect
		{
			get
			{
				return m_lpy;
			}
			set
			{
				m_lpy=value;
			}
		}

		private RegressionEntry[] m_entries;
		private double m_ssregression;
		private double m_sserror;
		private int m_df1=6;
		private int m_df2;
		private double m_lpy;
	}

	public class CalendarEffect
	{

		public CalendarEffect(int frequency)
		{
			m_tmpTables=new ListDictionary();
			m_cTools=CalendarEffectTools.Make(frequency);
		}

		public X11Series ComputeTradingDayEffect(X11Series xs)
		{
			// The first pass computes means and standard deviations per month type over all
			// values.
			m_means1=m_cTools.MeansByMonthType(xs,null);
			double[] a=m_cTools.StdDevByMonthType(xs,m_means1,null);
			X11Series x=new X11Series(xs.FirstPeriod,xs.Frequency,a);
			x.Name="B14b";
			m_tmpTables["B14b"]=x;
			double stddev=m_cTools.GlobalStdDev(x,null);
			// The cut-off is Criterium times the global standard deviation, for example 2.5*0.8=2.
			double tval=stddev*m_dTreshold;
			bool[] b=m_cTools.FindOutliers(x,tval);
			// The second pass repeats the statistics with the first-pass outliers excluded.
			m_means2=m_cTools.MeansByMonthType(xs,b);
			a=m_cTools.StdDevByMonthType(xs,m_means2,b);
			x=new X11Series(xs.FirstPeriod,xs.Frequency,a);
			x.Name="B14e";
			m_tmpTables["B14e"]=x;
			stddev=m_cTools.GlobalStdDev(x,b);
			tval=stddev*m_dTreshold;
			ArrayList b2=m_cTools.FindOutliers2(x,tval);
			// Merges the outlier indices of both passes into one list without duplicates.
			for(int i=0;i<b.Length;i++)
				if(b[i]&&!b2.Contains(i)) b2.Add(i);
			X11Series xs2=m_cTools.StoreOutliers(xs,b2);
			xs2.Name="B14";
			m_tmpTables["B14"]=xs2;
			X11Series xs3=m_cTools.Eliminate(xs,b2);
			IXRegression xr;
			// Multiplicative models use the a priori regression when AprioriTD is set; additive
			// models use the additive regression.
			if (m_bMul)
			{
				if (m_bAprioriTD)
				{
					xr=new APrioriMultiX11Regression(xs3,b2,m_cTools,m_apriori);
				}
				else
				{
					xr=new MultiX11Regression(xs3,b2,m_cTools);
				}
			}
			else
			{
				xr=new AdditiveX11Regression(xs3,b2,m_cTools);
			}
			m_cr=m_cTools.OLS(xr);
			double[] b3=m_cr.Coefficients;
			X11Series y;
			// The multiplicative correction uses the all-ones weights, while the additive
			// correction uses the fitted leap-year effect.
			if (m_bMul)
				y=m_cTools.CalcCorrection(xs,b3,m_defapriori);
			else
				y=m_cTools.CalcCorrection(xs,b3,m_cr.LeapYearEffect);
			y.Name="B16";
			m_tmpTables["B16"]=y;
			X11Series bn=m_nrml.Normalize(xs,y);
			bn.Name="B16bis";
			m_tmpTables["B16bis"]=bn;
			return bn;
		}

		public X11Series ComputeFinalTradingDayEffect(X11Series x13,X11Series x14)
		{
			// The final pass finds outliers from x14 but eliminates them from, and fits on, x13.
			ArrayList b2=m_cTools.FindOutliers2(x14);
			X11Series xs3=m_cTools.Eliminate(x13,b2);
			IXRegression xr;
			if (m_bMul)
			{
				if (m_bAprioriTD)
				{
					xr=new APrioriMultiX11Regression(xs3,b2,m_cTools,m_apriori);
				}
				else
				{
					xr=new MultiX11Regression(xs3,b2,m_cTools);
				}
			}
			else
			{
				xr=new AdditiveX11Regression(xs3,b2,m_cTools);
			}
			m_cr=m_cTools.OLS(xr);
			double[] b3=m_cr.Coefficients;
			X11Series y;
			if (m_bMul)
				y=m_cTools.CalcCorrection(x13,b3,m_defapriori);
			else
				y=m_cTools.CalcCorrection(x13,b3,m_cr.LeapYearEffect);
			y.Name="C16";
			// ListDictionary.Add throws if the key already exists, so this method can run once per
			// instance. The indexer assignments in ComputeTradingDayEffect overwrite instead.
			m_tmpTables.Add("C16",y);
			X11Series bn=m_nrml.Normalize(x13,y);
			bn.Name="C16bis";
			m_tmpTables.Add("C16bis",bn);
			return bn;
		}

		public string[] GetTableNames()
		{
			String[] y=new String[m_tmpTables.Count];
			m_tmpTables.Keys.CopyTo(y,0);
			return y;
		}

		public X11Series GetTable(string name)
		{
			return (X11Series)m_tmpTables[name];
		}

		public bool MultiplicativeModel
		{
			get
			{
				return m_bMul;
			}
			set
			{
				// Only a change of model resets XBar (1 for multiplicative, 0 for additive) and
				// swaps the normalizer.
				if (value!=m_bMul)
				{
					m_bMul=value;
					m_cTools.XBar=(m_bMul) ? 1 : 0;
					if (m_bMul)
						m_nrml=new MultiplicativeNormalizer();
					else
						m_nrml=new AdditiveNormalizer();
				}
			}
		}

		public double Criterium
		{
			get
			{
				return m_dTreshold;
			}
			set
			{
				m_dTreshold=value;
			}
		}

		public double[] MeansPerGroup
		{
			get
			{
				return m_means1;
			}
		}

		public double[] MeansPerGroupNoOutliers
		{
			get
			{
				return m_means2;
			}
		}

		public CalendarRegression TDRegression
		{
			get
			{
				return m_cr;
			}
		}

		public double[] APrioriCoefficients
		{
			get
			{
				return m_apriori;
			}
			set
			{
				// The array is kept by reference and rescaled in place, so the caller's array
				// changes as well.
				m_apriori=value;
				AprioriTD=true;
				// normalize
				double sum=0;
				for (int i=0;i<7;i++)
				{
					sum+=m_apriori[i];
				}
				// Rescales so the seven weights sum to 7; for example {2,1,1,1,1,1,1} sums to 8,
				// so each weight is multiplied by 7/8.
				if (sum!=7)
				{
					double mult=7.0/sum;
					for (int i=0;i<7;i++)
					{
						m_apriori[i]*=mult;
					}
				}
			}
		}

		public bool AprioriTD
		{
			get
			{
				return m_bAprioriTD;
			}
			set
			{
				m_bAprioriTD=value;
				// The flag is forwarded to m_cTools when it exists.
				if (m_cTools!=null)
				{
					m_cTools.AprioriTD=value;
				}
			}
		}

		internal ListDictionary m_tmpTables;
		/// <summary>
		/// Sets the default outlier multiple of the global standard deviation.
		/// </summary>
		internal double m_dTreshold=2.5;
		internal double[] m_means1;
		internal double[] m_means2;
		internal CalendarEffectTools m_cTools;
		internal bool m_bMul=true;
		internal INormalizer m_nrml=new MultiplicativeNormalizer();
		internal double[] m_apriori;
		internal bool m_bAprioriTD;
		private CalendarRegression m_cr;
		internal double[] m_defapriori =new double[] { 1, 1, 1, 1, 1, 1, 1 };
	}
}
