using System;
using System.Collections.Generic;
using System.Threading;

namespace CylaTec.TimeSeries.SimpleTS.Series {
    /// <summary>
    /// Base for providers that answer time series queries on one background thread. Queued requests
    /// are served one at a time, and the results are pushed back through TSFactory.Instance.Update.
    /// </summary>
    public abstract class AbstractAsyncTSProvider : ITSProvider, IDisposable {
        public abstract string Source { get; }
        public abstract bool IsAvailable { get; }

        protected abstract bool Process(TSInformation item);
        protected abstract bool Process(TSCollectionInformation item);


        private bool m_closing = false;
        private LinkedList<TSInformation> m_srequests = new LinkedList<TSInformation>();
        private LinkedList<TSCollectionInformation> m_crequests = new LinkedList<TSCollectionInformation>();
        /// <summary>
        /// A single server thread per provider is created here and started in the constructor. It
        /// gets this instance as its argument.
        /// </summary>
        private Thread m_hServer = new Thread(SrvProc);
        private AutoResetEvent m_wake = new AutoResetEvent(false);

        protected AbstractAsyncTSProvider() {
            try {
                // Background, so a provider that is never disposed does not keep the process
                // alive.
                m_hServer.IsBackground = true;                    
                m_hServer.Start(this);
            }catch {}
        }

        public bool IsClosing {
            get { return m_closing; }
            set { m_closing = value; }
        }

        /// <summary>
        /// Requests for the same series id are merged: the requested information types are combined
        /// into the queued entry instead of queuing a duplicate.
        /// </summary>
        private void AddTSRequest(TSMoniker moniker, TSInformationType type) {
            lock (m_srequests) {
                foreach(TSInformation i in m_srequests) {
                    if(i.Moniker.Id == moniker.Id) {
                        i.Type = TSFactory.Union(type,i.Type);
                        return;
                    }
                }
                m_srequests.AddLast(new TSInformation(moniker,type));
                // Wakes the server from its infinite wait. The wait is only signalled when a
                // new entry is queued, not when an existing one is merged.
                m_wake.Set();
            }
        }

        private void AddTSCollectionRequest(TSMoniker moniker, TSInformationType type) {
            lock (m_crequests) {
                foreach(TSCollectionInformation i in m_crequests) {
                    // Collections are matched by moniker equality, while removal matches by Id
                    // only.
                    if(i.Moniker.Equals(moniker)) {
                        i.Type = TSFactory.Union(type,i.Type);
                        return;
                    }
                }
                m_crequests.AddLast(new TSCollectionInformation(moniker,type));
                m_wake.Set();
            }
        }

        private bool RemoveTSRequest(string id, TSInformationType type) {
            lock (m_srequests) {
                foreach (TSInformation i in m_srequests) {
                    // A queued request is removed only when the given type encompasses what it
                    // asks for, so a partial Get leaves a wider request queued. At most one entry
                    // is removed.
                    if (i.Moniker.Id == id && TSFactory.Encompass(type,i.Type)) {
                        m_srequests.Remove(i);
                        return true;
                    }
                }
            }
            return false;
        }

        private bool RemoveTSCollectionRequest(string id, TSInformationType type) {
            lock (m_crequests) {
                foreach(TSCollectionInformation i in m_crequests) {
                    if(i.Moniker.Id == id && TSFactory.Encompass(type,i.Type)) {
                        m_crequests.Remove(i);
                        return true;
                    }
                }
            }
            return false;
        }

        private TSInformation NextTSRequest(){
            lock(m_srequests) {
                if(m_srequests.Count != 0) {
                    TSInformation item = m_srequests.First.Value;
                    m_srequests.RemoveFirst();
                    return item;
                }
            }
            return null;         
        }

