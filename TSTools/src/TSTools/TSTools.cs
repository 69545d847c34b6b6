/*
 * Builds a time-series workbench window: a menu bar whose submenus each open a new analysis or
 * container view as an MDI document, a Browsers panel on the left, and a TS Properties panel
 * beneath both. Choosing a series in the browsers raises SelectedTS, which loads the series fully
 * and hands it to the properties panel. The constructor must run InitializeComponent before it
 * subscribes to that event. It then registers the XML, Excel and text collection formatters and
 * sets Nevron's global look. The browser list stays empty until a caller assigns m_DemetraConfig
 * and calls InitBrowser. Views opened from the Containers menu get numbered captions from per-kind
 * counters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrileRix;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace TSTools
{
	/// <summary>
	/// Main window of the workbench: a browser panel, a properties panel and an MDI document area
	/// where each menu command opens its own docked view.
	/// </summary>
	public class TSTools : Nevron.UI.WinForm.Controls.NForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates and owns the menu bar; it is built with the components container, so Dispose
        /// releases it along with the dock manager.
        /// </summary>
        private Nevron.UI.WinForm.Controls.NCommandBarsManager nCommandBarsManager1;
		private Nevron.UI.WinForm.Controls.NMenuBar nMenuBar1;
        /// <summary>
        /// Lays out the Browsers panel, the TS Properties panel and the MDI document area;
        /// showControl adds every new view to its DocumentManager.
        /// </summary>
        private Nevron.UI.WinForm.Docking.NDockManager nDockManager1;
		private Nevron.UI.WinForm.Docking.NDockingPanel nDockingPanel2;
		/// <summary>
		/// Source of series selections; the constructor wires its SelectedTS event to
		/// browsers_SelectedTS, which is the only link between this panel and tsProperties.
		/// </summary>
		private NTSBrowsers.Browsers browsers;
		private Nevron.UI.WinForm.Docking.NDockingPanel nDockingPanel1;
		/// <summary>
		/// Internal, so other code in the assembly can supply the configuration whose Browsers list
		/// InitBrowser copies into a Browsers control.
		/// </summary>
		internal TSToolsConfig m_DemetraConfig = null;
		/// <summary>
		/// Shows the series last selected in the browsers; browsers_SelectedTS is its only writer
		/// after InitializeComponent sets it to null.
		/// </summary>
		private NPrileRix.TSProperties tsProperties;
		/// <summary>
		/// The fields ending in Commands, and nContainers, are top-level menus that only hold
		/// submenus; leaf items such as nHP get Click handlers in InitializeComponent that open
		/// views.
		/// </summary>
		private Nevron.UI.WinForm.Controls.NCommand tcCommands;
		private Nevron.UI.WinForm.Controls.NCommand nHP;
		private Nevron.UI.WinForm.Controls.NCommand benchCommands;
		private Nevron.UI.WinForm.Controls.NCommand disaggCommands;
		private Nevron.UI.WinForm.Controls.NCommand nExpander;
		private Nevron.UI.WinForm.Controls.NCommand nDenton;
		private Nevron.UI.WinForm.Controls.NCommand nCholette;
		private Nevron.UI.WinForm.Controls.NCommand fnCommands;
		private Nevron.UI.WinForm.Controls.NCommand nChgFreq;
		private Nevron.UI.WinForm.Controls.NCommand nCommandWindow;
		private Nevron.UI.WinForm.Controls.NCommand nCommandWindowFloat;
		private Nevron.UI.WinForm.Controls.NCommand nCommandWindowTab;
		private Nevron.UI.WinForm.Controls.NCommand nvTile;
		private Nevron.UI.WinForm.Controls.NCommand nhTile;
		private Nevron.UI.WinForm.Controls.NCommand skinningCommand;
		private Nevron.UI.WinForm.Controls.NCommand noneCommand;
		private Nevron.UI.WinForm.Controls.NCommand nsaDenton;
		private Nevron.UI.WinForm.Controls.NCommand nChowLin;
		private Nevron.UI.WinForm.Controls.NCommand nFernandez;
		private Nevron.UI.WinForm.Controls.NCommand nLitterman;
		private Nevron.UI.WinForm.Controls.NCommand saCommands;
		private Nevron.UI.WinForm.Controls.NCommand diSA;
		private Nevron.UI.WinForm.Controls.NCommand qCommands;
		private Nevron.UI.WinForm.Controls.NCommand probitCommand;
		private Nevron.UI.WinForm.Controls.NCommand nContainers;
		private Nevron.UI.WinForm.Controls.NCommand nList;
		private Nevron.UI.WinForm.Controls.NCommand nTable;
		private Nevron.UI.WinForm.Controls.NCommand nChart;
		private Nevron.UI.WinForm.Controls.NCommand nGrowth;
		private Nevron.UI.WinForm.Controls.NCommand retroCommands;
		private Nevron.UI.WinForm.Controls.NCommand tramoRetroCmd;

		public TSTools()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		    // This is subscribed here rather than in InitializeComponent, and it must come after
		    // that call because the browsers control is created there.
		    this.browsers.SelectedTS+= new PrileRix.TSEventUI(browsers_SelectedTS);

			//
			// Register default formatters.
			//

			CylaTec.Fmt.TSCollectionFormatters.Instance.Add( new CylaTec.Fmt.TSCollectionXmlFormatter() );
			CylaTec.Fmt.TSCollectionFormatters.Instance.Add( new CylaTec.Fmt.TSCollectionExcelFormatter() );
			CylaTec.Fmt.TSCollectionFormatters.Instance.Add( new CylaTec.Fmt.TSCollectionTxtFormatter() );

 			 
			// These NUIManager settings are process-wide, not per form. They affect Nevron frames,
			// colours and menus drawn after this point.
			NUIManager.FrameAppearance = NUIManager.GetPredefinedFrame(Nevron.UI.WinForm.Controls.PredefinedFrame.OfficeXP);
			NUIManager.DefaultColorScheme = ColorScheme.Blue;

			NUIManager.MenuOptions.Animation = MenuAnimation.None;
		}

		/// <summary>
		/// These are per-kind counters for window captions. They are never decremented, so closing
		/// a window does not free its number. After List-1 and List-2 are closed, the next list is
		/// List-3.
		/// </summary>
		private int m_list  = 0;
		private int m_table = 0;
		private int m_chart = 0;
		private int m_gchart = 0;

		private void Form1_Load(object sender, System.EventArgs e)
		{		
		}

		private void browsers_ProcessTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts) 
		{
		}

		/// <summary>
		/// Exposes the form's own browser panel so outside code can pass it to InitBrowser or
		/// AddBrowser.
		/// </summary>
		public NTSBrowsers.Browsers Browsers
		{
			get
			{
				return browsers;
			}
		}

		/// <summary>
		/// Handler for a selection in the browser panel. It keeps the properties panel in step with
		/// the current series.
		/// </summary>
		private void browsers_SelectedTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
		{
			if( ts != null )
			{
				// The full information is loaded before the series reaches the properties panel. A
				// null selection skips loading and clears the panel.
				ts.Load(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.All);
			}
			tsProperties.TS = ts;
		}

		public void InitBrowser()
		{
			// Fills the form's own browser panel from the configuration.
			InitBrowser(browsers);
		}

		/// <summary>
		/// Takes the target control as a parameter, so the same configuration can fill a Browsers
		/// control other than this form's own.
		/// </summary>
		public void InitBrowser(NTSBrowsers.Browsers bsers)
		{
			bsers.Items.Clear();
			// m_DemetraConfig starts as null and nothing in this class sets it, so it must be
			// assigned before InitBrowser runs. The list is cleared first, so calling this again
			// rebuilds it without duplicate entries.
			foreach(PrileRix.ITSBrowser browser in m_DemetraConfig.Browsers) 
			{
				AddBrowser(bsers, browser);
			}
		}

		/// <summary>
		/// Appends one browser after any already listed; InitBrowser calls it once per configured
		/// entry, and callers can also use it to add entries beyond the configuration.
		/// </summary>
		public void AddBrowser(NTSBrowsers.Browsers bsers, PrileRix.ITSBrowser browser)
		{
			bsers.Items.Add(browser);
		}
		/// <summary>
		/// The analysis handlers create a new view on each click and pass a fixed caption, so two
		/// Denton windows carry the same title, unlike the numbered container views below.
		/// </summary>
		private void nDenton_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new DentonView(), "Denton");
		}

		/// <summary>
		/// Each call wraps the control in a new document, so clicking a command twice opens two
		/// independent windows. Nothing is reused or looked up by caption.
		/// </summary>
		private void showControl(Control control, string caption)
		{
			// Fill makes the view follow the document's size when it is resized or docked.
			control.Dock = DockStyle.Fill;
			NUIDocument doc = new NUIDocument(caption,-1,control);
			// This sets the initial 600x400 size the document prefers when it is shown.
			doc.PrefferedBounds = new Rectangle(0,0,600,400);
			// The document goes into the DocumentViewHost, which InitializeComponent places to the
			// right of the Browsers panel inside nDockZone1, above the TS Properties panel.
			this.nDockManager1.DocumentManager.AddDocument(doc);
		}

		private void nCholette_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new CholetteView(), "Cholette");
		}

		private void nHP_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new HPView(), "Hodrick-Prescott");
		}
		private void nExpander_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new TSExpanderView(), "TS expander");
		}

		private void nChgFreq_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new ChangeFreqView(), "Change frequency");
		}

		private void nsaDenton_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new SABenchmarkingView(), "SA Multivariate Denton");
		}

		private void nChowLin_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new ChowLinView(), "Chow-Lin");
		}

		private void nFernandez_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new FernandezView(), "Fernandez"); 
		}

		private void nLitterman_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new LittermanView(), "Litterman"); 
		}

		private void diSA_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new SAAggregateView(), "SA aggregate"); 
		}

		private void probitCommand_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new ProbitView(), "Logit/probit"); 
		}

		private void nList_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			NPrileRix.TSList list = new NPrileRix.TSList();
			// The counter is pre-incremented, so the first list is captioned List-1, not List-0.
			showControl(list, "List-"+ (++m_list).ToString());
		}

		private void nTable_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			TSGrid.TSGridView table = new TSGrid.TSGridView();
			// Each kind has its own counter, so Table-1 and List-1 can both exist; the first table
			// is Table-1 because of the same pre-increment.
			showControl(table, "Table-"+ (++m_table).ToString());
		}

		private void nChart_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			NPrileRix.TSChart chart = new NPrileRix.TSChart();
			// Plain and growth charts count separately: after one Chart and one Growth chart have
			// been opened, the next ones are Chart-2 and Growth chart-2.
			showControl(chart, "Chart-"+ (++m_chart).ToString());
		}

		private void nGrowth_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			NPrileRix.TSGrowthChart chart = new NPrileRix.TSGrowthChart();
			// This is set before the chart is docked, so the first display already covers the last
			// 8 years.
			chart.LastYears = 8;
			showControl(chart, "Growth chart-"+ (++m_gchart).ToString());
		}

		private void tramoRetroCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			showControl(new TramoRetropolationView(), "Tramo-based Retropolation");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				// components is created at the start of InitializeComponent, so this check only
				// matters if Dispose runs before that call has completed.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base form's cleanup runs on both paths, whether or not this class released its
			// components.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Nevron.UI.WinForm.Docking.NDockZone nDockZone1 = new Nevron.UI.WinForm.Docking.NDockZone();
			Nevron.UI.WinForm.Docking.NDockingPanelHost nDockingPanelHost1 = new Nevron.UI.WinForm.Docking.NDockingPanelHost();
			Nevron.UI.WinForm.Docking.NDockingPanelHost nDockingPanelHost2 = new Nevron.UI.WinForm.Docking.NDockingPanelHost();
			this.nCommandBarsManager1 = new Nevron.UI.WinForm.Controls.NCommandBarsManager(this.components);
			this.nMenuBar1 = new Nevron.UI.WinForm.Controls.NMenuBar();
			this.fnCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.nChgFreq = new Nevron.UI.WinForm.Controls.NCommand();
			this.nContainers = new Nevron.UI.WinForm.Controls.NCommand();
			this.nList = new Nevron.UI.WinForm.Controls.NCommand();
			this.nTable = new Nevron.UI.WinForm.Controls.NCommand();
			this.nChart = new Nevron.UI.WinForm.Controls.NCommand();
			this.nGrowth = new Nevron.UI.WinForm.Controls.NCommand();
			this.tcCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.nHP = new Nevron.UI.WinForm.Controls.NCommand();
			this.benchCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.nDenton = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCholette = new Nevron.UI.WinForm.Controls.NCommand();
			this.nsaDenton = new Nevron.UI.WinForm.Controls.NCommand();
			this.disaggCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.nExpander = new Nevron.UI.WinForm.Controls.NCommand();
			this.nChowLin = new Nevron.UI.WinForm.Controls.NCommand();
			this.nFernandez = new Nevron.UI.WinForm.Controls.NCommand();
			this.nLitterman = new Nevron.UI.WinForm.Controls.NCommand();
			this.saCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.diSA = new Nevron.UI.WinForm.Controls.NCommand();
			this.qCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.probitCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.retroCommands = new Nevron.UI.WinForm.Controls.NCommand();
			this.tramoRetroCmd = new Nevron.UI.WinForm.Controls.NCommand();
			this.nDockManager1 = new Nevron.UI.WinForm.Docking.NDockManager(this.components);
			this.nDockingPanel2 = new Nevron.UI.WinForm.Docking.NDockingPanel();
			this.browsers = new NTSBrowsers.Browsers();
			this.tsProperties = new NPrileRix.TSProperties();
			this.nDockingPanel1 = new Nevron.UI.WinForm.Docking.NDockingPanel();
			this.nCommandWindow = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCommandWindowFloat = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCommandWindowTab = new Nevron.UI.WinForm.Controls.NCommand();
			this.nvTile = new Nevron.UI.WinForm.Controls.NCommand();
			this.nhTile = new Nevron.UI.WinForm.Controls.NCommand();
			this.skinningCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.noneCommand = new Nevron.UI.WinForm.Controls.NCommand();
			((System.ComponentModel.ISupportInitialize)(this.nCommandBarsManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nDockManager1)).BeginInit();
			this.nDockingPanel2.SuspendLayout();
			this.nDockingPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// nCommandBarsManager1
			// 
			this.nCommandBarsManager1.ParentControl = this;
			this.nCommandBarsManager1.Toolbars.Add(this.nMenuBar1);
			// 
			// nMenuBar1
			// 
			this.nMenuBar1.AutoDropDownDelay = false;
			this.nMenuBar1.BackgroundType = Nevron.UI.WinForm.Controls.BackgroundType.Plain;
			this.nMenuBar1.CanFloat = false;
			this.nMenuBar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							this.fnCommands,
																							this.nContainers,
																							this.tcCommands,
																							this.benchCommands,
																							this.disaggCommands,
																							this.saCommands,
																							this.qCommands,
																							this.retroCommands});
			this.nMenuBar1.DefaultCommandStyle = Nevron.UI.WinForm.Controls.CommandStyle.MenuItem;
			this.nMenuBar1.DefaultLocation = new System.Drawing.Point(0, 0);
			this.nMenuBar1.HasGripper = false;
			this.nMenuBar1.HasPendantCommand = false;
			this.nMenuBar1.Name = "nMenuBar1";
			this.nMenuBar1.PrefferedRowIndex = 0;
			this.nMenuBar1.RowIndex = 0;
			this.nMenuBar1.ShowTooltips = false;
			this.nMenuBar1.Text = "Menu Bar";
			// 
			// fnCommands
			// 
			this.fnCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							this.nChgFreq});
			this.fnCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.fnCommands.Properties.Text = "Utilities";
			// 
			// nChgFreq
			// 
			this.nChgFreq.Properties.Text = "Change frequency";
			this.nChgFreq.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nChgFreq_Click);
			// 
			// nContainers
			// 
			this.nContainers.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							 this.nList,
																							 this.nTable,
																							 this.nChart,
																							 this.nGrowth});
			this.nContainers.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.nContainers.Properties.Text = "Containers";
			// 
			// nList
			// 
			this.nList.Properties.Text = "List";
			this.nList.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nList_Click);
			// 
			// nTable
			// 
			this.nTable.Properties.Text = "Table";
			this.nTable.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nTable_Click);
			// 
			// nChart
			// 
			this.nChart.Properties.Text = "Chart";
			this.nChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nChart_Click);
			// 
			// nGrowth
			// 
			this.nGrowth.Properties.Text = "Growth chart";
			this.nGrowth.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nGrowth_Click);
			// 
			// tcCommands
			// 
			this.tcCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							this.nHP});
			this.tcCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.tcCommands.Properties.Text = "Trend-Cycle";
			// 
			// nHP
			// 
			this.nHP.Properties.Text = "Hodrick-Prescott";
			this.nHP.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nHP_Click);
			// 
			// benchCommands
			// 
			this.benchCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							   this.nDenton,
																							   this.nCholette,
																							   this.nsaDenton});
			this.benchCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.benchCommands.Properties.Text = "Benchmarking";
			// 
			// nDenton
			// 
			this.nDenton.Properties.Text = "Denton";
			this.nDenton.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nDenton_Click);
			// 
			// nCholette
			// 
			this.nCholette.Properties.Text = "Cholette";
			this.nCholette.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCholette_Click);
			// 
			// nsaDenton
			// 
			this.nsaDenton.Properties.Text = "Multivariate Denton (SA)";
			this.nsaDenton.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nsaDenton_Click);
			// 
			// disaggCommands
			// 
			this.disaggCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																								this.nExpander,
																								this.nChowLin,
																								this.nFernandez,
																								this.nLitterman});
			this.disaggCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.disaggCommands.Properties.Text = "Temporal disaggregation";
			// 
			// nExpander
			// 
			this.nExpander.Properties.Text = "TS Expander";
			this.nExpander.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nExpander_Click);
			// 
			// nChowLin
			// 
			this.nChowLin.Properties.BeginGroup = true;
			this.nChowLin.Properties.Text = "Chow-Lin";
			this.nChowLin.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nChowLin_Click);
			// 
			// nFernandez
			// 
			this.nFernandez.Properties.Text = "Fernandez";
			this.nFernandez.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nFernandez_Click);
			// 
			// nLitterman
			// 
			this.nLitterman.Properties.Text = "Litterman";
			this.nLitterman.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nLitterman_Click);
			// 
			// saCommands
			// 
			this.saCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							this.diSA});
			this.saCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.saCommands.Properties.Text = "Seasonal adjustment";
			// 
			// diSA
			// 
			this.diSA.Properties.Text = "Direct/indirect";
			this.diSA.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.diSA_Click);
			// 
			// qCommands
			// 
			this.qCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																						   this.probitCommand});
			this.qCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.qCommands.Properties.Text = "Qualitative methods";
			// 
			// probitCommand
			// 
			this.probitCommand.Properties.Text = "Logit / Probit";
			this.probitCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.probitCommand_Click);
			// 
			// retroCommands
			// 
			this.retroCommands.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																							   this.tramoRetroCmd});
			this.retroCommands.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.retroCommands.Properties.Text = "Retropolation";
			// 
			// tramoRetroCmd
			// 
			this.tramoRetroCmd.Properties.Text = "Tramo-based";
			this.tramoRetroCmd.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.tramoRetroCmd_Click);
			// 
			// nDockManager1
			// 
			this.nDockManager1.DocumentStyle.DocumentViewStyle = Nevron.UI.WinForm.Docking.DocumentViewStyle.MDI;
			this.nDockManager1.Form = this;
			this.nDockManager1.RootContainer.RootZone.AddChild(nDockZone1);
			this.nDockManager1.RootContainer.RootZone.AddChild(nDockingPanelHost2);
			this.nDockManager1.RootContainer.RootZone.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.nDockManager1.RootContainerZIndex = 0;
			this.nDockManager1.UndockToleranceSize = 2;
			nDockZone1.AddChild(nDockingPanelHost1);
			nDockZone1.AddChild(this.nDockManager1.DocumentManager.DocumentViewHost);
			nDockZone1.Name = "nDockZone1";
			nDockZone1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockZone1.Index = 0;
			nDockingPanelHost1.AddChild(this.nDockingPanel2);
			nDockingPanelHost1.Name = "nDockZone2";
			nDockingPanelHost1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockingPanelHost1.Index = 0;
			nDockingPanelHost2.AddChild(this.nDockingPanel1);
			nDockingPanelHost2.Name = "nDockZone3";
			nDockingPanelHost2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockingPanelHost2.Index = 1;
			// 
			// nDockingPanel2
			// 
			this.nDockingPanel2.Controls.Add(this.browsers);
			this.nDockingPanel2.Location = new System.Drawing.Point(1, 24);
			this.nDockingPanel2.Name = "nDockingPanel2";
			this.nDockingPanel2.Size = new System.Drawing.Size(198, 348);
			this.nDockingPanel2.TabIndex = 1;
			this.nDockingPanel2.Text = "Browsers";
			// 
			// browsers
			// 
			this.browsers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browsers.Location = new System.Drawing.Point(0, 0);
			this.browsers.Name = "browsers";
			this.browsers.Size = new System.Drawing.Size(198, 348);
			this.browsers.TabIndex = 0;
			this.browsers.ProcessTS += new PrileRix.TSEventUI(this.browsers_ProcessTS);
			// 
			// tsProperties
			// 
			this.tsProperties.AllowDrop = true;
			this.tsProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tsProperties.Location = new System.Drawing.Point(0, 0);
			this.tsProperties.Name = "tsProperties";
			this.tsProperties.Size = new System.Drawing.Size(851, 171);
			this.tsProperties.TabIndex = 0;
			this.tsProperties.ToolWindowLayout = false;
			this.tsProperties.TS = null;
			this.tsProperties.TSToolTip = PrileRix.TSToolTipType.None;
			// 
			// nDockingPanel1
			// 
			this.nDockingPanel1.Controls.Add(this.tsProperties);
			this.nDockingPanel1.Location = new System.Drawing.Point(1, 24);
			this.nDockingPanel1.Name = "nDockingPanel1";
			this.nDockingPanel1.Size = new System.Drawing.Size(851, 171);
			this.nDockingPanel1.TabIndex = 1;
			this.nDockingPanel1.Text = "TS Properties";
			// 
			// nCommandWindow
			// 
			this.nCommandWindow.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																								this.nCommandWindowFloat,
																								this.nCommandWindowTab,
																								this.nvTile,
																								this.nhTile,
																								this.skinningCommand});
			this.nCommandWindow.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowAlways;
			this.nCommandWindow.Properties.Text = "&Window";
			// 
			// nCommandWindowFloat
			// 
			this.nCommandWindowFloat.Properties.Text = "&Floating";
			// 
			// nCommandWindowTab
			// 
			this.nCommandWindowTab.Properties.Text = "&Tabbed";
			// 
			// nvTile
			// 
			this.nvTile.Properties.Text = "Tile &vertically";
			// 
			// nhTile
			// 
			this.nhTile.Properties.Text = "Tile &horizontally";
			// 
			// skinningCommand
			// 
			this.skinningCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
																								 this.noneCommand});
			this.skinningCommand.Properties.BeginGroup = true;
			this.skinningCommand.Properties.Text = "&Skinning";
			// 
			// noneCommand
			// 
			this.noneCommand.Checked = true;
			this.noneCommand.Properties.Text = "&None";
			// 
			// TSTools
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(853, 599);
			this.Name = "TSTools";
			this.Text = "TsTools";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.nCommandBarsManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nDockManager1)).EndInit();
			this.nDockingPanel2.ResumeLayout(false);
			this.nDockingPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
