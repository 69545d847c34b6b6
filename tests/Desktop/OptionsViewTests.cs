using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment.SAProcessing;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Xunit;
using TramoSeatsSpec = CylaTec.SeasonalAdjustment.TramoSeats.Specification;
using X12Spec = CylaTec.SeasonalAdjustment.X12.Specification;

namespace Tests.Desktop
{
    /// <summary>Tools > Options, the View and Window menus, skins and Help > About.</summary>
    [Collection("Desktop")]
    public class OptionsViewTests
    {
        readonly DemetraApp app;
        static readonly Assembly Demetra = typeof(Demetra.Form1).Assembly;
        static readonly Type SettingsType = Demetra.GetType("Demetra.Properties.Settings");

        public OptionsViewTests(DemetraApp app)
        {
            this.app = app;
        }

        /// <summary>
        /// Options: a data directory, the default specification (TramoSeats RSA3) and a browser's enabled flag
        /// changed in the grid and taken with OK are applied at once (base folder, browser shown or not), are in
        /// the settings read back from disk, and the default specification read from there is the one a new
        /// workspace takes as its default, as at the next start. The test puts the settings back at its end.
        /// </summary>
        [Fact]
        public void OptionsChangesAreSavedAndReadAtTheNextStart()
        {
            object settings = SettingsType.GetProperty("Default").GetValue(null);
            object dirs = Get(settings, "DefaultDirectories"), specs = Get(settings, "DefaultSpecifications");
            object txt = ((IDictionary)Get(Get(settings, "BrowsersSettings"), "BSDico"))["Txt"];
            string oldData = (string)Get(dirs, "m_Data");
            object oldMethod = Get(specs, "m_SAMethod");
            bool oldEnabled = (bool)Get(txt, "m_Enabled");
            TramoSeatsSpec oldTs = TramoSeatsSpec.Default;
            X12Spec oldX12 = X12Spec.Default;
            string data = Path.Combine(Path.GetTempPath(), "demetra-options-" + Guid.NewGuid().ToString("N"));
            try
            {
                app.Click("Tools", "Options");
                Form dlg = WaitFormNamed("FormOptions");
                Assert.NotNull(dlg);
                app.Invoke(() =>
                {
                    Edit(dlg, "Directories", "Data", data);
                    Edit(dlg, "Default specifications", "SaMethod", SAMethod.TramoSeats);
                    Edit(dlg, "Default specifications", "TramoSeats", TramoSeatsSpec.RSA3);
                    Edit(dlg, "Browser Txt", "IsEnabled", !oldEnabled);
                    DemetraApp.All(dlg).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                });
                Assert.True(WaitClosed(dlg));
                Assert.Equal(data, CylaTec.Design.DefaultFolders.GlobalBaseFolder);
                Assert.Equal(!oldEnabled, app.Invoke(() => app.Form.Browsers.Items.Any(b => b.Provider.Source == "Txt")));

                // the next start: the settings as read from disk, the default specification set from them
                TramoSeatsSpec.Default = null;
                object disk = Activator.CreateInstance(SettingsType, true);
                Assert.Equal(data, Get(Get(disk, "DefaultDirectories"), "m_Data"));
                Assert.Equal(SAMethod.TramoSeats, Get(Get(disk, "DefaultSpecifications"), "m_SAMethod"));
                Assert.Same(TramoSeatsSpec.RSA3, TramoSeatsSpec.Default);
                Assert.Equal(!oldEnabled, Get(((IDictionary)Get(Get(disk, "BrowsersSettings"), "BSDico"))["Txt"], "m_Enabled"));
                object wks = Activator.CreateInstance(Demetra.GetType("Demetra.Workspace"), "OptionsTest");
                Assert.Same(TramoSeatsSpec.RSA3, Get(Get(wks, "DefaultSpec"), "Element"));
            }
            finally
            {
                app.Invoke(() =>
                {
                    Set(dirs, "m_Data", oldData);
                    CylaTec.Design.DefaultFolders.GlobalBaseFolder = oldData;
                    Set(specs, "m_SAMethod", oldMethod);
                    TramoSeatsSpec.Default = oldTs;
                    X12Spec.Default = oldX12;
                    Set(txt, "m_Enabled", oldEnabled);
                    app.Form.InitBrowser();
                    // the groups were changed in place: set again so that the save writes them
                    foreach (string name in new[] { "DefaultDirectories", "DefaultSpecifications", "BrowsersSettings" })
                        SettingsType.GetProperty(name).SetValue(settings, Get(settings, name));
                    SettingsType.GetMethod("Save").Invoke(settings, null);
                });
            }
        }

