/*
 * Equatable special-day definition that iterates day information between start and end at a
 * frequency, and gives a jagged array of long-term mean effects.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    public interface ISpecialDay : IEquatable<ISpecialDay>
    {
        IDayInfoIterator Iterator(int freq, Day start, Day end);

        double[][] LongTermMeanEffect(int freq);
    }
}
