/*
 * An ITSVariable tied to one TSPeriod Position and an OutlierType. Data fills an RC buffer from a
 * start period, and IsPrespecified can be both read and set.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public interface IOutlierVariable : ITSVariable
    {
        TSPeriod Position { get; }
        void Data(TSPeriod start, RC buffer);

        bool IsPrespecified
        {
            get;
            set;
        }

        OutlierType Type { get; }
    }
}