        /// <summary>
        /// The default X12 specification (RSA5c) saved with the settings is the default again when the settings
        /// are read from disk, as at the next start.
        /// </summary>
        [Fact]
        public void DefaultX12SpecificationIsReadBackAtTheNextStart()
        {
            object settings = SettingsType.GetProperty("Default").GetValue(null);
            X12Spec old = X12Spec.Default;
            Action save = () =>
            {
                SettingsType.GetProperty("DefaultSpecifications").SetValue(settings, Get(settings, "DefaultSpecifications"));
                SettingsType.GetMethod("Save").Invoke(settings, null);
            };
            try
            {
                app.Invoke(() => { X12Spec.Default = X12Spec.RSA5c; save(); });
                X12Spec.Default = null;
                Get(Activator.CreateInstance(SettingsType, true), "DefaultSpecifications");
                Assert.Same(X12Spec.RSA5c, X12Spec.Default);
            }
            finally
            {
                app.Invoke(() => { X12Spec.Default = old; save(); });
            }
        }

        /// <summary>
        /// Workspace > View lists the panels checked when shown: clicking Logs hides the panel (and it comes
        /// unchecked), clicking it again shows it; Reset layout shows again the panels that were closed.
        /// </summary>
        [Fact]
        public void ViewMenuHidesAndShowsPanelsAndResetsTheLayout()
        {
            NDockingPanel logs = Panel("Logs"), props = Panel("TS Properties");
            Assert.True(app.MenuItem("Workspace", "View", "Logs").Checked);
            app.Click("Workspace", "View", "Logs");
            Assert.True(WaitFor(() => !logs.Visible && logs.DockState == DockState.InvisibleDockable));
            Assert.False(app.MenuItem("Workspace", "View", "Logs").Checked);
            app.Click("Workspace", "View", "Logs");
            Assert.True(WaitFor(() => logs.Visible));

            app.Click("Workspace", "View", "Logs");
            app.Click("Workspace", "View", "TS Properties");
            Assert.True(WaitFor(() => !logs.Visible && !props.Visible));
            app.Click("Workspace", "View", "Dock windows");
            Assert.True(WaitFor(() => logs.Visible && props.Visible && logs.DockState == DockState.DockableVisible));
            Assert.True(app.MenuItem("Workspace", "View", "TS Properties").Checked);
        }

        /// <summary>
        /// Window: the open documents are listed (the active one checked) and one is activated from the list;
        /// Floating and Tabbed switch the document style, check the one chosen and keep it in the settings;
        /// tiling switches to floating windows; Documents opens the list of documents.
        /// </summary>
        [Fact]
        public void WindowMenuListsDocumentsAndSwitchesTheirStyle()
        {
            object settings = SettingsType.GetProperty("Default").GetValue(null);
            object oldStyle = Get(settings, "DocumentViewStyle");
            NDocumentManager docs = app.Form.DockManager.DocumentManager;
            try
            {
                app.Click("Tools", "Container", "Chart");
                app.Click("Tools", "Container", "List");
                Assert.True(WaitFor(() => docs.Documents.Length >= 2));
                NUIDocument chart = docs.Documents[docs.Documents.Length - 2];
                string[] items = app.Invoke(() => app.MenuItem("Window").DropDownItems.Cast<ToolStripItem>().Select(DemetraApp.Label).ToArray());
                Assert.Contains("Documents", items);
                string chartItem = items.First(i => i.EndsWith(" Chart"));
                Assert.True(app.MenuItem("Window", items.First(i => i.EndsWith(" List"))).Checked);
                app.Click("Window", chartItem);
                Assert.True(WaitFor(() => docs.ActiveDocument == chart));
                // closing it (not the last tab) leaves the next one active: its page shown, its menu in the menu bar
                NUIDocument next = docs.Documents.Last();
                app.Invoke(() => docs.RemoveDocument(chart));
                Assert.Same(next, app.Invoke(() => docs.ActiveDocument));
                Assert.True(app.Invoke(() => next.Client.Parent.Visible));
                string[] menus = app.Invoke(() => DemetraApp.All(app.Form).OfType<MenuStrip>().First().Items.Cast<ToolStripItem>().Where(i => i.Available).Select(DemetraApp.Label).ToArray());
                Assert.Contains("List", menus);
                Assert.DoesNotContain("Chart", menus);

                app.Click("Window", "Floating");
                Assert.True(WaitFor(() => app.MenuItem("Window", "Floating").Checked));
                Assert.False(app.MenuItem("Window", "Tabbed").Checked);
                Assert.Equal(DocumentViewStyle.Floating, app.Form.DockManager.DocumentStyle.DocumentViewStyle);
                Assert.Equal(DocumentViewStyle.Floating, Get(settings, "DocumentViewStyle"));
                app.Click("Window", "Tabbed");
                Assert.True(WaitFor(() => app.MenuItem("Window", "Tabbed").Checked));
                Assert.Equal(DocumentViewStyle.Tabbed, Get(settings, "DocumentViewStyle"));
                app.Click("Window", "Tile vertically");
                Assert.True(WaitFor(() => app.MenuItem("Window", "Floating").Checked));
                Assert.Equal(DocumentViewStyle.Floating, app.Form.DockManager.DocumentStyle.DocumentViewStyle);

                app.Click("Window", "Documents");
                Form list = WaitFormNamed("Form", "Documents");
                Assert.NotNull(list);
                Assert.Equal(docs.Documents.Select(d => d.Text), app.Invoke(() => DemetraApp.All(list).OfType<ListBox>().First().Items.Cast<string>().ToArray()));
                app.Invoke(() => list.Close());
            }
            finally
            {
                app.Invoke(() =>
                {
                    docs.CloseAllDocuments();
                    Set(settings, "DocumentViewStyle", oldStyle);
                    app.Form.DockManager.DocumentStyle.DocumentViewStyle = (DocumentViewStyle)oldStyle;
                });
            }
        }

