/*
 * Wraps a time series domain, made of a start period and a length, for COM clients. Setting Length
 * or Start builds a new library domain instead of editing the current one. The static Create
 * rebuilds a library domain from any ITSDomain, and COM callers see 1-based period numbers while
 * the library keeps 0-based positions.
 */
using System.Runtime.InteropServices;

using T = CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.None),
     ComDefaultInterface(typeof(ITSDomain))]
    public class TSDomain : ITSDomain
    {
        private T.TSDomain m_instance;

        public static T.TSDomain Create(ITSDomain idom)
        {
            if (idom == null)
                return null;
            // Only Start and Length of the source are read; the frequency comes from the converted
            // start period.
            return new T.TSDomain(TSPeriod.Create(idom.Start), idom.Length);
        }

        public TSDomain()
        {
            m_instance = new T.TSDomain();
        }

        internal TSDomain(T.TSDomain instance)
        {
            m_instance = instance;
        }

        int ITSDomain.Frequency
        {
            get { return m_instance.Frequency; }
        }

        int ITSDomain.FirstYear
        {
            get { return m_instance.Start.Year; }
        }

        int ITSDomain.FirstPeriod
        {
            // Position 0 in the library reads as period 1 here, so a domain starting at its third
            // quarter reports 3.
            get { return (m_instance.Start.Position + 1); }
        }

        int ITSDomain.Length
        {
            get { return m_instance.Length; }
            // Keeps the current start and builds a new domain with the new length.
            set { m_instance = new T.TSDomain(m_instance.Start, value); }
        }

        ITSPeriod ITSDomain.Start
        {
            get { return new TSPeriod(m_instance.Start); }
            set
            {
                T.TSPeriod s = TSPeriod.Create(value);
                m_instance = new T.TSDomain(s, m_instance.Length);
            }
        }

        ITSPeriod ITSDomain.this[int idx]
        {
            get { return new TSPeriod(m_instance[idx]); }
        }

        int ITSDomain.Search(ITSPeriod period)
        {
            T.TSPeriod p = TSPeriod.Create(period);
            return m_instance.Search(p);
        }

        /// <summary>
        /// Copies the library domain, so moving the clone leaves this one unchanged.
        /// </summary>
        ITSDomain ITSDomain.Clone()
        {
            return new TSDomain(new T.TSDomain(m_instance));
        }

        void ITSDomain.Move(int nperiods)
        {
            m_instance.Move(nperiods);
        }

        ITSDomain ITSDomain.Union(ITSDomain dom)
        {
            // The argument is converted with Create first, and a null library result is returned
            // to COM as null.
            T.TSDomain nm = m_instance.Union(Create(dom));
            if (nm == null)
                return null;
            return new TSDomain(nm);
        }

        ITSDomain ITSDomain.Intersection(ITSDomain dom)
        {
            T.TSDomain nm = m_instance.Intersection(Create(dom));
            if (nm == null)
                return null;
            return new TSDomain(nm);
        }
    }
}
