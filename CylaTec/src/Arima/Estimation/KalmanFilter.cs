/*
 * Computes standardized one-step innovations of an ARMA series and the log determinant of its
 * covariance. It uses a fast recursion that updates a gain vector C, an auxiliary vector x and the
 * prediction variance h, instead of a full state covariance. Initialize must run first: it reads
 * the model, builds the starting covariances and resets the cached determinant. With multiuse set,
 * calcC precomputes the gains and standard deviations once so that mfilter only applies them;
 * otherwise sfilter reruns the recursion on each call.
 */
using System;

using CylaTec.Data;


namespace CylaTec.Arima.Estimation
{

	///<summary> An Arima state-space filter using the Kalman filter.</summary>
	public class KalmanFilter : IArmaFilter
	{

		/// <summary>
		/// Constructor.
		/// </summary>
		public KalmanFilter() { }


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="multiuse">Whether the filter is used multiple times.</param>
		public KalmanFilter(bool multiuse)
		{
			m_multiuse=multiuse;
		}


		/// <summary>
		/// Initializes the filter.
		/// </summary>
		/// <param name="model">An arima model.</param>
		/// <param name="Length">The length of the series to filter.</param>
		/// <returns>The length of the filtered series.</returns>
		public int Initialize(IArimaModel model, int Length)
		{
			m_var=model.InnovationVariance;
			m_ldet=double.NaN;
			m_phi=model.AR.Coefficients;
			// The state holds the AR lags or the MA span plus one, whichever is larger; for
			// example ARMA(2,3) gives max(2,4)=4.
			m_dim=Math.Max(model.ARCount, model.MACount+1);
			m_C0=model.ACGF.Coefficients(m_dim);
			m_h0=m_C0[0];
			m_n=Length;
			// tx moves the autocovariances one lag ahead, so m_C0 becomes the initial gain while
			// m_h0 keeps the lag-0 value.
			tx(m_C0);
			if (m_multiuse) calcC();
			return Length;
		}


		/// <summary>
		/// Returns the log of the determinant.
		/// </summary>
		public double LogDeterminant
		{
			get
			{
				// NaN marks a determinant not computed since Initialize, so calcdet runs the
				// recursion without data.
				if (double.IsNaN(m_ldet)) calcdet();
				return m_ldet;
			}
		}


		/// <summary>
		/// Filters the input RC instance and places the filtered values in the given RC instance.
		/// </summary>
		/// <param name="y">The input RC instance.</param>
		/// <param name="outrc">The filtered RC values.</param>
		public void Filter(RC y, RC outrc)
		{
			if (m_multiuse) mfilter(y, outrc);
			else sfilter(y, outrc);
		}


		private void sfilter(RC y, RC yf)
		{
			CylaTec.Eco.Likelihood.Determinant det=new Eco.Likelihood.Determinant();

			double[] C=(double[])m_C0.Clone();
			double[] x=(double[])C.Clone();
			double h=m_h0;
			double[] xhat=new double[m_dim];

			int index=0;
			int last=m_dim-1;

			bool stationary=false;

			do 
			{
				// A negative or NaN prediction variance stops filtering with an error.
				if (double.IsNaN(h) || h<0) throw new ArimaException("arima_err_invalid");

				// The first step uses the initial gain and variance. Example with phi=[1,-0.5],
				// variance 1 and ACGF lag 0 of 4/3: tx gives C=x=[2/3], A=0.5, x becomes 0, C
				// becomes 0.5 and h=4/3-2/3*0.5=1.
				if (index>0 && !stationary)
				{
					double x0=x[0];
					double A=x0/h;
					// tlast must read x before the loop overwrites it.
					double xlast=tlast(x);
					double Clast=C[last];
					for (int i=0; i<last; i++)
					{
						double xi=x[i+1];
						if (A!=0)
						{
							x[i]=xi-C[i]*A;
							C[i]-=A*xi;
						}
						else x[i]=xi;
					}

					x[last]=xlast-A*Clast;
					C[last]-=A*xlast;

					h-=x0*A;
					// The prediction variance is floored at the innovation variance.
					if (h<m_var) h=m_var;
					if (h-m_var<=m_eps) stationary=true;
				}

				// Each prediction variance is added to the determinant of the series covariance.
				det.Add(h);
				double sh=Math.Sqrt(h);
				double nu=(y[index]-xhat[0])/sh;
				yf[index]=nu;

				double xhatlast=tlast(xhat);
				double fh=nu/sh;
				// Predicts the next state by shifting with the AR transition, where tlast gives
				// the new last element, and adding the gain times the innovation divided by h.
				for (int i=0; i<last; i++) xhat[i]=xhat[i+1]+C[i]*fh;
				xhat[last]=xhatlast+C[last]*fh;
			}
			while (++index<m_n);

			m_ldet=det.LogDeterminant;
		}

