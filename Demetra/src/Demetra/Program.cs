/*
 * Starts the application. It shows a splash screen, applies log4net's basic configuration and
 * makes sure each settings object used later exists. Next it loads the add-in configuration from
 * the add-ins directory and registers its formatters, providers, SA outputs and diagnostics with
 * their shared singleton registries. Settings must be prepared first because the add-ins directory
 * is read from DefaultDirectories. An exception during registration is swallowed, which stops
 * registration at the failing item while startup continues with whatever was already added. The
 * provider factory is disposed once the main form closes.
 */
using System;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using log4net.Config;
using Demetra.Properties;
using Demetra;


namespace Demetra {
    static class Program {
        /// <summary>
        /// Point d'entré de l'application
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Splash.ShowSplash(500);
            BasicConfigurator.Configure();

            Splash.AddListItem("Loading Settings ...");
            // When the flag is set, values from the previous settings are pulled in, and the flag
            // is cleared so the upgrade is not repeated.
            if (Settings.Default.UpgradeSettings) {
                Settings.Default.Upgrade();
                Settings.Default.UpgradeSettings = false;
            }
            if (Settings.Default.BrowsersSettings == null) {
                Settings.Default.BrowsersSettings = new BrowsersSettings();
            }
            if (Settings.Default.DefaultDirectories == null) {
                Settings.Default.DefaultDirectories = new DefaultDirectories();
            }
            // Initialize runs on every start, whether DefaultDirectories was just created or
            // already existed.
            Settings.Default.DefaultDirectories.Initialize();
            if (Settings.Default.DefaultSpecifications == null) {
                Settings.Default.DefaultSpecifications = new DefaultSpecifications();
            }
            if (Settings.Default.DefaultDisabledResults == null) {
                Settings.Default.DefaultDisabledResults = new DefaultDisabledSAResult();
            }

            Splash.AddListItem("Loading Config ...");
            // This call is outside the try block, so a failure while loading the configuration is
            // not swallowed.
            var dc = DemetraConfig.FromDir(Settings.Default.DefaultDirectories.AddIns);

            // An empty catch means an error in one registration loop also skips all the loops
            // after it.
            try {
                Splash.AddListItem("Loading Formatters ...");
                foreach (CylaTec.Fmt.ITSCollectionFormatter formatter in dc.Formatters) {
                    CylaTec.Fmt.TSCollectionFormatters.Instance.Add(formatter);
                }

                Splash.AddListItem("Loading Providers ...");
                foreach (ITSProvider provider in dc.Providers) {
                    CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(provider);
                }

                Splash.AddListItem("Loading SA Output ...");
                foreach (var f in dc.SAOutput) {
                    CylaTec.SeasonalAdjustment.SAProcessing.SAManager.Instance.Output.Add(f);
                }

                Splash.AddListItem("Loading SA Diagnostics ...");
                foreach (var f in dc.SADiagnostics) {
                    CylaTec.SeasonalAdjustment.SAProcessing.SAManager.Instance.Diagnostics.Add(f);
                }


            }
            catch { }

            {
                Form1 frm = new Form1();
                // The configuration is handed to the form before InitBrowser runs.
                frm.m_DemetraConfig = dc;
                frm.InitBrowser();
                Application.Run(frm);
                // Runs only after Application.Run returns, that is, after the main form has
                // closed.
                CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Dispose();
            }
        }

    }
}
