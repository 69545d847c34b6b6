/*
 * Joins strings into one by wrapping each in '<<' and '>>', and splits such text back apart by
 * scanning for those markers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TSProviders {
	public class DemetraStringHandler : IStringHandler {
		private const string START = "<<";
		private const string END = ">>";

		public static readonly DemetraStringHandler Instance = new DemetraStringHandler();

		public string Aggregate(string[] o) {
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < o.Length; i++) {
				builder.Append(START);
				// A null part is written as '<<>>', so it comes back as an empty string.
				if (o[i] != null)
					builder.Append(o[i]);
				builder.Append(END);
			}
			return builder.ToString();
		}

		public string[] Split(string o) {
			List<string> parts = new List<string>();
			int pos = 0;
			// Stops once too few characters remain for a marker pair. '<<a>><<>>' splits into 'a'
			// and '', and a part holding '>>' is cut short there.
			while (pos <= o.Length - (START.Length + END.Length)) {
				int start = o.IndexOf(START, pos);
				if (start < 0)
					break;
				start += START.Length;
				int end = o.IndexOf(END, start);
				if (end < 0)
					break;
				parts.Add(o.Substring(start, end-start));
				pos = end + END.Length;
			}
			return parts.ToArray();
		}
	}
}
