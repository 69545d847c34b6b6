using System;

namespace TSProviders {
	/// <summary>
	/// Parts are Base64 of UTF-16 text joined by '/'. Base64 output contains '/' itself, so Split
	/// cuts inside encoded parts.
	/// </summary>
	public class Base64StringHandler : IStringHandler {
		private const char SEP = '/';

		static public string EncodeTo64(string toEncode)
		{
			byte[] toEncodeAsBytes = System.Text.Encoding.Unicode.GetBytes(toEncode);
			string returnValue = Convert.ToBase64String(toEncodeAsBytes);
			return returnValue;
		}
		static public string DecodeFrom64(string encodedData)
		{
			byte[] encodedDataAsBytes = Convert.FromBase64String(encodedData);
			string returnValue = System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
			return returnValue;
		}

		/// <summary>
		/// Shared instance; the protected constructor keeps others from being made outside
		/// subclasses.
		/// </summary>
		public static readonly Base64StringHandler Instance = new Base64StringHandler();
		protected Base64StringHandler() { }

		public string Aggregate(string[] o) {
			return StringHandlerHelper.Aggregate(o, EncodeTo64, SEP);
		}

		public string[] Split(string o) {
			return StringHandlerHelper.Split(o, DecodeFrom64, SEP);
		}
	}
}
