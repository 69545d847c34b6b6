/*
 * A user control that lets the user pick a text-provider file and shows its series in a TSTree.
 * Opening a file builds a read-only workspace holding one collection, whose moniker pairs the
 * provider's source with the file name, made relative to the provider folder when the file lies
 * beneath it. The tree's selection and processing events are relayed unchanged to this control's
 * own events. Replacing the provider configuration through Properties empties the tree. Provider
 * state lives in the TxtProvider singleton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using log4net;

using CylaTec;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Txt;
using CylaTec.TSEvents;

using PrileRix;

using Nevron.UI.WinForm.Controls;

namespace NTSBrowsers.Txt
{
    public partial class TxtBrowser : UserControl, ITSBrowser
    {
        #region events
        /// <summary>
        /// Each event keeps its handlers in a private delegate field that is combined and removed
        /// by hand, so the forwarding methods below can test the field for null before invoking it.
        /// </summary>
        private TSEventUI _onSelectedTS;
        public event TSEventUI SelectedTS
        {
            add { _onSelectedTS = (TSEventUI)Delegate.Combine(_onSelectedTS, value); }
            remove { _onSelectedTS = (TSEventUI)Delegate.Remove(_onSelectedTS, value); }
        }

        private TSEventUI _onProcessTS;
        public event TSEventUI ProcessTS
        {
            add { _onProcessTS = (TSEventUI)Delegate.Combine(_onProcessTS, value); }
            remove { _onProcessTS = (TSEventUI)Delegate.Remove(_onProcessTS, value); }
        }

        private TSCollectionEventUI _onSelectedTSCollection;
        public event TSCollectionEventUI SelectedTSCollection
        {
            add { _onSelectedTSCollection = (TSCollectionEventUI)Delegate.Combine(_onSelectedTSCollection, value); }
            remove { _onSelectedTSCollection = (TSCollectionEventUI)Delegate.Remove(_onSelectedTSCollection, value); }
        }

        private TSCollectionEventUI _onProcessTSCollection;
        public event TSCollectionEventUI ProcessTSCollection
        {
            add { _onProcessTSCollection = (TSCollectionEventUI)Delegate.Combine(_onProcessTSCollection, value); }
            remove { _onProcessTSCollection = (TSCollectionEventUI)Delegate.Remove(_onProcessTSCollection, value); }
        }
        #endregion

        public TxtBrowser()
        {
            InitializeComponent();
            Text = "Txt";
        }

        #region ITSBrowser Members

        /// <summary>
        /// Provider and Properties both read the process-wide TxtProvider singleton, so changes
        /// made here are seen by every other user of that instance.
        /// </summary>
        public ITSProvider Provider
        {
            get { return CylaTec.Txt.TxtProvider.Instance; }
        }

        [Browsable(false)]
        public object Properties
        {
            get
            {
                return TxtProvider.Instance.Configuration;
            }
            // A value of any other type, null included, is ignored. A new configuration resets the
            // tree to an empty workspace, so series opened under the previous configuration are no
            // longer shown.
            set
            {
                TxtProviderConfiguration configuration = value as TxtProviderConfiguration;
                if (configuration != null)
                {
                    TxtProvider.Instance.Configuration = configuration;
                    tsTree.Set(new TSWorkspace(), true);
                }
            }
        }

        #endregion


        [Browsable(false)]
        public Control Frame
        {
            get { return this; }
        }

        public Control Presentation
        {
            get { return tsTree; }
        }

        #region Events reactions

        /// <summary>
        /// The dialog opens in the provider folder; after OK the chosen path goes through Load, and
        /// the resulting workspace replaces the tree's content.
        /// </summary>
        private void nOpen_Click(object sender, CommandEventArgs e)
        {
            openFileDialog.InitialDirectory = TxtProvider.Instance.Folder;
            openFileDialog.FileName = "*.txt";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string filename = openFileDialog.FileName;
                TSWorkspace workspace = Load(filename);
                if (workspace != null)
                {
                    tsTree.Set(workspace, true);
                }
                else
                {
                    MessageBox.Show("Unable to load " + filename, "Demetra+", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Turns the chosen path into a name relative to the provider folder, e.g. folder "C:\data"
        /// and "C:\data\q\a.txt" give "q\a.txt". The separator after the folder is dropped too.
        /// </summary>
        private TSWorkspace Load(string file)
        {
            string folder = TxtProvider.Instance.Folder;
            // Appending a separator makes the prefix test match whole folder names only: "C:\data"
            // becomes "C:\data\", which does not match "C:\database\x.txt". A null folder skips
            // all stripping and keeps the full path.
            if (folder != null && !folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !folder.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                folder += System.IO.Path.DirectorySeparatorChar;
            if (folder != null && folder.Length < file.Length)
            {
                // The comparison is ordinal and case-sensitive, so a path that differs from the
                // folder only in letter case stays absolute; the strict length test leaves a path
                // equal to the folder untouched.
                if (file.Substring(0, folder.Length) == folder)
                {
                    file = file.Substring(folder.Length);
                }
            }
            TSMoniker moniker = new TSMoniker(Provider.Source, file);
            TSWorkspace workspace = new TSWorkspace();
            // The collection is requested with names, metadata and data; the workspace is then
            // named after the resulting file name and marked read-only and not dirty.
            workspace.Add(TSFactory.Instance.CreateTSCollection(moniker,
                TSInformationType.Name | TSInformationType.MetaData | TSInformationType.Data));
            workspace.Name = file;
            workspace.IsReadOnly = true;
            workspace.IsDirty = false;
            return workspace;
        }

        /// <summary>
        /// The four handlers below forward tree events to this control's subscribers and do nothing
        /// when none is attached.
        /// </summary>
        private void tsTree_ProcessTS(TS ts)
        {
            if (_onProcessTS != null)
            {
                _onProcessTS(ts);
            }
        }

        private void tsTree_ProcessTSCollection(TSCollection tscollection)
        {
            if (_onProcessTSCollection != null)
            {
                _onProcessTSCollection(tscollection);
            }
        }

        private void tsTree_SelectedTS(TS ts)
        {
            if (_onSelectedTS != null)
            {
                _onSelectedTS(ts);
            }
        }

        private void tsTree_SelectedTSCollection(TSCollection tscollection)
        {
            if (_onSelectedTSCollection != null)
            {
                _onSelectedTSCollection(tscollection);
            }
        }

        #endregion
    }
}
