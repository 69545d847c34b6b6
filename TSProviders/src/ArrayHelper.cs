/*
 * Builds new string arrays by placing one string before or between existing arrays, or by copying
 * a slice out of one; the input arrays are left as they are.
 */
using System;

namespace TSProviders {
	public static class ArrayHelper {
		public static string[] Join(string arg0, string[] args) {
			string[] result = new string[1 + args.Length];
			result[0] = arg0;
			Array.Copy(args, 0, result, 1, args.Length);
			return result;
		}

		public static string[] Join(string[] left, string arg0, params string[] args) {
			string[] result = new string[left.Length + 1 + args.Length];
			Array.Copy(left, 0, result, 0, left.Length);
			result[left.Length] = arg0;
			Array.Copy(args, 0, result, left.Length + 1, args.Length);
			return result;
		}

		/// <summary>
		/// Copies length items starting at pos; a range running past the end of data makes
		/// Array.Copy throw.
		/// </summary>
		public static string[] Sub(string[] data, int pos, int length) {
			string[] result = new string[length];
			Array.Copy(data, pos, result, 0, length);
			return result;
		}
	}
}
