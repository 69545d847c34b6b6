using System;
using CylaTec.Design;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;
using log4net;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// TS Factory which creates and manages references.
    /// </summary>
    /// <remarks>
    /// The <see cref="CylaTec.TimeSeries.SimpleTS.Series.TSFactory"/> manages an in process cache for <see cref="CylaTec.TimeSeries.SimpleTS.Series.TS"/> 
    /// and <see cref="CylaTec.TimeSeries.SimpleTS.Series.TSCollection"/> objects.
    /// You can use it to get (if already loaded),
    /// create or query the <see cref="CylaTec.TimeSeries.SimpleTS.Series.TS"/>.  Calling Query will automatically 
    /// notify when the requested data has been returned.
    ///   
	/// The TSFactory loads the data asynchronously.  User's TS event handlers need to handle the
	/// notification that the data is loaded before it will be availible to the internal user.  If the
	/// event is not handled, or a time out callback is not specified then the <see cref="TS"/> space
	/// may not be populated.
	/// </remarks>
    [CylaTec.Design.Singleton("Instance")]
	public class TSFactory : System.IDisposable
	{
        /// <summary>
        /// Raised when a time series changes.
        /// </summary>
        public event TSUpdate TSChanged;
        /// <summary>
        /// Raised when a time series collection changes.
        /// </summary>
        public event TSCollectionUpdate TSCollectionChanged;

		#region private fields ...
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TSFactory));
		private Dictionary<string, ITSProvider> m_providers=new Dictionary<string, ITSProvider>();
        /// <summary>
        /// Static fields initialize in textual order, so LOGGER exists before this constructor
        /// runs. The constructor starts both worker threads, and their loops read g_instance and
        /// Instance.
        /// </summary>
        private static readonly TSFactory g_instance=new TSFactory();
        private bool m_close=false;
        private Dictionary<TSMoniker, WeakReference> m_collections=new Dictionary<TSMoniker, WeakReference>();
        private Dictionary<TSMoniker, WeakReference> m_ts=new Dictionary<TSMoniker, WeakReference>();
        Thread m_hCleaner=new Thread(CleanupProc);
        Thread m_hDispatcher=new Thread(EventProc);
		private bool m_useSynchronousNotifications=true;
		private Queue<TSNotification> m_snotifications=new Queue<TSNotification>();
		private Queue<TSCollectionNotification> m_cnotifications=new Queue<TSCollectionNotification>();
        public int ThreadID=0;
        #endregion

        #region Constructors
        private TSFactory() 
        {
			// Records the thread that first touched the TSFactory type. Only that thread raises
			// events inline when synchronous notifications are on; every other thread goes through
			// the queues and the dispatcher thread.
			ThreadID=Thread.CurrentThread.ManagedThreadId;
			// Background threads do not keep the process alive when the foreground threads finish.
			m_hCleaner.IsBackground=true;
			m_hDispatcher.IsBackground=true;
            m_hCleaner.Start();
            m_hDispatcher.Start();
        }
        #endregion

        #region Event Dispatcher
        internal class TSNotification
        {
            internal TS s;
            internal TSInformationType type;
            internal object sender;
		}
        private TSNotification NextTSNotification()
		{
            TSNotification notification=null;
			lock(m_snotifications)
			{
				// The item is peeked, not dequeued. It stays counted while the handlers run, so
				// producers see a non-empty queue and do not interrupt a dispatcher that is
				// already busy. EventProc dequeues it afterwards.
				if( m_snotifications.Count > 0 ) notification=m_snotifications.Peek();
			}
			return notification;
		}
		private void DequeueTSNotification()
		{
			lock(m_snotifications)
			{
				m_snotifications.Dequeue();
			}
		}
		private void AddTSNotification(TS s, TSInformationType type, object sender)
		{
			// Inline path: handlers run on the caller's thread, and any exception they throw is
			// swallowed, so a failing listener never stops a load.
			if( m_useSynchronousNotifications && this.ThreadID==Thread.CurrentThread.ManagedThreadId)
			{
				try
				{
                    if (null!=TSChanged) TSChanged(s, type, sender);
				}
				catch{}
			}
			else
			{
				bool bEvent=false;
				lock(m_snotifications)
				{
					// Only the enqueue that finds the queue empty may wake the dispatcher. Later
					// items are picked up by the running loop without another interrupt.
					bEvent=(m_snotifications.Count==0);
					TSNotification notification=new TSNotification();
					notification.s=s;
					notification.type=type;
					notification.sender=sender;
					m_snotifications.Enqueue(notification);
				}
				if( bEvent )
				{
					lock(m_cnotifications)
					{
						// If the other queue still holds items, the dispatcher is already awake
						// and will reach this item, so no interrupt is sent.
						if( m_cnotifications.Count > 0 ) bEvent=false;
					}
				}
				// Interrupt makes the dispatcher's Thread.Sleep(Timeout.Infinite) throw
				// ThreadInterruptedException. EventProc catches it and loops again.
				if( bEvent ) Instance.m_hDispatcher.Interrupt();
			}

		}
		internal class TSCollectionNotification
        {
            internal TSCollection c;
            internal TSInformationType type;
            internal object sender;
		}
		private void DequeueTSCollectionNotification()
		{
			lock(m_cnotifications)
			{
				m_cnotifications.Dequeue();
			}
		}
		private TSCollectionNotification NextTSCollectionNotification()
		{
			TSCollectionNotification notification=null;
			lock(m_cnotifications)
			{
				if( m_cnotifications.Count > 0 ) notification=m_cnotifications.Peek();
			}
			return notification;
		}
		private void AddTSCollectionNotification(TSCollection c, TSInformationType type, object sender)
		{
			// Same rule as AddTSNotification: collection events raise inline only on the recording
			// thread while synchronous mode is on.
			if( m_useSynchronousNotifications && this.ThreadID==Thread.CurrentThread.ManagedThreadId)
			{
				try
				{
                    if (null!=TSCollectionChanged) TSCollectionChanged(c, type, sender);
				}
				catch{}
			}
			else
			{
				bool bEvent=false;
				lock(m_cnotifications)
				{
					// Wake only on the empty-to-non-empty transition of this queue.
					bEvent=(m_cnotifications.Count==0);
					TSCollectionNotification notification=new TSCollectionNotification();
					notification.c=c;
					notification.type=type;
					notification.sender=sender;
					m_cnotifications.Enqueue(notification);
				}
				if( bEvent )
				{
					lock(m_snotifications)
					{
						if( m_snotifications.Count > 0 ) bEvent=false;
					}
				}
				if( bEvent ) Instance.m_hDispatcher.Interrupt();
			}
		}
        
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
            // Set before taking the lock, so IsAlive checks and the worker loops start reporting
            // closure at once.
            m_close=true;
			lock(this)
			{
                // free up the references.
                foreach (ITSProvider provider in m_providers.Values)
                    provider.Dispose();

                // Both workers are aborted rather than waited on. Each Join is capped at 100 ms so
                // Dispose cannot hang on a handler.
                m_hCleaner.Abort();
                m_hCleaner.Join(100);
                m_hDispatcher.Abort();
                m_hDispatcher.Join(100);
            }
		}
		#endregion

        #region IDisposable Event Pump
        private static void EventProc()
        {
            while (true)
            {
				try
				{
					// IsClosing is read at the top of each pass, so the loop ends after the
					// current batch of handlers.
					if( g_instance.IsClosing ) break;

					TSCollectionNotification cn=Instance.NextTSCollectionNotification();
					TSNotification n=Instance.NextTSNotification();

					// If the collection notification is before the ts notification, then process the collection notification first.
					if( null==cn && null==n )
					{
						// Nothing pending: sleep until a producer interrupts the thread.
						Thread.Sleep(Timeout.Infinite);
					}
					else
					{
						try
						{
							// Gui code will have to invoke to the correct thread to update the gui.
							if( cn!=null && g_instance.TSCollectionChanged!=null ) g_instance.TSCollectionChanged(cn.c, cn.type, cn.sender);
							if( n!=null && g_instance.TSChanged!=null ) g_instance.TSChanged(n.s, n.type, n.sender);
						}
						catch{}
						finally
						{
							// Dequeued only after the handlers ran, matching the Peek in
							// NextTSNotification and NextTSCollectionNotification; a handler that
							// throws does not keep its notification in the queue.
							if( cn!=null ) Instance.DequeueTSCollectionNotification();
							if( n!=null ) Instance.DequeueTSNotification();
						}
					}
				}
				catch(ThreadInterruptedException)
				{

				}
			}
        }
        private static void CleanupProc()
        {
			try
			{
				while (true)
				{
					if( g_instance.IsClosing ) break;
					Instance.cleanTS();
					Instance.cleanTSCollection();
                    // The caches are swept every 10 seconds. Entries whose objects were collected
                    // are dropped.
                    Thread.Sleep(10000);
				}
			}
			catch(ThreadInterruptedException)
			{

			}
		}
        #endregion
        /// <summary>
        /// Clear all in-memory caches.
        /// </summary>
        public void ClearCache()
        {
            foreach (ITSProvider provider in m_providers.Values)
                provider.ClearCache();
            // Forces a collection first, so objects that became unreachable once the provider
            // caches were cleared lose their weak targets. The sweeps below can then drop their
            // entries.
            System.GC.Collect();
            cleanTSCollection();
            cleanTS();
        }

        #region Query Methods
        /// <summary>
        /// Query for a time series and fill it.
        /// </summary>
        public bool Query(TS s, TSInformationType type)
        {
            // None asks for nothing. It reports success without even checking that a provider
            // exists.
            if (TSInformationType.None==type) return true;

            ITSProvider provider = Provider(s.Moniker.Source);
            if( provider == null ) return false;
            lock (m_ts)
            {
                // A synchronous provider is loaded inline, which also notifies. An asynchronous
                // provider is only asked to query.
                if (provider.AsyncMode == TSAsyncMode.None)
                    Load(provider, s, type);
                else
                    provider.QueryTS(s.Moniker, type);
                return true;
            }
        }
        /// <summary>
        /// Query for a time series and fill it.
        /// </summary>
        public bool Load(TS ts, TSInformationType type)
        {
            ITSProvider provider = Provider(ts.Moniker.Source);
            if (provider == null) return false;
            return Load(provider, ts, type);
        }
        private bool Load(ITSProvider provider, TS ts, TSInformationType type)
        {
            TSInformation info = new TSInformation(ts.Moniker, type);
            // When the provider fails, the series is left unchanged and no notification is raised.
            if (!provider.Get(info)) return false; // fill all
            ts.Update(info);
            // info.Type is used rather than the requested type, since the provider may return a
            // different type.
            Notify(ts, info.Type, this);
            return true;
        }
        /// <summary>
        /// Query for a time series collection.
        /// </summary>
        public bool Query(TSCollection c, TSInformationType type)
        {
			if( TSInformationType.None==type ) return true;

            ITSProvider provider = Provider(c.Moniker.Source);
            if (provider == null) return false;
            lock (m_collections)
            {
                if (provider.AsyncMode == TSAsyncMode.None)
                    Load(provider, c, type);
                else
                    provider.QueryTSCollection(c.Moniker, type);
                return true;
            }
        }
        /// <summary>
        /// Query for a time series and fill it.
        /// </summary>
        public bool Load(TSCollection c, TSInformationType type)
        {
            ITSProvider provider = Provider(c.Moniker.Source);
            if (provider == null)
                return Load(c.Elements(), type); // async not supported, just force the collection elements.
            return Load(provider, c, type);
        }
        private bool Load(ITSProvider provider, TSCollection c, TSInformationType type)
        {
            TSCollectionInformation info = new TSCollectionInformation(c.Moniker, type);
            if (!provider.Get(info)) return false; // fill all
            List<TS> s = new List<TS>();
            // c.Update fills s with the series it touched. The collection is notified first, then
            // each series with the collection as sender.
            c.Update(info, s);
            Notify(c, info.Type, this);
            foreach (TS x in s)
                Notify(x, info.Type, c);
            return true;
        }
        /// <summary>
        /// Load the udpates
        /// </summary>
        public bool Load(IList<TS> list, TSInformationType type)
        {
            // True if at least one series loaded. An empty list returns false.
            bool bLoad = false;
            foreach (TS node in list)
                if (Load(node, type))
                    bLoad = true;
            return bLoad;
        }

		/// <summary>
		/// Notification of time series changes.
		/// </summary>
		public void Notify(TS s, TSInformationType type, object sender)
		{
			AddTSNotification(s, type, sender);
		}

		/// <summary>
		/// Notification of time series changes.
		/// </summary>
		public void Notify(TSCollection s, TSInformationType type, object sender)
		{
			AddTSCollectionNotification(s, type, sender);
		}

		/// <summary>
		/// Update meta data.
		/// </summary>
		public void Update(TSInformation info)
		{
			lock(m_ts)
			{
				TS ts=GetTS(info.Moniker);
                // Information for a moniker that is not cached, or whose series was collected, is
                // discarded.
                if (null == ts) return;
				ts.Update(info);
				Notify(ts, info.Type, null);
			}
		}
		public void Update(TSCollectionInformation info)
		{
			lock(m_collections)
			{
                TSCollection c = GetTSCollection(info.Moniker);
                if (null==c) return;
				List<TS> s=new List<TS>();
				c.Update(info, s);
				Notify(c, info.Type, null);
                foreach (TS ts in s)
					Notify(ts, info.Type, c);
			}
		}
		#endregion

		/// <summary>
		/// Global TSFactory.
		/// </summary>
		public static TSFactory Instance
		{
			get{return g_instance;}
		}

        #region Create and Manage Objects
        /// <summary>
        /// Create an instance of a time series.
        /// </summary>
        /// <returns></returns>
        public TSCollection CreateTSCollection()
        {
            // create a new item and add to the dictionary
            lock (m_collections)
            {
                TSCollection c = new TSCollection();
                // Dictionary.Add throws if the moniker is already present.
                m_collections.Add(c.Moniker, new WeakReference(c));
                return c;
            }
        }
        /// <summary>
        /// Create an instance of a time series.  This will load existing elements, but not reload
        /// if already loaded.
        /// </summary>
        /// <returns></returns>
        public TSCollection CreateTSCollection(TSMoniker moniker, TSInformationType type)
        {
            lock (m_collections)
            {
                // Cache hit: the existing collection loads the requested type itself instead of
                // calling the provider here.
                TSCollection c = GetTSCollection(moniker);
                // create a new item and add to the dictionary
                if (null == c)
                {
                    ITSProvider provider = Provider(moniker.Source);
                    if (provider == null) return null;

                    TSCollectionInformation info = new TSCollectionInformation(moniker, type);
                    // On provider failure nothing is cached and null is returned.
                    if (!provider.Get(info)) return null;

                    c = new TSCollection(moniker);
                    m_collections.Add(moniker, new WeakReference(c));

                    List<TS> s = new List<TS>();
                    c.Update(info, s);

                    // Only the member series are notified here, with the new collection as sender.
                    // The collection itself is not notified.
                    foreach (TS ts in s)
                        Notify(ts, type, c);

                    return c;
                }
                else
                {
                    c.Load(type);
                    return c;
                }
            }
        }
        /// <summary>
        /// Create an instance of a time series.
        /// </summary>
        /// <returns></returns>
        public TSCollection CreateTSCollection(TSMoniker moniker, MetaData md, IList<TS> ts)
        {
            // create a new item and add to the dictionary
            lock (m_collections)
            {
                TSCollection c=null;
                WeakReference r;
                if (m_collections.TryGetValue(moniker, out r))
                {
                    c = r.Target as TSCollection;
                    if (null != c)
                    {
                        // A live entry wins: md and ts are ignored.
                        return c; // re-use the old value , treat as right set always
                    }
                    else
                    {
                        c = new TSCollection(moniker, md, ts);
                        // The entry's target was collected. The indexer replaces the dead weak
                        // reference.
                        m_collections[moniker]=new WeakReference(c);
                        return c;
                    }
                }
                else
                {
                    c = new TSCollection(moniker, md, ts);
                    m_collections.Add(c.Moniker, new WeakReference(c));
                    return c;
                }
            }
        }
        /// <summary>
        /// Retrieve the TSCollection by moniker.
        /// </summary>
        /// <returns></returns>
        public TSCollection GetTSCollection(TSMoniker moniker)
        {
            lock (m_collections)
            {
                // find and return a reference to the time series collection
                WeakReference rc;
                if (m_collections.TryGetValue(moniker, out rc))
                {
                    TSCollection c=rc.Target as TSCollection;
                    // Dead entries are pruned on lookup, in addition to the periodic sweep.
                    if (null==c) m_collections.Remove(moniker);
                    return c;
                }

                return null;
            }
        }

        /// <summary>
        /// Create an instance of a time series.
        /// </summary>
        /// <returns></returns>
        public TS CreateTS()
        {
            // create a new item and add to the dictionary
            lock (m_ts)
            {
                TS ts = new TS();
                m_ts.Add(ts.Moniker, new WeakReference(ts));
                return ts;
            }
        }
		/// <summary>
		/// Test if the TS is still alive.
		/// </summary>
        public bool IsTSAlive(TSMoniker moniker)
        {
			// Once Dispose has started, every series reports dead.
			if (m_close) return false;

            lock (m_ts)
            {
                // find and return a reference to the time series
                WeakReference rc;
                if (m_ts.TryGetValue(moniker, out rc))
                {
                    // The result can change as soon as the lock is released, because the GC may
                    // collect the target.
                    return rc.IsAlive;
                }
                return false;
            }
        }

		/// <summary>
		/// Test if the TSCollection is still alive.
		/// </summary>
		public bool IsTSCollectionAlive(TSMoniker moniker)
		{
			if (m_close) return false;

			lock (m_collections)
			{
				// find and return a reference to the time series
				WeakReference rc;
				if (m_collections.TryGetValue(moniker, out rc))
				{
					return rc.IsAlive;
				}
				return false;
			}
		}
		/// <summary>
		/// Create an instance of a time series.
		/// </summary>
		/// <returns></returns>
		public TS CreateTS(TSMoniker moniker, MetaData md, TSData d)
		{
			// create a new item and add to the dictionary
			lock (m_ts)
			{
                TS ts=null;
                WeakReference r;
                if (m_ts.TryGetValue(moniker, out r))
                {
                    ts = r.Target as TS;
                    if (null != ts)
                    {
                        return ts; // reuse
                    }
                    else
                    {
                        // The entry's target was collected, so a fresh series replaces it with the
                        // given data.
                        ts = new TS(moniker, md, d);
                        m_ts[moniker] = new WeakReference(ts);
                        return ts;
                    }
                }
                else
                {
                    ts = new TS(moniker, md, d);
                    m_ts.Add(ts.Moniker, new WeakReference(ts));
                    return ts;
                }
			}
		}
        /// <summary>
        /// create it with info.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        internal TS CreateTS(TSInformation info)
        {
            lock (m_ts)
            {
                TS ts = null;
                WeakReference r;
                if (m_ts.TryGetValue(info.Moniker, out r))
                {
                    // A dead entry yields null here and is replaced below.
                    ts = r.Target as TS;                    
                }
                if (null == ts)
                {
                    ts = new TS(info.Moniker);
                }
                ts.Update(info);
                // The indexer both inserts and overwrites, so this works whether or not an entry
                // existed.
                m_ts[ts.Moniker] = new WeakReference(ts);
                return ts;
            }
        }
        /// <summary>
        /// Create an instance of a time series and load the rest of the information.
        /// </summary>
        /// <returns></returns>
        public TS CreateTS(TSMoniker moniker, TSInformationType type)
        {
            lock (m_ts)
            {
                TS ts = GetTS(moniker);
                // create a new item and add to the dictionary
                if (null == ts)
                {
                    ts = new TS(moniker);
                    // With None, the series is cached empty and no provider is needed.
                    if (TSInformationType.None != type)
                    {
                        ITSProvider provider = Provider(moniker.Source);
                        if (provider == null) return null;

                        TSInformation info = new TSInformation(moniker, type);
                        // On provider failure the new series is not cached and null is returned.
                        if (!provider.Get(info)) return null;
                        ts.Update(info);
                    }
					// Add does not collide: GetTS either found no entry or removed the dead one.
					m_ts.Add(moniker, new WeakReference(ts));

                    return ts;
                }
                else
                {
                    // Cache hit: the existing series loads the requested type itself.
                    ts.Load(type);
                    return ts;
                }
            }
        }
        /// <summary>
        /// Retrieve the TS by moniker.
        /// </summary>
        /// <returns></returns>
        public TS GetTS(TSMoniker moniker)
        {
            lock (m_ts)
            {
                // find and return a reference to the time series
                WeakReference rc;
                if (m_ts.TryGetValue(moniker, out rc))
                {
                    TS ts=rc.Target as TS;
                    if (null == ts) m_ts.Remove(moniker);

                    return ts;
                }

                return null;
            }
        }
        #endregion

        #region Provider Registry
        /// <summary>
        /// Register a provider.
        /// </summary>
        public bool Add(ITSProvider provider)
        {
            // Add keeps the first provider for a source. Register below replaces it.
            if (m_providers.ContainsKey(provider.Source))
                return false;

            m_providers.Add(provider.Source, provider);
            return true;
        }
        /// <summary>
        /// Register a provider.
        /// </summary>
        public ITSProvider Register(string module, string providerclass)
        {
            ITSProvider provider = Singleton.Create<ITSProvider>(module, providerclass);
            if (null == provider)
            {
                StringBuilder msg = new StringBuilder();
                msg.Append("Enabled to register ").Append(module).Append(" - ").Append(providerclass);
                LOGGER.Error(msg.ToString());
                return null;
            }
            // The registry is keyed by the provider's own Source, not by module or class name.
            string source = provider.Source;
            // Assemblies are not unloadable at this time, so if we are to reload
            // we need to remove and then add again.  Since we are not leaking memory
            // we will leave a potential for leaking RCW's.  We will cleanup the RCWs as we
            // cleanup the rest of the managed resources not freed in the dispose just 
            // before destroying the TSFactory.
            if (m_providers.ContainsKey(source))
            {
                StringBuilder msg = new StringBuilder();
                msg.Append(module).Append(" - ").Append(providerclass).Append(" was already registered");
                LOGGER.Warn(msg.ToString());
                // The earlier provider is removed from the registry here but not disposed.
                m_providers.Remove(source);
            }
            m_providers.Add(source, provider);
            return provider;
        }
        /// <summary>
        /// Remove the provider from the registry.
        /// </summary>
        public void Remove(string name)
        {
            if (m_providers.ContainsKey(name))
            {
                ITSProvider provider = m_providers[name];
                provider.Dispose(); // dispose memory resource as well as RCW
                m_providers.Remove(name);
            }
        }
        /// <summary>
        /// clear the registry.
        /// </summary>
        public void Clear()
        {
            foreach (ITSProvider provider in m_providers.Values)
                provider.Dispose(); // dispose memory resource as well as RCW
            m_providers.Clear();
        }
        /// <summary>
        /// All the providers.
        /// </summary>
        public IList<string> Providers
        {
            get
            {
                List<string> list = new List<string>();
                foreach (string name in m_providers.Keys)
                    list.Add(name);
                return list;
            }
        }
        /// <summary>
        /// Find a give provider.
        /// </summary>
        public ITSProvider Provider(string source)
        {
            // Dictionary.TryGetValue throws on a null key, so null is answered before the lookup.
            if (null==source) return null;

            ITSProvider provider;
            if (m_providers.TryGetValue(source, out provider))
                return provider;
            return null;
        }
        /// <summary>
        /// Find a give provider.
        /// </summary>
        public ITSProvider Search(string classname)
        {
            foreach (ITSProvider provider in m_providers.Values)
                if (provider.GetType().FullName == classname) return provider;
            return null;
        }
        #endregion
        #region Housekeeping
        private void cleanTS()
        {
            lock (m_ts)
            {
                // The dead keys are gathered first, because changing a Dictionary during foreach
                // throws; the dictionary itself is kept, since it is also the lock.
                List<TSMoniker> ts = new List<TSMoniker>();
                foreach (KeyValuePair<TSMoniker, WeakReference> pair in m_ts)
                    if (!pair.Value.IsAlive)
                        ts.Add(pair.Key);
                foreach (TSMoniker m in ts)
                    m_ts.Remove(m);
            }
        }
        private void cleanTSCollection()
        {
            lock (m_collections)
            {
                List<TSMoniker> collections = new List<TSMoniker>();
                foreach (KeyValuePair<TSMoniker, WeakReference> pair in m_collections)
                    if (!pair.Value.IsAlive)
                        collections.Add(pair.Key);
                foreach (TSMoniker m in collections)
                    m_collections.Remove(m);
            }
        }
        #endregion

        #region Update Computation
        /// <summary>
        /// Boolean which determines if the the older information is included in the new information type.
        /// </summary>
        public static bool Encompass(TSInformationType oldtype, TSInformationType newtype)
        {
			// Example: old Data covers new Definition (true), but old Data does not cover new All
			// (false). A newtype of None, or any other value, returns true.
			switch(newtype)
			{
                case TSInformationType.All:
					return (oldtype==TSInformationType.All);
				case TSInformationType.Data:
                    return (oldtype == TSInformationType.Data || oldtype == TSInformationType.All);
				case TSInformationType.MetaData:
					return (oldtype==TSInformationType.MetaData || oldtype==TSInformationType.All);
				case TSInformationType.Definition:
					return (oldtype==TSInformationType.All || oldtype==TSInformationType.Data || oldtype==TSInformationType.Definition);
			}
			return true;
        }
        /// <summary>
        /// Union of two information types.
        /// </summary>
        public static TSInformationType Union(TSInformationType ltype, TSInformationType rtype)
        {
            // Example: Data with Definition gives Data, and MetaData with Data gives All. Any pair
            // not listed falls back to All.
            if (ltype == rtype) return ltype;
            if (ltype == TSInformationType.All || rtype == TSInformationType.All)
                return TSInformationType.All;
            if (ltype == TSInformationType.None) return rtype;
            if (rtype == TSInformationType.None) return ltype;
            if (ltype == TSInformationType.Data && rtype == TSInformationType.Definition)
                return TSInformationType.Data;
            if (ltype == TSInformationType.Definition && rtype == TSInformationType.Data)
                return TSInformationType.Data;
            
            return TSInformationType.All;
        }
        #endregion
        #region Closing
        private bool IsClosing { get { lock(this){return m_close;} } }
        #endregion
        /// <summary>
        /// Sets the true property if you want synchronous notifications.  Default is true.
		/// False means asynchronous notifications will be used.
        /// </summary>
        public bool UseSynchronousNotifications
        {
            get { return m_useSynchronousNotifications; }
            // Not locked. Each notification reads the current value, so a change affects only
            // notifications raised after it.
            set { m_useSynchronousNotifications = value; }
        }
    }
}
