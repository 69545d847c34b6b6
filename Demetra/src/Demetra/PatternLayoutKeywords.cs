/*
 * Builds a regular expression that finds percent-prefixed conversion names in a pattern-layout
 * string, such as "%-5level" or "%d".
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Demetra
{
    //https://logging.apache.org/log4net/release/sdk/index.html
    // https://logging.apache.org/log4net/release/manual/configuration.html
    //https://logging.apache.org/log4net/release/sdk/log4net.Layout.PatternLayout.html

    class PatternLayoutKeywords
    {
        static readonly string[] keywords = {
            "literal",
            "newline",
            "n",
            "c", "logger",
            "C", "class", "type",
            "d", "date",
            "exception",
            "F", "file",
            "l", "location",
            "L", "line",
            "m", "message",
            "M", "method",
            "p", "level",
            "P", "property", "properties",
            "r", "timestamp",
            "stacktrace",
            "t", "thread",
            "a", "appdomain",
            "u", "identity",
            "utcdate", "utcDate", "UtcDate",
            "w", "username"
        };

        public static Regex Regex()
        {
            // Longer names go first because alternation takes the first alternative that fits, so
            // "%message" matches whole instead of stopping at "%m". The optional group accepts a
            // signed width, as in "%-20logger".
            return new Regex(
                @"%(-?\d+)?(" + 
                keywords.OrderByDescending(o => o.Length).Aggregate((x, y) => x + "|" + y) + 
                @")");
        }
    }
}
