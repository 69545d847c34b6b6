/*
 * Produces a trend regressor that counts periods from a fixed date. Data writes offset + ii into
 * each slot, where offset is the requested start minus the period containing m_start at the same
 * frequency; an offset of -2 gives -2, -1, 0, 1, and so on. Two trends are equal when their start
 * dates are equal.
 */
using System.Runtime.Serialization.Formatters.Binary;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	public class LinearTrend : AbstractSingleTSVariable, ITSRegVariable
	{
		public LinearTrend(DateTime start)
		{
			m_start = start;
		}

		public override object Clone()
		{
			return new LinearTrend(m_start);
		}

		public override void Data(TSPeriod start, RC data)
		{
			TSPeriod st = new TSPeriod(start.Frequency, m_start);
			int offset = start - st;
			for (int ii = 0; ii < data.Length; ++ii)
				data[ii] = offset + ii;
		}

		public override bool Equals(AbstractSingleTSVariable other)
		{
			LinearTrend lt = other as LinearTrend;
			if (lt == null) return false;
			return m_start.Equals(lt.m_start);
		}

		public override ComponentType Component
		{
			get { return ComponentType.Trend; }
		}
		
		public override bool IsSignificant(TSDomain domain) { return true; }

		public override string Description
		{
			get { return "Trend"; }
		}
		
		DateTime m_start;

	}
}
