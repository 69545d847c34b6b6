using System;
using System.Text;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// Base class for documents built on a time series.
    /// </summary>
    public abstract class AbstractTSDocument : ITSDocument, ICloneable, IDisposable
    {
        private TS m_ts;
        private string m_Name;
        private bool m_locked;

        /// <summary>
        /// Raised when the document changes.
        /// </summary>
        public event TSDocumentChanged Changed;

        /// <summary>
        /// Clears the results.
        /// </summary>
        /// <param name="spec">Name of the method.</param>
        public abstract void ClearResults(string spec);

        /// <summary>
        /// Clones this document.
        /// </summary>
        /// <returns>Cloned document.</returns>
        public abstract object Clone();

        /// <summary>
        /// Stops listening to the changes of the series.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribes from the factory's shared event. Without this, the static event keeps a
            // reference to the document and goes on calling TSDataChanged after the document is
            // discarded.
            TSFactory.Instance.TSChanged -= new TSUpdate(TSDataChanged);
        }

        /// <summary>
        /// Creates a default instance.
        /// </summary>
        protected AbstractTSDocument()
        {
            // Every instance subscribes to the shared factory event, and only Dispose removes the
            // subscription.
            TSFactory.Instance.TSChanged += new TSUpdate(TSDataChanged);
        }

        /// <summary>
        /// Creates a copy of a document.
        /// </summary>
        /// <param name="doc">Document to copy.</param>
        protected AbstractTSDocument(AbstractTSDocument doc)
        {
            // The copy holds the same series object as the source, so the reference check in
            // TSDataChanged matches it for both documents.
            m_ts = doc.m_ts;
            TSFactory.Instance.TSChanged += new TSUpdate(TSDataChanged);
        }

        /// <summary>
        /// The name of the document.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                if (value != m_Name)
                {
                    m_Name = value;
                    if (Changed != null)
                    {
                        Changed(this, TSDocumentEvent.Name, null);
                    }
                }
            }
        }

        /// <summary>
        /// The name of the document followed by the name of the series.
        /// </summary>
        public string FullName
        {
            get
            {
                // Without a series name only the document name is returned; otherwise the result
                // looks like "X13 [2] - name".
                if (m_ts == null || m_ts.Moniker.Name == null || m_ts.Moniker.Name.Length == 0)
                {
                    return m_Name;
                }
                StringBuilder buff = new StringBuilder();
                buff.Append(m_Name).Append(" - ").Append(m_ts.Moniker.Name);
                return buff.ToString();
            }
        }

        /// <summary>
        /// Notifies a change of the document.
        /// </summary>
        /// <param name="ev">Kind of change.</param>
        /// <param name="details">Details of the change.</param>
        protected virtual void Notify(TSDocumentEvent ev, object details)
        {
            if (Changed != null)
            {
                Changed(this, ev, details);
            }
        }

        /// <summary>
        /// Whether the series of the document can be replaced or not.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return m_locked;
            }
            set
            {
                m_locked = value;
            }
        }

        /// <summary>
        /// The time series of the document.
        /// </summary>
        public TS TS
        {
            get
            {
                return m_ts;
            }
            set
            {
                SetTS(value, true);
            }
        }

        /// <summary>
        /// Sets the time series.
        /// </summary>
        /// <param name="s">Time series.</param>
        /// <param name="notify">Whether to notify changes or not.</param>
        /// <returns>true if the series has changed.</returns>
        protected bool SetTS(TS s, bool notify)
        {
            if (m_ts != null)
            {
                // Passing the same series again, or any series while locked, changes nothing and
                // keeps the results. A null current series is always replaced, even when the
                // document is locked.
                if (m_ts == s || m_locked)
                {
                    return false;
                }
            }
            m_ts = s;
            // Results are cleared before listeners are notified, so no listener can read results
            // that belong to the previous series.
            ClearResults(null);
            if (notify)
            {
                Notify(TSDocumentEvent.Data, null);
            }
            return true;
        }

        private void TSDataChanged(TS s, TSInformationType type, object source)
        {
            // Only the exact series object triggers a notification, and metadata-only updates are
            // ignored.
            if (s == m_ts && type != TSInformationType.MetaData)
            {
                Notify(TSDocumentEvent.Data, null);
            }
        }
    }
}
