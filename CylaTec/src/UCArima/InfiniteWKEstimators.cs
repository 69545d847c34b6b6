using System;

using CylaTec.Maths.LinearFilters;
using CylaTec.Arima;

namespace CylaTec.UCArima
{
	/// <summary>
	/// InfiniteWKEstimators creates and containssets of infinite Wiener-Kolmogorov optimal estimators
	/// of the components of a <see cref="UCModel">UCModel</see>.  
	/// </summary>
	public class InfiniteWKEstimators
	{
		UCModel m_ucm = null;
		InfiniteWKEstimator[ , ] m_final = null;
		
		/// <summary>
		/// Constructs a default InfiniteWKEstimators object.
		/// </summary>
		public InfiniteWKEstimators() 
		{}
		
		/// <summary>
		/// Constructs an <see cref="InfiniteWKEstimators"/> with a 
		/// <see cref="UCModel">UCModel</see>.
		/// </summary>
		/// <param name="ucm"><see cref="UCModel">UCModel</see>  with components to be estimated.</param>
		public InfiniteWKEstimators(UCModel ucm) 
		{
			// The model is cloned so later changes by the caller do not alter cached estimators.
			m_ucm = (UCModel) ucm.Clone();
		}

		/// <summary>
		/// Gets/Sets the <see cref="UCModel">UCModel</see>.  A call to set the model clears
		/// existing estimators.
		/// </summary>
		public UCModel UCModel 
		{
			get { return m_ucm; }
			// The estimator cache depends on the model, so it is dropped on every set.
			set { m_ucm = (UCModel) value.Clone(); m_final = null;}
		}
		
		
		/// <summary>
		/// Returns the signal or noise estimator for a specified component.
		/// </summary>
		/// <param name="cmp">Index of the components to be filtered (starting with 1).</param>
		/// <param name="signal">True if signal estimator, false if noise estimator.</param>
		/// <returns>The signal or noise <see cref="InfiniteWKEstimator">InfiniteWKEstimator</see> for a component.</returns>
		public InfiniteWKEstimator FinalEstimator(int cmp, bool signal) 
		{
			if(m_ucm == null) return null;
			IArimaModel nullcheck = m_ucm.Component(cmp);
			if(nullcheck.IsNull) return null;
			
			// Fills the cache entry on first request; later calls reuse it.
			calcestimator(cmp, signal);
			return m_final[cmp, (signal ? 1 : 0)];
		}
        
		
		/// <summary>
		/// Returns a the signal or noise estimator for a specified component with
		/// a specified order of uniti roots.
		/// </summary>
		/// <param name="cmp">Index of the components to be filtered (starting with 1).</param>
		/// <param name="signal">True if signal estimator, false if noise estimator.</param>
		/// <param name="ur">Stationarity polynomial.</param>
		/// <returns>The signal or noise estimator with a given number of unit roots for
		/// a specified component.</returns>
		public LinearModel FinalStationaryEstimator(int cmp, bool signal, BFilter ur) 
		{
			if(ur == null) ur = new BFilter(0);
	
			if(m_ucm == null) return null;
			IArimaModel ucmdl = m_ucm.Model;
			IArimaModel cmpmdl = signal ? m_ucm.Component(cmp) : m_ucm.Complement(cmp);
			if(cmpmdl.IsNull) return null;
            
			BFilter ucmdl_ar = ucmdl.AR;
			BFilter cmpmdl_ar = cmpmdl.AR;

			BFilter.SimplifyingTool ll = new BFilter.SimplifyingTool(true);
			// Common AR factors are cancelled before forming numerator and denominator.
			if(ll.Simplify(ucmdl_ar,cmpmdl_ar)) 
			{
				ucmdl_ar = ll.Left;
				cmpmdl_ar = ll.Right;
			}

			BFilter psi = ucmdl.MA*cmpmdl_ar;
			BFilter theta = cmpmdl.MA*ucmdl_ar;

			double innov = cmpmdl.InnovationVariance;
			double wkinnov = ucmdl.InnovationVariance;

			// Only the component's AR is reduced by the given polynomial; a zero-degree filter is
			// used when none is given.
			BFilter arl = cmpmdl.AR.DoStationary(ur);

			RFilter wkfilter = new RFilter(cmpmdl.MA*(innov/wkinnov), arl, theta.Mirror(), psi.Mirror());

			return new LinearModel(wkfilter, wkinnov);
		}


