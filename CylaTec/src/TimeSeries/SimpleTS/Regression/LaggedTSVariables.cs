using System;
using System.Collections.Generic;
using System.Text;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// A regression variable consisting of a single lagged time series variable
    /// </summary>
    public class LaggedTSVariable : IUserRegVariable
    {
        private readonly int m_lag;
        private readonly ITSVariable m_var;

        /// <summary>
        /// Constructs a new lagged timeseries variable
        /// </summary>
        /// <param name="var">The actual time series variable</param>
        /// <param name="lag">The lag</param>
        /// <remarks>Lag can be a positive or negative number</remarks>
        public LaggedTSVariable(ITSVariable var, int lag)
        {
            m_var = var;
            m_lag = lag;
        }

        /// <summary>
        /// Return the lag
        /// </summary>
        public int Lag
        {
            get
            {
                return m_lag;
            }
        }

        /// <summary>
        /// Cloe of the source frequency
        /// </summary>
        public int DefinitionFrequency
        {
            get
            {
                return m_var.DefinitionFrequency;
            }
        }

        /// <summary>
        /// A simple lag shift on the domain of the time series.
        /// </summary>
        public TSDomain DefinitionDomain
        {
            get
            {
                TSDomain dom = m_var.DefinitionDomain;
                if (dom == null)
                    return null;
                // A positive lag moves the domain later. With lag 2, a variable defined from
                // period 10 is defined from period 12.
                return dom + m_lag;
            }
        }

        /// <summary>
        /// Simple passthrough to see if the original time series is surrounded by a specific domain
        /// </summary>
        public bool IsSignificant(TSDomain domain)
        {
            // Shift back, because lagged value t is source value t - lag.
            return m_var.IsSignificant(domain - m_lag);
        }

        /// <summary>
        /// The number of regression items of the source variable
        /// </summary>
        public int Dim
        {
            get
            {
                return m_var.Dim;
            }
        }

        /// <summary>
        /// How to describe the transformed variable
        /// </summary>
        public string Description
        {
            get
            {
                StringBuilder b = new StringBuilder();
                b.Append(m_var.Description);
                if (m_lag > 0)
                    b.Append(" [-").Append(m_lag).Append(']');
                else if (m_lag < 0)
                    b.Append(" [+").Append(-m_lag).Append(']');
                return b.ToString();
            }
        }

        /// <summary>
        /// Get descriptions per item
        /// </summary>
        public string ItemDescription(int idx)
        {
            return m_var.ItemDescription(idx);
        }

        /// <summary>
        /// Create regression data over a given domain
        /// </summary>
        /// <param name="dom">The domain to get data over</param>
        /// <param name="data">In/Out list of regression data objects</param>
        /// <param name="start">The starting position within the regression array</param>
        /// <remarks>
        /// This method fills out each value between the given start position and the start position plus the number of items needed.
        /// It does not change the size of the output array as the objects are already defined.
        /// </remarks>
        public void Data(TSDomain dom, IList<RC> data, int start)
        {
            // Same shift as IsSignificant: the lagged data over dom is the source data over dom
            // minus the lag.
            m_var.Data(dom - m_lag, data, start);
        }

        public ComponentType Component
        {
            get
            {
                return m_var.Component;
            }
        }

        public bool Equals(ITSVariable other)
        {
            LaggedTSVariable ltsv = other as LaggedTSVariable;
            if (ltsv == null) return false;
            // Equal only to another single-lag variable with the same lag and an equal source.
            // LaggedTSVariables with one lag is never equal to this.
            return this.m_lag == ltsv.m_lag && m_var.Equals(ltsv.m_var);
        }

        public System.Object Clone()
        {
            return new LaggedTSVariable(m_var, m_lag);
        }

    }

    /// <summary>
    /// A regression variable representing a number of lags.
    /// </summary>
    /// <remarks>Note: the source variable doesn't know about lags - all data is returned as is</remarks>
    public class LaggedTSVariables : IUserRegVariable
    {
        private readonly int m_firstlag;
        private readonly int m_lastlag;
        private readonly ITSVariable m_var;

        /// <summary>
        /// Construct a new lagged time series variable holder
        /// </summary>
        /// <param name="var">The variable to base on</param>
        /// <param name="firstlag">The first lag</param>
        /// <param name="lastlag">The last lag (inclusive)</param>
        /// <remarks>
        /// The first and last lag can be both positive and negative.
        /// A positive lag means a preceding observation
        /// </remarks>
        public LaggedTSVariables(ITSVariable var, int firstlag, int lastlag)
        {
            // Equal lags are allowed and give a single lag.
            if (lastlag < firstlag)
                throw new TSException("Invalid lags");

            m_var = var;
            m_firstlag = firstlag;
            m_lastlag = lastlag;
        }

        /// <summary>
        /// Return the number of lags
        /// </summary>
        public int LagsCount
        {
            get
            {
                return (m_lastlag - m_firstlag) + 1;
            }
        }

        /// <summary>
        /// Returns the first lag
        /// </summary>
        public int FirstLag
        {
            get
            {
                return m_firstlag;
            }
        }

        /// <summary>
        /// Returns the last lag
        /// </summary>
        public int LastLag
        {
            get
            {
                return m_lastlag;
            }
        }

        /// <summary>
        /// Cloe of the source variable
        /// </summary>
        public int DefinitionFrequency
        {
            get
            {
                return m_var.DefinitionFrequency;
            }
        }

        /// <summary>
        /// A simple lag shift on the domain of the time series.
        /// </summary>
        public TSDomain DefinitionDomain
        {
            get
            {
                TSDomain dom = m_var.DefinitionDomain;
                if (dom == null)
                    return null;

                // Only the periods where every lag from firstlag to lastlag is available. For
                // example, a source over 10..29 (length 20) with lags 1..3 gives start 13 and
                // length 20 - 3 + 1 = 18, so 13..30.
                return new TSDomain(dom.Start + m_lastlag, dom.Length - m_lastlag + m_firstlag);
            }
        }

        /// <summary>
        /// Simple passthrough to see if the original time series is surrounded by a specific domain
        /// </summary>
        public bool IsSignificant(TSDomain domain)
        {
            // The span of source periods needed is the domain widened by the lag range. This sends
            // a source domain shorter than the target by lastlag - firstlag, which appears to be
            // why a non-positive result returns false.
            int dim = domain.Length + m_firstlag - m_lastlag;
            if (dim <= 0)
                return false;
            return m_var.IsSignificant(new TSDomain(domain.Start - m_firstlag, dim));
        }

        /// <summary>
        /// The number of regression items: one set of source items per lag
        /// </summary>
        public int Dim
        {
            get
            {
                return this.LagsCount * m_var.Dim;
            }
        }

        /// <summary>
        /// How to describe the transformed variable
        /// </summary>
        public string Description
        {
            get
            {
                StringBuilder b = new StringBuilder();
                b.Append(m_var.Description);
                if (m_firstlag > 0)
                    b.Append(" [-").Append(m_firstlag).Append(" : ");
                else if (m_firstlag < 0)
                    b.Append(" [+").Append(-m_firstlag).Append(" : ");
                if (m_lastlag > 0)
                    b.Append('-').Append(m_lastlag).Append(']');
                else if (m_lastlag < 0)
                    b.Append('+').Append(-m_lastlag).Append(']');
                return b.ToString();
            }
        }

        /// <summary>
        /// Get descriptions per item
        /// </summary>
        public string ItemDescription(int idx)
        {
            int d = this.m_var.Dim;
            // Items are grouped by lag, with m_var.Dim items per lag. With Dim 2 and firstlag 1,
            // idx 3 is item 1 at lag 2.
            int l = this.m_firstlag + idx / d;

            StringBuilder b = new StringBuilder();
            b.Append(m_var.ItemDescription(idx % d));
            if (l > 0)
                b.Append(" [-").Append(l).Append(']');
            else if (l < 0)
                b.Append(" [+").Append(-l).Append(']');
            return b.ToString();
        }

        /// <summary>
        /// Create regression data over a given domain
        /// </summary>
        /// <param name="dom">The domain to get data over</param>
        /// <param name="data">In/Out list of regression data objects</param>
        /// <param name="start">The starting position within the regression array</param>
        /// <remarks>
        /// This method fills out each value between the given start position and the start position plus the number of items needed.
        /// It does not change the size of the output array as the objects are already defined.
        /// </remarks>
        public void Data(TSDomain dom, IList<RC> data, int start)
        {
            int nv = m_var.Dim;
            int j = m_firstlag;
            int k = 0;
            while (j <= m_lastlag)
            {
                // Each lag writes its block of nv items at start + k*nv, matching the grouping
                // used by ItemDescription. data must already hold Dim entries from start.
                m_var.Data(dom - j, data, start + k * nv);
                ++j;
                ++k;
            }
        }

        public ComponentType Component
        {
            get
            {
                return m_var.Component;
            }
        }

        public bool Equals(ITSVariable other)
        {
            LaggedTSVariables ltsv = other as LaggedTSVariables;
            if (ltsv == null) return false;
            // Equal only when both lag bounds and the source variable match.
            return this.m_firstlag == ltsv.m_firstlag && this.m_lastlag == ltsv.m_lastlag && m_var.Equals(ltsv.m_var);
        }

        public System.Object Clone()
        {
            // The clone shares the same source variable object, which is not copied.
            return new LaggedTSVariables(m_var, m_firstlag, m_lastlag);
        }
    }
}
