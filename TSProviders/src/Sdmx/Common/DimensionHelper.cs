/*
 * Extension methods that filter dimension key/value pairs by a key set and join them into one key
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TSProviders.Sdmx.Common {
	public static class DimensionHelper {

		public static IEnumerable<KeyValuePair<string, string>> ExceptKeys(
			this IEnumerable<KeyValuePair<string, string>> l, ICollection<string> keys)
		{
			return l.Where(o => !keys.Contains(o.Key));
		}

		public static IEnumerable<KeyValuePair<string, string>> InterKeys(
			this IEnumerable<KeyValuePair<string, string>> l, ICollection<string> keys)
		{
			return l.Where(o => keys.Contains(o.Key));
		}

		/// <summary>
		/// Sorting first makes input order irrelevant: {B=2, A=1} gives "A=1, B=2"; an empty
		/// sequence throws from Aggregate.
		/// </summary>
		public static String MakeKey(this IEnumerable<KeyValuePair<string, string>> keys)
		{
			// Add in order
			return keys.OrderBy(o => o.Key)
				.Select(o => o.Key + "=" + o.Value)
					.Aggregate((x, y) => x + ", " + y);
		}
	}
}
