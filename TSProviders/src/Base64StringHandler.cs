using System;

namespace TSProviders {
	/// <summary>
	/// Parts are Base64 of UTF-16 text joined by '/'. A '/' inside an encoded part is written as '_'
	/// so that Split only cuts at separators.
	/// </summary>
	public class Base64StringHandler : IStringHandler {
		private const char SEP = '/';

		static public string EncodeTo64(string toEncode)
		{
			byte[] toEncodeAsBytes = System.Text.Encoding.Unicode.GetBytes(toEncode);
			return Convert.ToBase64String(toEncodeAsBytes);
		}
		static public string DecodeFrom64(string encodedData)
		{
			byte[] encodedDataAsBytes = Convert.FromBase64String(encodedData);
			return System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
		}

		/// <summary>
		/// Shared instance; the protected constructor keeps others from being made outside
		/// subclasses.
		/// </summary>
		public static readonly Base64StringHandler Instance = new Base64StringHandler();
		protected Base64StringHandler() { }

		public string Aggregate(string[] o) {
			return StringHandlerHelper.Aggregate(o, s => EncodeTo64(s).Replace('/', '_'), SEP);
		}

		public string[] Split(string o) {
			return StringHandlerHelper.Split(o, s => DecodeFrom64(s.Replace('_', '/')), SEP);
		}
	}
}
