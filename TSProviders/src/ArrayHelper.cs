using System;

namespace TSProviders {
	public static class ArrayHelper {
		/// <summary>
		/// Returns arg0 followed by a copy of args.
		/// </summary>
		public static string[] Join(string arg0, string[] args) {
			string[] ll = new string[1 + args.Length];
			ll[0] = arg0;
			Array.Copy(args, 0, ll, 1, args.Length);
			return ll;
		}

		/// <summary>
		/// Returns left, then arg0, then args, in that order.
		/// </summary>
		public static string[] Join(string[] left, string arg0, params string[] args) {
			string[] ll = new string[left.Length + 1 + args.Length];
			Array.Copy(left, 0, ll, 0, left.Length);
			ll[left.Length] = arg0;
			Array.Copy(args, 0, ll, left.Length + 1, args.Length);
			return ll;
		}

		/// <summary>
		/// Copies length items from pos; the range must lie inside data.
		/// </summary>
		public static string[] Sub(string[] data, int pos, int length) {
			string[] ll = new string[length];
			Array.Copy(data, pos, ll, 0, length);
			return ll;
		}
	}
}
