using System;

namespace CylaTec.Arima
{
	/// <summary>
	/// BartlettApproximation computes the approximate variances and
	/// covariances of the autocorrelation coefficients from
	/// an Arima Model using Bartlett's formula
	/// </summary>
	public class BartlettApproximation
	{
		private LinearModel m_xmodel;
		private LinearModel m_ymodel;
		/// <summary>
		/// Autocorrelations of X, truncated, with index 0 equal to 1. A null value means "not yet
		/// computed".
		/// </summary>
		private double[] m_xc;
		private double[] m_yc;
		/// <summary>
		/// Cross-correlations at nonnegative lags (m_xycp) and at negative lags (m_xycn, indexed by
		/// -lag). Setting either model resets both arrays.
		/// </summary>
		private double[] m_xycp;
		private double[] m_xycn;

		public BartlettApproximation()
		{
		}

		/// <summary>
		/// Computes autocovariances
		/// </summary>
		/// <param name="k">Lag</param>
		/// <return>The autocovariance for lag k</return>
		public double AutoCovariance(int k)
		{
			calc();
			if(m_xc==null)
				throw new ArimaException("arima_err_init");
			// Rescales the autocorrelation by the variance ACGF[0]. k must lie within
			// 0..truncation, or the index throws.
			return m_xc[k]*m_xmodel.ACGF[0];
		}

		/// <summary>
		/// Calculates the standard deviation of an autocorrelation coefficient.
		/// Bartlett's formula is applied.
		/// </summary>
		/// <param name="samplesize">Sample size</param>
		/// <param name="k">Lag</param>
		/// <returns>The standard deviation of the autocorrelation coefficient
		/// for lag k</returns>
		public double SDAutoCorrelation(int samplesize, int k)
		{
			calc();
			if(m_xc==null)
				throw new ArimaException("arima_err_init");
			if(k<0)
				k=-k;
			double f2=m_xc[k];
			double s2=1.0-f2*f2;
			// Correlations past the truncation point are taken as zero. An index i+k beyond n
			// therefore contributes nothing.
			int n=m_xc.Length-1;
			for(int i=1;i<=n;++i)
			{
				double f1=m_xc[i];
				double f3=(i+k)>n?0:m_xc[i+k];
				// Uses the symmetry rho(-j) = rho(j).
				double f4=(i-k)<0?m_xc[k-i]:m_xc[i-k];
				s2+=2.0*(f1*f1*(1+2*f2*f2)+f3*f4-2.0*f1*f2*(f3+f4));
			}
			return Math.Sqrt(s2/samplesize);
		}

		/// <summary>
		/// Calculates the cross autocorrelation for lag k
		/// </summary>
		/// <param name="k">Lag</param>
		/// <returns>The value of the cross autocorrelation</returns>
		public double CrossCorrelation(int k)
		{
			calc();
			if(m_xycp==null || m_xycn==null)
				throw new ArimaException("arima_err_init");
			if(k>=0)
			{
				if(k<m_xycp.Length)
					return m_xycp[k];
				return 0;
			}
			if(-k < m_xycn.Length)
				return m_xycn[-k];
			return 0;
		}

		/// <summary>
		/// Computes the standard deviation for the cross
		/// correlations of the two processes using
		/// Bartlett's approximation
		/// </summary>
		/// <param name="samplesize">Sample size</param>
		/// <param name="k">Lag</param>
		/// <returns>The standard deviations for the cross correlation</returns>
		public double SDCrossCorrelation(int samplesize, int k)
		{
			calc();
			// The cross-correlation arrays are assumed to be filled whenever both models are set,
			// because calc fills them then.
			if(m_xc==null || m_yc==null)
				throw new ArimaException("arima_err_init");
			double s2=0;
			int xn=m_xycn.Length-1;
			int xp=m_xycp.Length-1;
			for(int i=-xn;i<=xp;++i)
			{
				int ai=Math.Abs(i);
				int ipk=i+k;
				int imk=i-k;
				int aipk=Math.Abs(ipk); 
				double a1=ai<m_xc.Length?m_xc[ai]:0;
				double b1=ai<m_yc.Length?m_yc[ai]:0;
				double b2=aipk<m_yc.Length?m_yc[aipk]:0;
				double rg3=0,rh1=0,rh2=0,rh3=0,rh4=0;
				if(ipk<=xp)
				{
					if(ipk>=0)
						rg3=m_xycp[ipk];
					else if(-ipk<=xn)
						rg3=m_xycn[-ipk];
				}
				if(imk<=xp)
				{
					if(imk>=0)
						rh1=m_xycp[imk];
					else if(-imk<=xn)
						rh1=m_xycn[-imk];
				}
				if(k<=xp)
				{
					if(k>=0)
						rh2=m_xycp[k];
					else if(-k<=xn)
						rh2=m_xycn[-k];
				}
				if(-i<=xp)
				{
					if(-i>=0)
						rh3=m_xycp[-i];
					else if(i<=xn)
						rh3=m_xycn[i];
				}
				if(i<=xp)
				{
					if(i>=0)
						rh4=m_xycp[i];
					else if(-i<=xn)
                        rh4=m_xycn[-i];
				}
				s2+=a1*b1+rh1*rg3-2.0*rh2*(a1*rg3+rh3*b2)+rh2*rh2*
					(rh4*rh4+0.5*a1*a1+0.5*b1*b1);
			}
			// The divisor shrinks with the absolute lag. A |k| >= samplesize gives a zero or negative
			// divisor.
			return Math.Sqrt(s2/(samplesize-Math.Abs(k)));
		}

