/*
 * Binds a series and a specification so that results can be requested for any domain. Process fits
 * the stored series to the requested domain and hands it to an X13 Monitor under an empty name.
 * The two explicit interface implementations forward to Process, so every interface runs the same
 * chain.
 */
using CylaTec.SeasonalAdjustment.X13;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	public class TramoSeatsProcessing : ITSDataProcessing<TramoSeatsResults>, ITSDataProcessing<ISeasonalAdjustment>, ITSDataProcessing<ITSDataOutput>
	{
		#region private variables
		private Specification m_spec;
		private TSData m_ts;
		Monitor m_monitor = new Monitor();
		#endregion

		#region constructors
		public TramoSeatsProcessing(TSData ts, Specification spec)
		{
			m_ts = ts;
			m_spec = spec;
		}
		#endregion

		public TramoSeatsResults Process(TSDomain domain)
		{
			TSData s = m_ts.FitToDomain(domain);
			return m_monitor.Process(s, string.Empty, m_spec);
		}

		ITSDataOutput ITSDataProcessing<ITSDataOutput>.Process(TSDomain domain)
		{ return Process(domain); }

		ISeasonalAdjustment ITSDataProcessing<ISeasonalAdjustment>.Process(TSDomain domain)
		{ return Process(domain); }

	}
}
