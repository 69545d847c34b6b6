/*
 * Wraps a time series and lazily produces its transformed form through a SeriesBuilder, collecting
 * the positions the builder reports as missing. The transformed copy is cached in m_datac and
 * recomputed on the next access after Refresh or a new builder clears it. Missings, MissingsCount
 * and TransformedData all trigger that computation when nothing is cached.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    // +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    /// <summary>
    /// This class represents transformed and linearized regression series.
    /// </summary>
    public class Series : System.ICloneable
    {
        // data members
        TSData m_data;
        TSData m_datac;
        int[] m_missings;
        /// <summary>
        /// A new series starts with its own default builder.
        /// </summary>
        private SeriesBuilder m_builder = new SeriesBuilder();

        public Series()
        {
        }
        public Series(TSData data)
        {
            // The input is copied, so later changes to the caller's data do not reach this series.
            m_data = new TSData(data);
        }

        // impl
        public Series(Series y)
        {
            // Data, cached result and missing positions are shared with the source by reference;
            // only the builder is copied, so changing one copy's builder leaves the other's cache
            // intact.
            m_data = y.m_data;
            m_datac = y.m_datac;
            m_missings = y.m_missings;
            m_builder = new SeriesBuilder(y.m_builder);
        }
        public Series(Series y, TSDomain domain)
        {
            m_builder = new SeriesBuilder( y.m_builder );
            // On the same domain the cache is shared. Otherwise the data is fitted to the new
            // domain and the cache is left empty, so it is rebuilt on first access.
            if (y.m_data.Domain.Equals(domain))
            {
                m_data = y.m_data;
                m_datac = y.m_datac;
                m_missings = y.m_missings;
            }
            else
            {
                m_data = y.m_data.FitToDomain(domain);
            }
        }

        // Clone()
        // ===========================================================================================
        public object Clone()
        {
            return new Series(this);
        }

        // properties
        // ===========================================================================================
        /// <summary>
        /// Gets the original data
        /// </summary>
        public TSData OriginalData
        {
            get 
            {
                return m_data;
            }
        }
        public int[] Missings
        {
            get
            {
                // A null m_datac means nothing is cached, so a value set through this setter is
                // replaced by Calc on the next read while the cache is empty.
                if (m_datac == null)
                {
                    Calc();
                }
                return m_missings;
            }
            set
            {
                m_missings = value;
            }
        }
        public int MissingsCount
        {
            get
            {
                if (m_datac == null)
                {
                    Calc();
                }
                // Zero is reported both when the builder found no missing values and when nothing
                // could be computed.
                return m_missings == null ? 0 : m_missings.Length;
            }
        }

        public TSData TransformedData
        {
            get
            {
                if (m_datac != null)
                {
                    return m_datac;
                }
                Calc();
                return m_datac;
            }
        }
        
        private void Calc()
        {
            if (m_data == null)
            {
                return;
            }

            // The builder works on a copy, so the original data stays unchanged.
            m_datac = new TSData(m_data);

            // trans/linearization
            List<int> miss = new List<int>();
            if (!m_builder.Transform(m_datac, miss, null))
            {
                // On failure the cache stays empty, so the next access retries the transformation.
                m_datac = null;
            }
            else if (miss.Count > 0)
            {
                m_missings = miss.ToArray();
            }
            else
            {
                // An empty list leaves Missings null, not an empty array.
                m_missings = null;
            }
        }

        // builder
        // ===========================================================================================
        public SeriesBuilder Builder
        {
            get 
            {
                return m_builder;
            }
            set
            {
                m_builder = value;
                // Replacing the builder clears the cache, so the next read uses the new builder.
                Refresh();
            }
        }
        public void Refresh( )
        {
            m_datac = null;
            m_missings = null;
        }
    }
}
