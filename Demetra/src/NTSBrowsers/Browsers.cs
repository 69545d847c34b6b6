/*
 * Hosts a set of time-series browsers as tabs of one tab control and re-raises their four
 * selection and processing events as its own, so a container subscribes once instead of once per
 * browser. Browsers enter and leave only through Items, a private collection that pairs each list
 * change with the matching handler wiring and tab page change. Each added browser is docked to
 * fill a new tab titled with its control text. Removal looks the tab up again by that title and
 * takes the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace NTSBrowsers {
    public partial class Browsers : UserControl {
        /// <summary>
        /// Created in the constructor after InitializeComponent, because its Add and Clear work on
        /// nTabControl1, which must already exist.
        /// </summary>
        private readonly BrowserCollection col;

        /// <summary>
        /// Each of these four events is raised whenever any hosted browser raises its own event of
        /// the same name, passing the series or collection through unchanged.
        /// </summary>
        public event TSEventUI SelectedTS;
        public event TSEventUI ProcessTS;
        public event TSCollectionEventUI SelectedTSCollection;
        public event TSCollectionEventUI ProcessTSCollection;

        public Browsers() {
            InitializeComponent();
            col = new BrowserCollection(this);
        }

        /// <summary>
        /// Keeps the list of browsers and the tab control in step: each change to the list also
        /// subscribes or unsubscribes the four forwarding handlers of the owning Browsers.
        /// </summary>
        private class BrowserCollection : ICollection<ITSBrowser> {
            private readonly Browsers browsers;
            private readonly ICollection<ITSBrowser> data;

            public BrowserCollection(Browsers browsers) {
                this.browsers = browsers;
                data = new List<ITSBrowser>();
            }

            #region ICollection<ITSBrowser> Members

            /// <summary>
            /// Adding a browser that is already present is ignored, so it never gets a second tab
            /// or a second set of handlers that would raise each event twice.
            /// </summary>
            public void Add(ITSBrowser item) {
                if (data.Contains(item))
                    return;
                data.Add(item);
                item.ProcessTS += browsers.browser_ProcessTS;
                item.ProcessTSCollection += browsers.browser_ProcessTSCollection;
                item.SelectedTS += browsers.browser_SelectedTS;
                item.SelectedTSCollection += browsers.browser_SelectedTSCollection;
                // The item is hosted as a Control, and its Text becomes the tab title.
                browsers.AddControl(item as Control);
            }

            public void Clear() {
                foreach (var item in data) {
                    item.ProcessTS -= browsers.browser_ProcessTS;
                    item.ProcessTSCollection -= browsers.browser_ProcessTSCollection;
                    item.SelectedTS -= browsers.browser_SelectedTS;
                    item.SelectedTSCollection -= browsers.browser_SelectedTSCollection;
                }
                // Handlers are removed before the references are dropped. Clearing the tabs
                // removes every page of the tab control; the dropped browsers are disposed, so
                // their trees no longer take their providers' events.
                var pages = browsers.nTabControl1.TabPages.Cast<NTabPage>().ToArray();
                browsers.nTabControl1.TabPages.Clear();
                foreach (var page in pages) page.Dispose();
                data.Clear();
            }

            /// <summary>
            /// Returns false with no change when the item is not in the list; otherwise the
            /// handlers are detached before the tab is looked up.
            /// </summary>
            public bool Remove(ITSBrowser item) {
                if (!data.Contains(item))
                    return false;
                item.ProcessTS -= browsers.browser_ProcessTS;
                item.ProcessTSCollection -= browsers.browser_ProcessTSCollection;
                item.SelectedTS -= browsers.browser_SelectedTS;
                item.SelectedTSCollection -= browsers.browser_SelectedTSCollection;
                // The tab is found by matching its title to the control's Text, the same text
                // AddControl copied onto it.
                var tab = browsers.nTabControl1.TabPages.Cast<NTabPage>().FirstOrDefault(o => o.Text.Equals((item as Control).Text));
                if (tab == null)
                    return false;
                browsers.nTabControl1.TabPages.Remove(tab);
                // The result is that of removing the item from the inner list.
                return data.Remove(item);
            }

            public bool Contains(ITSBrowser item) {
                return data.Contains(item);
            }

            public void CopyTo(ITSBrowser[] array, int arrayIndex) {
                data.CopyTo(array, arrayIndex);
            }

            public int Count {
                get { return data.Count; }
            }

            public bool IsReadOnly {
                // Mirrors the inner List, which is writable.
                get { return data.IsReadOnly; }
            }

            #endregion

            #region IEnumerable<ITSBrowser> Members

            public IEnumerator<ITSBrowser> GetEnumerator() {
                return data.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Exposed only as ICollection so every change goes through BrowserCollection; adding an
        /// item here is what creates its tab.
        /// </summary>
        public ICollection<ITSBrowser> Items { get { return col; } }

        /// <summary>
        /// The control is docked to fill a new tab page that is appended, so tab order follows the
        /// order of adding.
        /// </summary>
        private void AddControl(Control control) {
            control.Dock = DockStyle.Fill;
            var tab = new NTabPage();
            tab.Text = control.Text;
            tab.Controls.Add(control);
            nTabControl1.TabPages.Add(tab);
        }

        /// <summary>
        /// Each forwarder checks for subscribers before invoking, because raising an event with
        /// none attached would throw a NullReferenceException.
        /// </summary>
        void browser_SelectedTSCollection(TSCollection tscollection) {
            if (SelectedTSCollection != null)
                SelectedTSCollection(tscollection);
        }

        void browser_SelectedTS(TS ts) {
            if (SelectedTS != null)
                SelectedTS(ts);
        }

        void browser_ProcessTSCollection(TSCollection tscollection) {
            if (ProcessTSCollection != null)
                ProcessTSCollection(tscollection);
        }

        void browser_ProcessTS(TS ts) {
            if (ProcessTS != null)
                ProcessTS(ts);
        }
    }
}