		/// <summary>
		/// Computes the standard deviation of the variance estimate
		/// </summary>
		/// <returns>The standard deviation of \hat{(\sigma^2_a}</returns>
		public double SDVar(int samplesize)
		{
			calc();
			if(m_xc==null)
				throw new ArimaException("arima_err_init");
			double v=2;
			int n=m_xc.Length-1;
			for(int i=1;i<=n;++i)
				v+=4*m_xc[i]*m_xc[i];
			v/=samplesize;
			return m_xmodel.ACGF[0]*Math.Sqrt(v);
		}

		/// <summary>
		/// Sets the Arima model for which this class computes the autocovariances
		/// and autocorrelations as well as the covariances and cross correlations
		/// </summary>
		public LinearModel X
		{
			get { return m_xmodel; }
			set
			{
				initxmodel(value);
			}
		}

		/// <summary>
		/// Sets the second Arima model for which this class
		/// computes cross covariances and cross correlations;
		/// </summary>
		public LinearModel Y
		{
			get { return m_ymodel; }
			set
			{
				initymodel(value);
			}
		}

		private void initxmodel(LinearModel model)
		{
			// The models are cloned so that later external changes cannot invalidate the cached
			// values.
			m_xmodel=(LinearModel) model.Clone();
			clearx();
		}

		private void initymodel(LinearModel model)
		{
			m_ymodel=(LinearModel) model.Clone();
			cleary();
		}

		private void clearx()
		{
			m_xc=null;
			m_xycp=null;
			m_xycn=null;
		}

		private void cleary()
		{
			m_yc=null;
			m_xycp=null;
			m_xycn=null;
		}

		private void calc()
		{
			// Returns early only when every model that is set already has its cached values.
			if(m_xmodel==null || (m_xc!=null))
				if(m_ymodel==null || (m_yc!=null))
					return; // we need nothing anymore
			if(m_xmodel!=null && m_xc==null)
				m_xc=prepare(m_xmodel);
			if(m_ymodel!=null && m_yc==null)
				m_yc=prepare(m_ymodel);
			if(m_ymodel!=null && m_xmodel!=null && m_xycp==null && m_xycn==null)
				prepare(m_xmodel,m_ymodel);
		}

		private double[] prepare(LinearModel model)
		{
			ACGF acgf=model.ACGF;
			int trunc=calctruncationpoint(acgf);
			// ACGF must be prepared through lag trunc before it is indexed. With no bound, at most
			// g_max + 1 lags are computed.
			acgf.Prepare(trunc+1);
			double[] r=new double[trunc+1];
			double f=acgf[0];
			r[0]=1;
			for(int i=1;i<=trunc;++i)
				r[i]=acgf[i]/f;
			return r;
		}

		private void prepare(LinearModel x, LinearModel y)
		{
			CCGF ccgf=new CCGF(x,y);
			// An unbounded side is cut at g_max lags. The prepared range extends one lag beyond
			// each side.
			int ln=ccgf.HasLBound?-ccgf.LBound:g_max;
			int lp=ccgf.HasUBound?ccgf.UBound:g_max;
			m_xycn=new double[ln+1];
			m_xycp=new double[lp+1];
			ccgf.Prepare(-ln-1,lp+1);
			// Normalizing by sqrt(var x * var y) turns covariances into correlations.
			double f=Math.Sqrt(x.ACGF[0]*y.ACGF[0]);
			for(int i=0;i>=-ln;--i)
				m_xycn[-i]=ccgf[i]/f;
			for(int i=0;i<=lp;++i)
				m_xycp[i]=ccgf[i]/f;
		}

		private int calctruncationpoint(ACGF acgf)
		{
			int trunc=acgf.HasBound?acgf.Bound:g_max;
			if(trunc>g_max)
				trunc=g_max;
			return trunc;
		}

		private static int g_max=1000;

	}
}
