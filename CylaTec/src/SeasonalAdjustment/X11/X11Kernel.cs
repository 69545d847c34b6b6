/*
 * Runs X11 seasonal adjustment as a chain: a pre-adjustment step produces the series, then parts B
 * to F run in order, each given the results of earlier parts. The Parameters setter hands all five
 * parts one ExecutionParameters object, so a filter set through part C's parameters is then also
 * the one part B runs with. Run needs parameters set first, and the result properties read each
 * part's stored results from the last run.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class X11Kernel
	{
		internal IPreAdjustment m_pr = new PreAdjustment();

		internal PartB m_B;
		internal PartC m_C;
		internal PartD m_D;
		internal PartE m_E;
		internal PartF m_F;

		public X11Kernel(){
			m_B = new PartB();
			m_C = new PartC();
			m_D = new PartD();
			m_E = new PartE();
			m_F = new PartF();
		}

		public X11Kernel(ExecutionParameters ep)
		{
			m_pr = null;
			// A priori trading-day pre-adjustment is used only when one is given and the mode is
			// multiplicative; otherwise the plain pre-adjustment is used.
			if (ep.HasAprioriTD && ep.Multiplicative) {
				TDPreAdjustment td = new TDPreAdjustment();
				td.APrioriTD = ep.AprioriTD;
				m_pr = td;
			}
			else 
				m_pr = new PreAdjustment();
			m_B = new PartB(ep);
			m_C = new PartC(ep);
			m_D = new PartD(ep);
			m_E = new PartE(ep);
			m_F = new PartF(ep);
		}

		private void Flush()
		{
			if (m_B != null) m_B.Flush();
			if (m_C != null) m_C.Flush();
			if (m_D != null) m_D.Flush();
			if (m_E != null) m_E.Flush();
			if (m_F != null) m_F.Flush();
		}

		private void CheckParams(ExecutionParameters ep)
		{
			if (ep.Multiplicative) 
			{
				foreach (double d in ep.RawData.Data) 
				{
					if (d <= 0)
						throw new X11Exception("negative and zero values are not allowed in multiplicative mode");
				}
			}
			if (ep.RawData.HasMissingValues)
				throw new X11Exception("missing values are not allowed");
			// Integer division counts full years: 35 monthly values give 2 and are rejected.
			if ((ep.RawData.Count/ep.Frequency) < 3)
				throw new X11Exception("Procedure needs at least three years of observations");
			if (ep.HendersonFilter != null && ep.HendersonFilter.Length > ep.RawData.Count)
				throw new X11Exception("Not enough observations for a Henderson filter of length " + ep.HendersonFilter.Length.ToString());
		}

		public void Run()
		{
			Flush();
			// The default constructor leaves parameters unset, so Run throws until Parameters is
			// assigned.
			if (m_B.m_params == null) throw new X11Exception("Set Execution parameters before running the algorithm");
			// RawData is replaced by the pre-adjustment's data before the checks, so validation
			// applies to that series.
			m_B.m_params.RawData = m_pr.Data;
			CheckParams(m_B.m_params);
			X11Series ps = m_pr.Run();
			m_B.m_params.Data = ps;
			// Run first loop of X11. Call PartC with a 3x3 MA
			if (!m_C.m_params.UserDefinedFilter) m_C.m_params.SetSeasonalityFilter2(FilterFactory.MakeSymmetricFilter(3,3));
			m_B.Run();
			m_C.SetStepBResults(m_B.Results);
			// After part B, the seasonal filter becomes 3x5 for part C unless the user supplied
			// one.
			if (!m_C.m_params.UserDefinedFilter) m_C.m_params.SetSeasonalityFilter2(FilterFactory.MakeSymmetricFilter(3,5));
			m_C.Run();
			m_D.SetStepCResults(m_C.Results);
			m_D.Run();
			// Part E takes part C's results as its B/C input, not part B's.
			m_E.SetBCResults(m_C.Results);
			m_E.SetDResults(m_D.Results);
			m_E.Run();
			m_F.SetStepBCResults(m_C.Results);
			m_F.SetStepDResults(m_D.Results);
			m_F.SetStepEResults(m_E.Results);
			m_F.Run();
		}

		public StepBCResults BResults
		{
			get { return m_B.m_res; }
		}

		public StepBCResults CResults
		{
			get { return m_C.m_res; }
		}

		public StepDResults DResults
		{
			get { return m_D.m_res ;}
		}

		public StepEResults EResults
		{
			get { return m_E.m_res; }
		}

		public StepFResults FResults
		{
			get { return m_F.m_res; }
		}

		public IPreAdjustment PreAdjustmentStep
		{
			get { return m_pr; }
			set { m_pr = value; }
		}

		public ExecutionParameters Parameters
		{
			get { return m_B.m_params; }
			set { m_B.m_params = value; m_C.m_params = value; m_D.m_params = value; m_E.m_params = value; m_F.m_params = value;}
		}
	}
}