		/// <summary>
		/// Returns the final error <see cref="IArimaModel">arima model</see> for a specified
		/// component.
		/// </summary>
		/// <param name="cmp">Index of the component (starting with 1)</param>
		/// <returns>The final error <see cref="ArimaModel">arima model</see> for a specified component.</returns>
		public ArimaModel FinalError(int cmp) 
		{
			if(m_ucm == null) return null;
			ArimaModel cmpmdl = m_ucm.Component(cmp);
			if(cmpmdl.IsNull) return null;
			ArimaModel cplmdl = m_ucm.Complement(cmp);

			IArimaModel wkmdl = m_ucm.Model;

			BFilter newma = wkmdl.MA;
			// The error model has the product of the component and complement MAs as its AR part
			// and the aggregate MA as its MA part.
			BFilter newar = cmpmdl.MA*cplmdl.MA;
			double cmpvar = cmpmdl.InnovationVariance;
			double cplvar = cplmdl.InnovationVariance;
			double wkvar = wkmdl.InnovationVariance;
			// Error innovation variance is var(component)*var(complement)/var(aggregate).
			double newvar = cmpvar*cplvar/wkvar;

			ArimaModel retfilter = new ArimaModel(newma, (BFilter)null, newar, newvar);
			return retfilter;		
		}
	
		/// <summary>
		/// Creates a <see cref="LinearModel">LinearModel</see> of the revision errors of a
		/// filtered series, given a <see cref="InfiniteWKEstimators">InfiniteWKEstimators</see> and the number of periods
		/// that have passed since the initial observation.
		/// </summary>
		/// <param name="cmp">Index of the components to be filtered (starting with 1).</param>
		/// <param name="n">The number of periods that have passed.</param>
		/// <returns><see cref="LinearModel">LinearModel</see> of the revision error.</returns>
		public LinearModel RevisionError(int cmp, int n)
		{
			// Negative lags have no revision error and give null.
			if(n < 0) return null;
            
			// Always uses the signal estimator, whatever the caller wants.
			LinearModel rd = FinalEstimator(cmp, true).Model;
			RFilter gamma = (RFilter) rd.Filter;
			// Drops the first n+1 forward weights, leaving those still unrevised after n periods.
			RFFilter drp = gamma.RFFilter.Drop(n+1);
			FFilter num = new FFilter((FFilter) drp.Numerator);
			FFilter den = new FFilter((FFilter) drp.Denominator);
			RFilter ferr = new RFilter(new RBFilter(), new RFFilter(num, den));
            
			return new LinearModel(ferr, rd.InnovationVariance);
		}
	
		private void calcestimator(int cmp, bool signal) 
		{
			if(m_ucm == null) return;
			int sg = (signal ? 1 : 0);
            
			if(m_final == null) 
			{
				// Indexed by component number and by signal flag, 1 for signal and 0 for noise.
				m_final = new InfiniteWKEstimator[m_ucm.ComponentsCount, 2];
			} 
			else if(m_final[cmp, sg] != null)
				return;
            
			IArimaModel cmpmdl = m_ucm.Component(cmp);
			IArimaModel cplmdl = (signal ? cmpmdl : m_ucm.Complement(cmp));
			if(signal) m_ucm.Complement(cmp);
            
			BFilter ucmar = m_ucm.Model.AR;
			BFilter cplar = cplmdl.AR;

			BFilter.SimplifyingTool ll = new BFilter.SimplifyingTool(true);
			if(ll.Simplify(ucmar,cplar)) 
			{
				ucmar = ll.Left;
				cplar = ll.Right;
			}

			BFilter res = m_ucm.Model.MA*cplar;
			BFilter den = cplmdl.MA*ucmar;

			SFilter sf = new SFilter(den);
			double cplvar = cplmdl.InnovationVariance;
			double ucmvar = m_ucm.Model.InnovationVariance;
			// Scales the symmetric filter by the innovation variance ratio before the
			// decomposition.
			sf.Mul(cplvar/ucmvar);

			// Splits the symmetric filter into a one-sided part so the estimator can be built from
			// backward and forward halves.
			BFilter gama = sf.Decompose(res);
			RBFilter lambda = new RBFilter(gama, res);
			
			RFilter gammafltr = new RFilter(lambda, lambda.Mirror());
			RFilter filter = new RFilter(cplmdl.MA*(cplvar/ucmvar), cplmdl.AR, den.Mirror(), res.Mirror());

			LinearModel wkfiltermdl = new LinearModel(filter, ucmvar);	
			m_final[cmp, sg] = new InfiniteWKEstimator(gammafltr, wkfiltermdl);
		}
		