		/// <summary>
		/// Replays calcC's output, reading m_dim gains per time step consecutively through p, and
		/// the standard deviations from m_s.
		/// </summary>
		private void mfilter(RC y, RC yf)
		{
			double[] xhat=new double[m_dim];
			int index=0;
			int p=0;
			int last=m_dim-1;

			// At the first step the prediction is zero, so the innovation is y[0] scaled.
			double sh=m_s[index];
			double nu=y[index]/sh;
			yf[index]=nu;

			while (++index<m_n)
			{
				double xhatlast=tlast(xhat);
				double fh=nu/sh;
				for (int i=0; i<last; i++) xhat[i]=xhat[i+1]+m_C[p++]*fh;
				xhat[last]=xhatlast+m_C[p++]*fh;

				sh=m_s[index];
				nu=(y[index]-xhat[0])/sh;
				yf[index]=nu;
			}
		}


		private void calcC()
		{
			CylaTec.Eco.Likelihood.Determinant det=new Eco.Likelihood.Determinant();
			double[] x=(double[])m_C0.Clone();
			// Holds one row of m_dim gains per observation; row 0 is m_C0.
			m_C=new double[m_dim*m_n];
			int i;
			for (i=0; i<m_dim; i++) m_C[i]=x[i];

			m_s=new double[m_n];

			double h=m_h0;
			det.Add(h);
			m_s[0]=Math.Sqrt(h);

			int j=0;
			int p=0;

			int last=m_dim-1;

			bool stationary=false;

			while (++j<m_n)
			{

				if (double.IsNaN(h) || h<0) throw new ArimaException("arima_err_invalid");

				if (!stationary)
				{
					double x0=x[0];

					double A=x0/h;
					double xlast=tlast(x);

					for (i=0; i<last; i++)
					{
						double xi=x[i+1];
						double Ci=m_C[p];
						if (A!=0)
						{
							x[i]=xi-Ci*A;
							// Each updated gain is written to the next row, m_dim positions ahead.
							m_C[p+m_dim]=Ci-A*xi;
						}
						else
						{
							x[i]=xi;
							m_C[p+m_dim]=Ci;
						}
						p++;
					}

					double C1=m_C[p];
					x[last]=xlast-A*C1;
					m_C[p+m_dim]=C1-A*xlast;
					p++;

					h-=x0*A;
					if (h<m_var) h=m_var;
					if (h-m_var<=m_eps) stationary=true;
				}

				det.Add(h);
				m_s[j]=Math.Sqrt(h);
			}

			m_ldet=det.LogDeterminant;
		}

		private void calcdet()
		{
			CylaTec.Eco.Likelihood.Determinant det=new Eco.Likelihood.Determinant();
			double[] x=(double[])m_C0.Clone();

			double[] C=(double[])x.Clone();
			double h=m_h0;

			int j=0;
			int last=m_dim-1;

			bool stationary=false;

			do 
			{
				if (double.IsNaN(h) || h<0) throw new ArimaException("arima_err_invalid");
				det.Add(h);

				if (!stationary)
				{
					double x0=x[0];
					double A=x0/h;
					double xlast=tlast(x);
					double Clast=C[last];
					for (int i=0; i<last; i++)
					{
						double xi=x[i+1];
						if (A!=0)
						{
							x[i]=xi-C[i]*A;
							C[i]-=A*xi;
						}
						else x[i]=xi;
					}

					x[last]=xlast-A*Clast;
					C[last]-=A*xlast;

					h-=x0*A;
					if (h<m_var) h=m_var;
					if (h-m_var<=m_eps) stationary=true;
				}
				else if (h==1) break;
				
			}
			while (++j<m_n);

			m_ldet=det.LogDeterminant;
		}

		/// <summary>
		/// Shifts x one place toward index 0 and appends -sum phi[i]*x[m_dim-i]; for example
		/// phi=[1,-0.5] and x=[4] give [2].
		/// </summary>
		private void tx(double[] x) 
		{
			double last=0;
			for (int i=1; i<m_phi.Length; i++) last-=m_phi[i]*x[m_dim-i];
			for (int i=1; i<m_dim; i++) x[i-1]=x[i];
			x[m_dim-1]=last;
		}



		/// <summary>
		/// Performs the same AR extrapolation as tx but returns it without changing x.
		/// </summary>
		private double tlast(double[] x) 
		{
			double result=0;
			for (int i=1; i<m_phi.Length; i++) result-=m_phi[i]*x[m_dim-i];
			return result;
		}



		private double[] m_C;
		private double[] m_s;
		private bool m_multiuse;
		private double m_var;
		private double m_ldet=double.NaN;
		private double[] m_phi;
		private int m_dim;
		private int m_n;
		private double m_h0;
		private double[] m_C0;
		private static double m_eps=-12;
	
	}



}
