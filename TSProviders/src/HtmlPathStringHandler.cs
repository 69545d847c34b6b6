using System;

namespace TSProviders {
	/// <summary>
	/// Parts are HTML-encoded and joined by spaces. HTML encoding leaves spaces unchanged, so a
	/// space inside a part is written as "&amp;#32;", which decoding turns back into a space.
	/// </summary>
	public class HtmlPathStringHandler : IStringHandler {
		private const char SEP = ' ';

		public static readonly HtmlPathStringHandler Instance = new HtmlPathStringHandler();

		protected HtmlPathStringHandler() { }

		public string Aggregate(string[] o) {
			return StringHandlerHelper.Aggregate(o, p => System.Web.HttpUtility.HtmlEncode(p)?.Replace(" ", "&#32;"), SEP);
		}

		public string[] Split(string o) {
			return StringHandlerHelper.Split(o, System.Web.HttpUtility.HtmlDecode, SEP);
		}
	}
}