        private TSCollectionInformation NextTSCollectionRequest() {
            lock(m_crequests) {
                if(m_crequests.Count != 0) {
                    TSCollectionInformation item = m_crequests.First.Value;
                    m_crequests.RemoveFirst();
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Each pass takes at most one single-series and one collection request. It processes the
        /// collection first, and only if its moniker is still alive in the factory. When both
        /// queues are empty it waits until a new request is signalled.
        /// </summary>
        private static void SrvProc(object owner) {
            AbstractAsyncTSProvider that = owner as AbstractAsyncTSProvider;
            while (true) {
                try {
                    if(that.IsClosing)
                        break;
 
                    TSInformation item = that.NextTSRequest();
                    TSCollectionInformation citem = that.NextTSCollectionRequest();

                    if (citem != null && TSFactory.Instance.IsTSCollectionAlive(citem.Moniker) && that.Process(citem)) {
                        TSFactory.Instance.Update(citem);
                    }
                    if (item != null && TSFactory.Instance.IsTSAlive(item.Moniker) && that.Process(item)) {
                        TSFactory.Instance.Update(item);
                    }
                    // The IsClosing recheck avoids sleeping forever after Dispose has already set
                    // the flag.
                    if(item == null && citem == null && !that.IsClosing) {
                        that.m_wake.WaitOne();
                    }
                }catch(ThreadInterruptedException) {
                    // An interrupt that is not part of closing is ignored, so
                    // the loop continues.
                    if(that.IsClosing) break;
                }catch(Exception) {
                    if(that.IsClosing) break;
                }
            }
        }

        #region Implementation of IDisposable
        /// <summary>
        /// Disposes this object. This method stops all the current requests
        /// </summary>
        public virtual void Dispose() {
            IsClosing = true;
            // The flag alone would not stop a thread blocked in Process. The wait after Abort is
            // bounded to 100 ms, so Dispose can return before the thread ends.
            m_hServer.Abort();
            m_hServer.Join(100);
        }
        #endregion

        #region Implementation of ITSProvider
        /// <summary>
        /// Gets the synchronisation mode
        /// </summary>
        /// <value><see cref="TSAsyncMode.Once"/></value>
        public TSAsyncMode AsyncMode {
            get { return TSAsyncMode.Once; }
        }

        /// <summary>
        /// Queries for a time series collection
        /// </summary>
        /// <param name="moniker">The moniker to query.</param>
        /// <param name="type">What to query.</param>
        /// <returns>True if successful, false otherwhise.</returns>
        public bool QueryTSCollection(TSMoniker moniker, TSInformationType type) {
            if (moniker.Source != Source) return false;
            // A zero type cancels any pending request for this moniker instead of queuing one. It
            // still reports success.
            if (type == TSInformationType.None) {
                RemoveTSCollectionRequest(moniker.Id,TSInformationType.All);
            } else {
                AddTSCollectionRequest(moniker,type);
            }
            return true;
        }

        /// <summary>
        /// Gets data about a TSCollection
        /// </summary>
        /// <param name="info">The container of the result.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Get(TSCollectionInformation info) {
            // A synchronous Get drops the matching pending request so that it is not processed a
            // second time in the background.
            RemoveTSCollectionRequest(info.Moniker.Id,info.Type);
            return Process(info);
        }

        /// <summary>
        /// Gets data about a TS.
        /// </summary>
        /// <param name="info">The container of the result.</param>
        /// <returns>True if successful, false otherwhise.</returns>
        public bool Get(TSInformation info) {
            RemoveTSRequest(info.Moniker.Id,info.Type);
            return Process(info);
        }

        /// <summary>
        /// Queries for a time series.
        /// </summary>
        /// <param name="moniker">The moniker to query.</param>
        /// <param name="type">What to query.</param>
        /// <returns>True if successful, otherwhise false.</returns>
        public bool QueryTS(TSMoniker moniker, TSInformationType type) {
            if (moniker.Source != Source) return false;
            if (type == TSInformationType.None) {
                RemoveTSRequest(moniker.Id,TSInformationType.All);
            } else {
                AddTSRequest(moniker,type);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Clears the cached items held by the provider.
        /// </summary>
        public virtual void ClearCache() {}
    }
}
