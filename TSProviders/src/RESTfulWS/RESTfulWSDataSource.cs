/*
 * Wraps a Restretto client for one service address and converts its results into local time series
 * types. Listing and lookup calls go through Read, which turns a WebException into a logged
 * warning. The caller then gets an empty list or null, so an unreachable service looks like one
 * with no content. ExtractData maps each observation's integer period to the first day of that
 * period and builds a summed series at the series' frequency. ExtractMeta copies the attributes
 * into a metadata dictionary.
 */
namespace TSProviders.RESTfulWS
{
    using System;
    using System.Collections.Generic;
    using CylaTec.TimeSeries;
    using CylaTec.TimeSeries.SimpleTS.Data;

    internal class RESTfulWSDataSource
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(RESTfulWSDataSource));
        private readonly Restretto.RestrettoClient sc;

        public static RESTfulWSDataSource Create(Uri uri)
        {
            return new RESTfulWSDataSource(new Restretto.RestrettoClient(uri));
        }

        public RESTfulWSDataSource(Restretto.RestrettoClient sc)
        {
            this.sc = sc;
        }

        public Uri Uri { get { return sc.Uri; } }

        public IList<Restretto.Map> ListMaps()
        {
            return Read(() => sc.ListMaps(-1), new List<Restretto.Map>());
        }

        public IList<Restretto.TimeSeries> ListTsByMap(string mapid, Restretto.View view)
        {
            return Read(() => sc.ListTSs(view, 0, -1, mapid, new string[0]), new List<Restretto.TimeSeries>());
        }

        public Restretto.TimeSeries GetTS(string id, Restretto.View view)
        {
            // Unlike the list calls, a failed read here gives null, so callers must check the
            // result.
            return Read(() => sc.GetTS(id, view), null);
        }

        /// <summary>
        /// An unreachable service (the client's WebException) is logged and read as nothing: no maps,
        /// no series.
        /// </summary>
        private T Read<T>(Func<T> call, T nothing)
        {
            try
            {
                return call();
            }
            catch (System.Net.WebException e)
            {
                LOGGER.WarnFormat("Can't read '{0}': {1}", Uri, e.Message);
                return nothing;
            }
        }

        public static TSData ExtractData(Restretto.TimeSeries ts)
        {
            // A series fetched without observations yields null, not an empty series.
            if (ts.Observations == null)
            {
                return null;
            }

            Func<Int32, DateTime> fndt = ToDateTime(ts.Freq);

            TSDataCollector dc = new TSDataCollector();
            foreach (Restretto.Obs obs in ts.Observations)
            {
                dc.AddObservation(fndt(obs.Period), obs.Value);
            }

            // The result is also null when the observation list is present but empty.
            if (dc.Count == 0)
            {
                return null;
            }

            return dc.Make(ts.Freq, TSAggregationType.Sum);
        }

        public static CylaTec.MetaData ExtractMeta(Restretto.TimeSeries ts)
        {
            if (ts.Attributes == null)
            {
                return null;
            }

            IDictionary<string, string> dict = new Dictionary<string, string>();
            foreach (Restretto.Attribute attr in ts.Attributes)
            {
                // Dictionary.Add throws if two attributes share an Id.
                dict.Add(attr.Id, attr.Code);
            }

            return new CylaTec.MetaData(dict);
        }

        /// <summary>
        /// Splits an integer period by the frequency before handing it to TSPeriod.Set. Example
        /// with freq 12: x = 24121 splits into 2010 and 1.
        /// </summary>
        private static Func<Int32, DateTime> ToDateTime(Int32 freq)
        {
            TSPeriod p = new TSPeriod(freq);
            // Every call changes the same captured TSPeriod, and its first day is read before the
            // call returns.
            return delegate(Int32 x)
            {
                p.Set(x / freq, x % freq);
                return p.FirstDay.ToDateTime();
            };
        }
    }
}
