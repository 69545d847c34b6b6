/*
 * Wraps a library regression estimation for COM, reading every property from the wrapped instance
 * at call time. Coefficient sets are exposed through RegressionEstimates, built either from the
 * full coefficient, standard error and variance data or from what Estimates(p0, p1) returns.
 * Missing values are exposed as MissingValueEstimation snapshots.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IRegressionModelEstimation))]
	public class RegressionModelEstimation: IRegressionModelEstimation
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation m_instance;

		public RegressionModelEstimation(CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation e)
		{
			this.m_instance = e;
		}

		#region IRegressionModelEstimation Members

		ICoefficientEstimation IRegressionModelEstimation.Mean
		{
			get
			{
				// No estimated mean gives null.
				if (m_instance.Mean != null)
					return new CoefficientEstimation(m_instance.Mean);
				else
					return null;
			}
		}

		IRegressionEstimates IRegressionModelEstimation.Estimates
		{
			get
			{
				// A new RegressionEstimates is built on each read, copying the current
				// coefficients and standard errors.
				return new TSSCom.RegressionEstimates(m_instance.Coefficients, m_instance.StdErrors, m_instance.Variance);
			}
		}

		IRegressionEstimates IRegressionModelEstimation.SelectEstimates(int p0, int p1)
		{
			return new TSSCom.RegressionEstimates(m_instance.Estimates(p0, p1));
		}

		double[] IRegressionModelEstimation.Forecasts
		{
			get { return m_instance.Forecasts; }
		}

		double[] IRegressionModelEstimation.Backcasts
		{
			get { return m_instance.Backcasts; }
		}

		double[] IRegressionModelEstimation.Residuals
		{
			get { return m_instance.Residuals; }
		}

		int IRegressionModelEstimation.DegreesofFreedom
		{
			get { return m_instance.DegreesofFreedom; }
		}

		ITSDomain IRegressionModelEstimation.EstimationDomain
		{
			get { return new TSDomain(m_instance.EstimationDomain); }
		}

		IMissingValueEstimation[] IRegressionModelEstimation.Missings
		{
			get 
			{
				System.Collections.Generic.IList<CylaTec.TimeSeries.SimpleTS.Regression.MissingValueEstimation> x = m_instance.Missings;
				// No missing values gives null rather than an empty array; otherwise each one is
				// wrapped, keeping the library's order.
				if (x.Count == 0)
					return null;
				IMissingValueEstimation[] y = new IMissingValueEstimation[x.Count];
				for (int i = 0; i < y.Length; i++)
					y[i] = new TSSCom.MissingValueEstimation(x[i]);
				return y;
			}
		}

		#endregion
	}
}
