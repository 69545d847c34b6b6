/*
 * Pairs a time-series regression variable with an optional change of regime. Data fills the rows
 * directly from the variable when no regime is set, otherwise through the regime, which zeroes one
 * side of its date. Clone copies both the variable and the regime.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	public class RegressionItem<T> : ICloneable where T:ITSVariable
	{
		private T m_var;
		private ChangeOfRegime m_change;

		public RegressionItem(T var)
		{
			m_var = var;
		}

		public RegressionItem(T var, ChangeOfRegime chreg)
		{
			m_var = var;
			m_change = chreg;
		}

		public T Variable
		{
			get { return m_var; }
		}

		public int Dim
		{
			get { return m_var.Dim; }
		}

		public void Data(TSDomain domain, IList<RC> data)
		{
			// Output always begins at row 0 of data, which must hold Dim rows.
			if (m_change == null)
				m_var.Data(domain, data, 0);
			else
				m_change.Data(m_var, domain, data, 0);
		}

		public ChangeOfRegime ChangeOfRegime
		{
			get { return m_change; }
			set { m_change = value; }
		}

		public Object Clone()
		{
			RegressionItem<T> clone = new RegressionItem<T>((T)m_var.Clone());
			if (m_change != null)
				clone.m_change = new ChangeOfRegime(m_change);
			return clone;
		}
	}
}
