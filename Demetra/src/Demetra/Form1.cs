/*
 * Builds and runs the main window. The constructor sets up four docked panels: series browsers,
 * logs, workspace tree and series properties. It restores skin, document style, panel layout,
 * formatter links and the recent-workspace list from the user settings, then opens or creates the
 * active workspace. Menu handlers add documents to the dock manager's document area or show
 * floating tool windows, and many of them act on WorkspaceFactory.ActiveWorkspace. The Document
 * menu is refilled when the active document changes, and the View and Window submenus are rebuilt
 * each time they pop up. Any action that would replace the workspace first passes AllowClosing,
 * and closing the form writes the layout and recent list back to the settings before SAManager is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using log4net;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.Design;

using CylaTec.Fmt;

using PrileRix.TramoSeats;
using PrileRix.X12;
using TSSXml.Calendar;
using TSSXml.Regression;
using CylaTec;
using TSProviders.Excel;
using System.Xml.Serialization;

namespace Demetra
{
    /// <summary>
    /// Each constructor call stores the new instance in g_current, so Current() returns the most
    /// recently constructed window.
    /// </summary>
    public class Form1 : NForm
    {

        private const int m_incpt = 25;
        private const int m_maxpt = 250;
        /// <summary>
        /// Next cascade position to hand out. It is shared by every document showControl opens, and
        /// it changes only in NextPoint.
        /// </summary>
        private Point m_pt = new Point(0, 0);
        /// <summary>
        /// Gives the cascade position for the next new document and advances it by 25 pixels in
        /// each direction. The sequence is (0,0), (25,25) … (250,250), eleven positions, and then
        /// it starts again at (0,0). The reset happens once X has reached m_maxpt, after that point
        /// has been returned.
        /// </summary>
        public Point NextPoint()
        {
            // Point is a struct, so pt keeps the value being returned while the field moves on
            // below.
            Point pt = m_pt;
            // Offset changes the field in place; m_pt is a mutable struct field and not a copy, so
            // the next call sees the new position.
            if (m_pt.X < m_maxpt)
                m_pt.Offset(m_incpt, m_incpt);
            else
                m_pt = new Point();
            return pt;
        }
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(System.Windows.Forms.Form));
        /// <summary>
        /// Null until the first Form1 constructor reaches its assignment. After that it holds the
        /// latest instance, and nothing in this class clears it.
        /// </summary>
        private static Form1 g_current = null;
        /// <summary>
        /// static method Current ()
        /// return the current instance of Form1
        /// </summary>
        /// <returns></returns>
        public static Form1 Current()
        {
            // Returns null if called before any Form1 constructor has assigned g_current.
            return g_current;
        }

        /// <summary>
        /// Provider sources treated as built-in. Through IsDefault, a source's index here becomes
        /// the stored sort position of a newly registered browser. Reordering the array changes
        /// positions for new sources only, not for sources already in the settings.
        /// </summary>
        private static readonly string[] DEFBROWSERS = new string[]
        {
            CylaTec.Xml.XmlProvider.G_SOURCE,
            ExcelProvider.Instance.Source,
            "TSW",
            "LORSAVAN"
        };
        // Declare member variables
        public MRUMenuMgr m_MRUMenuMgr = null;
        /// <summary>
        /// Read by InitBrowser and by the log panel's ContentChanged handler but never assigned in
        /// this class, so it must be non-null before either of them runs.
        /// </summary>
        internal DemetraConfig m_DemetraConfig = null;

        #region Nevron command declaration
        /// <summary>
        /// The "Documents..." item at the end of the Window menu. It is kept in a field so the next
        /// Window popup can remove it and unhook its handler; it is null when no document was open
        /// at the last popup.
        /// </summary>
        NCommand m_DocumentsCommand = null;
        /// <summary>
        /// Owns the designer's non-visual components, such as the command bars manager and the dock
        /// manager, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Owns every docking panel and the document area. The constructor hands its
        /// DocumentManager to WorkspaceFactory, so documents created there land in this form.
        /// </summary>
        private NDockManager nDockManager1;
        /// <summary>
        /// Hosts the series browsers; its caption "Browsers" is one of the four captions
        /// nReset_Click looks for.
        /// </summary>
        private NDockingPanel nDockingPanel1;
        /// <summary>
        /// Hosts the log view; new log output displays this panel when AutoLog is set.
        /// </summary>
        private NDockingPanel nDockingPanel2;
        private NCommandBarsManager nCommandBarsManager1;
        private NMenuBar nMenuBar1;
        private Nevron.UI.WinForm.Controls.NCommand processingCommand;
        private Nevron.UI.WinForm.Controls.NCommand viewCommand;
        private Nevron.UI.WinForm.Controls.NCommand toolsCommand;
        private Nevron.UI.WinForm.Controls.NCommand chartCommand;
        private Nevron.UI.WinForm.Controls.NCommand gridCommand;
        private Nevron.UI.WinForm.Controls.NCommand listCommand;
        private NTSBrowsers.Browsers browsers;
        /// <summary>
        /// Top-level Document menu. It stays hidden until a document becomes active, and its items
        /// are replaced by the commands for the active document.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommand nCommandActiveDoc;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWindow;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWindowFloat;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWindowTab;
        private LogControl logControl;
        /// <summary>
        /// Skin submenu. The constructor inserts one item per loaded skin in front of noneCommand,
        /// which therefore stays last.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommand skinningCommand;
        /// <summary>
        /// The "None" skin item; it has no Tag, which skinningCommand_Click turns into a null skin.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommand noneCommand;
        /// <summary>
        /// Hosts the workspace tree, which the WKSControl property exposes.
        /// </summary>
        private NDockingPanel nDockingPanel3;
        private WorkspaceControl workspaceControl1;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWorkspace;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWKSNew;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWKSOpen;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWKSSave;
        private Nevron.UI.WinForm.Controls.NCommand nCommandWKSSaveAS;
        private Nevron.UI.WinForm.Controls.NCommand nAnalyses;
        private Nevron.UI.WinForm.Controls.NCommand nBatches;
        private Nevron.UI.WinForm.Controls.NCommand nvTile;
        /// <summary>
        /// Hosts the series properties view that browsers_SelectedTS updates on every browser
        /// selection.
        /// </summary>
        private NDockingPanel nDockingPanel4;
        private Nevron.UI.WinForm.Controls.NCommand nhTile;
        private Nevron.UI.WinForm.Controls.NCommand nCommandContainer;
        private Nevron.UI.WinForm.Controls.NCommand nCommand1;
        private Nevron.UI.WinForm.Controls.NCommand nCommandSpectralAnalysis;
        private Nevron.UI.WinForm.Controls.NCommand nCommandPeriodogram;
        private Nevron.UI.WinForm.Controls.NCommand nCommandAutoregression;
        private Nevron.UI.WinForm.Controls.NCommand nCommandDifferencing;
        private Nevron.UI.WinForm.Controls.NCommand GrowthChartCommand;
        private Nevron.UI.WinForm.Controls.NCommand nSpecs;
        private Nevron.UI.WinForm.Controls.NCommand nTramoSpec;
        private Nevron.UI.WinForm.Controls.NCommand nCommandToolWIndows;
        private Nevron.UI.WinForm.Controls.NCommand nCommandTsPropTool;
        private Nevron.UI.WinForm.Controls.NCommand nCommandChartTool;
        private Nevron.UI.WinForm.Controls.NCommand nCommandGrowthChartTool;
        private Nevron.UI.WinForm.Controls.NCommand nAnalysisWizard;
        private Nevron.UI.WinForm.Controls.NCommand nCommandHelp;
        private Nevron.UI.WinForm.Controls.NCommand nCommandHelpContent;
        private Nevron.UI.WinForm.Controls.NCommand nCommandHelpAbout;
        private Nevron.UI.WinForm.Controls.NCommand nCommandOptions;
        private NPrileRix.TSProperties tsProperties;
        private Nevron.UI.WinForm.Controls.NCommand nMAnalysis;
        private Nevron.UI.WinForm.Controls.NCommand nMWizard;
        private Nevron.UI.WinForm.Controls.NCommand nMultiNew;
        private Nevron.UI.WinForm.Controls.NCommand nCommandExit;
        private Nevron.UI.WinForm.Controls.NCommand nX12Spec;
        private Nevron.UI.WinForm.Controls.NCommand nBenchmarking;
        /// <summary>
        /// Parent item for the recent-workspace entries; the constructor hands it to MRUMenuMgr.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommand nCommandWKSMRU;
        /// <summary>
        /// View submenu. Its designer children are replaced on every popup by one item per panel
        /// plus a redock item.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommand nViewCmd;
        private Nevron.UI.WinForm.Controls.NCommand nBrowsers;
        private Nevron.UI.WinForm.Controls.NCommand nWorkspace;
        private Nevron.UI.WinForm.Controls.NCommand nTSprops;
        private Nevron.UI.WinForm.Controls.NCommand nLogs;
        private Nevron.UI.WinForm.Controls.NCommand nEdit;
        private Nevron.UI.WinForm.Controls.NCommand nCalendars;
        private Nevron.UI.WinForm.Controls.NCommand nUsers;
        /// <summary>
        /// Connect item of the tool-window menu; toolsCommand_Popup enables and checks it from
        /// DemetraTool.Current.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommand nConnect;
        private NCommand nCommandSeasonalTool;
        private NCommand nNewSingle;
        private Nevron.UI.WinForm.Controls.NCommand nImport;
        private Nevron.UI.WinForm.Controls.NCommand nImportCalendar;
        private Nevron.UI.WinForm.Controls.NCommand nImportVars;
        private Nevron.UI.WinForm.Controls.NCommand nReset;
        #endregion

        /// <summary>
        /// Constructor of the main browser
        /// </summary>
        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Created right after InitializeComponent because it needs the nCommandWKSMRU item
            // built there, and before the stored entries are replayed later in the constructor.
            m_MRUMenuMgr = new MRUMenuMgr(nCommandWKSMRU, MRUMenuMgr.ItemInsertMode.Prepend);
            // From here on Current() returns this form, even while the rest of the constructor is
            // still running.
            g_current = this;
            // Puts the global UI manager on the default colour scheme and frame before any skin is
            // applied.
            NUIManager.DefaultColorScheme = default(ColorScheme);
            NUIManager.FrameAppearance = NUIManager.GetPredefinedFrame(PredefinedFrame.Default);
            // Set default skin
            NSkinManager.Instance.Skin = Demetra.Skins.LoadSkins()[0];
            // The skin is cleared, so the form stays unskinned unless the loop below finds a skin
            // whose name matches the stored DefaultSkin.
            NSkinManager.Instance.Skin = null;

            // Set menu options
            NUIManager.MenuOptions.Animation = MenuAnimation.None;
            // Set default top-level document style
            nDockManager1.DocumentStyle.DocumentViewStyle = Demetra.Properties.Settings.Default.DocumentViewStyle;
            // The two menu checks are set from the stored style on every start, not from the
            // designer.
            nCommandWindowFloat.Checked = (nDockManager1.DocumentStyle.DocumentViewStyle == DocumentViewStyle.Floating);
            nCommandWindowTab.Checked = (nDockManager1.DocumentStyle.DocumentViewStyle == DocumentViewStyle.Tabbed);

            // Hook to the DocumentManager events
            nDockManager1.DocumentManager.ActiveDocumentChanged += new DocumentEventHandler(DocumentManager_ActiveDocumentChanged);
            // ActiveDocumentChanged refills the Document menu. DocumentClosed hides it when the
            // last document closes and lets the closed document release its state.
            nDockManager1.DocumentManager.DocumentClosed += new DocumentEventHandler(DocumentManager_DocumentClosed);

            // The Document menu starts hidden and disabled because no document is open yet.
            nCommandActiveDoc.Properties.Visible = false;
            nCommandActiveDoc.Enabled = false;
            // Initialize threshold control

            logControl.Threshold = LogManager.GetRepository().LevelMap[Demetra.Properties.Settings.Default.LogThreshold];
            // Stores the level name, which is the key the LevelMap lookup above uses on the next
            // start, so the chosen threshold carries over between sessions.
            logControl.ThresholdChanged += delegate(LogControl t)
            {
                Demetra.Properties.Settings.Default.LogThreshold = t.Threshold.Name;
            };
            // The stored pattern replaces the one set in the designer, and the handler below
            // writes any later edit back to the settings.
            logControl.ConversionPattern = Demetra.Properties.Settings.Default.ConversionPattern;
            logControl.ConversionPatternChanged += delegate(LogControl t)
            {
                Demetra.Properties.Settings.Default.ConversionPattern = t.ConversionPattern;
            };

            // nDockingPanel2 is the "Logs" panel. The handle check keeps log output produced
            // before the panel exists from trying to display it.
            logControl.ContentChanged += delegate(LogControl t)
            {
                // AutoLog is read on every content change, so switching the option affects the
                // next log line with no restart.
                if (m_DemetraConfig.AutoLog && nDockingPanel2.IsHandleCreated)
                    nDockingPanel2.Display();
            };

            // A stored workspace settings object is kept and only pointed at this form's workspace
            // control. On a first run a new one is built around that control.
            if (Demetra.Properties.Settings.Default.WKSSetting != null)
                Demetra.Properties.Settings.Default.WKSSetting.m_Ctrl = WKSControl;
            else
                Demetra.Properties.Settings.Default.WKSSetting = new WorkSpaceSettings(WKSControl);
            // set Global Base Folder
            CylaTec.Design.DefaultFolders.GlobalBaseFolder = Demetra.Properties.Settings.Default.DefaultDirectories.m_Data;
            // Add event on none skin command
            noneCommand.Click += new CommandEventHandler(skinningCommand_Click);
            // Add all skins commands to skinning command
            {
                // Numbering starts at 1 so that each skin gets an access key "&1", "&2", and so
                // on.
                int k = 1;
                // Progress text for the splash screen, which Form1_Load fades out once the form
                // has loaded.
                Splash.AddListItem("Loading Skins ...");
                foreach (Nevron.UI.WinForm.Controls.NSkin skin in Demetra.Skins.LoadSkins())
                {
                    // Each skin gets its own command whose Tag carries the skin object;
                    // skinningCommand_Click reads it back.
                    NCommand cmd = new NCommand();
                    cmd.Properties.Text = "&" + k.ToString() + "-" + skin.Name;
                    cmd.Properties.Tag = skin;
                    // Only the skin whose name matches the stored DefaultSkin is applied and
                    // checked. With no match, "None" stays checked, as set in the designer.
                    if ((Demetra.Properties.Settings.Default.DefaultSkin != null)&&(Demetra.Properties.Settings.Default.DefaultSkin == skin.Name))
                    {
                        // Applying the stored skin here opens the form with the user's last
                        // choice, with the check marks set to match.
                        NSkinManager.Instance.Skin = skin;
                        cmd.Checked = true;
                        noneCommand.Checked = false;
                    }
                    // Skin items share the None item's handler, which works out the selection from
                    // the clicked item's Tag.
                    cmd.Click += new CommandEventHandler(skinningCommand_Click);
                    // Each skin is inserted before the last item, so "None" stays at the end of
                    // the menu. For example, with two skins the menu reads "1-A", "2-B", "None".
                    skinningCommand.Commands.Insert(skinningCommand.Commands.Count - 1, cmd);
                    // Advances the number shown in front of the next skin's name.
                    k++;
                }
            }
            // Add delegates on TS selection events
            browsers.SelectedTS += new PrileRix.TSEventUI(browsers_SelectedTS);

            // Init document manager
            Demetra.WorkspaceFactory.DocumentManager = this.nDockManager1.DocumentManager;
            // Init dokpanel keys -> essential for Serialization

            // set keys for panels
            {
                // Keys come from the enumeration order of the designer panels, and the saved
                // layout refers to panels by these keys. The keys must be set before the layout is
                // loaded below. Adding, removing or reordering designer panels shifts the keys, so
                // an older saved layout then maps to the wrong panels.
                int j = 0;
                foreach (INDockingPanel i in nDockManager1.Panels)
                {
                    NDockingPanel p = i as NDockingPanel;
                    // The key is the panel's position in the enumeration, as text; for example,
                    // the third panel gets "2".
                    p.Key = j.ToString();
                    j++;
                }
            }
            // init framework state 
            {
                // The state object is built over nDockManager1, so the saved layout is applied to
                // this form's panels.
                NDockingFrameworkState s = new NDockingFrameworkState(nDockManager1);
                // The format and the PersistDocuments setting must match the ones used when the
                // state is saved in Form1_FormClosing, or the stored string would not load as
                // written.
                s.Format = Nevron.Serialization.PersistencyFormat.CustomXML;
                // do not persist documents in the framework state - this is a responsibilty for the document strategy
                s.PersistDocuments = false;
                // try to get the layout stream
                {
                    // Null on a first run or before any layout has been saved; the designer layout
                    // then stays as it is.
                    string layoutStream = Demetra.Properties.Settings.Default.LayoutStream;
                    // if we managed to fetch a layout stream             
                    if (null != layoutStream)
                    {                       
                        // ASCII decoding mirrors the encoding used when the layout string was
                        // saved.
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        // load the framework state from the stream;
                        MemoryStream memStream = new MemoryStream(encoding.GetBytes(layoutStream));
                        // Applies the saved layout to the panels that already carry keys. An
                        // exception from a malformed string is not caught anywhere in this
                        // constructor.
                        s.Load(memStream);
                        // After loading, any panel that still has the default caption "Docking
                        // Panel" is closed and unregistered. Only the four captioned designer
                        // panels are kept.
                        foreach (INDockingPanel i in nDockManager1.Panels)
                        {
                            NDockingPanel p = i as NDockingPanel;
                            if (p.Text == "Docking Panel")
                            {
                                p.Close();
                                nDockManager1.UnregisterDockPanel(i);
                            }
                        }
                    }

                }
            }

            // Init Other options
            // Excel
            {
                // Links the settings objects to the live formatter instances, so later edits to
                // those settings reach the formatters in use. If several formatters of one kind
                // are registered, the last one found is linked.
                for (int i = 0; i < TSCollectionFormatters.Instance.Count; i++)
                {
                    ITSCollectionFormatter c = TSCollectionFormatters.Instance[i];
                    if (c is TSCollectionExcelFormatter)
                    {
                        // A stored Excel settings object keeps its saved values and only gets the
                        // current formatter; otherwise a new one is created from the formatter.
                        if (Demetra.Properties.Settings.Default.ExcelFormatterSettings == null)
                            Demetra.Properties.Settings.Default.ExcelFormatterSettings = new ExcelFormatterSettings(c as TSCollectionExcelFormatter);
                        else Demetra.Properties.Settings.Default.ExcelFormatterSettings.Formatter = c as TSCollectionExcelFormatter;
                    }
                    // Text formatters are handled the same way. Both checks run for every entry in
                    // the formatter list.
                    if (c is TSCollectionTxtFormatter)
                    {
                        if (Demetra.Properties.Settings.Default.TxtFormatterSettings == null)
                            Demetra.Properties.Settings.Default.TxtFormatterSettings = new TxtFormatterSettings(c as TSCollectionTxtFormatter);
                        else Demetra.Properties.Settings.Default.TxtFormatterSettings.Formatter = c as TSCollectionTxtFormatter;
                    }
                }
            }

            // Second splash message; the rest of the constructor reads the recent list and opens a
            // workspace.
            Splash.AddListItem("Loading MRU ...");
            // init file history
            if ((Demetra.Properties.Settings.Default.WKSMRU != null)
                && (Demetra.Properties.Settings.Default.WKSMRU.Count > 0))
            {
                // init MRU from settings     
                for (int i = Demetra.Properties.Settings.Default.WKSMRU.Count - 1; i >= 0; i--)
                {
                    // Entries are added from the last index down to WKSMRU[0], so the first stored
                    // entry is added last; with [a, b, c] the calls go c, b, a. The path serves as
                    // both display text and value.
                    m_MRUMenuMgr.AddMenuItem(Demetra.Properties.Settings.Default.WKSMRU[i], Demetra.Properties.Settings.Default.WKSMRU[i]);
                }
                // A new empty workspace is created whenever auto-load is off, the stored path
                // fails to open, or the MRU list is empty. So an active workspace always exists
                // before ResetDirty.
                if (Demetra.Properties.Settings.Default.WKSSetting.m_AutoLoad == true)
                {
                    // WKSMRU[0] is the workspace to reopen. When OpenWKS returns false, a new
                    // empty workspace is created instead.
                    if (!WorkspaceFactory.OpenWKS(Demetra.Properties.Settings.Default.WKSMRU[0]))
                    {
                        WorkspaceFactory.NewWKS();
                    }
                }
                else
                {
                    // With auto-load off the user starts on an empty workspace, though the recent
                    // list is still filled.
                    WorkspaceFactory.NewWKS();
                }
            }
            else
            {
                // There is no stored recent list, or it is empty.
                WorkspaceFactory.NewWKS();
            }
            // reset dirty flag
            WorkspaceFactory.ActiveWorkspace.ResetDirty();

        }

        /// <summary>
        /// Exposes the browser control hosted in the Browsers panel.
        /// </summary>
        public NTSBrowsers.Browsers Browsers
        {
            get { return browsers; }
        }

        /// <summary>
        /// Exposes the log view hosted in the Logs panel.
        /// </summary>
        public LogControl Logger
        {
            get { return logControl; }
        }
        /// <summary>
        /// Returns the workspace control; the constructor attaches it to the stored workspace
        /// settings.
        /// </summary>
        public WorkspaceControl WKSControl
        {
            get { return workspaceControl1; }
        }

        #region DockingPanel Event Handlers
        /// <summary>
        /// call back method when the user select a TS in the browser
        /// update the ts property Window 
        /// </summary>
        /// <param name="ts">the TimeSeries selected</param>
        private void browsers_SelectedTS(TS ts)
        {
            // Only the series' data is requested, once per selection; a null selection skips
            // loading.
            if (ts != null)
                ts.Load(TSInformationType.Data);
            // Assigned even when null, so clearing the browser selection also clears the
            // properties panel.
            tsProperties.TS = ts;
        }
        /// <summary>
        /// Call back for selection of a skin in the main Menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skinningCommand_Click(object sender, CommandEventArgs e)
        {
            // "None" has no Tag, so the skin becomes null. The stored setting is then the literal
            // "None", which matches no real skin name on the next start.
            NSkinManager.Instance.Skin = e.Command.Properties.Tag as NSkin;
            // It may be null for the None skin
            if (NSkinManager.Instance.Skin != null)
                Demetra.Properties.Settings.Default.DefaultSkin = NSkinManager.Instance.Skin.Name;
            else Demetra.Properties.Settings.Default.DefaultSkin = "None";
            // Exactly one item ends up checked. When the skin is null, that item is "None",
            // because its null Tag equals the null skin.
            foreach (NCommand cmd in skinningCommand.Commands) cmd.Checked = (NSkinManager.Instance.Skin == cmd.Properties.Tag);
        }
        #endregion

        #region Document Event Handlers

        /// <summary>
        /// Call back method called when a document is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DocumentManager_DocumentClosed(object sender, DocumentEventArgs e)
        {
            // Use this function to clear the Active Document menus
            if (nDockManager1.DocumentManager.Documents.GetLength(0) == 0)
            {
                // Reset active document command
                nCommandActiveDoc.Properties.Visible = false;
                // When no document remains, the menu is hidden, disabled and emptied together,
                // matching its state at start-up.
                nCommandActiveDoc.Enabled = false;
                // Dropping the items leaves no menu command attached to the closed document.
                nCommandActiveDoc.Commands.Clear();
            }
            // Closing is forwarded to IActiveDocument documents so they can release their own
            // state. The menu is cleared only when no document remains.
            IActiveDocument ad = e.Document as IActiveDocument;
            // Only IActiveDocument documents get a Close call; other documents have nothing to
            // release here.
            if (ad != null)
            {
                // Called for every closed IActiveDocument, whether or not other documents remain
                // open.
                ad.Close();
            }
        }
        /// <summary>
        /// When a document is activated :
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DocumentManager_ActiveDocumentChanged(object sender, DocumentEventArgs e)
        {
            // Errors raised while commands are swapped are shown in a message box and do not
            // propagate out of the event.
            try
            {
                // e.Document can be null; then neither branch runs and the Document menu keeps its
                // previous items.
                IActiveDocument ad = e.Document as IActiveDocument;
                // Only IActiveDocument documents supply their own commands. Other documents get
                // commands from ActiveDocStrategies, based on their client control.
                if (ad != null) // we activate it so that the document commands can be swapped with the main commands
                {
                    // Activate is called first, then the document's own commands fill the Document
                    // menu under the document's title.
                    ad.Activate();
                    SetActiveDocumentCommands(e.Document.Text, ad.GetCommands());
                }
                else if (e.Document != null)
                {
                    // A plain document's title becomes the menu caption, and ActiveDocStrategies
                    // chooses its commands from the hosted control.
                    nCommandActiveDoc.Properties.Visible = true;
                    nCommandActiveDoc.Enabled = true;
                    nCommandActiveDoc.Properties.Text = e.Document.Text;
                    nCommandActiveDoc.Commands.Clear();
                    nCommandActiveDoc.Commands.AddRange(ActiveDocStrategies.GetCommands(e.Document.Client));
                }
            }
            catch (Exception exc)
            {
                // Only the message is shown; the menu can then hold the previous document's items.
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Shows and enables the Document menu under txt and replaces all of its items with cmds.
        /// It runs on activation and again each time the menu pops up.
        /// </summary>
        internal void SetActiveDocumentCommands(string txt, NCommand[] cmds)
        {
            nCommandActiveDoc.Properties.Visible = true;
            nCommandActiveDoc.Enabled = true;
            nCommandActiveDoc.Properties.Text = txt;
            nCommandActiveDoc.Commands.Clear();
            nCommandActiveDoc.Commands.AddRange(cmds);
        }
        #endregion

        /// <summary>
        /// Callback on panel command clicked: displays and dock the corresponding panel in the workspace
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPanelCommandClicked(object sender, CommandEventArgs args)
        {
            // The Tag was set to the panel when the View submenu was built, and Checked holds the
            // panel's visibility at that moment.
            NCommand command = args.Command;

            // A command whose Tag is not a panel does nothing.
            INDockingPanel panel = command.Properties.Tag as INDockingPanel;
            // Also covers the redock item, which has no panel Tag and is handled by nReset_Click
            // instead.
            if (panel == null)
                return;

            // if the panel is closed show it else close it
            if (command.Checked)
                panel.Close();
            else
                panel.Display();
        }

        /// <summary>
        /// Refills the docked browser control from m_DemetraConfig.
        /// </summary>
        public void InitBrowser()
        {
            InitBrowser(browsers);
        }

        /// <summary>
        /// The browser list is rebuilt from scratch. Entries are sorted with BrowserComparer and
        /// only enabled ones are added, so disabled browsers keep their settings but are not shown.
        /// </summary>
        public void InitBrowser(NTSBrowsers.Browsers bsers)
        {
            // Clearing first lets this be called again after the configuration changes without
            // duplicating entries.
            bsers.Items.Clear();
            // One settings record per configured browser, either found or created by AddBrowser.
            List<BrowserSetting> lbrowsers = new List<BrowserSetting>();
            // Create browsers from settings
            foreach (PrileRix.ITSBrowser browser in m_DemetraConfig.Browsers)
                AddBrowser(bsers,browser, lbrowsers);
            // The settings records are sorted, so disabled browsers still take part in the order
            // even though they are not shown.
            lbrowsers.Sort(new BrowserComparer());
            foreach (BrowserSetting lb in lbrowsers)
            {
                // A browser whose record is disabled keeps its place in the settings but is not
                // added to the list.
                if (lb.m_Enabled)
                    bsers.Items.Add(lb.m_Browser);
            }
        }

        /// <summary>
        /// Settings already stored for a source are reused and only their browser instance is
        /// replaced. This keeps the user's enabled flag and order across sessions. A new source is
        /// registered at once, so its settings get persisted.
        /// </summary>
        public void AddBrowser(NTSBrowsers.Browsers bsers, PrileRix.ITSBrowser browser, List<BrowserSetting> lbrowsers)
        {
            // first check if we already have some settings

            if (Demetra.Properties.Settings.Default.BrowsersSettings.BSDico.ContainsKey(browser.Provider.Source))
            {    // we already have settings
                // The record is keyed by the provider's source string. Replacing its browser ties
                // the saved order and enabled flag to the browser created in this session.
                BrowserSetting lb = Demetra.Properties.Settings.Default.BrowsersSettings.BSDico[browser.Provider.Source];
                lb.m_Browser = browser;
                lbrowsers.Add(lb);
            }
            else
            {
                int pos;
                // IsDefault gives both the default flag and the first position. For example, the
                // Excel provider's source is at index 1 of DEFBROWSERS, so it gets true and 1; an
                // unlisted source gets false and -1.
                BrowserSetting lb = new BrowserSetting(browser.Provider.Source, IsDefault(browser.Provider.Source, out pos), pos, browser);
                // Registering the record here means the next settings save stores it with no extra
                // step.
                Demetra.Properties.Settings.Default.BrowsersSettings.BSDico.Add(browser.Provider.Source, lb);
                lbrowsers.Add(lb);
            }

        }

        /// <summary>
        /// Reports whether a provider source is in DEFBROWSERS and returns its index as the sort
        /// position. An unknown source gets -1.
        /// </summary>
        private static bool IsDefault(string p, out int pos)
        {
            // Linear search using exact, case-sensitive string equality.
            for (int i = 0; i < DEFBROWSERS.Length; ++i)
            {
                if (p == DEFBROWSERS[i])
                {
                    // The first matching index wins.
                    pos = i;
                    return true;
                }
            }
            // An out parameter must be assigned on every path; -1 marks a source that is not
            // built-in.
            pos = -1;
            return false;
        }

        private void showControl(Control control,
                                  string caption)
        {
            // Fill docking makes the control follow the document's size.
            control.Dock = DockStyle.Fill;
            NUIDocument doc = new NUIDocument(caption, -1, control);
            // Each document opens at 400×400, at the next cascade point.
            doc.PrefferedBounds = new Rectangle(NextPoint(), new Size(400, 400));
            // Every call creates a new control and document, so repeated clicks open separate
            // documents with the same caption.
            nDockManager1.DocumentManager.AddDocument(doc);
        }

        #region Menu handlers
        /// <summary>
        /// The Container commands each open a new, empty series view as a document with a fixed
        /// caption.
        /// </summary>
        private void listCommand_Click(object sender, CommandEventArgs e)
        {
            showControl(new NPrileRix.TSList(),
                         "List");
        }

        /// <summary>
        /// Opens an empty series chart document.
        /// </summary>
        private void chartCommand_Click(object sender, CommandEventArgs e)
        {
            showControl(new NPrileRix.TSChart(),
                         "Chart");
        }

        /// <summary>
        /// Opens an empty grid document.
        /// </summary>
        private void gridCommand_Click(object sender, CommandEventArgs e)
        {
            showControl(new TSGrid.TSGridView(),
                         "Grid");
        }

        /// <summary>
        /// Opens a growth chart with the control's default growth kind; the Growth Chart tool
        /// window sets PreviousYear explicitly instead.
        /// </summary>
        private void GrowthChartCommand_Click(object sender, CommandEventArgs e)
        {
            showControl(new NPrileRix.TSGrowthChart(),
                         "Growth Chart");
        }

        private void nCommandSeasonalTool_Click(object sender, CommandEventArgs e)
        {
            TSSAdvancedUI.SIView si = new TSSAdvancedUI.SIView();
            // AllowDrop lets the view receive dragged data, so series can be dropped on it as well
            // as passed through the connection.
            si.ToolWindowLayout = true;
            si.AllowDrop = true;
            // 300×150 is the tool window's initial size; several tool windows use the same size.
            DemetraTool f = new DemetraTool(si, "Seasonal chart", new System.Drawing.Size(300, 150));
            f.Connection =
                    delegate(TS s)
                    {
                        // A null series resets the view and returns before any loading is
                        // attempted.
                        if (s == null)
                        {
                            si.Reset();
                            return;
                        }
                        // A series with undefined status loads its definition before its data is
                        // read. Without data, the view is reset instead of showing stale values.
                        if (s.HasData == TSStatus.Undefined)
                            s.Load(TSInformationType.Definition);
                        // TSData is read after the definition load, so a series that had no status
                        // yet can still show data here.
                        if (s.TSData != null)
                            si.SetData(s.TSData);
                        else si.Reset();
                    };

            // Shown as an owned form of this window, so it stays in front of the main window and
            // closes with it.
            f.Show(this);
        }

        /// <summary>
        /// The periodogram view receives the series as given, null included.
        /// </summary>
        private void nCommandPeriodogram_Click(object sender, CommandEventArgs e)
        {
            LORVOTRA.PeriodogramView pv = new LORVOTRA.PeriodogramView();
            pv.ToolWindowLayout = true;
            pv.AllowDrop = true;

            DemetraTool f = new DemetraTool(pv, "Periodogram", new System.Drawing.Size(300, 150));
            f.Connection =
                    delegate(TS s)
                    {
                        pv.TS = s;
                    };

            f.Show(this);
        }

        private void nCommandAutoregression_Click(object sender, CommandEventArgs e)
        {
            LORVOTRA.ARSpectrumView av = new LORVOTRA.ARSpectrumView();
            av.ToolWindowLayout = true;
            av.AllowDrop = true;

            // Same pattern as the periodogram, with an auto-regressive spectrum view.
            DemetraTool f = new DemetraTool(av, "Auto-Regressive Spectrum", new System.Drawing.Size(300, 150));
            f.Connection =
                    delegate(TS s)
                    {
                        av.TS = s;
                    };

            f.Show(this);
        }

        private void nCommandDifferencing_Click(object sender, CommandEventArgs e)
        {
            // The differencing tool opens at 400×400 and gets neither the tool-window layout nor
            // the drop setting.
            LORVOTRA.DifferencingTool dv = new LORVOTRA.DifferencingTool();

            DemetraTool f = new DemetraTool(dv, "Differencing", new System.Drawing.Size(400, 400));
            f.Connection =
                    delegate(TS s)
                    {
                        dv.TS = s;
                    };

            f.Show(this);
        }

        /// <summary>
        /// One popup handler for the whole command bar. It acts only for the Document, View and
        /// Window menus and ignores other commands.
        /// </summary>
        private void nCommandBarsManager1_CommandPopup(object sender, CommandEventArgs e)
        {
            try
            {
                NCommand cmd = e.Command;
                // A popup without a command does nothing.
                if (cmd == null)
                {
                    return;
                }
                // Active document ?
                if (cmd == nCommandActiveDoc)
                {
                    // The active document's commands are fetched again each time the menu opens,
                    // so later changes to its commands show up. For plain documents the items set
                    // at activation stay in place.
                    NUIDocument d = nDockManager1.DocumentManager.ActiveDocument;
                    if (d != null)
                    {
                        IActiveDocument ad = d as IActiveDocument;
                        if (ad != null)
                        {
                            SetActiveDocumentCommands(d.Text, ad.GetCommands());
                        }
                    }
                }
                else if (cmd == nViewCmd)
                {
                    // The View submenu is rebuilt from the current panels on every popup, so it
                    // reflects panels added or closed since the last time.
                    cmd.Commands.DisposeChildren();
                    // Lists every panel registered with the dock manager, so panels added or
                    // removed since the last popup show up correctly.
                    foreach (INDockingPanel idp in nDockManager1.Panels)
                    {
                        NDockingPanel p = idp as NDockingPanel;
                        // Panels with a Tag are not listed; nDockingPanel_Closed reads a panel's
                        // Tag as its host. A menu item is checked when its panel is not hidden,
                        // and OnPanelCommandClicked uses that check to toggle the panel.
                        if (p.Tag == null) // do not display child dock panels
                        {
                            NCommand c = new NCommand();
                            c.Properties.Text = p.Text;
                            c.Properties.Tag = p;
                            // Any dock state other than InvisibleDockable counts as shown.
                            c.Checked = p.DockState != Nevron.UI.WinForm.Docking.DockState.InvisibleDockable;
                            c.Click += new CommandEventHandler(OnPanelCommandClicked);
                            cmd.Commands.Add(c);
                        }
                    }

                    // The redock item is rebuilt on every popup, starts its own group at the end,
                    // and uses the same handler as the designer's "Reset layout" item.
                    NCommand cReset = new NCommand();
                    cReset.Properties.Text = "&Dock windows";
                    cReset.Properties.BeginGroup = true;
                    cReset.Click += new CommandEventHandler(nReset_Click);
                    cmd.Commands.Add(cReset);

                }
                else if (cmd == nCommandWindow)
                {
                    // clean the open windows commands
                    NCommandCollection c = new NCommandCollection();
                    // Document items from the previous popup are recognised by their NUIDocument
                    // Tag; the fixed Window items carry no such Tag.
                    foreach (NCommand subCmd in nCommandWindow.Commands)
                    {
                        if (subCmd.Properties.Tag is NUIDocument)
                            c.Add(subCmd);
                    }
                    // Removal goes through a separate collection, so the menu collection is not
                    // changed while it is enumerated. The click handler is unhooked from each
                    // removed item.
                    foreach (NCommand cc in c)
                    {
                        nCommandWindow.Commands.Remove(cc);
                        cc.Click -= new CommandEventHandler(OnDocumentCommandClicked);
                    }
                    // The previous "Documents..." item is removed and unhooked before a new one
                    // may be added below.
                    if (m_DocumentsCommand != null)
                    {
                        nCommandWindow.Commands.Remove(m_DocumentsCommand);
                        m_DocumentsCommand.Click -= new CommandEventHandler(OnDocumentsCommandClicked);
                        m_DocumentsCommand = null;
                    }

                    bool firstCommand = true;

                    // add a command for each of the first nine documents to the window menu
                    for (int i = 0; i < Math.Min(nDockManager1.DocumentManager.Documents.Length, 9); i++)
                    {
                        // For example, with 12 documents open only the first nine appear, as "&1
                        // title" to "&9 title"; the rest are reached through "Documents...".
                        NUIDocument d = nDockManager1.DocumentManager.Documents[i];

                        NCommand command = new NCommand();
                        command.Properties.Text = "&" + (i + 1).ToString() + " " + d.Text;
                        command.Properties.Tag = d;
                        // Only the active document's item is checked.
                        if (d == nDockManager1.DocumentManager.ActiveDocument)
                        {
                            command.Checked = true;
                        }
                        else
                        {
                            command.Checked = false;
                        }

                        command.Click += new CommandEventHandler(OnDocumentCommandClicked);

                        // Only the first document item starts a group, which separates the
                        // documents from the fixed Window commands.
                        if (firstCommand)
                        {
                            command.Properties.BeginGroup = true;
                            firstCommand = false;
                        }

                        cmd.Commands.Add(command);
                    }

                    // "Documents..." is added only while some document is open, and is stored so
                    // the next popup can remove it.
                    if (nDockManager1.DocumentManager.Documents.Length > 0)
                    {
                        m_DocumentsCommand = new NCommand();
                        m_DocumentsCommand.Properties.Text = "Documents...";
                        cmd.Commands.Add(m_DocumentsCommand);
                        m_DocumentsCommand.Click += new CommandEventHandler(OnDocumentsCommandClicked);
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the document manager's documents editor.
        /// </summary>
        private void OnDocumentsCommandClicked(object sender, CommandEventArgs args)
        {
            nDockManager1.DocumentManager.ShowDocumentsEditor();
        }

        /// <summary>
        /// Activates the document stored in the clicked item's Tag; a missing command or a Tag that
        /// is not a document does nothing.
        /// </summary>
        private void OnDocumentCommandClicked(object sender, CommandEventArgs args)
        {
            NCommand command = args.Command;
            if (command == null)
            {
                return;
            }

            NUIDocument document = command.Properties.Tag as NUIDocument;
            if (document == null)
            {
                return;
            }

            nDockManager1.DocumentManager.ActiveDocument = document;
        }




        /// <summary>
        /// Shared by the Floating and Tabbed items; the clicked command decides the style.
        /// </summary>
        private void documentStyleCommand_Click(object sender, CommandEventArgs e)
        {
            // This chained assignment also stores the style in the settings, so the choice
            // survives a restart. Any command other than Floating means Tabbed.
            nDockManager1.DocumentStyle.DocumentViewStyle = Demetra.Properties.Settings.Default.DocumentViewStyle = e.Command.Equals(nCommandWindowFloat) ? DocumentViewStyle.Floating : DocumentViewStyle.Tabbed;
            // The checks are recomputed from the style actually set, so exactly one of the two is
            // checked.
            nCommandWindowFloat.Checked = (nDockManager1.DocumentStyle.DocumentViewStyle == DocumentViewStyle.Floating);
            nCommandWindowTab.Checked = (nDockManager1.DocumentStyle.DocumentViewStyle == DocumentViewStyle.Tabbed);

        }


        /// <summary>
        /// The order matters here. Every document is closed before the user is asked about unsaved
        /// workspace changes. If the user then cancels, the form stays open but its documents are
        /// already closed.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            nDockManager1.DocumentManager.CloseAllDocuments();
            // Cancelling returns before the try block, so no settings are saved and SAManager is
            // not disposed, and the application stays usable.
            if (!AllowClosing())
            {
                e.Cancel = true;
                return;
            }
            // The settings are saved only after the workspace closes without error. Any exception
            // in this block skips the rest of the save silently. The finally block still disposes
            // the SAManager, even when saving fails.
            try
            {
                try
                {
                    // The workspace is closed before the layout is captured. If this throws, the
                    // layout, recent list and every other settings change from this session go
                    // unsaved.
                    WorkspaceFactory.ActiveWorkspace.CloseWorkspace();

                    //  store the resultant stream in the Settings object
                    NDockingFrameworkState state = new NDockingFrameworkState(nDockManager1);
                    // do not fetch the documents through the framework state - we'll persist them ourselves
                    state.Format = Nevron.Serialization.PersistencyFormat.CustomXML;
                    // Must match the state setup the constructor uses when loading the layout.
                    state.PersistDocuments = false;

                    // The layout XML goes through an ASCIIEncoding round trip, and the constructor
                    // decodes it with the same encoding. Both sides must stay in step.
                    // ASCIIEncoding replaces any non-ASCII character with '?'.
                    MemoryStream memStream = new MemoryStream();
                    state.Save(memStream);
                    byte[] stream = memStream.ToArray();
                    string s;
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    // Each byte becomes one character, so the string is as long as the byte array.
                    s = encoding.GetString(stream);
                    Demetra.Properties.Settings.Default.LayoutStream = s;


                    // The MRU list is stored in menu order, so index 0 is the most recent
                    // workspace. The constructor relies on that for auto-load.
                    Demetra.Properties.Settings.Default.WKSMRU = m_MRUMenuMgr.MRUItems();
                    // Save writes every user setting changed during the session, including skin,
                    // document style and log options.
                    Demetra.Properties.Settings.Default.Save();

                    // Closes any documents still open after the workspace was closed.
                    nDockManager1.DocumentManager.CloseAllDocuments();
                }
                catch
                {
                }
            }
            finally
            {
                // Runs whether the save succeeded or failed, as the last step before the form
                // closes.
                CylaTec.SeasonalAdjustment.SAProcessing.SAManager.Instance.Dispose();
            }
        }

        /// <summary>
        /// Shared gate for closing the form and replacing the workspace; true means the caller may
        /// go on.
        /// </summary>
        private bool AllowClosing()
        {
            // Yes saves the workspace and then allows the action, No discards the changes, and
            // Cancel blocks the action. A clean workspace never prompts.
            if (WorkspaceFactory.ActiveWorkspace.IsDirty)
            {
                // Owned by this form, so the question appears in front of the main window.
                DialogResult res = MessageBox.Show(this, "Do you want to save the changes you made to the workspace", "Demetra+", MessageBoxButtons.YesNoCancel);
                if (res == DialogResult.Cancel)
                    return false;

                // Yes saves before returning true; No returns true without saving, so the changes
                // are lost.
                if (res == DialogResult.Yes)
                    WorkspaceFactory.ActiveWorkspace.Save();
                return true;
            }
            return true;
        }

        /// <summary>
        /// New, Open and the named-path variant all pass AllowClosing before the workspace is
        /// replaced.
        /// </summary>
        private void nCommandWKSNew_Click(object sender, CommandEventArgs e)
        {
            if (!AllowClosing())
                return;
            WorkspaceFactory.NewWKS();
        }

        private void nCommandWKSOpen_Click(object sender, CommandEventArgs e)
        {
            if (!AllowClosing())
                return;
            WorkspaceFactory.OpenWKS();
        }

        /// <summary>
        /// Opens a workspace by path, with the same unsaved-changes prompt as the menu commands.
        /// </summary>
        internal void OpenWKS(string name)
        {
            if (!AllowClosing())
                return;
            WorkspaceFactory.OpenWKS(name);
        }

        /// <summary>
        /// Saves the active workspace in place, with no prompt; nothing happens when there is no
        /// active workspace.
        /// </summary>
        private void nCommandWKSSave_Click(object sender, CommandEventArgs e)
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            if (ws != null)
            {
                ws.Save();
            }
        }

        /// <summary>
        /// Relies entirely on WorkspaceFactory.SaveAsWKS, with no unsaved-changes prompt.
        /// </summary>
        private void nCommandWKSSaveAS_Click(object sender, CommandEventArgs e)
        {
            WorkspaceFactory.SaveAsWKS();
        }

        /// <summary>
        /// Wired in the designer to the browsers' ProcessTS event.
        /// </summary>
        private void browsers_ProcessTS(TS ts)
        {
            // Every open, unlocked SA document is switched to the selected series. A new document
            // is created only when no document took the series.
            bool newdoc = false;
            // Is there a Spec?
            foreach (NUIDocument doc in nDockManager1.DocumentManager.Documents)
            {
                ISADocument samdoc = doc as ISADocument;
                // Locked documents, and wrappers without an underlying document, are skipped and
                // keep their series.
                if (samdoc != null && samdoc.Document != null && !samdoc.Document.IsLocked)
                {
                    // For example, with two unlocked seasonal adjustment documents open, both
                    // switch to ts and no new document is created.
                    samdoc.Document.TS = ts;
                    newdoc = true;
                }
            }
            if (!newdoc) // no update has been done, we create a new document
            {
                // Without a default specification, the user is asked to pick one first.
                // CreateDefaultDocument can still return null, for example when the dialog is
                // dismissed, so the result is checked.
                if (WorkspaceFactory.ActiveWorkspace.DefaultSpec == null)
                {
                    // The dialog is modal, and its result is not read, so the code moves on to
                    // CreateDefaultDocument whatever the user chose.
                    SpecChoiceDlg dlg = new SpecChoiceDlg();
                    dlg.ShowDialog();
                }
                // The new document receives the series only when both the wrapper and its document
                // exist.
                ISADocument doc = WorkspaceFactory.CreateDefaultDocument();
                if (doc != null && doc.Document != null)
                {
                    doc.Document.TS = ts;
                }
            }
        }

        /// <summary>
        /// Returns the estimation specification behind the workspace default. It returns null when
        /// there is no default or when it is neither a Tramo-Seats nor an X12 element.
        /// </summary>
        ISASpecification CurSpec()
        {
            // DefaultSpec is a workspace element; only the Tramo-Seats and X12 specification
            // wrappers are unwrapped.
            IWKSElement d = WorkspaceFactory.ActiveWorkspace.DefaultSpec;
            if (d != null)
            {
                WKSTramoSeatsSpec wtramo = d as WKSTramoSeatsSpec;
                // The Tramo-Seats wrapper is tried first. An element that matches both casts
                // returns its Tramo-Seats specification.
                if (wtramo != null)
                    return wtramo.Element;
                WKSX12Spec wx12 = d as WKSX12Spec;
                if (wx12 != null)
                    return wx12.Element;
            }
            return null;

        }

        /// <summary>
        /// A null result from New adds nothing.
        /// </summary>
        private void nTramoSeats_Click(object sender, CommandEventArgs e)
        {
            NUITramoSeats tsNui = NUITramoSeats.New();
            if (tsNui != null)
            {
                nDockManager1.DocumentManager.AddDocument(tsNui);
            }
        }

        /// <summary>
        /// Same flow for X12 documents.
        /// </summary>
        private void nX12_Click(object sender, CommandEventArgs e)
        {
            NUIX12 tsNui = NUIX12.New();
            if (tsNui != null)
            {
                nDockManager1.DocumentManager.AddDocument(tsNui);
            }
        }

        /// <summary>
        /// Tiling only applies to floating windows, so the style is switched first and the menu
        /// checks are kept in step. This change is not written to the settings.
        /// </summary>
        private void nvTile_Click(object sender, CommandEventArgs e)
        {
            // Change to floating states

            nDockManager1.DocumentStyle.DocumentViewStyle = DocumentViewStyle.Floating;
            // The checks are set directly, so the two menu items stay in step with the forced
            // style.
            nCommandWindowFloat.Checked = true;
            nCommandWindowTab.Checked = false;

            nDockManager1.DocumentManager.LayoutMdi(MdiLayout.TileVertical);
        }

        private void nhTile_Click(object sender, CommandEventArgs e)
        {
            // Change to floating states
            nDockManager1.DocumentStyle.DocumentViewStyle = DocumentViewStyle.Floating;
            nCommandWindowFloat.Checked = true;
            nCommandWindowTab.Checked = false;

            nDockManager1.DocumentManager.LayoutMdi(MdiLayout.TileHorizontal);
        }


        private void nTramoSpec_Click(object sender, CommandEventArgs e)
        {
            // A fresh specification gets the workspace context before the dialog edits it. Only OK
            // adds the edited specification to the workspace.
            TramoSeatsSpecDlg dlg = new TramoSeatsSpecDlg((TSContext)null);
            CylaTec.SeasonalAdjustment.TramoSeats.Specification spec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification();
            spec.Context = WorkspaceFactory.ActiveWorkspace.Context;
            dlg.Set(spec);
            if (dlg.ShowDialog(NUIManager.MainWindow) == DialogResult.OK)
            {
                WorkspaceFactory.ActiveWorkspace.NewTramoSeatsSpec(dlg.Specification);
            }
        }

        private void nX12Spec_Click(object sender, CommandEventArgs e)
        {
            // Same flow as the Tramo-Seats specification, with the X12 dialog and specification
            // types.
            X12SpecDlg dlg = new X12SpecDlg((TSContext)null);
            CylaTec.SeasonalAdjustment.X12.Specification spec = new CylaTec.SeasonalAdjustment.X12.Specification();
            spec.Context = WorkspaceFactory.ActiveWorkspace.Context;
            dlg.Set(spec);
            if (dlg.ShowDialog(NUIManager.MainWindow) == DialogResult.OK)
            {
                WorkspaceFactory.ActiveWorkspace.NewX12Spec(dlg.Specification);
            }
        }
        #endregion
        #region Tools View Handlers
        private void nCommandTsPropTool_Click(object sender, CommandEventArgs e)
        {
            // This view is separate from the docked TS Properties panel; each click opens another
            // tool window.
            NPrileRix.TSProperties props = new NPrileRix.TSProperties();
            props.ToolWindowLayout = true;
            DemetraTool f = new DemetraTool(props, "TS Properties", new System.Drawing.Size(300, 150));
            f.Connection =
                    delegate(TS s)
                    {
                        props.TS = s;
                    };
            f.Show(this);
        }

        private void nCommandPeriodogramTool_Click(object sender, CommandEventArgs e)
        {

        }

        private void nCommandChartTool_Click(object sender, CommandEventArgs e)
        {
            NPrileRix.TSChart chart = new NPrileRix.TSChart();
            chart.ToolWindowLayout = true;
            DemetraTool f = new DemetraTool(chart, "TS Chart", new System.Drawing.Size(300, 150));
            f.Connection =
                    delegate(TS s)
                    {
                        // A null series clears the chart. Otherwise the collection is replaced, so
                        // the tool shows a single series.
                        if (s != null)
                            chart.TSCollection.Replace(s);
                        else chart.TSCollection.Clear();
                    };
            f.Show(this);
        }

        private void nCommandGrowthChartTool_Click(object sender, CommandEventArgs e)
        {
            NPrileRix.TSGrowthChart chart = new NPrileRix.TSGrowthChart();
            chart.ToolWindowLayout = true;
            // The tool window always starts on year-over-year growth, unlike the Growth Chart
            // document.
            chart.Kind = NPrileRix.TSGrowthChart.GrowthKind.PreviousYear;
            DemetraTool f = new DemetraTool(chart, "Growth Chart", new System.Drawing.Size(300, 150));
            f.Connection =
                    delegate(TS s)
                    {
                        if (s != null)
                            chart.TSCollection.Replace(s);
                        else chart.TSCollection.Clear();
                    };
            f.Show(this);
        }

        #endregion
        /// <summary>
        /// Only dockable panels can be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nDockingPanel_Closed(object sender, PanelEventArgs e)
        {
            // Each closed panel's Tag holds its NDockingPanelHost. The host is removed from the
            // root zone before the panel is unregistered.
            NDockingPanel closedDockingPanel = e.Panel as NDockingPanel;
            NDockingPanelHost host = (closedDockingPanel.Tag as NDockingPanelHost);
            this.nDockManager1.RootContainer.RootZone.RemoveChild(host);
            this.nDockManager1.UnregisterDockPanel(closedDockingPanel);
        }



        private void nBatches_Click(object sender, CommandEventArgs e)
        {
            ShowBatchesCreation();
        }

        public void ShowBatchesCreation()
        {
        }

        /// <summary>
        /// The wizard gets the active workspace's context.
        /// </summary>
        private void nAnalysisWizard_Click(object sender, CommandEventArgs e)
        {
            FormSingleAnalysisWizard dlg = new FormSingleAnalysisWizard(WorkspaceFactory.ActiveWorkspace.Context);
            dlg.ShowDialog(this);
            // a closed dialog is not disposed by ShowDialog: its series views would go on taking the factory's events
            dlg.Dispose();
        }

        /// <summary>
        /// Exposes the same dock manager the menu handlers add their documents to.
        /// </summary>
        public NDockManager DockManager
        {
            get { return nDockManager1; }
        }

        private void nCommandHelpAbout_Click(object sender, CommandEventArgs e)
        {
            FormAbout dlg = new FormAbout();
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Options are edited in a modal dialog owned by this form.
        /// </summary>
        private void nCommandOptions_Click(object sender, CommandEventArgs e)
        {
            FormOptions f = new FormOptions();
            f.ShowDialog(this);
        }

        /// <summary>
        /// Opens an analysis control preset to the Tramo-Seats method as a plain document.
        /// </summary>
        private void nCommandTramobis_Click(object sender, CommandEventArgs e)
        {
            AnalysisControl triTram = new AnalysisControl();
            triTram.Method = SAMethod.TramoSeats;
            showControl(triTram, "TramoSeats");
        }

        private void nMWizard_Click(object sender, CommandEventArgs e)
        {
            // The Wizard item passes true and the New item passes false; a null result adds
            // nothing.
            NUIMultiProcessing ps = NUIMultiProcessing.New(true);
            if (ps != null)
            {
                nDockManager1.DocumentManager.AddDocument(ps);
            }
        }

        private void nMultiNew_Click(object sender, CommandEventArgs e)
        {
            NUIMultiProcessing ps = NUIMultiProcessing.New(false);
            if (ps != null)
            {
                nDockManager1.DocumentManager.AddDocument(ps);
            }
        }

        /// <summary>
        /// Close raises FormClosing, so the unsaved-changes prompt and the settings save still
        /// apply.
        /// </summary>
        private void nCommandExit_Click(object sender, CommandEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A drag onto a currently displayed dockable container is cancelled unless it targets the
        /// Fill area. Drops elsewhere are left to the dock manager.
        /// </summary>
        private void nDockManager1_PanelEndDrag(object sender, PanelDragEventArgs e)
        {
            INDockZone zone;//container
            NDockArea dockArea = e.DragInfo.DockArea;
            zone = dockArea.Zone;
            if (zone != null)
            {
                // For example, dropping a panel on an edge of a displayed docked container is
                // refused, while dropping it on that container's Fill area is still allowed.
                if (e.DragInfo.DockArea.Dock != DockStyle.Fill && nDockManager1.GetContainers(DockState.DisplayedDockable).Contains(zone.Container))
                {
                    ((NDragInfo)e.DragInfo).CommitDrag = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the active workspace's calendar editor.
        /// </summary>
        private void nCalendars_Click(object sender, CommandEventArgs e)
        {
            WorkspaceFactory.ActiveWorkspace.WKSCalendar.Edit();
        }

        /// <summary>
        /// Opens the active workspace's user-variables document.
        /// </summary>
        private void nUsers_Click(object sender, CommandEventArgs e)
        {
            WorkspaceFactory.ActiveWorkspace.WKSVariables.OpenDocument();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Runs after the constructor has posted all its splash messages.
            Splash.Fadeout();
        }

        /// <summary>
        /// Connect is enabled only when the current tool has a connection delegate. Its check mark
        /// shows whether the tool is connected now.
        /// </summary>
        private void toolsCommand_Popup(object sender, CommandEventArgs e)
        {
            // DemetraTool.Current is read fresh each time the Tools menu opens.
            DemetraTool tool = DemetraTool.Current;
            if (tool == null || tool.Connection == null)
            {
                nConnect.Enabled = false;
                nConnect.Checked = false;
            }
            else
            {
                nConnect.Enabled = true;
                nConnect.Checked = tool.IsConnected;
            }
        }
        /// <summary>
        ///  Connect tools to respective browser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nConnect_Click(object sender, CommandEventArgs e)
        {
            // Toggles the current tool's connection to the browser selection.
            DemetraTool tool = DemetraTool.Current;
            if (tool == null)
                return;
            // Toggling depends on the tool's own IsConnected flag, which toolsCommand_Popup also
            // shows as the check mark.
            if (tool.IsConnected)
            {
                tool.DisConnect();
            }
            else
            {
                tool.Connect();
            }
        }

        /// <summary>
        /// A dropped specification opens a new, empty document of the matching kind, bound to the
        /// workspace context. A dropped processing is used only when it holds exactly one item, and
        /// then opens with that item's series and specification. Other data is ignored.
        /// </summary>
        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // A specification is tried first. If none decodes, or it is of neither known kind, the
            // data is tried as a processing.
            IDataObject id = e.Data;
            ISASpecification spec = SASpecificationDataObject.Decode(id);
            if (spec != null)
            {
                CylaTec.SeasonalAdjustment.TramoSeats.Specification tspec = spec as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
                if (tspec != null)
                {
                    TramoSeatsDocument tdoc = new TramoSeatsDocument();
                    // The document takes its name from the workspace's Tramo-Seats document list.
                    tdoc.Name = WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.GetNextName();
                    tdoc.Specification = tspec;
                    // Binds the dropped specification to the active workspace's context before the
                    // document is created.
                    tdoc.Specification.Context = WorkspaceFactory.ActiveWorkspace.Context;
                    NUITramoSeats tsNui = NUITramoSeats.Create(null, tdoc);
                    nDockManager1.DocumentManager.AddDocument(tsNui);
                    return;
                }
                CylaTec.SeasonalAdjustment.X12.Specification x12spec = spec as CylaTec.SeasonalAdjustment.X12.Specification;
                if (x12spec != null)
                {
                    X12Document xdoc = new X12Document();
                    xdoc.Name = WorkspaceFactory.ActiveWorkspace.X12Documents.GetNextName();
                    xdoc.Specification = x12spec;
                    xdoc.Specification.Context = WorkspaceFactory.ActiveWorkspace.Context;
                    NUIX12 tsNui = NUIX12.Create(null, xdoc);
                    nDockManager1.DocumentManager.AddDocument(tsNui);
                    return;
                }
            }
            SAProcessing sap = SAProcessingDataObject.Decode(id);
            // For example, a dropped processing of three items opens nothing, while one item with
            // an X12 specification opens one X12 document.
            if (sap != null && sap.Count == 1)
            {
                CylaTec.SeasonalAdjustment.TramoSeats.Specification tspec = sap[0].EstimationSpecification as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
                if (tspec != null)
                {
                    string name = WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.GetNextName();
                    TramoSeatsDocument tdoc = new TramoSeatsDocument(name);
                    // Set gives the document both the item's series and its specification.
                    tdoc.Set(sap[0].Series, tspec);
                    NUITramoSeats tsNui = NUITramoSeats.Create(name, tdoc);
                    if (tsNui != null)
                        nDockManager1.DocumentManager.AddDocument(tsNui);
                    return;
                }
                CylaTec.SeasonalAdjustment.X12.Specification x12spec = sap[0].EstimationSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
                if (x12spec != null)
                {
                    string name = WorkspaceFactory.ActiveWorkspace.X12Documents.GetNextName();
                    X12Document tdoc = new X12Document(name);
                    tdoc.Set(sap[0].Series, x12spec);
                    NUIX12 tsNui = NUIX12.Create(name, tdoc);
                    if (tsNui != null)
                    {
                        nDockManager1.DocumentManager.AddDocument(tsNui);
                    }
                }
            }
        }

        /// <summary>
        /// Every drag is accepted as a copy. Whether anything is opened is decided only in
        /// DragDrop.
        /// </summary>
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // Copy is set for every drag, whatever the data.
            e.Effect = DragDropEffects.Copy;
        }

        private void nNewSingle_Click(object sender, CommandEventArgs e)
        {
            // This is the same default-specification check as in browsers_ProcessTS, but the new
            // document gets no series.
            if (WorkspaceFactory.ActiveWorkspace.DefaultSpec == null)
            {
                SpecChoiceDlg dlg = new SpecChoiceDlg();
                dlg.ShowDialog();
            }
            // Creates the document from the workspace default, with no series attached.
            ISADocument doc = WorkspaceFactory.CreateDefaultDocument();
        }

        /// <summary>
        /// Refreshes the enabled state of the document commands just before the menu opens. Errors
        /// are shown in a message box rather than thrown from the popup.
        /// </summary>
        private void nCommandActiveDoc_Popup(object sender, CommandEventArgs e)
        {
            // Errors from the command update are shown in a message box and not rethrown.
            try
            {
                NUIDocument d = nDockManager1.DocumentManager.ActiveDocument;
                IActiveDocument ad = d as IActiveDocument;
                if (ad != null)
                {
                    // The document refreshes its own command states.
                    ad.UpdateCommands();
                }
                else if (d != null)
                {
                    // look for commande in the client

                    ActiveDocStrategies.UpdateCommands(d.Client);
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        private void nImportCalendar_Click(object sender, CommandEventArgs e)
        {
            // Starts in the configured workspaces folder, with XML files listed first.
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = Demetra.Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            fileDialog.Filter = "XML files|*.xml|All files|*.*";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = fileDialog.FileName;
                try
                {
                    // A missing file is ignored, with no message.
                    if (File.Exists(file))
                    {
                        XmlCalendarSerializer ser = new XmlCalendarSerializer(file);
                        CalendarManager manager = new CalendarManager();
                        // Load fills a separate manager, so the workspace calendars are untouched
                        // until the merge below.
                        if (ser.Load(manager))
                        {
                            CalendarManager current = WorkspaceFactory.ActiveWorkspace.Context.Calendars;
                            // "Default" is left out of the conflict prompt. Answering No stops the
                            // import with nothing added. Continuing never overwrites an existing
                            // calendar; only names that are absent are added.
                            string[] names = manager.Names();
                            // For example, the file holds "Default" and "A", and the workspace has
                            // both. Only "A" is asked about, and after Yes nothing is added
                            // because both names already exist.
                            for (int i = 0; i < names.Length; ++i)
                            {
                                if (names[i] != "Default")
                                {
                                    if (current.Contains(names[i]))
                                        if (MessageBox.Show("Calendars already contain " + names[i] + ". Continues anyway?", "Demetra+", MessageBoxButtons.YesNo) == DialogResult.No)
                                            return;
                                }
                            }
                            bool newcalendar = false;
                            for (int i = 0; i < names.Length; ++i)
                            {
                                if (!current.Contains(names[i]))
                                {
                                    current.Set(names[i], manager[names[i]]);
                                    newcalendar = true;
                                }
                            }
                            // The calendar editor is closed before the notification, so it reopens
                            // with the new content.
                            if (newcalendar)
                            {
                                // Nothing is closed or notified when no calendar was added.
                                if (WorkspaceFactory.ActiveWorkspace.WKSCalendar.IsOpen)
                                    WorkspaceFactory.ActiveWorkspace.WKSCalendar.Close();
                                WorkspaceFactory.ActiveWorkspace.Notify(
                                WorkspaceFactory.ActiveWorkspace.WKSCalendar,
                                WKSElementEvent.Content);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reading or parsing the file are shown in a message box.
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        private void nImportVars_Click(object sender, CommandEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = Demetra.Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            fileDialog.Filter = "XML files|*.xml|All files|*.*";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = fileDialog.FileName;
                try
                {
                    if (File.Exists(file))
                    {
                        // The using block closes the reader whether deserialization succeeds or
                        // throws.
                        using (StreamReader stream = new StreamReader(file))
                        {
                            // XmlSerializer maps the file onto XmlVariables; a document of another
                            // shape throws and is reported by the catch below.
                            XmlSerializer xserializer = new XmlSerializer(typeof(XmlVariables));
                            XmlVariables xvars = (XmlVariables)xserializer.Deserialize(stream);
                            TSVariableManager newmanager = new TSVariableManager();
                            // Conflicts are handled as for calendars, except that every name is
                            // checked. Existing variables are kept and only new ones are added.
                            if (xvars.CopyTo(newmanager))
                            {
                                // The variables of the active workspace's context are merged into,
                                // not replaced.
                                TSVariableManager current = WorkspaceFactory.ActiveWorkspace.Context.Variables;
                                string[] names = newmanager.Names();
                                for (int i = 0; i < names.Length; ++i)
                                {
                                    if (current.Contains(names[i]))
                                        if (MessageBox.Show("Variables already contain " + names[i] + ". Continues anyway?", "Demetra+", MessageBoxButtons.YesNo) == DialogResult.No)
                                            return;
                                }
                                bool newelt = false;
                                for (int i = 0; i < names.Length; ++i)
                                {
                                    if (!current.Contains(names[i]))
                                    {
                                        // Only names that are absent are added; an existing
                                        // variable is never overwritten.
                                        current.Set(names[i], newmanager[names[i]]);
                                        newelt = true;
                                    }
                                }
                                if (newelt)
                                {
                                    if (WorkspaceFactory.ActiveWorkspace.WKSVariables.IsOpen)
                                        WorkspaceFactory.ActiveWorkspace.WKSVariables.Close();
                                    WorkspaceFactory.ActiveWorkspace.Notify(
                                    WorkspaceFactory.ActiveWorkspace.WKSVariables,
                                    WKSElementEvent.Content);
                                }

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reading or parsing the file are shown in a message box.
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        private void nReset_Click(object sender, CommandEventArgs e)
        {
            // Only the four named panels are shown again and redocked if they are not docked and
            // visible. The batch groups the changes into one layout update.
            INDockingPanel[] panels = nDockManager1.Panels;
            NDockingPanel panel;
            int length = panels.Length;
            nDockManager1.StartBatchOperation();
            for (int i = 0; i < length; ++i)
            {
                panel = panels[i] as NDockingPanel;
                if (panel.Text == "Logs")
                {
                    panel.Display();
                    // Display comes first; Redock runs only when the panel is not already docked
                    // and visible.
                    if (panel.DockState != DockState.DockableVisible)
                        panel.Redock();
                }
                else if (panel.Text == "TS Properties")
                {
                    panel.Display();
                    if (panel.DockState != DockState.DockableVisible)
                        panel.Redock();
                }
                else if (panel.Text == "Browsers")
                {
                    panel.Display();
                    if (panel.DockState != DockState.DockableVisible)
                        panel.Redock();
                }
                else if (panel.Text == "Workspace")
                {
                    panel.Display();
                    if (panel.DockState != DockState.DockableVisible)
                        panel.Redock();
                }
            }
            nDockManager1.EndBatchOperation();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the command bars and dock managers that the
            // designer registered with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Nevron.UI.WinForm.Docking.NDockZone nDockZone1 = new Nevron.UI.WinForm.Docking.NDockZone();
            Nevron.UI.WinForm.Docking.NDockZone nDockZone2 = new Nevron.UI.WinForm.Docking.NDockZone();
            Nevron.UI.WinForm.Docking.NDockingPanelHost nDockingPanelHost1 = new Nevron.UI.WinForm.Docking.NDockingPanelHost();
            Nevron.UI.WinForm.Docking.NDockingPanelHost nDockingPanelHost2 = new Nevron.UI.WinForm.Docking.NDockingPanelHost();
            Nevron.UI.WinForm.Docking.NDockZone nDockZone5 = new Nevron.UI.WinForm.Docking.NDockZone();
            Nevron.UI.WinForm.Docking.NDockingPanelHost nDockingPanelHost3 = new Nevron.UI.WinForm.Docking.NDockingPanelHost();
            Nevron.UI.WinForm.Docking.NDockingPanelHost nDockingPanelHost4 = new Nevron.UI.WinForm.Docking.NDockingPanelHost();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.nCommandBarsManager1 = new Nevron.UI.WinForm.Controls.NCommandBarsManager(this.components);
            this.nMenuBar1 = new Nevron.UI.WinForm.Controls.NMenuBar();
            this.nCommandWorkspace = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWKSNew = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWKSOpen = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWKSSave = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWKSSaveAS = new Nevron.UI.WinForm.Controls.NCommand();
            this.nViewCmd = new Nevron.UI.WinForm.Controls.NCommand();
            this.nBrowsers = new Nevron.UI.WinForm.Controls.NCommand();
            this.nWorkspace = new Nevron.UI.WinForm.Controls.NCommand();
            this.nTSprops = new Nevron.UI.WinForm.Controls.NCommand();
            this.nLogs = new Nevron.UI.WinForm.Controls.NCommand();
            this.nReset = new Nevron.UI.WinForm.Controls.NCommand();
            this.nEdit = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCalendars = new Nevron.UI.WinForm.Controls.NCommand();
            this.nUsers = new Nevron.UI.WinForm.Controls.NCommand();
            this.nImport = new Nevron.UI.WinForm.Controls.NCommand();
            this.nImportCalendar = new Nevron.UI.WinForm.Controls.NCommand();
            this.nImportVars = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWKSMRU = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandExit = new Nevron.UI.WinForm.Controls.NCommand();
            this.processingCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.nSpecs = new Nevron.UI.WinForm.Controls.NCommand();
            this.nTramoSpec = new Nevron.UI.WinForm.Controls.NCommand();
            this.nX12Spec = new Nevron.UI.WinForm.Controls.NCommand();
            this.nAnalyses = new Nevron.UI.WinForm.Controls.NCommand();
            this.nNewSingle = new Nevron.UI.WinForm.Controls.NCommand();
            this.nAnalysisWizard = new Nevron.UI.WinForm.Controls.NCommand();
            this.nMAnalysis = new Nevron.UI.WinForm.Controls.NCommand();
            this.nMultiNew = new Nevron.UI.WinForm.Controls.NCommand();
            this.nMWizard = new Nevron.UI.WinForm.Controls.NCommand();
            this.nBatches = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandActiveDoc = new Nevron.UI.WinForm.Controls.NCommand();
            this.nBenchmarking = new Nevron.UI.WinForm.Controls.NCommand();
            this.toolsCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandContainer = new Nevron.UI.WinForm.Controls.NCommand();
            this.chartCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.gridCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.listCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.GrowthChartCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandToolWIndows = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandTsPropTool = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandChartTool = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandGrowthChartTool = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandSeasonalTool = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandSpectralAnalysis = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandPeriodogram = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandAutoregression = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandDifferencing = new Nevron.UI.WinForm.Controls.NCommand();
            this.nConnect = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandOptions = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWindow = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWindowFloat = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandWindowTab = new Nevron.UI.WinForm.Controls.NCommand();
            this.nvTile = new Nevron.UI.WinForm.Controls.NCommand();
            this.nhTile = new Nevron.UI.WinForm.Controls.NCommand();
            this.skinningCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.noneCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandHelp = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandHelpContent = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandHelpAbout = new Nevron.UI.WinForm.Controls.NCommand();
            this.viewCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.nDockManager1 = new Nevron.UI.WinForm.Docking.NDockManager(this.components);
            this.nDockingPanel1 = new Nevron.UI.WinForm.Docking.NDockingPanel();
            this.browsers = new NTSBrowsers.Browsers();
            this.nDockingPanel2 = new Nevron.UI.WinForm.Docking.NDockingPanel();
            this.logControl = new Demetra.LogControl();
            this.nDockingPanel3 = new Nevron.UI.WinForm.Docking.NDockingPanel();
            this.workspaceControl1 = new Demetra.WorkspaceControl();
            this.nDockingPanel4 = new Nevron.UI.WinForm.Docking.NDockingPanel();
            this.tsProperties = new NPrileRix.TSProperties();
            this.nCommand1 = new Nevron.UI.WinForm.Controls.NCommand();
            ((System.ComponentModel.ISupportInitialize)(this.nCommandBarsManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nDockManager1)).BeginInit();
            this.nDockingPanel1.SuspendLayout();
            this.nDockingPanel2.SuspendLayout();
            this.nDockingPanel3.SuspendLayout();
            this.nDockingPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // nCommandBarsManager1
            // 
            this.nCommandBarsManager1.ParentControl = this;
            this.nCommandBarsManager1.Toolbars.Add(this.nMenuBar1);
            this.nCommandBarsManager1.CommandPopup += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandBarsManager1_CommandPopup);
            // 
            // nMenuBar1
            // 
            this.nMenuBar1.AutoDropDownDelay = false;
            this.nMenuBar1.BackgroundType = Nevron.UI.WinForm.Controls.BackgroundType.MenuBackground;
            this.nMenuBar1.CanFloat = false;
            this.nMenuBar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandWorkspace,
            this.processingCommand,
            this.nCommandActiveDoc,
            this.nBenchmarking,
            this.toolsCommand,
            this.nCommandWindow,
            this.nCommandHelp});
            this.nMenuBar1.DefaultCommandStyle = Nevron.UI.WinForm.Controls.CommandStyle.ImageAndText;
            this.nMenuBar1.DefaultLocation = new System.Drawing.Point(0, 0);
            this.nMenuBar1.HasGripper = false;
            this.nMenuBar1.HasPendantCommand = false;
            this.nMenuBar1.Name = "nMenuBar1";
            this.nMenuBar1.PrefferedRowIndex = 0;
            this.nMenuBar1.RowIndex = 0;
            this.nMenuBar1.ShowTooltips = false;
            this.nMenuBar1.Text = "Menu Bar";
            // 
            // nCommandWorkspace
            // 
            this.nCommandWorkspace.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandWKSNew,
            this.nCommandWKSOpen,
            this.nCommandWKSSave,
            this.nCommandWKSSaveAS,
            this.nViewCmd,
            this.nEdit,
            this.nImport,
            this.nCommandWKSMRU,
            this.nCommandExit});
            this.nCommandWorkspace.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.nCommandWorkspace.Properties.Text = "Wor&kspace";
            // 
            // nCommandWKSNew
            // 
            this.nCommandWKSNew.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.File_New;
            this.nCommandWKSNew.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Image;
            this.nCommandWKSNew.Properties.Text = "&New";
            this.nCommandWKSNew.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandWKSNew_Click);
            // 
            // nCommandWKSOpen
            // 
            this.nCommandWKSOpen.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.File_Open;
            this.nCommandWKSOpen.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Image;
            this.nCommandWKSOpen.Properties.Text = "&Open";
            this.nCommandWKSOpen.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandWKSOpen_Click);
            // 
            // nCommandWKSSave
            // 
            this.nCommandWKSSave.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.disk_black;
            this.nCommandWKSSave.Properties.Text = "&Save";
            this.nCommandWKSSave.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandWKSSave_Click);
            // 
            // nCommandWKSSaveAS
            // 
            this.nCommandWKSSaveAS.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.disks_black;
            this.nCommandWKSSaveAS.Properties.Text = "Save &AS";
            this.nCommandWKSSaveAS.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandWKSSaveAS_Click);
            // 
            // nViewCmd
            // 
            this.nViewCmd.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nBrowsers,
            this.nWorkspace,
            this.nTSprops,
            this.nLogs,
            this.nReset});
            this.nViewCmd.Properties.BeginGroup = true;
            this.nViewCmd.Properties.Text = "&View";
            // 
            // nBrowsers
            // 
            this.nBrowsers.Properties.Text = "Browsers";
            // 
            // nWorkspace
            // 
            this.nWorkspace.Properties.Text = "Workspace";
            // 
            // nTSprops
            // 
            this.nTSprops.Properties.Text = "TS properties";
            // 
            // nLogs
            // 
            this.nLogs.Properties.Text = "Log";
            // 
            // nReset
            // 
            this.nReset.Properties.Text = "&Reset layout";
            this.nReset.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nReset_Click);
            // 
            // nEdit
            // 
            this.nEdit.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCalendars,
            this.nUsers});
            this.nEdit.Properties.Text = "&Edit";
            // 
            // nCalendars
            // 
            this.nCalendars.Properties.Text = "&Calendars";
            this.nCalendars.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCalendars_Click);
            // 
            // nUsers
            // 
            this.nUsers.Properties.Text = "User &variables";
            this.nUsers.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nUsers_Click);
            // 
            // nImport
            // 
            this.nImport.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nImportCalendar,
            this.nImportVars});
            this.nImport.Properties.Text = "&Import";
            // 
            // nImportCalendar
            // 
            this.nImportCalendar.Properties.Text = "&Calendars...";
            this.nImportCalendar.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nImportCalendar_Click);
            // 
            // nImportVars
            // 
            this.nImportVars.Properties.Text = "User &variables...";
            this.nImportVars.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nImportVars_Click);
            // 
            // nCommandWKSMRU
            // 
            this.nCommandWKSMRU.Properties.BeginGroup = true;
            this.nCommandWKSMRU.Properties.Text = "&Recent Workspaces";
            // 
            // nCommandExit
            // 
            this.nCommandExit.Properties.BeginGroup = true;
            this.nCommandExit.Properties.Text = "E&xit";
            this.nCommandExit.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandExit_Click);
            // 
            // processingCommand
            // 
            this.processingCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nSpecs,
            this.nAnalyses,
            this.nMAnalysis,
            this.nBatches});
            this.processingCommand.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.processingCommand.Properties.Text = "&Seasonal adjustment";
            // 
            // nSpecs
            // 
            this.nSpecs.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nTramoSpec,
            this.nX12Spec});
            this.nSpecs.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.wooden_box_label;
            this.nSpecs.Properties.Text = "&Specifications";
            // 
            // nTramoSpec
            // 
            this.nTramoSpec.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.blog_blue;
            this.nTramoSpec.Properties.Text = "&Tramo-Seats specification...";
            this.nTramoSpec.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nTramoSpec_Click);
            // 
            // nX12Spec
            // 
            this.nX12Spec.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.blog_yellow;
            this.nX12Spec.Properties.Text = "&X12 specifications...";
            this.nX12Spec.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nX12Spec_Click);
            // 
            // nAnalyses
            // 
            this.nAnalyses.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nNewSingle,
            this.nAnalysisWizard});
            this.nAnalyses.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.flask;
            this.nAnalyses.Properties.Text = "Single &analysis";
            // 
            // nNewSingle
            // 
            this.nNewSingle.Properties.Text = "&New";
            this.nNewSingle.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nNewSingle_Click);
            // 
            // nAnalysisWizard
            // 
            this.nAnalysisWizard.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.wand;
            this.nAnalysisWizard.Properties.Text = "&Wizard";
            this.nAnalysisWizard.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nAnalysisWizard_Click);
            // 
            // nMAnalysis
            // 
            this.nMAnalysis.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nMultiNew,
            this.nMWizard});
            this.nMAnalysis.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.flasks;
            this.nMAnalysis.Properties.Text = "&Multi-processing";
            // 
            // nMultiNew
            // 
            this.nMultiNew.Properties.Text = "&New";
            this.nMultiNew.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nMultiNew_Click);
            // 
            // nMWizard
            // 
            this.nMWizard.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.wand;
            this.nMWizard.Properties.Text = "&Wizard";
            this.nMWizard.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nMWizard_Click);
            // 
            // nBatches
            // 
            this.nBatches.Enabled = false;
            this.nBatches.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.cog;
            this.nBatches.Properties.Text = "&Batch";
            this.nBatches.Properties.Visible = false;
            this.nBatches.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nBatches_Click);
            // 
            // nCommandActiveDoc
            // 
            this.nCommandActiveDoc.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.nCommandActiveDoc.Properties.Text = "&Document";
            this.nCommandActiveDoc.Popup += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandActiveDoc_Popup);
            // 
            // nBenchmarking
            // 
            this.nBenchmarking.Enabled = false;
            this.nBenchmarking.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.nBenchmarking.Properties.Text = "&Benchmarking";
            this.nBenchmarking.Properties.Visible = false;
            // 
            // toolsCommand
            // 
            this.toolsCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandContainer,
            this.nCommandToolWIndows,
            this.nCommandOptions});
            this.toolsCommand.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.toolsCommand.Properties.Text = "&Tools";
            this.toolsCommand.Popup += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.toolsCommand_Popup);
            // 
            // nCommandContainer
            // 
            this.nCommandContainer.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.chartCommand,
            this.gridCommand,
            this.listCommand,
            this.GrowthChartCommand});
            this.nCommandContainer.Properties.Text = "&Container";
            // 
            // chartCommand
            // 
            this.chartCommand.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.chart_curve;
            this.chartCommand.Properties.Text = "&Chart";
            this.chartCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartCommand_Click);
            // 
            // gridCommand
            // 
            this.gridCommand.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.table;
            this.gridCommand.Properties.Text = "&Grid";
            this.gridCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.gridCommand_Click);
            // 
            // listCommand
            // 
            this.listCommand.Properties.Text = "&List";
            this.listCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.listCommand_Click);
            // 
            // GrowthChartCommand
            // 
            this.GrowthChartCommand.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.chart_line;
            this.GrowthChartCommand.Properties.Text = "Gro&wth Chart";
            this.GrowthChartCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.GrowthChartCommand_Click);
            // 
            // nCommandToolWIndows
            // 
            this.nCommandToolWIndows.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandTsPropTool,
            this.nCommandChartTool,
            this.nCommandGrowthChartTool,
            this.nCommandSeasonalTool,
            this.nCommandSpectralAnalysis,
            this.nCommandDifferencing,
            this.nConnect});
            this.nCommandToolWIndows.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.wrench;
            this.nCommandToolWIndows.Properties.Text = "&Tool Window";
            // 
            // nCommandTsPropTool
            // 
            this.nCommandTsPropTool.Properties.Text = "&TS Properties";
            this.nCommandTsPropTool.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandTsPropTool_Click);
            // 
            // nCommandChartTool
            // 
            this.nCommandChartTool.Properties.Text = "&Chart";
            this.nCommandChartTool.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandChartTool_Click);
            // 
            // nCommandGrowthChartTool
            // 
            this.nCommandGrowthChartTool.Properties.Text = "&Growth Chart";
            this.nCommandGrowthChartTool.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandGrowthChartTool_Click);
            // 
            // nCommandSeasonalTool
            // 
            this.nCommandSeasonalTool.Properties.Text = "&Seasonal chart";
            this.nCommandSeasonalTool.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandSeasonalTool_Click);
            // 
            // nCommandSpectralAnalysis
            // 
            this.nCommandSpectralAnalysis.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandPeriodogram,
            this.nCommandAutoregression});
            this.nCommandSpectralAnalysis.Properties.BeginGroup = true;
            this.nCommandSpectralAnalysis.Properties.Text = "Spectral &Analysis";
            // 
            // nCommandPeriodogram
            // 
            this.nCommandPeriodogram.Properties.Text = "&Periodogram";
            this.nCommandPeriodogram.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandPeriodogram_Click);
            // 
            // nCommandAutoregression
            // 
            this.nCommandAutoregression.Properties.Text = "&Auto-Regressive spectrum";
            this.nCommandAutoregression.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandAutoregression_Click);
            // 
            // nCommandDifferencing
            // 
            this.nCommandDifferencing.Properties.Text = "&Differencing";
            this.nCommandDifferencing.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandDifferencing_Click);
            // 
            // nConnect
            // 
            this.nConnect.Properties.BeginGroup = true;
            this.nConnect.Properties.Text = "Connect to &browsers";
            this.nConnect.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nConnect_Click);
            // 
            // nCommandOptions
            // 
            this.nCommandOptions.Properties.Text = "&Options...";
            this.nCommandOptions.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandOptions_Click);
            // 
            // nCommandWindow
            // 
            this.nCommandWindow.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandWindowFloat,
            this.nCommandWindowTab,
            this.nvTile,
            this.nhTile,
            this.skinningCommand});
            this.nCommandWindow.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.nCommandWindow.Properties.Text = "&Window";
            // 
            // nCommandWindowFloat
            // 
            this.nCommandWindowFloat.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.application_double;
            this.nCommandWindowFloat.Properties.Text = "&Floating";
            this.nCommandWindowFloat.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.documentStyleCommand_Click);
            // 
            // nCommandWindowTab
            // 
            this.nCommandWindowTab.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.tab;
            this.nCommandWindowTab.Properties.Text = "&Tabbed";
            this.nCommandWindowTab.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.documentStyleCommand_Click);
            // 
            // nvTile
            // 
            this.nvTile.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.application_tile_vertical;
            this.nvTile.Properties.Text = "Tile &vertically";
            this.nvTile.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nvTile_Click);
            // 
            // nhTile
            // 
            this.nhTile.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.application_tile_horizontal;
            this.nhTile.Properties.Text = "Tile &horizontally";
            this.nhTile.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nhTile_Click);
            // 
            // skinningCommand
            // 
            this.skinningCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.noneCommand});
            this.skinningCommand.Properties.BeginGroup = true;
            this.skinningCommand.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.application_osx;
            this.skinningCommand.Properties.Text = "&Skinning";
            // 
            // noneCommand
            // 
            this.noneCommand.Checked = true;
            this.noneCommand.Properties.Text = "&None";
            // 
            // nCommandHelp
            // 
            this.nCommandHelp.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandHelpContent,
            this.nCommandHelpAbout});
            this.nCommandHelp.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Default;
            this.nCommandHelp.Properties.Text = "&Help";
            // 
            // nCommandHelpContent
            // 
            this.nCommandHelpContent.Properties.Text = "&Content";
            this.nCommandHelpContent.Properties.Visible = false;
            // 
            // nCommandHelpAbout
            // 
            this.nCommandHelpAbout.Properties.Text = "&About";
            this.nCommandHelpAbout.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandHelpAbout_Click);
            // 
            // nDockManager1
            // 
            this.nDockManager1.Form = this;
            this.nDockManager1.RootContainerZIndex = 0;
            this.nDockManager1.UndockToleranceSize = 2;
            this.nDockManager1.PanelEndDrag += new Nevron.UI.WinForm.Docking.EndDragPanelEventHandler(this.nDockManager1_PanelEndDrag);
            this.nDockManager1.RootContainer.RootZone.AddChild(nDockZone1);
            this.nDockManager1.RootContainer.RootZone.AddChild(nDockZone5);
            this.nDockManager1.RootContainer.RootZone.Orientation = System.Windows.Forms.Orientation.Vertical;
            nDockZone1.AddChild(nDockZone2);
            nDockZone1.AddChild(nDockingPanelHost2);
            nDockZone1.Name = "nDockZone1";
            nDockZone1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockZone1.Index = 0;
            nDockZone1.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 342);
            nDockZone2.AddChild(nDockingPanelHost1);
            nDockZone2.AddChild(this.nDockManager1.DocumentManager.DocumentViewHost);
            nDockZone2.Name = "nDockZone2";
            nDockZone2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockZone2.Index = 0;
            nDockingPanelHost1.AddChild(this.nDockingPanel1);
            nDockingPanelHost1.Name = "nDockZone3";
            nDockingPanelHost1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockingPanelHost1.Index = 0;
            nDockingPanelHost2.AddChild(this.nDockingPanel3);
            nDockingPanelHost2.Name = "nDockZone4";
            nDockingPanelHost2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockingPanelHost2.Index = 1;
            nDockZone5.AddChild(nDockingPanelHost3);
            nDockZone5.AddChild(nDockingPanelHost4);
            nDockZone5.Name = "nDockZone5";
            nDockZone5.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockZone5.Index = 1;
            nDockZone5.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 234);
            nDockingPanelHost3.AddChild(this.nDockingPanel4);
            nDockingPanelHost3.Name = "nDockZone6";
            nDockingPanelHost3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockingPanelHost3.Index = 0;
            nDockingPanelHost3.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 234);
            nDockingPanelHost4.AddChild(this.nDockingPanel2);
            nDockingPanelHost4.Name = "nDockZone7";
            nDockingPanelHost4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            nDockingPanelHost4.Index = 1;
            nDockingPanelHost4.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 234);
            // 
            // nDockingPanel1
            // 
            this.nDockingPanel1.Controls.Add(this.browsers);
            this.nDockingPanel1.Location = new System.Drawing.Point(1, 24);
            this.nDockingPanel1.Name = "nDockingPanel1";
            this.nDockingPanel1.Permissions.AllowMaximize = false;
            this.nDockingPanel1.Permissions.ExposedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.Fill;
            this.nDockingPanel1.Size = new System.Drawing.Size(198, 301);
            this.nDockingPanel1.TabIndex = 1;
            this.nDockingPanel1.Text = "Browsers";
            // 
            // browsers
            // 
            this.browsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browsers.Location = new System.Drawing.Point(0, 0);
            this.browsers.Name = "browsers";
            this.browsers.Size = new System.Drawing.Size(198, 301);
            this.browsers.TabIndex = 0;
            this.browsers.ProcessTS += new PrileRix.TSEventUI(this.browsers_ProcessTS);
            // 
            // nDockingPanel2
            // 
            this.nDockingPanel2.Controls.Add(this.logControl);
            this.nDockingPanel2.Location = new System.Drawing.Point(1, 24);
            this.nDockingPanel2.Name = "nDockingPanel2";
            this.nDockingPanel2.Permissions.AllowMaximize = false;
            this.nDockingPanel2.Size = new System.Drawing.Size(465, 205);
            this.nDockingPanel2.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 234);
            this.nDockingPanel2.TabIndex = 1;
            this.nDockingPanel2.Text = "Logs";
            // 
            // logControl
            // 
            this.logControl.ConversionPattern = "%-5level %logger - %message%n";
            this.logControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControl.Location = new System.Drawing.Point(0, 0);
            this.logControl.Name = "logControl";
            this.logControl.Size = new System.Drawing.Size(465, 205);
            this.logControl.TabIndex = 0;
            this.logControl.Threshold = ((log4net.Core.Level)(resources.GetObject("logControl.Threshold")));
            // 
            // nDockingPanel3
            // 
            this.nDockingPanel3.Controls.Add(this.workspaceControl1);
            this.nDockingPanel3.Location = new System.Drawing.Point(1, 24);
            this.nDockingPanel3.Name = "nDockingPanel3";
            this.nDockingPanel3.Permissions.AllowMaximize = false;
            this.nDockingPanel3.Size = new System.Drawing.Size(194, 301);
            this.nDockingPanel3.TabIndex = 1;
            this.nDockingPanel3.Text = "Workspace";
            // 
            // workspaceControl1
            // 
            this.workspaceControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workspaceControl1.Location = new System.Drawing.Point(0, 0);
            this.workspaceControl1.Name = "workspaceControl1";
            this.workspaceControl1.Size = new System.Drawing.Size(194, 301);
            this.workspaceControl1.TabIndex = 0;
            // 
            // nDockingPanel4
            // 
            this.nDockingPanel4.Controls.Add(this.tsProperties);
            this.nDockingPanel4.Location = new System.Drawing.Point(1, 24);
            this.nDockingPanel4.Name = "nDockingPanel4";
            this.nDockingPanel4.Permissions.AllowMaximize = false;
            this.nDockingPanel4.Size = new System.Drawing.Size(468, 205);
            this.nDockingPanel4.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 234);
            this.nDockingPanel4.TabIndex = 1;
            this.nDockingPanel4.Text = "TS Properties";
            // 
            // tsProperties
            // 
            this.tsProperties.AllowDrop = true;
            this.tsProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsProperties.Location = new System.Drawing.Point(0, 0);
            this.tsProperties.Name = "tsProperties";
            this.tsProperties.Size = new System.Drawing.Size(468, 205);
            this.tsProperties.TabIndex = 0;
            this.tsProperties.ToolWindowLayout = false;
            this.tsProperties.TS = null;
            this.tsProperties.TSToolTip = PrileRix.TSToolTipType.None;
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(941, 586);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::Demetra.Properties.Settings.Default, "Location", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = global::Demetra.Properties.Settings.Default.Location;
            this.Name = "Form1";
            this.Text = "Demetra+";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.nCommandBarsManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nDockManager1)).EndInit();
            this.nDockingPanel1.ResumeLayout(false);
            this.nDockingPanel2.ResumeLayout(false);
            this.nDockingPanel3.ResumeLayout(false);
            this.nDockingPanel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
