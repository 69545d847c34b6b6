/*
 * COM view of regression coefficients with their standard errors and an optional variance matrix.
 * Coefficients and standard errors are copied into local arrays at construction.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Runtime.InteropServices;
using CylaTec.Data;

namespace TSSCom
{
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IRegressionEstimates))]
	[ClassInterface(ClassInterfaceType.None)]
	public class RegressionEstimates : IRegressionEstimates
	{
		private double[] m_c, m_e;

		private CylaTec.Maths.Matrices.Matrix m_var;
		public RegressionEstimates(CylaTec.TimeSeries.SimpleTS.Regression.RegressionEstimates e)
		{
			// A null library result leaves both arrays null, so Count reports 0.
			if (e == null)
				return;
			this.Init(e.Coefficients, e.StdErrors, e.Variance);
		}
		public RegressionEstimates(RC c, RC e, CylaTec.Maths.Matrices.SubMatrix var)
		{
			this.Init(c, e, var);
		}

		private void Init(RC c, RC e, CylaTec.Maths.Matrices.SubMatrix var)
		{
			int n = c.Length;
			// Zero coefficients also leave the arrays null, giving Count 0.
			if (n == 0)
				return;
			this.m_c = new double[n];
			c.CopyTo(m_c, 0);
			this.m_e = new double[n];
			e.CopyTo(m_e, 0);
			if (var != null)
				this.m_var = new CylaTec.Maths.Matrices.Matrix(var);
		}

		#region IRegressionEstimates Members

		int IRegressionEstimates.Count
		{
			get 
			{
				if (this.m_c != null)
					return this.m_c.Length;
				else
					return 0;
			}
		}

		ICoefficientEstimation IRegressionEstimates.this[int idx]
		{
			get 
			{
				// idx must lie in 0 to Count-1; each read builds a new CoefficientEstimation.
				return new CoefficientEstimation(this.m_c[idx], this.m_e[idx]);
			}
		}

		IMatrix IRegressionEstimates.Variance
		{
			get
			{
				if (this.m_var != null)
					return new Matrix(this.m_var);
				else
					return null;
			}
		}

		#endregion
	}
}
