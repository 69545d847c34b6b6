/*
 * Encodes each part and joins the parts with one separator character, or splits on that character
 * and decodes each piece.
 */
using System;
using System.Linq;
namespace TSProviders {
	public static class StringHandlerHelper {
		/// <summary>
		/// An empty array throws, since Aggregate is called without a seed.
		/// </summary>
		public static string Aggregate(string[] o, Func<string, string> encoder, char sep) {
			return o
				.Select(encoder)
				.Aggregate((string x, string y) => x + sep + y);
		}

		public static string[] Split(string o, Func<string, string> decoder, char sep) {
			return o
				.Split(sep)
				.Select(decoder)
				.ToArray();
		}
	}
}
