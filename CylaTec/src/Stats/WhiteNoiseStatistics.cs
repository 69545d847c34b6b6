/*
 * Extends the basic statistics with skewness and kurtosis, computed at construction and again
 * after Init. It also provides lazily created autocorrelations of the series and of its squares.
 * Prepare creates both and sets their maximum lag.
 */
using CylaTec.Data;

namespace CylaTec.Stats
{
	public class WhiteNoiseStatistics : BasicStatistics
	{
		private	AutoCorrelations	m_ac;
		private	AutoCorrelations	m_ac2;

		private double				m_sk;
		private double				m_kr;

		public WhiteNoiseStatistics(double[] data):base(data)
		{
			CalcMoments();
		}


		public WhiteNoiseStatistics(IDataSet data):base(data)
		{
			CalcMoments();
		}

		public override void Init(IDataSet data)
		{
			// The base Init replaces m_data, so the cached autocorrelations built on the old data
			// are dropped.
			base.Init (data);
			m_ac=null;
			m_ac2=null;
			CalcMoments();
		}


		public AutoCorrelations Autocorrelations
		{
			get
			{
				if(null==m_ac)
					m_ac=new AutoCorrelations(m_data);
				return m_ac;
			}
		}

		public AutoCorrelations AutocorrelationsOnSquares
		{
			get
			{
				calcac2();
				return m_ac2;
			}
		}

		public double Skewness
		{
			get{return m_sk;}
		}

		public double Kurtosis
		{
			get{return m_kr;}
		}

		public void Prepare(int k)
		{
			if(null==m_ac)
					m_ac=new AutoCorrelations(m_data);
			
			calcac2();
			m_ac.KMax=k;
			m_ac2.KMax=k;
		}

		private void calcac2()
		{
			if(m_ac2!=null)
				return;

			// Built once and cached. The square of a missing value stays NaN.
			double[]	dat=new double[m_data.Length];
			for(int i=0 ; i<dat.Length ; ++i)
			{
				double val=m_data[i];
				if(!double.IsNaN(val))
					dat[i]=val*val;
				else
					dat[i]=double.NaN;
				dat[i]=m_data[i]*m_data[i];
			}
			m_ac2=new AutoCorrelations(dat);
			m_ac2.IsCorrectedForMean=true;
		}

		protected void CalcMoments()
		{
			double stdev=Stdev;
			double av=Average;
			int len=ObsCount;
			m_sk=0.0;
			m_kr=0.0;
			double s3=stdev*stdev*stdev;

			for(int t=0; t<m_data.Length ; ++t)
			{
				double val=m_data[t];
				if(!double.IsNaN(val))
				{
					double tmp=(val-av) * (val-av) * (val-av);
					m_sk+=tmp;
					m_kr+=tmp*(val-av);
				}
			}

			// Skewness is Σ(x−mean)³/(n·s³), and kurtosis is Σ(x−mean)⁴/(n·s⁴), not excess
			// kurtosis. Here s is the population standard deviation over the non-missing values.
			m_sk/=s3*len;
			m_kr/=s3*stdev*len;
		}
	}
}
