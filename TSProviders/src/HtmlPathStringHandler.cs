using System;

namespace TSProviders {
	/// <summary>
	/// Parts are HTML-encoded and joined by spaces. HTML encoding leaves spaces unchanged, so a
	/// part with a space splits into two.
	/// </summary>
	public class HtmlPathStringHandler : IStringHandler {
		private const char SEP = ' ';

		public static readonly HtmlPathStringHandler Instance = new HtmlPathStringHandler();

		protected HtmlPathStringHandler() { }

		public string Aggregate(string[] o) {
			return StringHandlerHelper.Aggregate(o, System.Web.HttpUtility.HtmlEncode, SEP);
		}

		public string[] Split(string o) {
			return StringHandlerHelper.Split(o, System.Web.HttpUtility.HtmlDecode, SEP);
		}
	}
}