        /// <summary>
        /// Window > Skinning lists the skins of the skins assembly before None: choosing one applies it, checks
        /// it and keeps its name in the settings; None takes it off. Help > About lists the loaded assemblies.
        /// </summary>
        [Fact]
        public void SkinsApplyAndAboutOpens()
        {
            object settings = SettingsType.GetProperty("Default").GetValue(null);
            object oldSkin = Get(settings, "DefaultSkin");
            string[] skins = app.Invoke(() => app.MenuItem("Window", "Skinning").DropDownItems.Cast<ToolStripItem>().Select(DemetraApp.Label).ToArray());
            Assert.True(skins.Length >= 2);
            Assert.Equal("None", skins.Last());
            string first = skins[0];
            app.Click("Window", "Skinning", first);
            Assert.True(WaitFor(() => NSkinManager.Instance.Skin != null));
            Assert.Equal(first.Substring(first.IndexOf('-') + 1), NSkinManager.Instance.Skin.Name);
            Assert.Equal(NSkinManager.Instance.Skin.Name, Get(settings, "DefaultSkin"));
            Assert.True(app.MenuItem("Window", "Skinning", first).Checked);
            app.Click("Window", "Skinning", "None");
            Assert.True(WaitFor(() => NSkinManager.Instance.Skin == null));
            Assert.True(app.MenuItem("Window", "Skinning", "None").Checked);
            app.Invoke(() => SettingsType.GetProperty("DefaultSkin").SetValue(settings, oldSkin));

            app.Click("Help", "About");
            Form about = WaitFormNamed("FormAbout");
            Assert.NotNull(about);
            string[] assemblies = app.Invoke(() => DemetraApp.All(about).OfType<ListView>().First().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
            Assert.Contains("Demetra", assemblies);
            app.Invoke(() => DemetraApp.All(about).OfType<Button>().First(b => b.Text == "OK").PerformClick());
            Assert.True(WaitClosed(about));
        }

        NDockingPanel Panel(string text)
        {
            return app.Invoke(() => DemetraApp.All(app.Form).OfType<NDockingPanel>().First(p => p.Text == text));
        }

        /// <summary>Selects the group in the dialog's list and sets the property of the grid's object, as the grid does.</summary>
        static void Edit(Form dlg, string group, string property, object value)
        {
            ComboBox groups = DemetraApp.All(dlg).OfType<ComboBox>().First();
            PropertyGrid grid = DemetraApp.All(dlg).OfType<PropertyGrid>().First();
            groups.SelectedIndex = groups.Items.IndexOf(group);
            TypeDescriptor.GetProperties(grid.SelectedObject)[property].SetValue(grid.SelectedObject, value);
            grid.Refresh();
        }

        static object Get(object o, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo p = o.GetType().GetProperty(name, all);
            return p != null ? p.GetValue(o) : o.GetType().GetField(name, all).GetValue(o);
        }

        static void Set(object o, string name, object value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo p = o.GetType().GetProperty(name, all);
            if (p != null) p.SetValue(o, value);
            else o.GetType().GetField(name, all).SetValue(o, value);
        }

        static Form WaitFormNamed(string type, string text = null)
        {
            Form f = null;
            WaitFor(() => (f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == type
                && (text == null || o.Text == text) && o.IsHandleCreated && o.Visible)) != null);
            return f;
        }

        static bool WaitClosed(Form f)
        {
            return WaitFor(() => f.IsDisposed || !f.Visible);
        }

        static bool WaitFor(Func<bool> done, int seconds = 30)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < deadline)
            {
                if (done())
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
