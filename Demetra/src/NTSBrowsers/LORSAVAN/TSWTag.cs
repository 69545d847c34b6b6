using CylaTec.TimeSeries.SimpleTS.Series;

namespace NTSBrowsers.LORSAVAN
{
	/// <summary>
	/// This tag is used to represent a time series moniker and a flag to identify the moniker
	/// as a collection.
	/// </summary>
	class TSWTag
	{
		/// <summary>
		/// Pairs a series moniker with a flag telling whether it names a collection rather than a
		/// single series.
		/// </summary>
		internal TSWTag(TSMoniker m, bool iscoll)
		{
			Moniker = m;
			IsCollection = iscoll;
		}

		internal TSMoniker Moniker;
		internal bool IsCollection;
	}
}
