using System;
using System.Collections.Generic;
using System.Threading;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Processes the items of a SAProcessing on a background thread. Processed is raised after
    /// each item (on the background thread), Completed once all the items are done; Stop ends the
    /// run after the current item, without raising Completed.
    /// </summary>
    public class SAProcessingMonitor : IDisposable
    {
        private SAProcessing m_processing;
        private Thread m_thread;
        private volatile bool m_stop;

        public event SAItemEvent Processed;
        public event SAProcessingEvent Completed;

        public SAProcessingMonitor()
        {
        }

        /// <summary>
        /// The processing used by the next Start; a run going on keeps the processing it started
        /// with.
        /// </summary>
        public SAProcessing Processing
        {
            get { return m_processing; }
            set { m_processing = value; }
        }

        public bool IsRunning
        {
            get
            {
                Thread thread = m_thread;
                return thread != null && thread.IsAlive;
            }
        }

        /// <summary>
        /// Starts a run on the current processing; does nothing when there is none or when a run
        /// is already going on.
        /// </summary>
        public void Start()
        {
            if (m_processing == null || IsRunning)
                return;
            m_stop = false;
            m_thread = new Thread(Run);
            m_thread.IsBackground = true;
            m_thread.Start(m_processing);
        }

        /// <summary>
        /// Asks the run to stop after the current item. It doesn't wait: the event handlers may
        /// be waiting for the caller's (UI) thread.
        /// </summary>
        public void Stop()
        {
            m_stop = true;
        }

        public void Close()
        {
            Stop();
            m_processing = null;
        }

        public void Dispose()
        {
            Close();
        }

        private void Run(object arg)
        {
            SAProcessing processing = (SAProcessing)arg;
            // A copy of the list, so that items replaced in the processing during the run don't
            // disturb the enumeration.
            List<SAItem> items = new List<SAItem>(processing.Items());
            foreach (SAItem item in items)
            {
                if (m_stop)
                    return;
                if (item.Status == SAItemStatus.Unprocessed)
                {
                    try
                    {
                        item.Process();
                    }
                    catch
                    {
                        item.Status = SAItemStatus.Invalid;
                    }
                }
                SAItemEvent processed = Processed;
                if (processed != null)
                    processed(item);
            }
            if (m_stop)
                return;
            SAProcessingEvent completed = Completed;
            if (completed != null)
                completed(processing);
        }
    }
}
