/*
 * Joins strings with spaces after URL path encoding, which writes a space inside a part as '%20',
 * so Split can cut at spaces and URL-decode each piece.
 */
using System;

namespace TSProviders {
	public class UrlPathStringHandler : IStringHandler {
		private const char SEP = ' ';

		public static readonly UrlPathStringHandler Instance = new UrlPathStringHandler();

		protected UrlPathStringHandler() { }

		public string Aggregate(string[] o) {
			return StringHandlerHelper.Aggregate(o, System.Web.HttpUtility.UrlPathEncode, SEP);
		}

		public string[] Split(string o) {
			return StringHandlerHelper.Split(o, System.Web.HttpUtility.UrlDecode, SEP);
		}
	}
}
