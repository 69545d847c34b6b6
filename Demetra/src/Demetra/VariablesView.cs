/*
 * A Windows Forms control that shows the time-series variables held by a TSVariableManager as rows
 * in a details list view, with name, description, type, frequency, start and end columns. Series
 * come in by drag-and-drop, clipboard paste or the context menu, and each one is stored as a
 * dynamic provider (its moniker has a source) or a static provider (its data, with no source).
 * After adding or removing, the list is rebuilt from the manager. Each row keeps its provider in
 * Tag, and FromTSVariable turns that provider back into a TS for copying, dragging out or
 * charting. While a drag started here is running, m_internal makes the list refuse drops onto
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows;
using System.Drawing;
using System.Text;

using CylaTec;
using CylaTec.Design;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

using NPrileRix;
using Nevron.UI.WinForm.Controls;

namespace Demetra
{
    public class VariablesView : UserControl
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Columns are added in the order Name, Description, Type, Freq., Start, End, and rows fill
        /// their sub-items in that order. DisplayIndex only moves Description to the last visible
        /// position; it does not change which sub-item feeds which column.
        /// </summary>
        private void InitializeComponent()
        {
            this.nList = new NListView();
            this.nameHeader = new System.Windows.Forms.ColumnHeader();
            this.descHeader = new System.Windows.Forms.ColumnHeader();
            this.typeHeader = new System.Windows.Forms.ColumnHeader();
            this.freqHeader = new System.Windows.Forms.ColumnHeader();
            this.startHeader = new System.Windows.Forms.ColumnHeader();
            this.endHeader = new System.Windows.Forms.ColumnHeader();

            this.SuspendLayout();
            this.nList.AllowDrop = true;
            this.nList.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.nList.BackColor = Color.FromArgb(245, 245, 245);
            this.nList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
				{
					this.nameHeader,
					this.descHeader,
					this.typeHeader,
					this.freqHeader,
					this.startHeader,
					this.endHeader
				});
            this.nList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nList.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.nList.LabelEdit = true;
            this.nList.Location = new System.Drawing.Point(0, 0);
            this.nList.Name = "nList";
            this.nList.Size = new System.Drawing.Size(379, 280);
            this.nList.TabIndex = 0;
            this.nList.UseCompatibleStateImageBehavior = false;
            this.nList.View = System.Windows.Forms.View.Details;
            this.nList.AfterLabelEdit += new LabelEditEventHandler(nList_AfterLabelEdit);
            this.nList.DoubleClick += new System.EventHandler(this.nList_DoubleClick);
            this.nList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nList_MouseUp);
            this.nList.DragDrop += new DragEventHandler(this.nList_DragDrop);
            this.nList.DragEnter += new DragEventHandler(this.nList_DragEnter);
            this.nList.BeforeLabelEdit += new LabelEditEventHandler(this.nList_BeforeLabelEdit);
            this.nList.KeyDown += new KeyEventHandler(this.nList_KeyDown);
            this.nList.ItemDrag += new ItemDragEventHandler(this.nList_ItemDrag);
            this.nList.DragOver += new DragEventHandler(this.nList_DragOver);
            this.nameHeader.Text = "Name";
            this.descHeader.DisplayIndex = 5;
            this.descHeader.Text = "Description";
            this.descHeader.Width = 120;
            this.typeHeader.DisplayIndex = 1;
            this.typeHeader.Text = "Type";
            this.freqHeader.DisplayIndex = 2;
            this.freqHeader.Text = "Freq.";
            this.startHeader.DisplayIndex = 3;
            this.startHeader.Text = "Start";
            this.endHeader.DisplayIndex = 4;
            this.endHeader.Text = "End";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nList);
            this.Name = "VariablesView";
            this.Size = new System.Drawing.Size(379, 280);
            this.Load += new System.EventHandler(this.VariablesView_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// InitCommands does not use m_variables, so it can run before the manager is stored.
        /// ShowVariables first runs on Load, after this constructor has finished.
        /// </summary>
        public VariablesView(TSVariableManager mgr)
        {
            this.InitializeComponent();
            this.InitCommands();
            this.m_variables = mgr;
        }

        /// <summary>
        /// Creates the six menu commands, each a thin wrapper over a public operation of this
        /// control. They are shared with any host through CommandContexts.
        /// </summary>
        void InitCommands()
        {
            this.m_copy = new NCommandContext();
            this.m_copy.Properties.Text = "&Copy";
            this.m_copy.Executed += delegate(object sender, CommandContextEventArgs e)
            {
                this.CopySelection();
            };

            this.m_remove = new NCommandContext();
            this.m_remove.Properties.Text = "&Remove";
            this.m_remove.Executed += delegate(object sender, CommandContextEventArgs e)
            {
                this.DeleteSelection();
            };

            this.m_paste = new NCommandContext();
            this.m_paste.Properties.Text = "&Paste";
            this.m_paste.Executed += delegate(object sender, CommandContextEventArgs e)
            {
                this.Add(Clipboard.GetDataObject());
            };

            // BeginGroup makes the menu start a new group here, setting the bulk commands apart
            // from the selection commands.
            this.m_copyall = new NCommandContext();
            this.m_copyall.Properties.BeginGroup = true;
            this.m_copyall.Properties.Text = "Copy &all";

            this.m_copyall.Executed += delegate(object sender, CommandContextEventArgs e)
            {
                this.CopyAll();
            };

            this.m_removeall = new NCommandContext();
            this.m_removeall.Properties.Text = "Remove al&l";
            this.m_removeall.Executed += delegate(object sender, CommandContextEventArgs e)
            {
                this.Clear();
            };

            this.m_show = new NCommandContext();
            this.m_show.Properties.Text = "&Show";
            this.m_show.Properties.BeginGroup = true;
            this.m_show.Executed += delegate(object sender, CommandContextEventArgs e)
            {
                this.ShowSelection();
            };

            this.m_menu = new NContextMenu();
            NevronHelper.AddContext(this.m_menu.Commands, this.m_copy, new NCommandContext[]
                                              {
                                                  this.m_remove,
                                                  this.m_paste,
                                                  this.m_copyall,
                                                  this.m_removeall,
                                                  this.m_show
                                              });
            // Refreshes enabled states each time the menu opens, so they match the selection and
            // clipboard at that moment.
            this.m_menu.Showing += delegate { UpdateCommands(); };
        }

        /// <summary>
        /// Builds a new array on each call, but it holds the same six command instances, so
        /// UpdateCommands also affects them wherever a host has placed them.
        /// </summary>
        public NCommandContext[] CommandContexts
        {
            get { return new NCommandContext[] {m_copy, m_remove, m_paste, m_copyall,m_removeall, m_show}; }
        }

        /// <summary>
        /// Copy, remove and show need at least one selected row. Paste is enabled whenever the
        /// clipboard holds any data object, even if it contains no series. Copy all and remove all
        /// are never disabled here.
        /// </summary>
        public void UpdateCommands()
        {
            bool selB = (this.nList.SelectedItems.Count > 0);
            this.m_remove.SetEnabled(selB);
            this.m_copy.SetEnabled(selB);
            this.m_show.SetEnabled(selB);
            this.m_paste.SetEnabled(!(Clipboard.GetDataObject() == null));
        }

        public TSVariableManager Variables
        {
            get { return this.m_variables; }
        }

        private void nList_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
        }

        /// <summary>
        /// e.Label is null when the user cancels the edit. The manager's indexer maps a provider
        /// back to its current name, so an unchanged name returns early. When Set throws a
        /// BaseException, its message is shown and CancelEdit puts the old text back. On success
        /// the row keeps the new text and the list is not rebuilt.
        /// </summary>
        private void nList_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            ITSVariableProvider var = this.nList.Items[e.Item].Tag as ITSVariableProvider;
            if (var != null && e.Label != null)
            {
                string old = this.m_variables[var];
                if (old == e.Label)
                    return;
                try
                {
                    this.m_variables.Set(e.Label, var);
                }
                catch (BaseException ex)
                {
                    MessageBox.Show(ex.Message);
                    e.CancelEdit = true;
                }
            }
        }

        /// <summary>
        /// A dynamic provider is recreated through the factory from its moniker, asking for all
        /// information. Any other provider gets a moniker built only from its description, plus the
        /// data from Make. The result is null for a null provider or when Make returns null.
        /// </summary>
        public TS FromTSVariable(ITSVariableProvider provider)
        {
            if (provider == null)
                return null;
            DynamicTSVariableProvider dyn = provider as DynamicTSVariableProvider;
            if (dyn != null)
                return TSFactory.Instance.CreateTS(dyn.Moniker, TSInformationType.All);
            TSMoniker moniker = new TSMoniker(null, null, provider.Description);
            TSData tsdata = provider.Make();
            return tsdata != null ? TSFactory.Instance.CreateTS(moniker, (MetaData)null, tsdata) : null;
        }

        private void nList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            ListViewItem item = e.Item as ListViewItem;
            if (item == null)
                return;
            TS ts = this.FromTSVariable(item.Tag as ITSVariableProvider);
            if (ts != null)
            {
                // The flag stays true only around the drag call, so the DragEnter, DragOver and
                // DragDrop handlers on this list refuse a drag that began here.
                this.m_internal = true;
                TSCollectionDataObject.DoDragDrop(this, ts);
                this.m_internal = false;
            }
        }

        private void nList_DragDrop(object sender, DragEventArgs e)
        {
            if (this.m_internal)
                return;
            this.Add(e.Data);
        }

        /// <summary>
        /// Each incoming series that is not already present as a dynamic variable gets a name from
        /// NextName. A series with a source becomes dynamic. One without a source becomes static
        /// only if it has data and no missing values; otherwise its name is collected as invalid.
        /// For example, pasting three series (one with a source, one complete without a source, one
        /// with gaps) adds two variables, rebuilds the list once and reports the third name.
        /// </summary>
        public void Add(IDataObject obj)
        {
            bool added = false;
            TSCollection collection = TSCollectionFormatters.Instance.Create(obj);
            List<string> invalid = new List<string>();

            if (collection != null)
            {
                foreach (TS ts in collection)
                {
                    if (!Contains(ts.Moniker))
                    {
                        string name = this.m_variables.NextName();
                        ITSVariableProvider var = null;
                        if (ts.Moniker.Source != null)
                            var = new DynamicTSVariableProvider(ts.Moniker, ts.TSData);
                        else if (ts.TSData == null || ts.TSData.Values.HasMissingValues)
                            invalid.Add(ts.Moniker.Name);
                        else
                        {
                            var =
                                new StaticTSVariableProvider(ts.TSData);
                            // Static providers have no moniker, so the series name is kept as
                            // their description. FromTSVariable later uses this description to
                            // name the series.
                            var.Description = ts.Moniker.Name;
                        }
                        if (var != null)
                        {
                            this.m_variables.Set(name, var);
                            added = true;
                        }
                    }
                }
            }
            // The list is rebuilt once after the loop, not once per added series.
            if (added)
                this.ShowVariables();
            if (invalid.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Can't had empty series or series with missing values:");
                sb.AppendLine();
                // Each invalid name goes on its own line, after a blank line under the heading.
                foreach (string s in invalid)
                    sb.AppendLine().Append(s);
                MessageBox.Show(sb.ToString());
            }
        }

        /// <summary>
        /// Only dynamic providers are compared, by moniker equality. Static variables never match,
        /// so the same sourceless series can be added more than once.
        /// </summary>
        private bool Contains(TSMoniker m)
        {
            foreach (ITSVariableProvider prov in this.m_variables.Variables())
            {
                DynamicTSVariableProvider dyn = prov as DynamicTSVariableProvider;
                if (dyn != null && dyn.Moniker.Equals(m))
                    return true;
            }
            return false;
        }

        private void VariablesView_Load(object sender, EventArgs e)
        {
            this.ShowVariables();
        }

        /// <summary>
        /// Rows follow the order returned by Names(). An empty or null name list leaves the view
        /// cleared.
        /// </summary>
        private void ShowVariables()
        {
            this.nList.Items.Clear();
            string[] names = this.m_variables.Names();
            if (names == null || names.Length == 0)
                return;
            ListViewItem[] items = new ListViewItem[names.Length];
            for (int i = 0; i < names.Length; ++i)
                items[i] = this.Add(names[i], this.m_variables[names[i]]);
            this.nList.Items.AddRange(items);
        }

        /// <summary>
        /// Chooses the row builder by provider type and returns null for a provider that is neither
        /// static nor dynamic.
        /// </summary>
        private ListViewItem Add(string p, ITSVariableProvider var)
        {
            StaticTSVariableProvider staticVar = var as StaticTSVariableProvider;
            if (staticVar != null)
                return this.SAdd(p, staticVar);
            DynamicTSVariableProvider dynamicVar = var as DynamicTSVariableProvider;
            if (dynamicVar != null)
                return this.DAdd(p, dynamicVar);
            return null;
        }

        /// <summary>
        /// Sub-items are added in column order. When CurrentData is null, the frequency, start and
        /// end cells stay empty.
        /// </summary>
        private ListViewItem DAdd(string p, DynamicTSVariableProvider dvar)
        {
            ListViewItem item = new ListViewItem(p);
            item.Tag = dvar;
            item.SubItems.Add(dvar.Description);
            item.SubItems.Add("Dynamic");
            TSData data = dvar.CurrentData;
            if (data != null)
            {
                item.SubItems.Add(data.Frequency.ToString());
                item.SubItems.Add(data.Start.ToString());
                item.SubItems.Add(data.LastPeriod.ToString());
            }
            return item;
        }

        private ListViewItem SAdd(string p, StaticTSVariableProvider svar)
        {
            ListViewItem item = new ListViewItem(p);
            item.Tag = svar;
            item.SubItems.Add(svar.Description);
            item.SubItems.Add("Static");
            // Static data is built with Make each time the list is refreshed.
            TSData data = svar.Make();
            if (data != null)
            {
                item.SubItems.Add(data.Frequency.ToString());
                item.SubItems.Add(data.Start.ToString());
                item.SubItems.Add(data.LastPeriod.ToString());
            }
            return item;
        }

        /// <summary>
        /// Outside data is offered as a copy; a drag that began in this list gets no drop effect.
        /// </summary>
        private void nList_DragEnter(object sender, DragEventArgs e)
        {
            if (this.m_internal)
                e.Effect = DragDropEffects.None;
            else
                e.Effect = DragDropEffects.Copy;
        }

        private void nList_DragOver(object sender, DragEventArgs e)
        {
            if (this.m_internal)
                e.Effect = DragDropEffects.None;
            else
                e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Delete works without modifiers. Ctrl+C, Ctrl+V and Ctrl+X repeat the copy, paste and cut
        /// operations, and Ctrl+X does the same two steps as CutSelection.
        /// </summary>
        private void nList_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    this.DeleteSelection();
                    e.Handled = true;
                    break;
                case Keys.C:
                    if (e.Control)
                    {
                        this.CopySelection();
                        e.Handled = true;
                    }
                    break;
                case Keys.V:
                    if (e.Control)
                    {
                        this.Add(Clipboard.GetDataObject());
                        e.Handled = true;
                    }
                    break;
                case Keys.X:
                    if (e.Control)
                    {
                        this.CopySelection();
                        this.DeleteSelection();
                        e.Handled = true;
                    }
                    break;
            }
        }

        public bool HasSelection
        {
            get { return (this.nList.SelectedItems.Count > 0); }
        }

        /// <summary>
        /// With nothing selected, this still puts an empty collection on the clipboard.
        /// </summary>
        public void CopySelection()
        {
            IList<TS> list = this.Selection();
            TSCollection tsc = TSFactory.Instance.CreateTSCollection();
            tsc.Append(list);
            Clipboard.SetDataObject(new TSCollectionDataObject(tsc));
        }

        public void CutSelection()
        {
            this.CopySelection();
            this.DeleteSelection();
        }

        /// <summary>
        /// Providers are removed from the manager while the selection is enumerated. The list
        /// itself is only rebuilt after the loop, so the collection being walked does not change
        /// mid-loop.
        /// </summary>
        public void DeleteSelection()
        {
            ListView.SelectedListViewItemCollection selected = this.nList.SelectedItems;
            bool removed = false;
            foreach (ListViewItem item in selected)
            {
                ITSVariableProvider var = item.Tag as ITSVariableProvider;
                if (var != null)
                {
                    this.m_variables.Remove(var);
                    removed = true;
                }
            }
            if (removed)
                this.ShowVariables();
        }

        /// <summary>
        /// The names are read into an array first; each provider is then looked up by name and
        /// removed. The rows are cleared directly instead of rebuilt.
        /// </summary>
        public void Clear()
        {
            string[] names = this.m_variables.Names();
            if (names != null)
                foreach (string name in names)
                    this.m_variables.Remove(this.m_variables[name]);
            this.nList.Items.Clear();
        }

        /// <summary>
        /// Reads from the rows shown, not from the manager, so a variable with no row (a provider
        /// of another type) is not copied.
        /// </summary>
        public void CopyAll()
        {
            IList<TS> list = this.All();
            TSCollection tsc = TSFactory.Instance.CreateTSCollection();
            tsc.Append(list);
            Clipboard.SetDataObject(new TSCollectionDataObject(tsc));
        }

        /// <summary>
        /// Rows whose provider yields no series are skipped, so the list can be shorter than the
        /// selection.
        /// </summary>
        public IList<TS> Selection()
        {
            List<TS> list = new List<TS>();
            ListView.SelectedListViewItemCollection selected = this.nList.SelectedItems;
            foreach (ListViewItem item in selected)
            {
                TS ts = this.FromTSVariable(item.Tag as ITSVariableProvider);
                if (ts != null)
                    list.Add(ts);
            }
            return list;
        }

        public IList<TS> All()
        {
            List<TS> list = new List<TS>();
            foreach (ListViewItem item in this.nList.Items)
            {
                TS ts = this.FromTSVariable(item.Tag as ITSVariableProvider);
                if (ts != null)
                    list.Add(ts);
            }
            return list;
        }

        /// <summary>
        /// Opens a new 300×150 chart tool window, owned by this control, holding the selected
        /// series. Nothing opens when no selected row yields a series.
        /// </summary>
        public void ShowSelection()
        {
            IList<TS> list = this.Selection();
            if (list.Count > 0)
            {
                TSChart chart = new TSChart();
                chart.ToolWindowLayout = true;
                DemetraTool tool = new DemetraTool(chart, "Chart", new System.Drawing.Size(300, 150));
                chart.TSCollection.Replace(list);
                tool.Show(this);
            }
        }

        private void nList_DoubleClick(object sender, EventArgs e)
        {
            this.ShowSelection();
        }

        /// <summary>
        /// base.OnMouseUp raises this control's own MouseUp event. A right click then shows the
        /// context menu at the cursor's screen position.
        /// </summary>
        private void nList_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
                this.m_menu.Show(MousePosition);
        }

        private NListView nList;
        private ColumnHeader nameHeader;
        private ColumnHeader typeHeader;
        private ColumnHeader freqHeader;
        private ColumnHeader startHeader;
        private ColumnHeader endHeader;
        private ColumnHeader descHeader;
        private NContextMenu m_menu;
        private NCommandContext m_copy;
        private NCommandContext m_copyall;
        private NCommandContext m_paste;
        private NCommandContext m_remove;
        private NCommandContext m_removeall;
        private NCommandContext m_show;
        private TSVariableManager m_variables;
        /// <summary>
        /// True only while a drag that started from this list is running.
        /// </summary>
        private bool m_internal;
    }
}
