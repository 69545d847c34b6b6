using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TSProviders.Odbc {
    /// <summary>
    /// Lenient parsers for the text a table column may hold; each returns null for what it can't read.
    /// </summary>
    internal static class StrangeParsers {
        /// <summary>
        /// Tries the parsers in order and keeps the first result.
        /// </summary>
        public static Func<string, DateTime?> All(params Func<string, DateTime?>[] parsers) {
            return delegate(string s) {
                foreach (var p in parsers) {
                    DateTime? r = p(s);
                    if (r.HasValue)
                        return r;
                }
                return null;
            };
        }

        /// <summary>
        /// A date (and time) in the invariant culture or, failing that, in the current one.
        /// </summary>
        public static DateTime? ParseDateTime(string s) {
            DateTime d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                return d;
            return null;
        }

        /// <summary>
        /// A number with a dot or, failing that, in the current culture.
        /// </summary>
        public static double? ParseDouble(string s) {
            double d;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)
                || double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
                return d;
            return null;
        }

        private static readonly Regex YearFreqPos = new Regex(@"^\s*(\d{4})\s*[-/ ]?\s*([YASTQM])\s*(\d{1,2})?\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// A year, a frequency letter (Y or A yearly, S half-yearly, T four-monthly, Q quarterly,
        /// M monthly) and the 1-based position in the year, such as "2001Q3" or "2001-M11"; gives
        /// the first day of that period.
        /// </summary>
        public static DateTime? ParseYearFreqPos(string s) {
            if (s == null)
                return null;
            Match m = YearFreqPos.Match(s);
            if (!m.Success)
                return null;
            int freq = "YASTQM".IndexOf(char.ToUpperInvariant(m.Groups[2].Value[0]));
            freq = new[] { 1, 1, 2, 3, 4, 12 }[freq];
            int pos = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 1;
            if (pos < 1 || pos > freq)
                return null;
            return new DateTime(int.Parse(m.Groups[1].Value), (pos - 1) * (12 / freq) + 1, 1);
        }
    }
}