		/// <summary>
		/// Creates a <see cref="LinearModel">LinearModel</see> of the total errors of a
		/// filtered series, given a <see cref="InfiniteWKEstimators">InfiniteWKEstimators</see>, the period to start
		/// with, and the number of periods to compute.
		/// </summary>
		/// <param name="cmp">Index of the components to be filtered (starting with 1).</param>
		/// <param name="signal">True if signal estimator, false if noise estimator.</param>
		/// <param name="start">What period to start the revisions at.</param>
		/// <param name="n">The number of periods.</param>
		/// <returns>Total error variances given start index and number of periods.</returns>
		public double[] TotalErrorVariance(int cmp, bool signal, int start, int n) 
		{
			double[] ret = RevisionErrorVariance(cmp, signal, start, n);
			// The total error is the revision variance plus the constant final error variance
			// ACGF[0].
			double fin = FinalError(cmp).ACGF[0];
			for(int i=0; i<ret.Length; i++)
				ret[i]+=fin;

			return ret;
		}


		/// <summary>
		/// Creates a <see cref="LinearModel">LinearModel</see> of the revision errors of a
		/// filtered series, given a <see cref="InfiniteWKEstimators">InfiniteWKEstimators</see>, the period to start
		/// with, and the number of periods to compute.
		/// </summary>
		/// <param name="cmp">Index of the components to be filtered (starting with 1).</param>
		/// <param name="signal">True if signal estimator, false if noise estimator.</param>
		/// <param name="start">What period to start the revisions at.</param>
		/// <param name="n">The number of periods.</param>
		/// <returns>Revision error variances given start index and number of periods.</returns>
		public double[] RevisionErrorVariance(int cmp, bool signal, int start, int n) 
		{		
			double[] ret = new double[n];
            
			// Variance at lag 0 is the full revision variance; earlier lags add weights and later
			// lags remove them.
			double initvar = RevisionError(cmp,0).ACGF[0];
			LinearModel eps = FinalEstimator(cmp,signal).Model;
			RFilter gamma = (RFilter) eps.Filter;
			double varcst = eps.InnovationVariance;
			
			// Slot -start holds concurrent time when it lies within the window.
			if(start <= 0 && -start < n) 
				ret[-start] = initvar;
            
			double temp = initvar;
			// Going back in time, each earlier point adds a squared weight times the innovation
			// variance.
			for(int i=-1; i>=start; i--) 
			{
				double wi = gamma.Weight(i+1);
				temp += wi*wi*varcst;
				if(i-start < n) ret[i-start]=temp;
			}
			temp = initvar;
			// Skips forward to start, subtracting weights; once the variance reaches zero, the
			// rest stays zero.
			for(int i=1; i<start; i++) 
			{
				double wi = gamma.Weight(i);
				temp -= wi*wi*varcst;
				if(temp <= 0.0) return ret;
			}
			for(int i=Math.Max(start, 1); i<n+start; i++) 
			{
				double wi = gamma.Weight(i);
				temp -= wi*wi*varcst;						
				// Stops once revisions are exhausted; the remaining entries stay zero.
				if(temp <= 0.0) break;
				ret[i-start]=temp;
			}
			return ret;
		}
	}
}
