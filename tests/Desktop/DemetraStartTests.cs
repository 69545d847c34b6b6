using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Nevron.UI.WinForm.Docking;
using Xunit;

namespace Tests.Desktop
{
    public class DemetraStartTests
    {
        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in All(child))
                    yield return d;
            }
        }

        static string Label(ToolStripItem i)
        {
            return (i.Text ?? "").Replace("&", "");
        }

        /// <summary>
        /// Runs the program's own Main (splash, settings, config, Form1, InitBrowser, Application.Run)
        /// on an STA thread, checks the main window's panels and menus, then closes it from
        /// Workspace > Exit, after which Main must return.
        /// </summary>
        [Fact]
        public void MainWindowOpensWithItsPanelsAndMenusAndClosesFromWorkspaceExit()
        {
            MethodInfo main = typeof(Demetra.Form1).Assembly.EntryPoint;
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try { main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { new string[0] }); }
                catch (Exception e) { error = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            Form form = null;
            DateTime deadline = DateTime.Now.AddSeconds(90);
            while (form == null && ui.IsAlive && DateTime.Now < deadline)
            {
                Thread.Sleep(200);
                form = Application.OpenForms.OfType<Demetra.Form1>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
            }
            // the splash fades out on the main window's message loop: once it is gone, Application.Run is running
            while (ui.IsAlive && DateTime.Now < deadline && Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "Splash"))
                Thread.Sleep(200);
            Assert.Null(error);
            Assert.NotNull(form);

            string[] panels = null, menus = null, workspaceItems = null;
            form.Invoke(new Action(() =>
            {
                panels = All(form).OfType<NDockingPanel>().Select(p => p.Text).ToArray();
                MenuStrip bar = All(form).OfType<MenuStrip>().First();
                menus = bar.Items.Cast<ToolStripItem>().Select(i => Label(i)).ToArray();
                var workspace = (ToolStripMenuItem)bar.Items.Cast<ToolStripItem>().First(i => Label(i) == "Workspace");
                workspace.ShowDropDown();
                workspaceItems = workspace.DropDownItems.Cast<ToolStripItem>().Select(i => Label(i)).ToArray();
            }));
            Assert.Subset(new HashSet<string>(panels), new HashSet<string> { "Browsers", "Workspace", "Logs", "TS Properties" });
            Assert.Subset(new HashSet<string>(menus), new HashSet<string> { "Workspace", "Seasonal adjustment", "Tools", "Window", "Help" });
            Assert.Contains("Exit", workspaceItems);

            form.BeginInvoke(new Action(() =>
            {
                MenuStrip bar = All(form).OfType<MenuStrip>().First();
                var workspace = (ToolStripMenuItem)bar.Items.Cast<ToolStripItem>().First(i => Label(i) == "Workspace");
                workspace.DropDownItems.Cast<ToolStripItem>().First(i => Label(i) == "Exit").PerformClick();
            }));
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "Main did not return after Workspace > Exit");
            Assert.Null(error);
            Assert.True(form.IsDisposed);
        }
    }
}
