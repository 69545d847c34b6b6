/*
 * Benchmarks an indicator proportionally through a nonlinear state-space model built from the
 * given model and the indicator data. The first linearization point uses each period's aggregate
 * divided by the summed indicator. Later points evaluate the nonlinear loading at the smoothed
 * states. After each linearization the observations are shifted by a cumulated term, and
 * BenchmarkedData reads the final linearized model.
 */
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
using CylaTec.Ssf;
using CylaTec.Ssf.ExtendedSsf;

namespace CylaTec.Benchmarking.Nonlinear
{
	/// <summary>
	/// Summary description for ProportionalBenchmarking.
	/// </summary>
	public class ProportionalBenchmarking<S> : AbstractLinearizedDisaggregationSmoother<WLogSsf<S>, LinearizedLogSsf<S>> where S : ISsf
	{
		#region Privates
		#region private const

		#endregion
		#region Private fields
		private double[] m_data;

		#endregion

		#region Private properties

		#endregion

		#region private methods

		#endregion
		#endregion

		#region Ctor
		public ProportionalBenchmarking(RC y, double[] data, int conv, S s) : base(y, conv, new WLogSsf<S>(s, data))
		{
			m_data = data;
		}

		public ProportionalBenchmarking(ProportionalBenchmarking<S> lls) : base(lls)
		{
			m_data = lls.m_data;
		}

		#endregion

		#region Public
		#region Public properties
		public RC BenchmarkedData
		{
			get
			{
				if (m_lssf == null && ! Calc())
				{
					return new RC();
				}
				// E of the last linearized model holds the benchmarked series; on failure an empty
				// RC is returned rather than null.
				return m_lssf.E;
			}
		}


		#endregion

		#region public methods
		#endregion

		// inherited
		#endregion
		#region Private;

		protected override bool CalcInitialApproximation()
		{
			double[] linIt = new double[m_y.Length];

			// startIdx walks the last position of each complete period of m_c; e.g. with m_c=3,
			// data 1,2,3 and y[2]=12 the sum is 6, so positions 0 to 2 get ratio 2.
			int startIdx = m_c-1;
			while(startIdx < linIt.Length)
			{
				double sum = 0;
				for(int i=0;i<m_c;i++)
				{
					sum+=m_data[startIdx-i];
				}
				double coeff = m_y[startIdx]/sum;
				for(int i=0;i<m_c;i++)
				{
					linIt[startIdx-i]=coeff;
				}
				if (startIdx + m_c < linIt.Length)
				{
					startIdx+=m_c;
				} 
				else
				{
					// When no further full period fits, step past the last one so the remaining
					// positions get ratio 1 below.
					startIdx++;
					break;
				}
			}
			while (startIdx<linIt.Length)
			{
				linIt[startIdx++] = 1;
			}
			// The approximation is of the benchmarked series itself: each ratio times the indicator.
			for (int i=0; i<linIt.Length; i++)
				linIt[i]*=m_data[i];

			double[] states = new double[linIt.Length]; // all 0
			// The linearization starts from zero states at the point given by linIt.
			m_lssf = (LinearizedLogSsf<S>)NonLinearSsf.LinearApproximation(new RC(states), new RC(linIt));
			Cumulator c = new Cumulator(m_c);
			c.Transform(states);
			// The observations are copied, and the cumulated term is added only where the
			// observation is not NaN, so NaN entries stay NaN.
			m_yc = (double[])m_y.Clone();
			for(int i=0; i<states.Length;i++)
			{
				if (!double.IsNaN(m_yc[i]))
				{
					m_yc[i]+=states[i];
				}
			}
			return true;

		}

		protected override bool CalcNextApproximation()
		{
			// next approximation
			double[] conversionFactor = new double[m_y.Length];
			for(int i=0;i<conversionFactor.Length;i++)
			{
				// Drop(1, 0) removes the first entry of the smoothed state at position i before
				// the nonlinear loading is evaluated, and that value becomes the new linearization
				// point.
				conversionFactor[i] = NonLinearSsf.Z(i, m_states.RC(i).Drop(1, 0));
			}
			double[] states = new double[m_y.Length];
			m_lssf = (LinearizedLogSsf<S>)NonLinearSsf.LinearApproximation(new RC(states), new RC(conversionFactor));
			Cumulator c = new Cumulator(m_c);
			c.Transform(states);
			
			m_yc = (double[])m_y.Clone();
			for(int i=0; i<states.Length;i++)
			{
				if (!double.IsNaN(m_yc[i]))
				{
					m_yc[i]+=states[i];
				}
			}
			return true;
		}

		public override object Clone()
		{
			return new ProportionalBenchmarking<S>(this);
		}


		#endregion

	}
}
