/*
 * Runs X13 seasonal adjustment of a stored series over a requested domain. Process fits the series
 * to that domain and passes it, with the specification, to a Monitor. The two explicit interface
 * implementations return that same result typed as ISeasonalAdjustment or ITSDataOutput.
 */
using System ;
using CylaTec.TimeSeries.SimpleTS.Data ;
using CylaTec.TimeSeries.SimpleTS.Analysis ;

namespace CylaTec.SeasonalAdjustment.X13
{
	/// <summary>
	/// process of data through X13, based on specifications
	/// </summary>
	public class X13Processing : ITSDataProcessing<X13Results> , ITSDataProcessing<ISeasonalAdjustment>, ITSDataProcessing<ITSDataOutput>
	{
		#region workers
		Specification m_spec ;
		TSData        m_ts ;
		/// <summary>
		/// A single Monitor is created with the object and reused by every Process call.
		/// </summary>
		Monitor       m_monitor = new Monitor () ;
		#endregion
		public X13Processing (TSData ts, Specification spec)
		{
			m_ts = ts ;
			m_spec = spec ;
		}

		#region ITSDataProcessing Members

		public X13Results Process (TSDomain domain)
		{
			TSData series = m_ts.FitToDomain (domain) ;
			return m_monitor.Process (series, String.Empty, m_spec) ;
		}

        ITSDataOutput ITSDataProcessing<ITSDataOutput>.Process(TSDomain domain)
		{
			return Process (domain) ;
		}
     
        ISeasonalAdjustment ITSDataProcessing<ISeasonalAdjustment>.Process(TSDomain domain)
		{
			return Process (domain) ;
		}
		#endregion
	}
}
