/*
 * Pairs a series moniker with a flag telling whether it names a collection.
 */
using CylaTec.TimeSeries.SimpleTS.Series;

namespace NTSBrowsers.TSW {
	internal class TSWTag {
		internal TSMoniker Moniker;
		internal bool IsCollection;

		internal TSWTag(TSMoniker m, bool iscoll) {
			Moniker= m;
			IsCollection= iscoll;
		}
	}
}
