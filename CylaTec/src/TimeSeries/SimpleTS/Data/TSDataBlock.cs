/*
 * Pairs a strided view (RC) over a series' value storage with the period of its first element, so
 * that element idx falls at Start + Increment * idx. The constructors point into the series'
 * internal storage and do not copy values. Move and Drop shift the period and the view together,
 * and the block iterators rely on this to step through years and periods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    /// <summary>
    /// A block of the values of a TSData, starting at a given period,
    /// that can be enumerated as observations.
    /// </summary>
    public sealed class TSDataBlock :
        ICloneable,
        IEnumerable<TSObservation>
    {
        public RC Data;
        public TSPeriod Start;
        public TSPeriod Period(int idx)
        {
            // With Increment 12 on a monthly series, idx 2 is the same month two years after
            // Start.
            return Start + Data.Increment * idx;
        }

        #region Construction
        public TSDataBlock(TSDataBlock block)
        {
            // Start gets its own copy, so moving the new block's period leaves the source block's
            // period where it was.
            Start = new TSPeriod(block.Start);
            Data = block.Data;
        }

        public TSDataBlock(TSData series)
        {
            // Covers the whole series from index 0 to Domain.Length with stride 1.
            Data = new RC(series.Values.InternalStorage(), 0, series.Domain.Length, 1);
            Start = series.Domain[0];
        }
        public TSDataBlock(TSData series, int start, int end, int inc)
        {
            Data = new RC(series.Values.InternalStorage(), start, end, inc);
            // The first period is the domain period at index start.
            Start = series.Domain[start];
        }
        #endregion

        #region Methods
        internal void Move(int m)
        {
            Start.Move(m);
            Data.InternalMove(m);
        }

        internal void Drop(int nbeg, int nend)
        {
            // Dropping nbeg leading elements advances Start by nbeg strides, so Start still
            // matches the new first element.
            Start.Move(nbeg * Data.Increment);
            Data = Data.Drop(nbeg, nend);
        }
        #endregion

        #region Interfaces

        public IEnumerator<TSObservation> GetEnumerator()
        {
            return new TSIterator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new TSIterator(this);
        }

        public object Clone()
        {
            return new TSDataBlock(this);
        }
        #endregion
    }

}
