using CylaTec.Data;
using CylaTec.Ssf;
using CylaTec.Ssf.ExtendedSsf;

namespace CylaTec.Benchmarking.Nonlinear
{
	/// <summary>
	/// A disaggregation smoother working on the logs of the series, through successive linear approximations.
	/// </summary>
	public class LinearizedLogSmoother<S> : AbstractLinearizedDisaggregationSmoother<LogSsf<S>, LinearizedLogSsf<S>> where S : ISsf
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="y">The aggregated data.</param>
		/// <param name="conv">The conversion factor.</param>
		/// <param name="s">The underlying state-space form.</param>
		public LinearizedLogSmoother(RC y, int conv, S s) : base(y, conv, new LogSsf<S>(s))
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LinearizedLogSmoother(LinearizedLogSmoother<S> lls) : base(lls)
		{
		}

		/// <summary>
		/// Returns the benchmarked data.
		/// </summary>
		public RC BenchmarkedData
		{
			get
			{
				// The smoother runs on first access. If it fails, the default value is returned.
				if (m_lssf==null && !Calc()) return default(RC);
				return m_lssf.E;
			}
		}

		protected override bool CalcInitialApproximation()
		{
			double[] approx=new double[m_y.Length];
			// each aggregated value is spread evenly over its period
			for (int end=m_c-1; end<approx.Length; end+=m_c)
			{
				double avg=m_y[end]/m_c;
				for (int j=0; j<m_c; j++) approx[end-j]=avg;
			}
			// positions after the last complete period take the average of that period
			for (int i=approx.Length-approx.Length%m_c; i>=m_c && i<approx.Length; i++)
				approx[i]=approx[i-1];

			double[] corr=new double[approx.Length];
			m_lssf=NonLinearSsf.LinearApproximation(new RC(corr), new RC(approx));
			Cumulator cumul=new Cumulator(m_c);
			// The corrections are cumulated over each aggregation period, so they line up with the
			// cumulated observations they adjust.
			cumul.Transform(corr);
			m_yc=(double[])m_y.Clone();
			for (int i=0; i<corr.Length; i++)
				if (!double.IsNaN(m_yc[i])) m_yc[i]+=corr[i];
			return true;
		}

		protected override bool CalcNextApproximation()
		{
			double[] approx=new double[m_y.Length];
			for (int i=0; i<approx.Length; i++)
				approx[i]=NonLinearSsf.Z(i, m_states.RC(i).Drop(1, 0));

			double[] corr=new double[m_y.Length];
			m_lssf=NonLinearSsf.LinearApproximation(new RC(corr), new RC(approx));
			Cumulator cumul=new Cumulator(m_c);
			cumul.Transform(corr);
			m_yc=(double[])m_y.Clone();
			for (int i=0; i<corr.Length; i++)
				if (!double.IsNaN(m_yc[i])) m_yc[i]+=corr[i];
			return true;
		}

		public override object Clone()
		{
			return new LinearizedLogSmoother<S>(this);
		}
	}
}
