/*
 * Holds one process-wide active Workspace and switches it through Replace, which
 * SetActiveWorkspace, NewWKS and both OpenWKS overloads all call. Replace raises the Changing
 * handlers while the old workspace is still open, closes it, installs the new one and points
 * TSContext.ActiveContext at its context, then raises Changed. CreateDefaultDocument builds a
 * TramoSeats or X12 document from the active workspace's default spec and hands it to
 * DocumentManager, so that field must be assigned first.
 */
using System;
using System.IO;
using log4net;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace Demetra
{
    class WorkspaceFactory
    {
        static public NDocumentManager DocumentManager;
        static public string DefaultBaseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Demetra+");

        static public ISADocument CreateDefaultDocument()
        {
            // Needs an active workspace; returns null when there is no default spec or it is
            // neither kind handled below.
            IWKSElement el = ActiveWorkspace.DefaultSpec;
            if (el == null)
                return null;

            if (el is WKSTramoSeatsSpec)
            {
                WKSTramoSeatsSpec spec = el as WKSTramoSeatsSpec;
                TramoSeatsDocument doc = new TramoSeatsDocument();
                doc.Name = ActiveWorkspace.TramoSeatsDocuments.GetNextName();
                doc.Specification = spec.Element;
                doc.Specification.Context = ActiveWorkspace.Context;
                NUITramoSeats nd = NUITramoSeats.Create(null, doc);
                DocumentManager.AddDocument(nd);
                return nd;
            }
            else if (el is WKSX12Spec)
            {
                WKSX12Spec spec = el as WKSX12Spec;
                X12Document doc = new X12Document();
                doc.Name = ActiveWorkspace.X12Documents.GetNextName();
                doc.Specification = spec.Element;
                doc.Specification.Context = ActiveWorkspace.Context;
                NUIX12 nd = NUIX12.Create(null, doc);
                DocumentManager.AddDocument(nd);
                return nd;
            }
            return null;
        }

        /// <summary>
        /// Post-incremented by GetNextWKSName, so names run "Workspace_1", "Workspace_2" and so on.
        /// </summary>
        private static int m_id = 1;

        /// <summary>
        /// The logger is named after Workspace, not this class.
        /// </summary>
        public static readonly ILog LOGGER = LogManager.GetLogger(typeof(Workspace));

        private static readonly object storageLock = new object();

        static private ActiveWKS hp;
        /// <summary>
        /// Public delegate field, so callers assign or combine handlers on it directly instead of
        /// going through the lock.
        /// </summary>
        static public ActiveWKS Changed;

        /// <summary>
        /// Only subscribing and unsubscribing take storageLock; Replace invokes hp without it.
        /// </summary>
        static public event ActiveWKS Changing
        {
            add
            {
                lock (storageLock)
                {
                    hp += value;
                }
            }
            remove
            {

                lock (storageLock)
                {
                    hp -= value;
                }
            }
        }

        static private Workspace g_ws;

        private WorkspaceFactory()
        {
        }

        public static void Replace(Workspace newws)
        {
            // Runs before CloseWorkspace so handlers can still read the outgoing workspace.
            if (hp != null)
                hp();
            if (g_ws != null)
                g_ws.CloseWorkspace();

            g_ws = newws;
            TSContext.ActiveContext = g_ws.Context;
            // Fires last, so handlers see both the new workspace and its context.
            if (Changed != null)
                Changed();
        }

        private static string GetNextWKSName()
        {
            return "Workspace_" + m_id++;
        }

        public static Workspace ActiveWorkspace
        {
            get
            {
                return g_ws;
            }
        }

        public static void SetActiveWorkspace(Workspace wks)
        {
            // Skipping the current workspace stops Replace from closing the active workspace and
            // raising both events for nothing.
            if (wks == null || wks == g_ws)
                return;
            Replace(wks);
        }

        public static void NewWKS()
        {
            Replace(new Workspace(WorkspaceFactory.GetNextWKSName()));
            // Reset after Replace so the new workspace starts out not dirty.
            ActiveWorkspace.ResetDirty();
        }

        public static bool OpenWKS()
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.InitialDirectory = Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            dlg.Filter = "XML files|*.xml|All files|*.*";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dlg.FileName;
                 
                // A null result shows a message and returns false, leaving the active workspace
                // alone; exceptions from Load are not caught here.
                Workspace wks = Workspace.Load(fileName);
                if (wks == null)
                {
                    System.Windows.Forms.MessageBox.Show(null, "Unabled to read " + dlg.FileName, "Demetra+");
                    return false;
                }

                Replace(wks);
                return true;
            }
            return false;
        }

        public static bool OpenWKS(string wkName)
        {
            try
            {
                Workspace wks = Workspace.Load(wkName);
                if (wks == null)
                {
                    return false;
                }
                Replace(wks);
                return true;
            }
            catch
            {
                NewWKS();
                return true;
            }
        }

        public static void SaveAsWKS()
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "XML files|*.xml|All files|*.*";
            dlg.InitialDirectory = Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ActiveWorkspace.SaveAs(dlg.FileName);
                LOGGER.Info(dlg.FileName + " Saved");
                // g_ws is the same object as ActiveWorkspace; a cancelled dialog leaves the dirty
                // state as it was.
                g_ws.ResetDirty();
            }
        }
    }
}
