using System;
using System.IO;
using System.Windows.Forms;
using log4net.Config;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSTools
{
    static class Program
    {
        /// <summary>
        /// Starts the workbench: add-ins and providers from the AddIns folder beside the program,
        /// then the main window with its browsers.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            BasicConfigurator.Configure();

            TSToolsConfig dc = TSToolsConfig.FromDir(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns"));
            // Register loads the provider's assembly by path (without ".dll"), here beside the
            // program; a provider that can't be created is logged and skipped.
            foreach (var assembly in dc.Providers)
                foreach (string type in assembly)
                    TSFactory.Instance.Register(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly.Key), type);

            TSTools frm = new TSTools();
            frm.m_DemetraConfig = dc;
            frm.InitBrowser();
            Application.Run(frm);
            TSFactory.Instance.Dispose();
        }
    }
}
