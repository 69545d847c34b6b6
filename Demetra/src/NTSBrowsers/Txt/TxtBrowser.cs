/*
 * Wraps a shared TSTree in a user control with a toolbar, so text-file series can be browsed and
 * opened. The Open command asks for a file, Load turns it into a read-only workspace holding one
 * collection, and the tree is set to show that workspace. The tree's four events are raised again
 * through this control's own events, so hosts subscribe here rather than to the tree. Provider and
 * Properties both go to the TxtProvider instance, and setting a new configuration replaces the
 * tree's workspace with an empty one.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Nevron.UI.WinForm.Controls;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace NTSBrowsers.Txt
{
    /// <summary>
    /// Browser over text-file series from the shared text provider. It forwards the tree's
    /// selection and process events to its own subscribers.
    /// </summary>
    public class TxtBrowser : System.Windows.Forms.UserControl, ITSBrowser
    {
        private System.ComponentModel.IContainer components;
        private NToolbar nToolbar1;
        private NCommand nOpen;
        private NCommand nOptions;
        /// <summary>
        /// One dialog is reused for every Open click; nOpen_Click resets its folder and name
        /// pattern each time, so an earlier choice does not carry over.
        /// </summary>
        private OpenFileDialog openFileDialog;
        private TSTree tsTree;

        protected override void Dispose( bool disposing )
        {
            // The designer container is released only on an explicit Dispose; the finalizer path
            // only reaches the base class.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
            this.nOpen = new Nevron.UI.WinForm.Controls.NCommand();
            this.nOptions = new Nevron.UI.WinForm.Controls.NCommand();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tsTree = new PrileRix.TSTree();
            this.SuspendLayout();
            // 
            // nToolbar1
            // 
            this.nToolbar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
                                                                                            this.nOpen,
                                                                                            this.nOptions});
            this.nToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nToolbar1.HasGripper = false;
            this.nToolbar1.Location = new System.Drawing.Point(0, 0);
            this.nToolbar1.Name = "nToolbar1";
            this.nToolbar1.Size = new System.Drawing.Size(48, 26);
            this.nToolbar1.Text = "nToolbar1";
            // 
            // nOpen
            // 
            this.nOpen.Properties.ImageInfo.Image = Demetra.Properties.Resources.add;
            this.nOpen.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.ImageAndText;
            this.nOpen.Properties.Text = "Open";
            this.nOpen.Properties.TooltipText = "Open";
            this.nOpen.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nOpen_Click);
            // 
            // nOptions
            // 
            this.nOptions.Enabled = false;
            this.nOptions.Properties.ImageInfo.Image = Demetra.Properties.Resources.gear;
            this.nOptions.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.ImageAndText;
            this.nOptions.Properties.Text = "Options...";
            this.nOptions.Properties.TooltipText = "Options";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "xml";
            this.openFileDialog.FileName = "openFileDialog";
            this.openFileDialog.Filter = "xml files|*.xml|All files|*.*";
            // 
            // tsTree
            // 
            this.tsTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsTree.Location = new System.Drawing.Point(0, 26);
            this.tsTree.Name = "tsTree";
            this.tsTree.Size = new System.Drawing.Size(290, 312);
            this.tsTree.TabIndex = 5;
            this.tsTree.ProcessTSCollection += new PrileRix.TSCollectionEventUI(this.tsTree_ProcessTSCollection);
            this.tsTree.SelectedTS += new PrileRix.TSEventUI(this.tsTree_SelectedTS);
            this.tsTree.ProcessTS += new PrileRix.TSEventUI(this.tsTree_ProcessTS);
            this.tsTree.SelectedTSCollection += new PrileRix.TSCollectionEventUI(this.tsTree_SelectedTSCollection);
            // 
            // TxtBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tsTree);
            this.Controls.Add(this.nToolbar1);
            this.Name = "TxtBrowser";
            this.Size = new System.Drawing.Size(290, 338);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion     

        public TxtBrowser()
        {
            InitializeComponent();

            this.Text = "Txt";
        }

        #region ITSBrowser Members

        /// <summary>
        /// These field-like events stay null until something subscribes, which is why each
        /// forwarder below checks before raising.
        /// </summary>
        public event TSEventUI SelectedTS;
        public event TSEventUI ProcessTS;
        public event TSCollectionEventUI SelectedTSCollection;
        public event TSCollectionEventUI ProcessTSCollection;

        public CylaTec.TimeSeries.SimpleTS.Series.ITSProvider Provider
        {
            get
            {
                // Every instance returns the same provider singleton.
                return CylaTec.Txt.TxtProvider.Instance;
            }
        }

        /// <summary>
        /// Browsable(false) keeps this property out of designer and property grid listings.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public object Properties
        {
            get
            {
                return CylaTec.Txt.TxtProvider.Instance.Configuration;
            }
            set
            {
                // Values of any other type are ignored. Accepting a configuration resets the tree
                // to an empty workspace, so opened files have to be opened again.
                if (value is CylaTec.Txt.TxtProviderConfiguration)
                {
                    CylaTec.Txt.TxtProvider.Instance.Configuration = value as CylaTec.Txt.TxtProviderConfiguration;
                    tsTree.Set(new TSWorkspace(), true);
                }
            }
        }

        #endregion
        #region IControl Members

        [System.ComponentModel.Browsable(false)]
        public System.Windows.Forms.Control Frame
        {
            get
            {
                return this;
            }
        }

        public Control Presentation
        {
            get
            {
                return tsTree;
            }
        }

        #endregion

        private void nOpen_Click(object sender, CommandEventArgs e)
        {
            // The dialog starts in the provider's folder and uses *.txt as the initial name
            // pattern.
            openFileDialog.InitialDirectory = CylaTec.Txt.TxtProvider.Instance.Folder;
            openFileDialog.FileName = "*.txt";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = openFileDialog.FileName;
                TSWorkspace ws = Load(file);
                if (ws != null)
                {
                    // The opened file's workspace replaces whatever the tree was showing.
                    tsTree.Set(ws, true);
                }
                else
                    MessageBox.Show("Unable to load " + file, "Demetra+", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// A file under the provider folder is named relative to it. With folder "C:\data" and file
        /// "C:\data\a.txt", the moniker gets "a.txt"; the separator is skipped. The prefix test
        /// is exact and case-sensitive.
        /// </summary>
        private TSWorkspace Load(string file)
        {
            string folder = CylaTec.Txt.TxtProvider.Instance.Folder;
            // With no folder configured, the full path is kept as the moniker name.
            if (folder != null)
            {
                string prefix = folder;
                // A separator is appended unless one is already there, so "C:\data" and "C:\data\"
                // both give the prefix "C:\data\".
                if (!prefix.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !prefix.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                    prefix += System.IO.Path.DirectorySeparatorChar;
                // Because the prefix ends with a separator, "C:\database\x.txt" is not cut under
                // folder "C:\data". A path no longer than the prefix also stays whole.
                if (prefix.Length < file.Length && file.Substring(0, prefix.Length) == prefix)
                {
                    file = file.Substring(prefix.Length);
                }
            }

            // The moniker pairs the provider's source with the relative name, or with the full
            // path when the file lies outside the folder.
            TSMoniker m = new TSMoniker(Provider.Source, file);

            TSWorkspace ws = new TSWorkspace();
            // The collection is requested with Data, so series values are loaded, not only a
            // summary.
            ws.Add(TSFactory.Instance.CreateTSCollection(m, TSInformationType.Data));
            // The workspace takes the same name as the moniker, relative when the prefix was
            // stripped.
            ws.Name = file;
            // The workspace is marked read-only and not dirty.
            ws.IsReadOnly = true;
            ws.IsDirty = false;
            return ws;
        }

        private void tsTree_ProcessTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
        {
            // With no subscriber the event is dropped; the same holds for the other forwarders.
            if (ProcessTS != null)
                ProcessTS(ts);
        }

        private void tsTree_ProcessTSCollection(TSCollection tscollection)
        {
            if (ProcessTSCollection != null)
                ProcessTSCollection(tscollection);
        }

        /// <summary>
        /// Selection events are passed on unchanged, with the same argument the tree gave.
        /// </summary>
        private void tsTree_SelectedTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
        {
            if (SelectedTS != null)
                SelectedTS(ts);
        }

        private void tsTree_SelectedTSCollection(TSCollection tscollection)
        {
            if (SelectedTSCollection != null)
                SelectedTSCollection(tscollection);
        }

    }
}
