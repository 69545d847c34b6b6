/*
 * Declares a contract that computes a series from data and a list of indicator series, reports
 * success, and exposes the result.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    public interface IRetropolation
    {
        bool Retropolate(TSData data, IList<TSData> indicators);

        TSData RetropolatedSeries
        {
            get;
        }

    }
}
