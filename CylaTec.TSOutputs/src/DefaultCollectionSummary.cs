/*
 * Gathers one CsvSummary per added series, naming unnamed series by position, then reads them back
 * by column: the names in the order added, the set of item keys found in any summary, and, for one
 * key, the data from each summary in the same order.
 */
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.TSOutputs
{

	internal class DefaultCollectionSummary
	{
		internal readonly List<CsvSummary> items = new List<CsvSummary>();

		internal DefaultCollectionSummary()
			: base()
		{
		}

		internal void Add(string[] series, TS ts, ISeasonalAdjustment rslts)
		{
			string name = ts.Moniker.Name;
			if (name == null)
			{
				// Numbering counts summaries already held, so with two stored an unnamed series
				// becomes "series3".
				name = "series" + (items.Count + 1).ToString();
			}

			items.Add(new CsvSummary(series, name, ts.TSData, rslts));
		}

		internal IList<string> Names
		{
			get
			{
				string[] retVal = new string[this.items.Count];
				for (int i = 0; i < retVal.Length; i++)
				{
					retVal[i] = items[i].Name;
				}
				return retVal;
			}
		}

		internal ICollection<string> Items
		{
			get
			{
				// The set keeps each key once even when several summaries share it, and its order
				// is not tied to add order.
				HashSet<string> retVal = new HashSet<string>();
				foreach (CsvSummary item in items)
				{
					foreach (string key in item.Items)
					{
						if (!retVal.Contains(key))
						{
							retVal.Add(key);
						}
					}
				}
				return retVal;
			}
		}

		internal IList<TSData> Series(string item)
		{
			// Slot i belongs to the i-th added summary, matching position i in Names.
			TSData[] retVal = new TSData[this.items.Count];
			for (int i = 0; i < retVal.Length; i++)
			{
				retVal[i] = this.items[i].Series(item);
			}
			return retVal;
		}
	}
}
