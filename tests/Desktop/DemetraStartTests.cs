using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Docking;
using Xunit;

namespace Tests.Desktop
{
    [Collection("Desktop")]
    public class DemetraStartTests
    {
        readonly DemetraApp app;

        public DemetraStartTests(DemetraApp app)
        {
            this.app = app;
        }

        /// <summary>
        /// The program started as its user does shows its main window's panels and menus (Workspace > Exit
        /// closes it when the desktop tests end: DemetraApp.Dispose).
        /// </summary>
        [Fact]
        public void MainWindowOpensWithItsPanelsAndMenus()
        {
            string[] panels = app.Invoke(() => DemetraApp.All(app.Form).OfType<NDockingPanel>().Select(p => p.Text).ToArray());
            string[] menus = app.Invoke(() => DemetraApp.All(app.Form).OfType<MenuStrip>().First().Items.Cast<ToolStripItem>().Select(DemetraApp.Label).ToArray());
            Assert.Subset(new HashSet<string>(panels), new HashSet<string> { "Browsers", "Workspace", "Logs", "TS Properties" });
            Assert.Subset(new HashSet<string>(menus), new HashSet<string> { "Workspace", "Seasonal adjustment", "Tools", "Window", "Help" });
            Assert.NotNull(app.MenuItem("Workspace", "Exit"));
        }

        /// <summary>A level picked in the Logs panel's level box becomes the log threshold and stays shown in the box.</summary>
        [Fact]
        public void LogsPanelTakesTheLevelPickedInItsLevelBox()
        {
            Demetra.LogControl log = app.Form.Logger;
            ComboBox levels = app.Invoke(() => DemetraApp.All(log).OfType<ComboBox>().Single(c => c.Name == "levelComboBox"));
            int old = app.Invoke(() => levels.SelectedIndex);
            try
            {
                app.Invoke(() => levels.SelectedIndex = levels.FindStringExact("WARN"));
                Assert.Equal("WARN", app.Invoke(() => log.Threshold.Name));
                Assert.Equal("WARN", app.Invoke(() => levels.Text));
            }
            finally
            {
                app.Invoke(() => levels.SelectedIndex = old);
            }
        }
    }
}
