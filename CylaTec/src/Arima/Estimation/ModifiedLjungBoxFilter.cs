using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Arima.Estimation {
	/// <summary>
	/// A Modified Ljung Box state-spacefilter.
	/// </summary>
	public class ModifiedLjungBoxFilter : IArmaFilter {
		private int m_n;
		private int m_p;
		private int m_q;
		private double[] m_ar;
		private double[] m_ma;
		private double m_s;
		private MALjungBoxFilter m_malb;
		private Matrix m_L;
		private Matrix m_C;

		/// <summary>
		/// Initializes the filter.
		/// </summary>
		/// <param name="arima">An arima model.</param>
		/// <param name="n">The length of the series to filter.</param>
		/// <returns>The length of the filtered series.</returns>
		public int Initialize(IArimaModel arima, int n) 
		{
			m_ar=arima.AR.Coefficients;
			m_ma=arima.MA.Coefficients;
			m_n=n;
			// m_p and m_q are the AR and MA orders; each coefficient array holds the lag-0 term at
			// index 0.
			m_p=m_ar.Length-1;
			m_q=m_ma.Length-1;

			if (m_q>0) 
			{
				m_malb=new MALjungBoxFilter();
				// The MA part filters only the n-p values left once the first p observations are
				// used as AR starting values.
				m_malb.Initialize(arima,n-m_p);
			}

			if (m_p>0) 
			{
				m_L = new Matrix(m_p, m_p);
				SubMatrix L = m_L.SubMatrix();

				// L starts as the p by p autocovariance block of the first p observations, a
				// Toeplitz matrix built from the ACGF.
				double[] gf = arima.ACGF.Coefficients(m_p);
				L.Diagonal().Set(gf[0]);
				for (int i=1; i<m_p; i++) L.SubDiagonal(i).Set(gf[i]);

				if (m_q>0) 
				{
					double[] psi = arima.PsiWeights.RationalFunction.Coefficients(m_q);
					Matrix B = new Matrix(m_n-m_p, m_p);
					m_C = new Matrix(m_n+m_q-m_p, m_p);
					for (int i=0; i<m_p; i++) 
					{
						RC bx = B.Column(i);
						for (int j=0; j<m_q; j++) 
						{
							int k=m_p+j-i;
							if (k>m_q) break;
                                                        double temp=0;
							for (int x=k; x<=m_q; x++) temp+=m_ma[x]*psi[x-k];
							bx[j]=temp;
						}

						if (m_malb!=null) m_malb.Filter(bx, m_C.Column(i));
					}

					// Each C'C product is subtracted from the upper triangle only, which FromUpper
					// then mirrors before the Cholesky step.
					for (int i=0; i<m_p; i++) for (int j=0; j<=i; j++) 
					{
						RC Cj=m_C.Column(i);
						double temp=Cj.Dot(m_C.Column(j));
						m_L.Add(j, i, -temp);
					}
				}

				SymmetricMatrix.FromUpper(m_L);
				SymmetricMatrix.LCholesky(m_L);
				bool sing;
				// The log determinant of L*L' is twice the sum of the logs of L's diagonal.
				m_s=2*m_L.Diagonal().SumLog(out sing);
			}

			// With an MA part, the filtered series is q values longer than the input.
			return n+m_q;
		}

		/// <summary>
		/// Returns the log of the determinant.
		/// </summary>
		public double LogDeterminant 
		{
			get 
			{
				double s=m_s;
				if (m_malb!=null) s+=m_malb.LogDeterminant;
				return s;
			}
		}

		/// <summary>
		/// Filters the input RC instance and places the filtered values in the given RC instance.
		/// </summary>
		/// <param name="w">The input RC instance.</param>
		/// <param name="wl">The filtered RC values.</param>
		/// <remarks>W and Wl need not be distinct (in which case the original values are modified).</remarks>
		public void Filter(RC w, RC wl) {

			RC a=w;
			if (m_p>0) 
			{
				a=new RC(w.Length-m_p);
				// temp starts at w[p] and moves back one step per lag, so a[t] = w[t+p] + sum of
				// ar[i]*w[t+p-i] for i = 1..p.
				RC temp=w.Drop(m_p,0);
				a.Copy(temp);
				for (int i=1; i<=m_p; i++) 
				{
					temp.Move(-1);
					a.AddAY(m_ar[i],temp);
				}
			}

			if (m_malb!=null) m_malb.Filter(a, wl.Drop(m_p, 0));
			else wl.Drop(m_p, 0).Copy(a);

			// The first p outputs are corrected by their projection on the filtered tail, so the
			// tail must already be filled here.
			if (m_C!=null) for (int i=0; i<m_p; i++) wl[i]=w[i]-m_C.Column(i).Dot(wl.Drop(m_p, 0));
			else for (int i=0; i<m_p; i++) wl[i]=w[i];

			if (m_L!=null) LowerTriangularMatrix.RSolve(m_L, wl.Range(0, m_p));
		}
	}
}
