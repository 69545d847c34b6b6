/*
 * Builds and parses the linear identifiers for RESTful web service items, joining parts with the
 * handler in SH. Position 0 holds the service URI, position 1 the item type ("M" for a map, "T"
 * for a time series) and position 2 the item's own id.
 */
namespace TSProviders.RESTfulWS
{
    using System;

    internal static class RESTfulWSMoniker
    {
        static readonly IStringHandler SH = Base64StringHandler.Instance;

        public const int INDEX_URI = 0;
        public const int INDEX_TYPE = 1;
        public const int INDEX_ID = 2;

        public static Id From(string arg1, params string[] args)
        {
            return LinearId.From(SH.Aggregate, arg1, args);
        }

        /// <summary>
        /// Uses the same handler's Split and Aggregate that From uses to build ids.
        /// </summary>
        public static Id Parse(string request)
        {
            return LinearId.Parse(SH.Split, SH.Aggregate, request);
        }

        public const string TYPE_MAP = "M";
        public const string TYPE_TS = "T";

        public static Id From(Uri uri, Restretto.Map map)
        {
            return From(uri.ToString(), TYPE_MAP, map.Id);
        }

        public static Id From(Uri uri, Restretto.TimeSeries ts)
        {
            return From(uri.ToString(), TYPE_TS, ts.Id);
        }
    }
}
