using System;
using System.Collections.Generic;
using System.Threading;
using CylaTec.TimeSeries.SimpleTS.Series;
using log4net;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Sends queued items to one output on a background thread: Started is raised before the
    /// output is started, Processing after each item, Finished once the output is ended. Items
    /// whose processing fails are skipped and, like an output that fails to start or end, logged.
    /// </summary>
    public class SAOutputMonitor : IDisposable
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(SAOutputMonitor));
        private readonly ISAOutputInstance m_factory;
        private readonly Queue<SAItem> m_items = new Queue<SAItem>();
        private TSMoniker m_moniker;
        private Thread m_thread;
        private volatile bool m_stop;

        public event SAOutputEvent Started;
        public event SAOutputEvent Processing;
        public event SAOutputEvent Finished;

        public SAOutputMonitor(ISAOutputInstance factory)
        {
            m_factory = factory;
        }

        public ISAOutputInstance Factory
        {
            get { return m_factory; }
        }

        /// <summary>
        /// Moniker of the processing, passed to the output's Start and End.
        /// </summary>
        public TSMoniker Moniker
        {
            get { return m_moniker; }
            set { m_moniker = value; }
        }

        public void Add(SAItem item)
        {
            lock (m_items)
                m_items.Enqueue(item);
        }

        public int RemainingItemsCount
        {
            get
            {
                lock (m_items)
                    return m_items.Count;
            }
        }

        /// <summary>
        /// Starts sending the queued items; does nothing when a run is going on.
        /// </summary>
        public void Run()
        {
            Thread thread = m_thread;
            if (thread != null && thread.IsAlive)
                return;
            m_stop = false;
            m_thread = new Thread(Execute);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        /// <summary>
        /// Stops the run after the current item and drops the remaining items. It doesn't wait:
        /// the event handlers may be waiting for the caller's (UI) thread.
        /// </summary>
        public void Close()
        {
            m_stop = true;
            lock (m_items)
                m_items.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        private void Raise(SAOutputEvent e)
        {
            if (e != null)
                e(m_factory, this);
        }

        private void Execute()
        {
            Raise(Started);
            try
            {
                m_factory.Start(m_moniker);
            }
            catch (Exception ex)
            {
                LOGGER.Error(ex);
            }
            while (!m_stop)
            {
                SAItem item;
                lock (m_items)
                {
                    if (m_items.Count == 0)
                        break;
                    item = m_items.Peek();
                }
                try
                {
                    ISeasonalAdjustment rslts = SAManager.Instance.Result(item);
                    if (rslts != null)
                        m_factory.Process(item.Series, item.EstimationSpecification, rslts);
                }
                catch (Exception ex)
                {
                    LOGGER.Error(ex);
                }
                lock (m_items)
                {
                    if (m_items.Count > 0)
                        m_items.Dequeue();
                }
                Raise(Processing);
            }
            try
            {
                m_factory.End(m_moniker);
            }
            catch (Exception ex)
            {
                LOGGER.Error(ex);
            }
            Raise(Finished);
        }
    }
}
