using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// The desktop tests share one run of the program: it keeps its workspace and windows in static state and
    /// starts once a process, as its user starts it.
    /// </summary>
    [CollectionDefinition("Desktop")]
    public class DesktopCollection : ICollectionFixture<DemetraApp>
    {
    }

    /// <summary>
    /// The desktop program as its user starts it: Program's own Main (splash, settings, config, Form1,
    /// InitBrowser, Application.Run) on an STA thread; menus are clicked on the window's own thread.
    /// Dispose, after the last desktop test, closes it from Workspace > Exit and checks that Main returns.
    /// </summary>
    public sealed class DemetraApp : IDisposable
    {
        readonly Thread ui;
        Exception error;
        public readonly Demetra.Form1 Form;

        public DemetraApp()
        {
            MethodInfo main = typeof(Demetra.Form1).Assembly.EntryPoint;
            ui = new Thread(() =>
            {
                try { main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { new string[0] }); }
                catch (Exception e) { error = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            DateTime deadline = DateTime.Now.AddSeconds(90);
            while (Form == null && ui.IsAlive && DateTime.Now < deadline)
            {
                Thread.Sleep(200);
                Form = Application.OpenForms.OfType<Demetra.Form1>().FirstOrDefault(f => f.IsHandleCreated && f.Visible && !f.IsDisposed);
            }
            // the splash fades out on the main window's message loop: once it is gone, Application.Run is running
            while (ui.IsAlive && DateTime.Now < deadline && Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "Splash"))
                Thread.Sleep(200);
            Assert.Null(error);
            Assert.NotNull(Form);
        }

        public static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in All(child))
                    yield return d;
            }
        }

        public static string Label(ToolStripItem i)
        {
            return (i.Text ?? "").Replace("&", "").Replace("...", "").Replace("…", "").Trim();
        }

        /// <summary>Runs the action on the window's thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            Form.Invoke(action);
        }

        public T Invoke<T>(Func<T> f)
        {
            T r = default(T);
            Form.Invoke(new Action(() => r = f()));
            return r;
        }

        /// <summary>The menu item at the path of labels (without '&amp;' and dots), from the menu bar.</summary>
        public ToolStripMenuItem MenuItem(params string[] path)
        {
            return Invoke(() =>
            {
                ToolStripItemCollection items = All(Form).OfType<MenuStrip>().First().Items;
                ToolStripMenuItem item = null;
                foreach (string label in path)
                {
                    item = items.OfType<ToolStripMenuItem>().First(i => Label(i) == label);
                    item.ShowDropDown();
                    items = item.DropDownItems;
                }
                return item;
            });
        }

        /// <summary>Clicks the menu item at the path, as the user does; a dialog it opens does not block the caller.</summary>
        public void Click(params string[] path)
        {
            ToolStripMenuItem item = MenuItem(path);
            // no DoEvents here: pumping X events off the program's thread takes the ones its own waits need
            Form.BeginInvoke(new Action(() => item.PerformClick()));
        }

        /// <summary>Waits for an open form of the type (a dialog or a document window).</summary>
        public static T WaitForm<T>(int seconds = 30) where T : Form
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < deadline)
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(o => o.IsHandleCreated && o.Visible);
                if (f != null)
                    return f;
                Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            if (ui.IsAlive && !Form.IsDisposed)
                Click("Workspace", "Exit");
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "Main did not return after Workspace > Exit");
            Assert.Null(error);
            Assert.True(Form.IsDisposed);
        }
    }
}
