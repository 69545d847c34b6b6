/*
 * Creates an IOutlierVariable at a TSPeriod, reports its OutlierType, and maps a series domain to
 * a definition domain.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public interface IOutlierFactory
    {
        IOutlierVariable Create(TSPeriod position);
        TSDomain DefinitionDomain(TSDomain tsdomain);
        OutlierType Type { get; }
    }
}
